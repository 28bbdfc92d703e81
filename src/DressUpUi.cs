/*
 * Animates the dress-up screen with DOTween. The main bar slides in, and a chosen category's icon
 * bar moves into the second panel. The finish button, with its bobbing arrow, saves the view and
 * loads the Map scene. Start shows boy or girl category buttons by the parity of curBabyId. kd
 * moves in steps of 50 between -150 and 150. The unlock methods unlock every ToolIconButton under
 * the listed containers, inactive ones included.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DressUpUi : MonoBehaviour
{
    public RectTransform uiBar;
    public RectTransform firSelectTrans;
    public RectTransform secSelectTrans;
    public RectTransform secondContent;
    public RectTransform firstContent;
    private Vector3 m_judgeFirPos;
    /// <summary>
    /// Set true when ShowFirSelect's slide completes, and false after HideSecSelect's bar exit
    /// completes.
    /// </summary>
    private bool m_uiBarCompelete;
    /// <summary>
    /// Parallel to barAboutBg: selecting barAboutIndex[i] hides barAboutBg[i].
    /// </summary>
    public List<RectTransform> barAboutIndex;
    public List<GameObject> barAboutBg;

    public Button buttonFinish;
    public GameObject doneArrow;
    public GameObject boyHat;
    public GameObject girlHat;
    public GameObject boyCloth;
    public GameObject girlCloth;
    public GameObject boyMask;
    public GameObject girlMask;
    public GameObject GirlClothIcons;
    public GameObject BoyClothIcons;
    public GameObject SwimRingIcons;
    public GameObject GirlGlassesIcons;
    public GameObject BoyGlassesIcons;
    public GameObject GirlHatIcons;
    public GameObject BoyHatIcons;
    public GameObject ToyIcons;

    public RectTransform kd;

    /// <summary>
    /// kd's x position, kept within -150..150 and starting at the low end. Example: from -150, four
    /// BeHappy calls give -100, -50, 0, 50; further calls stop at 150.
    /// </summary>
    private float kdOldPosX = -150;
    /// <summary>
    /// Captured in Start. SetArrowMoveX snaps back to it before each yoyo, so repeated shows don't
    /// drift 15 further each time.
    /// </summary>
    private Vector3 m_donePosOld = Vector3.zero;

    void Start()
    {
        m_donePosOld = doneArrow.transform.localPosition;
        // Even ids (2, 4) are girls, matching savedGirl1 and savedGirl2 in BodyPart.
        bool isgirl = GameManager.Instance.curBabyId % 2 == 0;

        boyHat.SetActive(!isgirl);
        boyCloth.SetActive(!isgirl);
        boyMask.SetActive(!isgirl);
        girlHat.SetActive(isgirl);
        girlCloth.SetActive(isgirl);
        girlMask.SetActive(isgirl);
    }

    public void BeHappy()
    {
        kdOldPosX += 50;
        if (kdOldPosX > 150) kdOldPosX = 150;
        kd.DOAnchorPos(new Vector3(kdOldPosX, -23f,0), 1f);
    }

    public void BeUnHappy()
    {
        kdOldPosX -= 50;
        if (kdOldPosX < -150) kdOldPosX = -150;
        kd.DOAnchorPos(new Vector3(kdOldPosX, -23f, 0), 1f);
    }

    public void GoBeHappy()
    {
        kdOldPosX = 150;
        kd.DOAnchorPos(new Vector3(kdOldPosX, -23f, 0), 1f);
    }

    public void GoBeUnhappy()
    {
        kdOldPosX = -150;
        kd.DOAnchorPos(new Vector3(kdOldPosX, -23f, 0), 1f);
    }

    public void ShowFirSelect()
    {
        uiBar.DOKill();
        uiBar.DOAnchorPosY(-50f, .75f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            m_judgeFirPos = firstContent.transform.localPosition;
            m_uiBarCompelete = true;
        });
    }

    public void ShowSecSelect(RectTransform bar)
    {
        // Only one bar sits in secondContent at a time: the previous one is parked before this one
        // is added.
        ClearSecondbar();
        OnBarSelect(bar);

        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;
        // Example: a bar 900 wide starts at x = -300 and slides to 650 with an overshoot; the
        // panel is resized to the bar's width.
        bar.anchoredPosition = new Vector2(-bar.sizeDelta.x / 3, 0);
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = new Vector2(225, 0);
        secondContent.gameObject.SetActive(true);
        secSelectTrans.DOKill();
        secSelectTrans.DOAnchorPosY(88f, .75f).SetEase(Ease.OutCubic);

        bar.DOKill();
        float delayTime = secSelectTrans.localScale.y < 0.5f ? 0.5f : 0;
        bar.DOAnchorPosX(650, 0.7f).SetDelay(delayTime).SetEase(Ease.OutBack);
    }

    public void HideSecSelect()
    {
        secSelectTrans.DOKill();
        // The second panel drops to y = 9 first; only then does the main bar leave, almost
        // instantly, to y = -300.
        secSelectTrans.DOAnchorPosY(9f, .45f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            uiBar.DOKill();
            uiBar.DOAnchorPosY(-300f, .01f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                m_uiBarCompelete = false;
            });
        });
    }
    void ClearSecondbar()
    {
        if (secondContent.childCount > 0)
        {
            // Only the first child is parked. It moves under this object to (2000, 2000) and is
            // deactivated, so ShowSecSelect can bring it back later.
            RectTransform child = secondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows every background, then hides the one paired with bar. A bar not in barAboutIndex, or
    /// an empty list, leaves the backgrounds unchanged. Example: barAboutIndex[2] hides
    /// barAboutBg[2]; if barAboutBg has fewer than three entries, all are shown.
    /// </summary>
    private void OnBarSelect(RectTransform bar)
    {
        if (barAboutIndex == null || barAboutIndex.Count <= 0) return;
        int index = -1;
        for (int i = 0; i < barAboutIndex.Count; i++)
        {
            if (bar == barAboutIndex[i])
            {
                index = i;
                break;
            }
        }
        if (index == -1) return;
        if (barAboutBg == null || barAboutBg.Count <= 0) return;
        foreach (var obj in barAboutBg)
        {
            obj.SetActive(true);
        }
        if (index >= 0 && index < barAboutBg.Count)
            barAboutBg[index].SetActive(false);
    }

    public void ShowFinishBtn()
    {
        // Clicks stay blocked until the slide ends, 1.25 s later (0.5 s delay + 0.75 s). Then the
        // arrow starts bobbing and the button is enabled.
        buttonFinish.enabled = false;
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.75f).SetEase(Ease.OutCubic).SetDelay(0.5f).OnComplete(() =>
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
            // Save runs as a coroutine on this object, started in the same callback that begins
            // loading Map. rateUs counts finishes.
            StartCoroutine(DressUpController.Instance.view.Save());
            int rate = PlayerPrefs.GetInt("rateUs", 0);
            PlayerPrefs.SetInt("rateUs", rate + 1);
            PlayerPrefs.SetInt("lvCompelete", 2);
            Loading.Create("Map", 1f);
        });
        // Disabled right after the exit tween starts, so further clicks are ignored.
        buttonFinish.enabled = false;
    }

    public void SetArrowMoveX(GameObject obj, bool isMoveShow = true)
    {
        // Always resets doneArrow, whatever obj is. When shown, obj then bobs 15 units right and
        // back forever; hiding kills the tween and deactivates obj.
        doneArrow.transform.localPosition = m_donePosOld;
        if (isMoveShow)
        {
            obj.SetActive(true);
            obj.transform.DOKill();
            float startX = obj.transform.localPosition.x;
            obj.transform.DOLocalMoveX(startX + 15, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            obj.transform.DOKill();
            obj.SetActive(false);
        }
    }

    public void UnlockIcons()
    {
        // Passing true includes inactive children, so icons in hidden groups are unlocked too.
        foreach (var item in GirlClothIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in BoyClothIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in BoyGlassesIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in BoyHatIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in GirlGlassesIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in GirlHatIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in ToyIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in SwimRingIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
    }

    public void UnlockLevels()
    {
        foreach (var item in firstContent.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
    }
}
