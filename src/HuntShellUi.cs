/*
 * Drives the hunt scene's on-screen UI: a sliding tool bar whose icons switch from the picture set
 * to the shell set, a finish button with a bobbing arrow, a top progress bar fed by the
 * EVENT_UIEVENT_SET_PROGRESS message, and a marker kd that slides between x -150 and 150. The
 * first finish marks the view's part 2 and shows the shell icons. The second finish updates saved
 * counters and loads the Map scene. A full progress bar hides itself and calls the view's
 * GoBackTool.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class HuntShellUi : MonoBehaviour
{
	/// <summary>
	/// 1 before the first finish and 2 after it; OnClickFinish reads and advances it.
	/// </summary>
	private int m_curState = 1;

	public RectTransform uiBar;
	public RectTransform firSelectTrans;
	public RectTransform secSelectTrans;

	public RectTransform secondContent;
	public RectTransform firstContent;
	
	private Vector3 m_judgeFirPos;

	/// <summary>
	/// Set true when the bar finishes sliding in, and false after HideSecSelect slides it out.
	/// </summary>
	private bool m_uiBarCompelete;

	public List<RectTransform> barAboutIndex; // 三个bar的位置序号
	public List<GameObject> barAboutBg; // 三个bar对应的灰色图片

	public Button buttonFinish;
	public GameObject doneArrow = null;
	private Transform m_progress;
	private Transform m_topshowPos;
	private Transform m_topHidePos;
	private RectTransform m_progressBar;
	public bool doneMoveProcess = false;
    private const float BAR_FULL_LENGTH = 380f;
    public Transform AnchorTop= null;

	private Vector3 m_donePosOld;

	public List<GameObject> shellIconsList;
	public List<GameObject> picIconsList;
	
	public RectTransform kd;
	/// <summary>
	/// Current target x of kd, kept within -150..150 so repeated nudges stop at the ends.
	/// </summary>
	private float kdOldPosX  = -150;

	void Awake()
	{
		// AnchorTop must hold children named Progress, ShowPos and HidePos; the Bar lookup is
		// skipped if Progress is missing.
		m_progress = AnchorTop.Find ("Progress");
		if (m_progress)
		{
			m_progressBar = m_progress.Find ("Bar").GetComponent<RectTransform> ();
		}
		m_topshowPos = AnchorTop.Find ("ShowPos");
		m_topHidePos = AnchorTop.Find ("HidePos");

	}

	public void BeHappy()
	{
		// Each call shifts 50 right: from -150, three calls reach 0 and six reach the clamp at
		// 150.
		kdOldPosX += 50;
		if (kdOldPosX > 150) {
			kdOldPosX = 150;
		}
		kd.DOAnchorPos (new Vector3 (kdOldPosX, -23, 0), 1f, false);
	}

	public void BeUnHappy()
	{
        kdOldPosX -= 50;
        if (kdOldPosX < -150)
        {
            kdOldPosX = -150;
        }
        kd.DOAnchorPos (new Vector3 (kdOldPosX, -23, 0), 1f, false);
	}

	public void GoBeHappy()
	{
		kdOldPosX = 150;
		kd.DOAnchorPos (new Vector3 (kdOldPosX, -23, 0), 1f, false);
	}
	
	public void GoBeUnhappy()
	{
		kdOldPosX = -150;
		kd.DOAnchorPos (new Vector3 (kdOldPosX,-23,0),1f,false);
	}

	void Start()
	{
		// Captures the arrow's resting spot so SetArrowMoveX can reset it before each new bobbing
		// loop.
		m_donePosOld = doneArrow.transform.localPosition;
		AllClickNo ();
	}

	public void GotoShellAbout()
	{

		// Killing first keeps a still-running bar tween from finishing later and overriding this
		// one.
		DOTween.Kill(uiBar);
		// Icons are swapped only once the bar is off screen at y -300; the content is then resized
		// and shifted before the bar slides back in.
		uiBar.DOAnchorPosY(-300f, 0.3f).SetEase(Ease.OutCubic).OnComplete(() => {
			foreach (var item in picIconsList)
			{
				item.SetActive(false);
			}
			foreach (var item in shellIconsList)
			{
				item.SetActive(true);
			}
			firstContent.sizeDelta = new Vector2 (1850, 100);
			firstContent.DOAnchorPos (new Vector3 (685, 0, 0), 0.1f, false).OnComplete (() => {
				ShowFirSelect ();
			});
		});

	}
	
	public void ShowFirSelect()
	{

		DOTween.Kill(uiBar);
		uiBar.DOAnchorPosY(-50f, 0.75f).SetEase(Ease.OutCubic).OnComplete(() => {
			m_judgeFirPos = firstContent.transform.localPosition;
			m_uiBarCompelete = true;
		});
	}
	
	public void ShowSell(RectTransform bar)
	{
		OnBarSelect (bar);
	}

	public void HideSecSelect()
	{
		DOTween.Kill(secSelectTrans);
		// Chained: the second selection slides first, and only after it lands does the whole bar
		// leave.
		secSelectTrans.DOAnchorPosY(9f,0.45f).SetEase(Ease.OutCubic).OnComplete(()=>
		{

			DOTween.Kill(uiBar);
			uiBar.DOAnchorPosY(-300f, 0.3f).SetEase(Ease.OutCubic).OnComplete(() => {
				m_uiBarCompelete = false;
			});

		});
	}
	
	private void OnBarSelect(RectTransform bar)
	{

		// Finds bar's slot in barAboutIndex; an unknown bar or empty lists leave the grey images
		// untouched.
		if (barAboutIndex == null || barAboutIndex.Count <= 0)
		{
			return;
		}
		int indexInBoxIndex = -1;
		for(int i = 0; i < barAboutIndex.Count; i++)
		{
			if (bar == barAboutIndex[i])
			{
				indexInBoxIndex = i;
				break;
			}
		}
		if (indexInBoxIndex == -1)
		{
			return;
		}

		if (barAboutBg == null || barAboutBg.Count <= 0)
		{
			return;
		}
		// Greys every bar, then clears only the selected one; if barAboutBg is shorter than
		// barAboutIndex, the selected bar stays grey.
		foreach(GameObject bg in barAboutBg)
		{
			bg.SetActive(true);
		}
		if (indexInBoxIndex >= 0 && indexInBoxIndex < barAboutBg.Count)
		{
			barAboutBg [indexInBoxIndex].SetActive (false);
		}

	}

	public void ShowFinishBtn()
	{
		// Disabled during the slide-in so the button can't be clicked mid-tween; it is re-enabled
		// together with the arrow once it lands.
		buttonFinish.enabled = false;

		DOTween.Kill(buttonFinish.transform);
		(buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.75f, false).SetDelay (0.5f).SetEase(Ease.OutCubic).OnComplete (() => {
			this.SetArrowMoveX(this.doneArrow);
			buttonFinish.enabled = true;	
		});
	}

	public void HideFinishBtn()
	{
		SetArrowMoveX(this.doneArrow, false);
		buttonFinish.enabled = false;
		
		DOTween.Kill(buttonFinish.transform);
		(buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f, false).SetEase (Ease.InCubic);	

	}

	public void OnClickFinish()
	{
		SetArrowMoveX (this.doneArrow,false);
		AudioManager.Instance.PlaySoundEffect("UI/button_common");

		
		(buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f, false).SetEase (Ease.InBack).OnComplete (() => {
			// State 2 is checked before state 1 so the increment below can't let one click run
			// both branches.
			if (m_curState == 2)
			{
				// Adds one to the saved rateUs count and stores lvCompelete as 5 before loading
				// Map.
				int rateUsCount = PlayerPrefs.GetInt("rateUs", 0);
				PlayerPrefs.SetInt("rateUs", rateUsCount + 1);
				PlayerPrefs.SetInt("lvCompelete", 5);
				Loading.Create("Map");
			}
			
			if (m_curState == 1)
			{
				HuntShellController.Instance.view.m_isPart2 = true;
				GotoShellAbout ();
				m_curState++;
			}
			
		});

		buttonFinish.enabled = false;

	}

	public void SetArrowMoveX(GameObject obj,bool isMoveShow = true)
	{
		// Resetting to the captured rest position before reading x keeps each new loop from
		// starting at a mid-bob offset and drifting.
		doneArrow.transform.localPosition = m_donePosOld;  

		if (isMoveShow)
		{
			obj.SetActive(true);
			
			DOTween.Kill(obj.transform);
			float valueX = obj.transform.localPosition.x;
			obj.transform.DOLocalMoveX(valueX + 15, 0.5f, false).SetLoops(-1,LoopType.Yoyo);
		}
		else
		{
			DOTween.Kill(obj.transform);
			obj.SetActive(false);
		}
	}

    public void SetProgress(float progress)
    {         
        // This is the fraction already filled. At width 190 it is 0.5, so a progress of 0.4 is
        // ignored and the bar never shrinks.
        float minValue = m_progressBar.sizeDelta.x / BAR_FULL_LENGTH;

		// Values above 1 are clamped, so a progress of 1.3 tweens the width to 380.
		if (progress > minValue )
		{
		    if (progress > 1f)
		    {
		        progress = 1f;
		    }
		    DG.Tweening.DOTween.To(x => {
		        m_progressBar.sizeDelta = new Vector2(x, m_progressBar.sizeDelta.y);
		    }, m_progressBar.sizeDelta.x, progress * BAR_FULL_LENGTH, 0.15f).OnComplete(() => {
		        // One unit of slack so that float rounding at the end of the tween still counts as
		        // full.
		        if (m_progressBar.sizeDelta.x >= BAR_FULL_LENGTH -1)
					{
		            ShowProgress(false);
		            HuntShellController.Instance.view.GoBackTool();
					}
		    });
	    	
		}
    }

    public void ShowProgress(bool isShow)
	{
		DOTween.Kill (m_progress);

		if (isShow)
		{
			// Starts from the hidden spot with zero width, so each showing begins empty.
			m_progress.localPosition = m_topHidePos.localPosition;
			m_progress.gameObject.SetActive(true);
			Vector2 size = m_progressBar.sizeDelta;
			size.x = 0;
			m_progressBar.sizeDelta = size;
			m_progress.DOLocalMove(m_topshowPos.localPosition, 0.5f, false).OnComplete(() => {
				doneMoveProcess = true;
			});
		}
		else
		{

			m_progress.DOLocalMove(m_topHidePos.localPosition, 0.5f, false).OnComplete(() => {
				m_progress.gameObject.SetActive(false);
				doneMoveProcess = false;
			});
		

		}


	}

	void OnEnable()
	{
		// Subscribes while enabled; OnDisable removes the same handler so a disabled UI gets no
		// progress updates.
		Messenger.AddListener<float>("EVENT_UIEVENT_SET_PROGRESS", SetProgress);

	}

	void OnDisable()
	{
		Messenger.RemoveListener<float>("EVENT_UIEVENT_SET_PROGRESS", SetProgress);

	}

	public void UnlockIcons()
	{
       
	}

	public void UnlockLevels()
	{
		// The true argument includes inactive children, so hidden tool icons are unlocked too.
		ToolIconButton[] firstBarToolIconGroupsButton = firstContent.GetComponentsInChildren<ToolIconButton>(true);
		
		foreach (ToolIconButton item in firstBarToolIconGroupsButton)
		{
			item.Unlock();
		}
	}

	public void AllClickNo()
	{
		
	}
}
