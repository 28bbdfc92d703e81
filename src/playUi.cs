/*
 * Animates the play scene's menus, finish button, mood marker and progress bar with DOTween.
 * ShowFirSelect slides the main bar in, and ShowSecSelect swaps a single sub-bar into
 * secondContent and slides it in. HideSecSelect retracts the holder and then the main bar, in that
 * order. When the finish button's slide-out ends, it branches on the controller's m_curState to
 * call the matching view steps. SetProgress listens for a Messenger float event while enabled,
 * only ever grows the bar, and calls the view's DealCompelete once the bar is full.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class playUi : MonoBehaviour
{
	public RectTransform uiBar;
	public RectTransform firSelectTrans;
	public RectTransform secSelectTrans;

	public RectTransform secondContent;
	public RectTransform firstContent;
	/// <summary>
	/// Captured when the main bar finishes sliding in; m_uiBarCompelete is cleared only after
	/// HideSecSelect's main bar finishes leaving.
	/// </summary>
	Vector3 m_judgeFirPos;
	bool m_uiBarCompelete;

	/// <summary>
	/// barAboutIndex and barAboutBg are matched by position: selecting the bar at index i hides
	/// background i and shows every other background.
	/// </summary>
	public List<RectTransform> barAboutIndex;
	public List<GameObject> barAboutBg;

	public Button buttonFinish;
	public GameObject doneArrow;
	/// <summary>
	/// The arrow's starting local position, taken in Start and restored before every arrow change
	/// so the back-and-forth motion always starts from the same spot.
	/// </summary>
	Vector3 m_donePosOld;

	Transform m_progress;
	Transform m_topshowPos;
	Transform m_topHidePos;
	RectTransform m_progressBar;
	/// <summary>
	/// Becomes true when the progress bar finishes moving into view and false when it finishes
	/// hiding.
	/// </summary>
	public bool doneMoveProcess;
	/// <summary>
	/// Bar width at full progress; SetProgress maps 0..1 onto 0..380, so 0.25 gives width 95.
	/// </summary>
	const float BAR_FULL_LENGTH = 380f;



	public Transform AnchorTop;

	public GameObject ChairIcons;
	public GameObject UmbrellaIcons;
	public GameObject BlanketIcons;
	/// <summary>
	/// Children are found by name under AnchorTop; if Progress is absent, m_progressBar stays null.
	/// </summary>
	void Awake () {
		
		m_progress = AnchorTop.Find ("Progress");
		if (m_progress != null) {
			m_progressBar = m_progress.Find("Bar").GetComponent<RectTransform>();
		}
		m_topshowPos = AnchorTop.Find ("ShowPos");
		m_topHidePos = AnchorTop.Find ("HidePos");

	}

	public RectTransform kd;
	/// <summary>
	/// Marker x position, kept within -150..150 in steps of 50; each change tweens kd to that x at
	/// y -23 over one second. Starting from -150, four BeHappy calls reach 50, and a seventh call
	/// is clamped back to 150.
	/// </summary>
	float kdOldPosX = -150;

	public void BeHappy(){
		kdOldPosX = kdOldPosX + 50;
		if (kdOldPosX > 150) {
			kdOldPosX = 150;
		}
		kd.DOAnchorPos (new Vector3 (kdOldPosX, -23), 1);
	}

	public void BeUnHappy(){
		kdOldPosX = kdOldPosX -50;
		if (kdOldPosX < -150) {
			kdOldPosX = -150;
		}
		kd.DOAnchorPos (new Vector3 (kdOldPosX, -23), 1);
	}

	/// <summary>
	/// These set the stored x straight to one end, so later BeHappy or BeUnHappy steps continue
	/// from there.
	/// </summary>
	public void GoBeHappy(){
		kdOldPosX = 150;
		kd.DOAnchorPos (new Vector3 (kdOldPosX, -23), 1);
	}

	public void GoBeUnhappy(){
		kdOldPosX = -150;
		kd.DOAnchorPos (new Vector3 (kdOldPosX, -23), 1);
	}

	void Start () {
		m_donePosOld = doneArrow.transform.localPosition;
	}

	#region FirSelect

	/// <summary>
	/// 显示一级选择栏
	/// </summary>
	public void ShowFirSelect ()
	{
		// Killing first makes a repeated call restart from the current position instead of running
		// alongside an older tween.
		uiBar.DOKill ();
		uiBar.DOAnchorPosY (-50, 0.75f)
			 .SetEase (Ease.OutCubic)
			 .OnComplete (() => {
					m_judgeFirPos = firstContent.transform.localPosition;
					m_uiBarCompelete = true;
				});
	}

	#endregion

	/// <summary>
	/// 显示二级选择栏
	/// </summary>
	public void ShowSecSelect (RectTransform bar)
	{
		// The previous sub-bar is moved out before this one is parented in, so secondContent holds
		// at most one bar at a time.
		ClearSecondbar ();
		OnBarSelect (bar);
		bar.gameObject.SetActive (true);
		bar.SetParent (secondContent);
		bar.localScale = Vector3.one;

		// The bar starts a third of its width to the left and then tweens to x 650 with overshoot;
		// for example, a width of 600 starts at -200.
		bar.anchoredPosition = new Vector2 (-bar.sizeDelta.x /3f, 0);
		secondContent.sizeDelta = new Vector2 (bar.sizeDelta.x, secondContent.sizeDelta.y);
		secondContent.anchoredPosition = new Vector2 (225, 0);
		secondContent.gameObject.SetActive (true);

		secSelectTrans.DOKill ();
		secSelectTrans.DOAnchorPosY (88, 0.75f)
					  .SetEase (Ease.OutCubic);

		bar.DOKill ();
		// The bar waits half a second only when secSelectTrans has a y scale below 0.5; otherwise
		// it starts moving at once.
		float delay = secSelectTrans.localScale.y < 0.5f ? 0.5f : 0;
		bar.DOAnchorPosX (650, 0.7f)
		   .SetDelay (delay)
		   .SetEase (Ease.OutBack);
	}

	/// <summary>
	/// 隐藏二级选择栏
	/// </summary>
	public void HideSecSelect ()
	{
		secSelectTrans.DOKill ();
		// The steps run in sequence: the main bar drops to y -300 only after the holder reaches y
		// 9, and only then is m_uiBarCompelete cleared.
		secSelectTrans.DOAnchorPosY (9, 0.45f)
					  .SetEase (Ease.OutCubic)
					  .OnComplete (() => {
							uiBar.DOKill ();
							uiBar.DOAnchorPosY (-300, 0.3f)
								 .SetEase (Ease.OutCubic)
								 .OnComplete (() => m_uiBarCompelete = false);
						});
	}

	#region SecondBar

	/// <summary>
	/// 清空二级菜单
	/// </summary>
	void ClearSecondbar ()
	{
		if (secondContent.childCount > 0) {
			Transform t = secondContent.GetChild (0);
			// The removed bar goes back under this object, parked at (2000, 2000) and deactivated,
			// so a later ShowSecSelect can reparent it again.
			t.SetParent (transform);
			RectTransform tf = t as RectTransform;
			tf.anchoredPosition = new Vector2 (2000, 2000);
			tf.gameObject.SetActive (false);
		}
	}

	#endregion

	void OnBarSelect (RectTransform bar)
	{
		if (barAboutIndex == null || barAboutIndex.Count <= 0) return;

		int index = -1;
		for (int i = 0; i < barAboutIndex.Count; i++) {
			if (bar == barAboutIndex[i]) {
				index = i;
				break;
			}
		}

		// Nothing changes if the bar is not found or barAboutBg is null or empty; the hide step
		// also skips an index beyond barAboutBg's length.
		if (index == -1 || barAboutBg == null || barAboutBg.Count <= 0) return;
		foreach (var o in barAboutBg) {
			o.SetActive (true);
		}
		if (index >= 0 && index < barAboutBg.Count) {
			barAboutBg[index].SetActive (false);
		}
	}

	#region ButtonFinish

	/// <summary>
	/// 显示 finish 按钮
	/// </summary>
	public void ShowFinishBtn ()
	{
		// The button stays disabled during its slide-in; it is enabled, and the arrow loop
		// started, only when that tween completes.
		buttonFinish.enabled = false;
		buttonFinish.transform.DOKill ();
		(buttonFinish.transform as RectTransform).DOAnchorPosX (-60, 0.75f)
												 .SetDelay (0.5f)
												 .SetEase (Ease.OutCubic)
												 .OnComplete (() => {
			SetArrowMoveX (doneArrow);
			buttonFinish.enabled = true;
		});
	}

	/// <summary>
	/// 隐藏 finish 按钮
	/// </summary>
	public void HideFinishBtn ()
	{
		SetArrowMoveX (doneArrow ,false);
		buttonFinish.enabled = false;
		buttonFinish.transform.DOKill ();
		(buttonFinish.transform as RectTransform).DOAnchorPosX (60, 0.5f)
												 .SetEase (Ease.InCubic);
	}

	/// <summary>
	/// 点击 finish 触发
	/// </summary>
	public void OnClickFinish ()
	{
		SetArrowMoveX (doneArrow ,false);
		AudioManager.Instance.PlaySoundEffect ("UI/button_common");
		(buttonFinish.transform as RectTransform).DOAnchorPosX (60, 0.5f)
							  .SetEase (Ease.InBack)
							  .OnComplete (()=>{
							  		// The state checks run when the slide-out completes, not at
							  		// click time, so they see any state change made during the
							  		// half-second tween.
							  		if(playController.Instance.m_curState == PlayState.part3){
							  			HideSecSelect();
							  			playController.Instance.view.Part3MoveByBaby();
							  		}
									if(playController.Instance.m_curState == PlayState.part3End){
										playController.Instance.view.PopCamera();
										playController.Instance.view.BabyGoBack();
							  		}
									if(playController.Instance.m_curState == PlayState.part1End){
										playController.Instance.view.PopCamera();
										playController.Instance.view.BabyGoBack();
										playController.Instance.view.BuyoBack();
									}
									if(playController.Instance.m_curState == PlayState.part2End){
										playController.Instance.view.PopCamera();
										playController.Instance.view.BabyGoBack();
										playController.Instance.view.BallBack();
									}
									// partOld increments the rateUs counter and stores 6 in
									// lvCompelete. It then stops every coroutine on this component
									// before running the view's ShowNewAnim here.
									if(playController.Instance.m_curState == PlayState.partOld){
										int times = PlayerPrefs.GetInt("rateUs",0);
										PlayerPrefs.SetInt("rateUs",times+1);


										PlayerPrefs.SetInt("lvCompelete",6);
										StopAllCoroutines();
										StartCoroutine( playController.Instance.view.ShowNewAnim());
							  		}
								});
		// Disabled immediately so that clicking again cannot start another slide while the first
		// is running.
		buttonFinish.enabled = false;
	}

	public void SetArrowMoveX(GameObject obj,bool isMoveShow=true){
		// Resetting first keeps the yoyo relative to the original position, so the loop moves
		// between x and x+15 instead of drifting from wherever a killed loop stopped.
		doneArrow.transform.localPosition = m_donePosOld;
		if(isMoveShow){
			obj.SetActive(true);
			obj.transform.DOKill();
			float X = obj.transform.localPosition.x;
	       	// A loop count of -1 with Yoyo repeats forever until a later DOKill.
	       	obj.transform.DOLocalMoveX(X+15  , 0.5f).SetLoops(-1,LoopType.Yoyo);
		}else{
			obj.transform.DOKill();
			obj.SetActive(false);
		}
	}

	#endregion

	#region ui process

	/// <summary>
	/// 设置进度条显示进度
	/// </summary>
	public void SetProgress (float progress)
	{
		// curProgress is the current fill fraction. The bar only grows: at width 190 (0.5), a
		// progress of 0.4 is ignored.
		float curProgress = m_progressBar.sizeDelta.x / BAR_FULL_LENGTH;
		if (progress > curProgress) {
			// The clamp comes after the comparison, so a progress of 1.3 on a half-full bar tweens
			// to 380.
			if (progress > 1) progress = 1;
			DOTween.To ((x) => m_progressBar.sizeDelta = new Vector2 (x, m_progressBar.sizeDelta.y)
						, m_progressBar.sizeDelta.x
						, progress * BAR_FULL_LENGTH, 0.15f).OnComplete (() => {
													// A width of 379 or more counts as full; the bar
													// then hides and the view's completion handler runs.
													if (m_progressBar.sizeDelta.x >= 379) {
														ShowProgress (false);
														playController.Instance.view.DealCompelete ();
													}
												});
		}
	}

	/// <summary>
	/// 显示隐藏进度条
	/// </summary>
	public void ShowProgress (bool isShow)
	{
		m_progress.DOKill ();
		if (isShow) {
			// Showing restarts from the hidden position with width 0, so any earlier progress is
			// discarded.
			m_progress.localPosition = m_topHidePos.localPosition;
			m_progress.gameObject.SetActive (true);
			Vector3 size = m_progressBar.sizeDelta;
			size.x = 0;
			m_progressBar.sizeDelta = size;

			m_progress.DOLocalMove (m_topshowPos.localPosition, 0.5f)
					  .OnComplete (() =>  doneMoveProcess = true);
		} else {
			m_progress.DOLocalMove (m_topHidePos.localPosition, 0.5f)
					  .OnComplete (() => {
						  m_progress.gameObject.SetActive (false);
						  doneMoveProcess = false;
					  });
		}
	}
	#endregion

	#region Event

	void OnEnable ()
	{
		// Subscribed in OnEnable and removed in OnDisable, so progress events are ignored while
		// this component is disabled.
		Messenger.AddListener<float> ("EVENT_UIEVENT_SET_PROGRESS", SetProgress);
	}
		
	void OnDisable ()
	{
		Messenger.RemoveListener<float> ("EVENT_UIEVENT_SET_PROGRESS", SetProgress);
	}
	#endregion

	#region Lock

	/// <summary>
	/// 解锁所有菜单按钮
	/// </summary>
	public void UnlockIcons ()
	{
		// Passing true includes inactive children, so hidden icons are unlocked as well.
		var btnToys = ChairIcons.GetComponentsInChildren<ToolIconButton> (true);
		foreach (var t in btnToys) {
			t.Unlock ();
		}

		var btnToys2 = UmbrellaIcons.GetComponentsInChildren<ToolIconButton> (true);
		foreach (var t in btnToys2) {
			t.Unlock ();
		}
		var btnToys3 = BlanketIcons.GetComponentsInChildren<ToolIconButton> (true);
		foreach (var t in btnToys3) {
			t.Unlock ();
		}




	}

	/// <summary>
	/// 解锁所有级别中的菜单按钮
	/// </summary>
	public void UnlockLevels ()
	{
		// Every ToolIconButton under firstContent is unlocked, inactive ones included.
		var btnToys = firstContent.GetComponentsInChildren<ToolIconButton> (true);
		foreach (var t in btnToys) {
			t.Unlock ();
		}
	}
	#endregion
}
