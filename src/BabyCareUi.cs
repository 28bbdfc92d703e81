/*
 * Drives the care scene's interface with DOTween slides for the tool bar and select panels. It
 * keeps a per-button highlight state in two lists matched by position, fills a progress bar from a
 * messenger event, and shows a finish button that saves counters and loads the map. FindBtnIndex
 * turns a pressed Transform from barAboutIndex into the index that OnBarSelect, IsSelect,
 * OnBtnDone and BtnDoneIs use on barAboutBg. SetProgress only lets the bar grow, and once the bar
 * is full it hides the bar and reports completion to the controller's view. The finish button
 * stays disabled while it slides.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BabyCareUi : MonoBehaviour
{
    public RectTransform uiBar;
    public RectTransform firSelectTrans;
    public RectTransform secSelectTrans;
    public RectTransform firstContent;
    public List<Transform> barAboutIndex;
    public List<GameObject> barAboutBg;
    public Button buttonFinish;

    public GameObject doneArrow;

    private Vector3 m_donePosOld;

    private Transform m_progress;
    private Transform m_topshowPos;
    private Transform m_topHidePos;
    private RectTransform m_progressBar;
    /// <summary>
    /// Width of a completely filled bar, onto which SetProgress maps a fraction from 0 to 1.
    /// </summary>
    private const float BAR_FULL_LENGTH = 380f;
    public Transform AnchorTop;
    public bool doneMoveProcess;

    public Toggle pump;
    public Toggle pants;
    public GameObject TowelObj;
    public GameObject SpongeObj;
    public GameObject PantsObj;
    public GameObject PliersObj;
    public GameObject ScreenObj;
    public GameObject PumpObj;
    public RectTransform kd;
    /// <summary>
    /// Starts at -150, and each BeHappy call adds 50, so the first call moves kd to x = -100 and
    /// the second to x = -50.
    /// </summary>
    private float kdOldPosX = -150;

    private void Awake()
    {
        // Children are looked up by name, and m_progressBar is only assigned when a child named
        // Progress exists.
        m_progress = AnchorTop.Find("Progress");
        if (m_progress)
        {
            m_progressBar = m_progress.Find("Bar").GetComponent<RectTransform>();
        }

        m_topshowPos = AnchorTop.Find("ShowPos");
        m_topHidePos = AnchorTop.Find("HidePos");
    }

    private void Start()
    {
        // Saves the arrow's resting spot so SetArrowMoveX can put it back before starting a new
        // bounce.
        m_donePosOld = doneArrow.transform.localPosition;
    }

    //宝宝开心
    public void BeHappy()
    {
        kdOldPosX += 50;
        kd.DOAnchorPos(new Vector3(kdOldPosX, -23, 0), 1f, false);
    }

    public void SetPumpTrue()
    {
        pump.isOn = false;
    }

    public void SetPantsTrue()
    {
        pants.isOn = false;
    }

    public void ShowFirSelect()
    {
        // DOKill stops any running slide on the same RectTransform so that two tweens never drive
        // it at once.
        uiBar.DOKill();
        uiBar.DOAnchorPosY(-50, 0.75f).SetEase(Ease.InSine).OnComplete(delegate
        {
        });
    }

    public void HideSecSelect()
    {
        secSelectTrans.DOKill();
        secSelectTrans.DOAnchorPosY(9, 0.45f).SetEase(Ease.InSine).OnComplete(delegate
        {
            uiBar.DOKill();
            uiBar.DOAnchorPosY(-300f, 0.3f).SetEase(Ease.InSine).OnComplete(delegate
            {
            });
        });
    }

    public void ChangeSelect()
    {
        secSelectTrans.DOKill();
        // The panel slides up, then the bar drops to -250 while the first-play tools are swapped
        // for the others, and then the bar returns to -50, the same height ShowFirSelect uses.
        secSelectTrans.DOAnchorPosY(9, 0.45f).SetEase(Ease.InSine).OnComplete(delegate
        {
            uiBar.DOKill();
            uiBar.DOAnchorPosY(-250f, 0.3f).SetEase(Ease.InSine).OnComplete(delegate
            {
                TowelObj.SetActive(false);
                SpongeObj.SetActive(false);
                PantsObj.SetActive(false);
                //非首次游戏的显示
                PliersObj.SetActive(true);
                ScreenObj.SetActive(true);
                PumpObj.SetActive(true);

                uiBar.DOKill();
                uiBar.DOAnchorPosY(-50, 0.75f).SetEase(Ease.InSine).OnComplete(delegate
                {
                });
            });
        });
    }


    public void OnBarSelect(Transform bar)
    {
        int barIndex = FindBtnIndex(bar);
        if (barIndex == -1)
        {
            return;
        }

        // Every background is switched on and only the chosen one is switched off, so an inactive
        // background marks the current choice.
        foreach (GameObject item in barAboutBg)
        {
            item.SetActive(true);
        }

        if (barIndex >= 0 && barIndex < barAboutBg.Count)
        {
            barAboutBg[barIndex].SetActive(false);
        }
    }

    public bool IsSelect(Transform bar)
    {
        int barIndex = FindBtnIndex(bar);
        if (barIndex == -1)
        {
            return true;
        }

        // Returns the background's active state, so the result is false only for the button last
        // chosen in OnBarSelect. An unknown button gives true.
        if (barIndex >= 0 && barIndex < barAboutBg.Count)
        {
            return barAboutBg[barIndex].activeSelf;
        }
        return true;
    }

    public void AllLight()
    {
        foreach (GameObject item in barAboutBg)
        {
            item.SetActive(true);
        }
    }

    public void OnBtnDone(Transform bar)
    {
        int barIndex = FindBtnIndex(bar);
        if (barIndex >= 0 && barIndex < barAboutBg.Count)
        {
            barAboutBg[barIndex].SetActive(true);
            // Relights the background and activates the sibling named "done", which BtnDoneIs
            // reads back. DoneCountEvent fires on every call.
            barAboutBg[barIndex].transform.parent.Find("done").gameObject.SetActive(true);
            BabyCareController.Instance.view.DoneCountEvent();
        }
    }

    public int FindBtnIndex(Transform bar)
    {
        // Returns -1 when either list is empty or the bar is not listed. Otherwise it returns the
        // first matching position.
        if (barAboutIndex == null || barAboutIndex.Count <= 0)
        {
            return -1;
        }
        int barIndex = -1;
        for (int i = 0; i < barAboutIndex.Count; i++)
        {
            if (bar == barAboutIndex[i])
            {
                barIndex = i;
                break;
            }
        }

        if (barIndex == -1 || barAboutBg == null || barAboutBg.Count <= 0)
        {
            return -1;
        }
        return barIndex;
    }

    public bool BtnDoneIs(Transform bar)
    {
        int barIndex = FindBtnIndex(bar);
        if (barIndex >= 0 && barIndex < barAboutBg.Count)
        {
            return barAboutBg[barIndex].transform.parent.Find("done").gameObject.activeSelf;
        }
        return false;
    }

    public void ShowFinishBtn()
    {
        // The button stays disabled through the 0.5 s delay and the 0.75 s slide, and is
        // re-enabled together with the arrow only when the slide completes.
        buttonFinish.enabled = false;
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.75f).SetDelay(0.5f).SetEase(Ease.InSine).OnComplete(delegate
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
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.OutCubic);
    }

    public void OnClickFinish()
    {
        SetArrowMoveX(doneArrow, false);
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        buttonFinish.enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/button_pop up close");
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InOutCubic).OnComplete(delegate
        {
            // Adds one to the rateUs counter and sets lvCompelete to 1 before loading the Map
            // scene.
            int rateUs = PlayerPrefs.GetInt("rateUs", 0);
            PlayerPrefs.SetInt("rateUs", rateUs + 1);
            PlayerPrefs.SetInt("lvCompelete", 1);
            Loading.Create("Map", 1f);
        });
    }


    public void SetArrowMoveX(GameObject obj, bool isMoveShow = true)
    {
        // Restoring the saved position first keeps repeated calls from adding up offsets. A loop
        // count of -1 makes the 15-unit yoyo bounce until it is killed.
        doneArrow.transform.localPosition = m_donePosOld;
        if (isMoveShow)
        {
            obj.SetActive(true);
            obj.transform.DOKill();
            float x = obj.transform.localPosition.x;
            obj.transform.DOLocalMoveX(x + 15, 0.5f).SetLoops(-1,LoopType.Yoyo);
        }
        else
        {
            obj.transform.DOKill();
            obj.SetActive(false);
        }
    }

    public void SetProgress(float progress)
    {
        // Dividing by BAR_FULL_LENGTH turns the bar's current width into a fill fraction,
        // for example 190 gives 0.5. A lower progress is ignored, so the bar only grows.
        float thresholdProgress = m_progressBar.sizeDelta.x / BAR_FULL_LENGTH;
        if (progress > thresholdProgress)
        {
            // Clamps overshoot, so a progress of 1.3 still ends at a width of 380.
            if (progress > 1) progress = 1;
            DOTween.To((x) =>
            {
                m_progressBar.sizeDelta = new Vector2(x, m_progressBar.sizeDelta.y);
            }, m_progressBar.sizeDelta.x, progress * BAR_FULL_LENGTH, 0.15f)
            .OnComplete(delegate
            {
                // A full fill ends at 380, so this passes only when the bar is full. Later calls
                // with progress 1 fail the growth check above, because 1 > 1 is false.
                if (m_progressBar.sizeDelta.x >= 379)
                {
                    ShowProgress(false);
                    BabyCareController.Instance.view.CleanCompelete();
                }
            });
        }
    }

    public void ShowProgress(bool isShow)
    {
        m_progress.DOKill();
        if (isShow)
        {
            // Starts from the hidden spot with zero width. doneMoveProcess becomes true only after
            // the slide in finishes, and false after the slide out.
            m_progress.localPosition = m_topHidePos.localPosition;
            m_progress.gameObject.SetActive(true);
            Vector3 sizeDelta = m_progressBar.sizeDelta;
            sizeDelta.x = 0;
            m_progressBar.sizeDelta = sizeDelta;

            m_progress.DOLocalMove(m_topshowPos.localPosition, 0.5f)
                .OnComplete(delegate
                {
                    doneMoveProcess = true;
                });
        }
        else
        {

            m_progress.DOLocalMove(m_topHidePos.localPosition, 0.5f)
                .OnComplete(delegate
                {
                    m_progress.gameObject.SetActive(false);
                    doneMoveProcess = false;
                });
        }
    }

    private void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so progress events move the bar only
        // while this component is enabled.
        Messenger.AddListener<float>("EVENT_UIEVENT_SET_PROGRESS", SetProgress);
    }

    private void OnDisable()
    {

        Messenger.RemoveListener<float>("EVENT_UIEVENT_SET_PROGRESS", SetProgress);
    }

    //解锁其余关卡
    public void UnlockLevels()
    {
        // Passing true also finds buttons on inactive children, so hidden tools get unlocked too.
        foreach (ToolIconButton item in firstContent.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
    }
}
