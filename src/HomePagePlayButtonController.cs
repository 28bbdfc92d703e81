/*
 * Handles the home page play button press. It locks the button against further clicks, removes its
 * touch-scale component and looping tween, squashes the ButtonPlay child, and spawns a Loading
 * that moves to Comic1Page.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HomePagePlayButtonController : MonoBehaviour, IPointerClickHandler
{
	public ParticleSystem playParticle;

	public void OnPointerClick(PointerEventData eventData)
	{
		enabled = false;
		GetComponent<Button>().interactable = false;
    AudioManager.Instance.PlaySoundEffect("UI/tap_pointout");
    Destroy(GetComponent<UITouchScale>());
		transform.DOScale (Vector3.one,.2f);
		if(playParticle)
		{
			playParticle.Play();
		}
		Destroy(transform.GetComponentInChildren<DOTweenAnimation>());
    Transform buttonPlay = transform.Find("ButtonPlay");
		Sequence seq = DOTween.Sequence ();
		float fenmu = 1f;

		// With fenmu at 1, the child goes to 1.07 by 0.93, then 0.93 by 1.07, then back to 1, over
		// 0.55 seconds in total. A missing ButtonPlay child makes buttonPlay null here.
		seq.Append( buttonPlay.DOScale (new Vector3 (fenmu + .07f, fenmu - .07f, 1f), .2f));
		seq.Append( buttonPlay.DOScale (new Vector3 (fenmu - .07f, fenmu + .07f, 1f), .2f));
		seq.Append( buttonPlay.DOScale (new Vector3 (fenmu, fenmu, 1f), .15f));
		seq.Play ();
    NextScene();
	}

  private void NextScene()
  {
    // The Loading starts at once, and its delay of 1.6 seconds outlasts the 0.55-second squash.
    Loading loading = Instantiate<Loading>(Resources.Load<Loading>("Loading"));
    loading.nextScene = "Comic1Page";
    loading.delay = 1.6f;
  }
}
