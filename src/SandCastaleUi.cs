/*
 * Drives a sand-castle building screen's UI with DOTween. It slides in a top bar and a first-level
 * panel, and swaps the chosen second-level bar into a shared container. It also moves a mood
 * indicator between two ends, slides a finish button in and out with a bobbing arrow, and toggles
 * per-step help objects. Selection is tracked through each bar's background object: its active
 * flag and its Image alpha. After the finish button slides out, OnClickFinish reads the
 * controller's current state to decide what happens next.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class SandCastaleUi : MonoBehaviour
{
	public RectTransform uiBar;
	public RectTransform firSelectTrans;
	public RectTransform secSelectTrans;
	public RectTransform secondContent;

	public List<RectTransform> barAboutIndex;
	public List<GameObject> barAboutBg;

	public Button buttonFinish;

	public GameObject Arrow1;
	public GameObject Arrow2;
	public GameObject doneArrow;
	public GameObject done1Obj;
	public GameObject done2Obj;

	public RectTransform firstContent;
	/// <summary>
	/// Captured only after both ShowFirSelect slide animations have finished.
	/// </summary>
	private Vector3 m_judgeFirPos;
	/// <summary>
	/// Set to true at the end of ShowFirSelect's chain and back to false at the end of
	/// HideSecSelect's chain.
	/// </summary>
	private bool m_uiBarCompelete = false;

	/// <summary>
	/// Resting position of doneArrow, saved in Start; SetArrowMoveX restores it before starting a
	/// new loop so offsets do not pile up.
	/// </summary>
	private Vector3 m_donePosOld;

	//帮助按钮
	public List<GameObject> step1List;
	public List<GameObject> step2List;
	public List<GameObject> step3List;

	public GameObject BSIcons;
	public GameObject SSIcons;
	public GameObject DoorIcons;
	public GameObject ShellIcons;
	public GameObject WindowIcons;

	//困难简单表情
	public RectTransform kd;
	/// <summary>
	/// Target anchored X of kd, held between -150 and 150; it starts at the unhappy end.
	/// </summary>
	private float kdOldPosX = -150.0f;

	void Start()
	{
		m_donePosOld = doneArrow.transform.localPosition;
		Step1Btn();
	}

	/// <summary>
	/// Moves the target 50 to the right, capped at 150: three calls from -150 give -100, -50 and 0,
	/// and a call at 150 stays at 150; Y is always -23.
	/// </summary>
	public void BeHappy()
	{
		kdOldPosX += 50.0f;

		if (kdOldPosX > 150.0f)
		{
			kdOldPosX = 150.0f;
		}

		kd.DOAnchorPos(new Vector3(kdOldPosX, -23), 1.0f);
	}

	public void BeUnHappy()
	{
		kdOldPosX -= 50.0f;

		if (kdOldPosX < -150.0f)
		{
			kdOldPosX = -150.0f;
		}

		kd.DOAnchorPos(new Vector3(kdOldPosX, -23), 1.0f);
	}

	public void GoBeHappy()
	{
		kdOldPosX = 150.0f;
		kd.DOAnchorPos(new Vector3(kdOldPosX, -23), 1.0f);
	}

	public void GoBeUnhappy()
	{
		kdOldPosX = -150.0f;
		kd.DOAnchorPos(new Vector3(kdOldPosX, -23), 1.0f);
	}

	/// <summary>
	/// Runs as a chain: the first panel slides to X 235 over 1 s, then uiBar drops to Y -50, and
	/// only then are the flags set.
	/// </summary>
	public void ShowFirSelect()
	{
		firstContent.DOAnchorPosX(235, 1).OnComplete(() =>
			{
				uiBar.DOKill();
				uiBar.DOAnchorPosY(-50, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
				{
					m_judgeFirPos = firstContent.transform.localPosition;
					m_uiBarCompelete = true;
				});
			});
	}

	/// <summary>
	/// A bar missing from barAboutIndex, or whose background is not fully opaque, is ignored;
	/// otherwise the previous bar is parked first, then this one is marked and reparented.
	/// </summary>
	public void ShowSecSelect(RectTransform bar)
	{
		if (!IsBtnCanSelect(bar))
		{
			return;
		}

		ClearSecondbar();

		OnBarSelect(bar);

		bar.gameObject.SetActive(true);

		bar.SetParent(secondContent);
		bar.localScale = Vector3.one;

		// Starts the bar a third of its width to the left and sizes the container to the bar's
		// width; the bar then tweens to X 650.
		bar.anchoredPosition = new Vector2(-bar.sizeDelta.x / 3, 0);
		secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
		secondContent.anchoredPosition = new Vector2(225, 0);
		secondContent.gameObject.SetActive(true);

		secSelectTrans.DOKill();
		secSelectTrans.DOAnchorPosY(88, 0.75f).SetEase(Ease.OutCubic);

		bar.DOKill();
		// When the panel's Y scale is below 0.5, the bar waits 0.5 s before it slides.
		float delayDt = secSelectTrans.localScale.y < 0.5f ? 0.5f : 0;
		bar.DOAnchorPosX(650, 0.7f).SetDelay(delayDt).SetEase(Ease.OutBack);
	}

	/// <summary>
	/// Reverse chain: the panel drops to Y 9, then uiBar to Y -300, and the flag is cleared last.
	/// </summary>
	public void HideSecSelect()
	{
		secSelectTrans.DOKill();
		secSelectTrans.DOAnchorPosY(9, 0.45f).SetEase(Ease.OutCubic).OnComplete(() =>
			{
				uiBar.DOKill();
				uiBar.DOAnchorPosY(-300, 0.3f).SetEase(Ease.OutCubic).OnComplete(() =>
					{
						m_uiBarCompelete = false;
					});
			});
	}

	/// <summary>
	/// Handles only the first child; it is moved back under this object, parked at (2000, 2000) and
	/// deactivated.
	/// </summary>
	private void ClearSecondbar()
	{
		if (secondContent.childCount > 0)
		{
			RectTransform t = secondContent.GetChild(0) as RectTransform;
			t.SetParent(transform);
			t.anchoredPosition = new Vector2(2000, 2000);
			t.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows every background again, undoing the one OnBarSelect hid.
	/// </summary>
	private void AllBtnNoSelected()
	{
		if (barAboutIndex == null || barAboutIndex.Count <= 0)
		{
			return;
		}

		foreach (GameObject go in barAboutBg)
		{
			go.SetActive(true);
		}
	}

	/// <summary>
	/// Relies on the same index in barAboutIndex and barAboutBg; that bar's background is hidden
	/// and all others shown.
	/// </summary>
	private void OnBarSelect(RectTransform bar)
	{
		if (barAboutIndex == null || barAboutIndex.Count <= 0)
		{
			return;
		}

		int index = -1;
		for (int i = 0; i < barAboutIndex.Count; i++)
		{
			if (bar == barAboutIndex[i])
			{
				index = i;
				break;
			}
		}

		if (index == -1)
		{
			return;
		}

		if (barAboutBg == null || barAboutBg.Count <= 0)
		{
			return;
		}

		foreach (GameObject go in barAboutBg)
		{
			go.SetActive(true);
		}

		if (index >= 0 && index < barAboutBg.Count)
		{
			barAboutBg[index].SetActive(false);
		}
	}

	/// <summary>
	/// Uses an exact comparison, so any alpha below 1 makes the bar unselectable.
	/// </summary>
	private bool IsBtnCanSelect(RectTransform bar)
	{
		if (barAboutIndex == null || barAboutIndex.Count <= 0)
		{
			return false;
		}

		int index = -1;
		for (int i = 0; i < barAboutIndex.Count; i++)
		{
			if (bar == barAboutIndex[i])
			{
				index = i;
				break;
			}
		}

		if (index == -1)
		{
			return false;
		}

		if (barAboutBg == null || barAboutBg.Count <= 0)
		{
			return false;
		}

		return barAboutBg[index].gameObject.GetComponent<Image>().color.a == 1;
	}

	/// <summary>
	/// Objects without a ToolIconButton are left untouched; fully transparent images are skipped so
	/// they stay hidden, and the rest become white at alpha 1 or 0.6.
	/// </summary>
	private void ChangeBtnEnable(GameObject obj, bool enable = true)
	{
		ToolIconButton btn = obj.GetComponent<ToolIconButton>();

		if (null == btn)
		{
			return;
		}

		btn.enabled = enable;
		Image[] imgs = obj.GetComponentsInChildren<Image>();

		for (int i = 0; i < imgs.Length; i++)
		{
			if (imgs[i].color.a == 0)
			{
				continue;
			}

			imgs[i].color = enable ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0.6f);
		}
	}

	//参1：物体   参2：是否需要动画
	public void SetArrowMoveX(GameObject obj, bool isMoveShow = true)
	{
		// doneArrow is always reset here, whichever object is passed.
		doneArrow.transform.localPosition = m_donePosOld;

		if (isMoveShow)
		{
			obj.SetActive(true);
			obj.transform.DOKill();
			// Kills running tweens before reading X, then loops 15 units right and back every 0.5
			// s with no end.
			float minX = obj.transform.localPosition.x;
			obj.transform.DOLocalMoveX(minX + 15, 0.5f).SetLoops(-1, LoopType.Yoyo);
		}
		else
		{
			obj.transform.DOKill();
			obj.SetActive(false);
		}
	}

	public void ShowFinishBtn()
	{
		// The button stays disabled until the 0.5 s delay and 0.75 s slide finish; then the arrow
		// starts bobbing.
		buttonFinish.enabled = false;
		buttonFinish.transform.DOKill();
		(buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.75f).SetDelay(0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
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
		(buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InCubic);
	}

	public void OnClickFinish()
	{
		SetArrowMoveX(doneArrow, false);
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		(buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
			{
				// The state is read when the slide-out completes, not at click time.
				SandCastaleState state = SandCastaleController.Instance.m_curState;

				if (state == SandCastaleState.pileBottomSand)
				{
					AllBtnNoSelected();
					HideSecSelect();
					SandCastaleController.Instance.view.FlyShovelToBig(true);
					BeHappy();
				}

				if (state == SandCastaleState.pileTopSand)
				{
					AllBtnNoSelected();
					HideSecSelect();
					BeHappy();
					SandCastaleController.Instance.view.FlyShovelToBig(false);
				}

				// Increments the rateUs counter, sets lvCompelete to 3, then loads the Map scene.
				if (state == SandCastaleState.finish)
				{
					int t = PlayerPrefs.GetInt("rateUs", 0);
					PlayerPrefs.SetInt("rateUs", t + 1);
					PlayerPrefs.SetInt("lvCompelete", 3);
					Loading.Create("Map", 1.0f);
				}
			});
		// Disabled right after the tween starts, so clicks during the slide-out are not handled.
		buttonFinish.enabled = false;
	}

	/// <summary>
	/// Exactly one of the three help groups is left active; Start shows step 1.
	/// </summary>
	void Step1Btn()
	{
		foreach (GameObject obj in step1List)
		{
			obj.SetActive(true);
		}

		foreach (GameObject obj in step2List)
		{
			obj.SetActive(false);
		}

		foreach (GameObject obj in step3List)
		{
			obj.SetActive(false);
		}
	}

	public void Step2Btn()
	{
		foreach (GameObject obj in step1List)
		{
			obj.SetActive(false);
		}

		foreach (GameObject obj in step2List)
		{
			obj.SetActive(true);
		}

		foreach (GameObject obj in step3List)
		{
			obj.SetActive(false);
		}
	}

	public void Step3Btn()
	{
		foreach (GameObject obj in step1List)
		{
			obj.SetActive(false);
		}

		foreach (GameObject obj in step2List)
		{
			obj.SetActive(false);
		}

		foreach (GameObject obj in step3List)
		{
			obj.SetActive(true);
		}
	}

	void Update()
	{
	}

	/// <summary>
	/// Expects each object to have a direct child named bg.
	/// </summary>
	public void LightStep1()
	{
		foreach (GameObject obj in step1List)
		{
			obj.transform.Find("bg").gameObject.SetActive(true);
		}
	}

	public void LightStep2()
	{
		foreach (GameObject obj in step2List)
		{
			obj.transform.Find("bg").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Passing true includes ToolIconButtons on inactive children.
	/// </summary>
	public void UnlockIcons()
	{
		ToolIconButton[] BSIconsBtns = BSIcons.GetComponentsInChildren<ToolIconButton>(true);

		foreach (ToolIconButton o in BSIconsBtns)
		{
			o.Unlock();
		}

		ToolIconButton[] SSIconsBtns = SSIcons.GetComponentsInChildren<ToolIconButton>(true);

		foreach (ToolIconButton o in SSIconsBtns)
		{
			o.Unlock();
		}

		ToolIconButton[] DoorIconsBtns = DoorIcons.GetComponentsInChildren<ToolIconButton>(true);

		foreach (ToolIconButton o in DoorIconsBtns)
		{
			o.Unlock();
		}

		ToolIconButton[] ShellIconsBtns = ShellIcons.GetComponentsInChildren<ToolIconButton>(true);

		foreach (ToolIconButton o in ShellIconsBtns)
		{
			o.Unlock();
		}

		ToolIconButton[] WindowIconsBtns = WindowIcons.GetComponentsInChildren<ToolIconButton>(true);

		foreach (ToolIconButton o in WindowIconsBtns)
		{
			o.Unlock();
		}
	}

	/// <summary>
	/// Unlocks every ToolIconButton under the first panel, including inactive ones.
	/// </summary>
	public void UnlockLevels()
	{
		ToolIconButton[] levelsBtns = firstContent.GetComponentsInChildren<ToolIconButton>(true);

		foreach (ToolIconButton o in levelsBtns)
		{
			o.Unlock();
		}
	}
}
