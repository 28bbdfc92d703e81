/*
 * Plays a scale bounce on target when pressed, invoking onTouchDown first. This happens only while
 * the component is enabled and any Button or Toggle on target is both interactable and enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[DisallowMultipleComponent]
public class UITouchScale : UnityEngine.MonoBehaviour, IPointerDownHandler
{
    public Transform target;
    public float changeScale = 0.07f;
    public float during = 0.5f;
    public Vector3 baseScale = Vector3.one;
    public bool onlyScale;
    Button m_btn;
    Toggle m_Toggle;

    public UnityEvent onTouchDown;


    void Start ()
	{
		// The Button and Toggle are looked up once here, so ones added later are not checked.
		if(!target)target = transform;
		m_btn = target.GetComponent<Button>();
		m_Toggle = target.GetComponent<Toggle>();

	}
		
	public void OnPointerDown (UnityEngine.EventSystems.PointerEventData eventData)
	{
		if(CheckEnable())
		{
			onTouchDown.Invoke();
			Anim();
		}
	}

	bool CheckEnable()
	{
		if(!enabled)
		{
			return false;
		}
		if(m_Toggle != null)
		{
			if(!m_Toggle.IsInteractable()|| !m_Toggle.enabled)
			{
				return false;
			}
		}
		if(m_btn != null)
		{
			if(!m_btn.IsInteractable()|| !m_btn.enabled)
			{
				return false;
			}
		}
		return true;
	}

  public void Anim()
  {
    if(onlyScale)
    {
      Sequence seq = DOTween.Sequence();
      // Grows uniformly by changeScale as a fraction. With baseScale 1, changeScale 0.07 and
      // during 0.5, it reaches 1.07 over 0.25 s and returns over 0.25 s; z always ends at 1.
      seq.Append(target.DOScale(baseScale * (1f + changeScale), during / 2f));
      seq.Append(target.DOScale (new Vector3 (baseScale.x, baseScale.y, 1), during / 2f));
      seq.Play();
    }else
    {
      Sequence seq = DOTween.Sequence();
      // The squash and stretch takes five sixths of during in total. When x and y differ in sign,
      // or either is zero, the offsets flip so a mirrored scale still widens in magnitude: x -1
      // with y 1 goes to -1.07 by 0.93.
      if(baseScale.x * baseScale.y > 0)
      {
        seq.Append(target.DOScale(new Vector3 (baseScale.x + changeScale, baseScale.y - changeScale, 1), during / 4f));
        seq.Append(target.DOScale (new Vector3 (baseScale.x - changeScale, baseScale.y + changeScale, 1), during / 4f));
      }else
      {
        seq.Append(target.DOScale(new Vector3 (baseScale.x - changeScale, baseScale.y - changeScale, 1), during / 4f));
        seq.Append(target.DOScale (new Vector3 (baseScale.x + changeScale, baseScale.y + changeScale, 1), during / 4f));
      }
      seq.Append(target.DOScale (new Vector3 (baseScale.x, baseScale.y, 1), during / 3f));
      seq.Play();
    }
  }
}
