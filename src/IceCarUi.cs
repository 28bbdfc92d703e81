/*
 * Drives the top UI of the ice cream scene: a finish button that slides in and out, a bouncing
 * arrow beside it, a marker that moves left or right with the baby's mood, and a progress bar.
 * While the component is enabled, SetProgress answers a messenger event, and a full bar hides
 * itself and ends the view's step. OnClickFinish reads the controller's state after the button
 * slides out, then either advances the view or, in the end state, updates saved counters and loads
 * the map.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class IceCarUi : MonoBehaviour
{
	public Button buttonFinish;

	public GameObject doneArrow;

	private Vector3 m_donePosOld;

	public Transform AnchorTop;

	private Transform m_progress;

	private Transform m_topshowPos;

	private Transform m_topHidePos;

	private RectTransform m_progressBar;

	private const float BAR_FULL_LENGTH = 380f;

	/// <summary>
	/// Target x of the mood marker, kept within -150 to 150. Each happy or unhappy call moves it by
	/// 50, so going from -150 to 150 takes six happy calls.
	/// </summary>
	private float kdOldPosX = -150f;

	public RectTransform kd;

	private static TweenCallback kt;

	private void Awake()
	{
		m_donePosOld = doneArrow.transform.localPosition;
		m_progress = AnchorTop.Find("Progress");
		if (m_progress)
		{
			m_progressBar = m_progress.Find("Bar").GetComponent<RectTransform>();
		}
		m_topshowPos = AnchorTop.Find("ShowPos");
		m_topHidePos = AnchorTop.Find("HidePos");
	}

	public void BeHappy()
	{
		kdOldPosX += 50f;
		if (kdOldPosX > 150f)
		{
			kdOldPosX = 150f;
		}
		kd.DOAnchorPos(new Vector3(kdOldPosX, -23f, 0f), 1f);
	}

	public void BeUnHappy()
	{
		kdOldPosX -= 50f;
		if (kdOldPosX < -150f)
		{
			kdOldPosX = -150f;
		}
		kd.DOAnchorPos(new Vector3(kdOldPosX, -23f, 0f), 1f);
	}

	public void GoBeHappy()
	{
		kdOldPosX = 150f;
		kd.DOAnchorPos(new Vector3(150f, -23f, 0f), 1f);
	}

	public void GoBeUnhappy()
	{
		kdOldPosX = -150f;
		kd.DOAnchorPos(new Vector3(-150f, -23f, 0f), 1f);
	}

	public void ShowFinishBtn()
	{
		// The button stays disabled until its slide-in finishes, so it cannot be clicked
		// mid-tween. DOKill stops any earlier slide first.
		buttonFinish.enabled = false;
		buttonFinish.transform.DOKill();
		// After a 0.5 s delay, the button slides to x -60 over 0.75 s. Only then does the arrow
		// start bouncing and the button accept clicks.
		TweenSettingsExtensions.SetEase(TweenSettingsExtensions.SetDelay((buttonFinish.transform as RectTransform).DOAnchorPosX(-60f, 0.75f), 0.5f), Ease.OutCubic).OnComplete(delegate
		{
			SetArrowMoveX(doneArrow);
			buttonFinish.enabled = true;
		});
	}

	public void HideFinishBtn()
	{
		SetArrowMoveX(doneArrow, false);
		buttonFinish.enabled = false;
		buttonFinish.transform.DOKill();
		TweenSettingsExtensions.SetEase((buttonFinish.transform as RectTransform).DOAnchorPosX(60f, 0.5f), Ease.InCubic);
	}

	public void OnClickFinish()
	{
		SetArrowMoveX(doneArrow, false);
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		// The state checks run after the slide-out completes. Steps one to four raise the mood one
		// notch and pass index 0 to 3 to GoToNextStep. The flag step sets the mood fully happy and
		// starts the final animation.
		TweenSettingsExtensions.SetEase((buttonFinish.transform as RectTransform).DOAnchorPosX(60f, 0.5f), Ease.InBack).OnComplete(delegate
		{
			if (IceCarController.Instance.m_curState == IceCarState.step1IceCream)
			{
				BeHappy();
				IceCarController.Instance.view.GoToNextStep(0);
			}
			if (IceCarController.Instance.m_curState == IceCarState.step2Jam)
			{
				BeHappy();
				IceCarController.Instance.view.GoToNextStep(1);
			}
			if (IceCarController.Instance.m_curState == IceCarState.step3Fruit)
			{
				BeHappy();
				IceCarController.Instance.view.GoToNextStep(2);
			}
			if (IceCarController.Instance.m_curState == IceCarState.step4K)
			{
				BeHappy();
				IceCarController.Instance.view.GoToNextStep(3);
			}
			if (IceCarController.Instance.m_curState == IceCarState.step5Flag)
			{
				GoBeHappy();
				IceCarController.Instance.view.GotoAni();
			}
			if (IceCarController.Instance.m_curState == IceCarState.stepEnd)
			{
				int rateUsCount = PlayerPrefs.GetInt("rateUs", 0);
				PlayerPrefs.SetInt("rateUs", rateUsCount + 1);
				PlayerPrefs.SetInt("lvCompelete", 4);
				Loading.Create("Map");
			}
		});
		// The button is disabled right away, so a second tap during the slide-out cannot queue
		// another completion callback.
		buttonFinish.enabled = false;
	}

	public void SetArrowMoveX(GameObject obj, bool isMoveShow = true)
	{
		// The arrow is reset to its stored start before each tween, so the yoyo stays between the
		// start and start + 15 instead of drifting.
		doneArrow.transform.localPosition = m_donePosOld;
		if (isMoveShow)
		{
			obj.SetActive(true);
			obj.transform.DOKill();
			float x = obj.transform.localPosition.x;
			TweenSettingsExtensions.SetLoops(obj.transform.DOLocalMoveX(x + 15f, 0.5f), -1, LoopType.Yoyo);
		}
		else
		{
			obj.transform.DOKill();
			obj.SetActive(false);
		}
	}

	public void SetProgress(float progress)
	{
		// Dividing by the full length turns the current width into a fraction. For example,
		// width 190 gives 0.5. Only larger values move the bar.
		float curProgress = m_progressBar.sizeDelta.x / BAR_FULL_LENGTH;
		if (progress > curProgress)
		{
			// Values above 1 are capped. For example, 1.3 tweens the width to 380, the full
			// length.
			if (progress > 1f)
			{
				progress = 1f;
			}
			DOTween.To(delegate(float x)
			{
				m_progressBar.sizeDelta = new Vector2(x, m_progressBar.sizeDelta.y);
			}, m_progressBar.sizeDelta.x, progress * BAR_FULL_LENGTH, 0.15f).OnComplete(delegate
			{
				// The threshold is 379 rather than 380, so a bar that reached the full length
				// counts as complete.
				if (m_progressBar.sizeDelta.x >= 379f)
				{
					ShowProgress(false);
					IceCarController.Instance.view.EndStep();
				}
			});
		}
	}

	public void ShowProgress(bool isShow)
	{
		m_progress.DOKill();
		if (isShow)
		{
			// Showing always restarts from the hidden position with a zero-width bar, so later
			// progress values grow from empty.
			m_progress.localPosition = m_topHidePos.localPosition;
			m_progress.gameObject.SetActive(true);
			Vector3 sizeDelta = m_progressBar.sizeDelta;
			sizeDelta.x = 0f;
			m_progressBar.sizeDelta = sizeDelta;
			m_progress.DOLocalMove(m_topshowPos.localPosition, 0.5f).OnComplete(delegate
			{
			});
		}
		else
		{
			m_progress.DOLocalMove(m_topHidePos.localPosition, 0.5f).OnComplete(delegate
			{
				m_progress.gameObject.SetActive(false);
			});
		}
	}

	private void OnEnable()
	{
		// The listener is tied to enable and disable, so progress events sent while this object is
		// disabled are ignored.
		Messenger.AddListener<float>("EVENT_UIEVENT_SET_PROGRESS", SetProgress);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener<float>("EVENT_UIEVENT_SET_PROGRESS", SetProgress);
	}
}
