/*
 * Drives a collapsible button menu: the shop, music, rate and home buttons sit stacked behind the
 * menu button and slide out to their placed positions, or back again, when the menu button is
 * tapped. Start records each button's placed position before collapsing them. ShowBtn and HideBtn
 * tween between those positions. Each click handler plays a short squash-and-stretch bounce and
 * acts in its completion. The music buttons mirror the "audio" PlayerPrefs value, and the shop,
 * rate and home handlers share one click lock.
 */
using UnityEngine;
using DG.Tweening;

public class BabiesUi : MonoBehaviour
{
    public RectTransform btnShop;
    public RectTransform btnMusic;
    public RectTransform btnRateus;
    public RectTransform btnMenu;
    public RectTransform btnHome;
    public RectTransform btnMusicOff;
    /// <summary>
    /// Expanded positions are read from the scene layout in Start, and ShowBtn tweens the buttons
    /// back to them.
    /// </summary>
    private Vector2 m_posShop;
    /// <summary>
    /// The music and music-off buttons both use this one position, so they land on the same spot.
    /// </summary>
    private Vector2 m_posMusic;
    private Vector2 m_posRateus;
    private Vector2 m_posReset;
    private Vector2 m_posHome;
    private Vector2 m_posMenu;
    /// <summary>
    /// True while the menu is expanded; it flips only in OnMenuClick's completion, next to the
    /// ShowBtn or HideBtn call.
    /// </summary>
    private bool m_isShow;
    /// <summary>
    /// Cached sound state set by MusicShow, where true means on; OnMusicClick uses it to pick which
    /// button to bounce and then inverts it.
    /// </summary>
    private bool m_flag;
    /// <summary>
    /// Shared lock for shop, rate and home: it is cleared when one of them starts its bounce and
    /// set again once its popup is created, so other taps on these three during the 0.5 s animation
    /// are ignored.
    /// </summary>
    private bool m_canClick = true;
    // Use this for initialization
    void Start()
    {
        // Positions must be read here, before the assignments below overwrite the buttons with the
        // menu position.
        m_posShop = btnShop.anchoredPosition;
        m_posMusic = btnMusic.anchoredPosition;
        m_posRateus = btnRateus.anchoredPosition;

        m_posHome = btnHome.anchoredPosition;
        m_posMenu = btnMenu.anchoredPosition;

        // Collapses every button onto the menu button; they stay active but their Button
        // components are disabled, so they cannot be tapped while hidden.
        btnShop.anchoredPosition = m_posMenu;
        btnMusic.anchoredPosition = m_posMenu;
        btnMusicOff.anchoredPosition = m_posMenu;
        btnRateus.anchoredPosition = m_posMenu;
       
        btnHome.anchoredPosition = m_posMenu;
        SetEnabled(btnShop.transform, false);
        SetEnabled(btnMusic.transform, false);
        SetEnabled(btnMusicOff.transform, false);
        SetEnabled(btnRateus.transform, false);
        SetEnabled(btnHome.transform, false);
    }

    /// <summary>
    /// 按钮右移，显示
    /// </summary>
    /// <param name="Speed"></param>
    public void ShowBtn(float Speed)
    {
        // DOKill(false) stops any running show or hide tween where it is without completing it, so
        // a pending HideBtn completion cannot deactivate buttons that are now showing.
        btnShop.DOKill(false);
        btnMusic.DOKill(false);
        btnMusicOff.DOKill(false);
        btnRateus.DOKill(false);
        btnHome.DOKill(false);
        // Activates exactly one of the two music buttons from the saved state; both are still
        // tweened below, so whichever is active arrives at the music slot.
        MusicShow();
        btnShop.gameObject.SetActive(true);
        
        btnRateus.gameObject.SetActive(true);
        btnHome.gameObject.SetActive(true);
        // Each button becomes clickable only when its slide finishes; OutBack overshoots slightly
        // before settling.
        btnShop.DOAnchorPos(m_posShop, Speed).SetEase(Ease.OutBack).OnComplete(() =>
        {
            SetEnabled(btnShop.transform, true);
        });

        btnMusic.DOAnchorPos(m_posMusic, Speed).SetEase(Ease.OutBack).OnComplete(() =>
        {
            SetEnabled(btnMusic.transform, true);
        });
        //Music Off
        btnMusicOff.DOAnchorPos(m_posMusic, Speed).SetEase(Ease.OutBack).OnComplete(() =>
        {
            SetEnabled(btnMusicOff.transform, true);
        });
        btnRateus.DOAnchorPos(m_posRateus, Speed).SetEase(Ease.OutBack).OnComplete(() =>
        {
            SetEnabled(btnRateus.transform, true);
        });

        btnHome.DOAnchorPos(m_posHome, Speed).SetEase(Ease.OutBack).OnComplete(() =>
        {
            SetEnabled(btnHome.transform, true);
        });
    }

    /// <summary>
    /// 按钮左移，隐藏
    /// </summary>
    /// <param name="Speed"></param>
    public void HideBtn(float Speed)
    {
        btnShop.DOKill(false);
        btnMusic.DOKill(false);
        btnMusicOff.DOKill(false);
        btnRateus.DOKill(false);
        btnHome.DOKill(false);

        // Hiding uses the default ease; on completion each button is deactivated and its Button
        // disabled, which ShowBtn later reverses.
        btnShop.DOAnchorPos(m_posMenu, Speed).OnComplete(() =>
        {
            btnShop.gameObject.SetActive(false);
            SetEnabled(btnShop.transform, false);
        });

        btnMusic.DOAnchorPos(m_posMenu, Speed).OnComplete(() =>
        {
            btnMusic.gameObject.SetActive(false);
            SetEnabled(btnMusic.transform, false);
        });
        //Off
        btnMusicOff.DOAnchorPos(m_posMenu, Speed).OnComplete(() =>
        {
            btnMusicOff.gameObject.SetActive(false);
            SetEnabled(btnMusicOff.transform, false);
        });
        btnRateus.DOAnchorPos(m_posMenu, Speed).OnComplete(() =>
        {
            btnRateus.gameObject.SetActive(false);
            SetEnabled(btnRateus.transform, false);
        });

        btnHome.DOAnchorPos(m_posMenu, Speed).OnComplete(() =>
        {
            btnHome.gameObject.SetActive(false);
            SetEnabled(btnHome.transform, false);
        });

    }

    /// <summary>
    /// Toggles only the Button component and leaves the GameObject untouched; a transform without a
    /// Button is ignored.
    /// </summary>
    public void SetEnabled(Transform trans, bool flag = false)
    {
        if (trans.GetComponent<UnityEngine.UI.Button>() != null)
        {
            trans.GetComponent<UnityEngine.UI.Button>().enabled = flag;
        }
    }

    /// <summary>
    /// 显示当前音乐状态
    /// </summary>
    public void MusicShow()
    {
        // A missing key defaults to 1, so sound counts as on until the player first toggles it.
        m_flag = PlayerPrefs.GetInt("audio", 1) == 1;
        if (m_flag)
        {
            btnMusicOff.gameObject.SetActive(false);
            btnMusic.gameObject.SetActive(true);
        }
        else
        {
            btnMusicOff.gameObject.SetActive(true);
            btnMusic.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Here the argument means mute: true stores 0 and sets the listener volume to 0, the opposite
    /// polarity to m_flag.
    /// </summary>
    private void OnAudioChange(bool flag)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1.0f, 0);
        PlayerPrefs.SetInt("audio", flag ? 0 : 1);
        AudioListener.volume = flag ? 0 : 1;
        PlayerPrefs.Save();
    }

    public void OnMenuClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1.0f, 0);
        // The bounce assumes a resting scale of 2: it squashes to (2.05, 1.95), stretches to
        // (1.95, 2.05), then returns to (2, 2) over 0.15 + 0.2 + 0.15 = 0.5 s.
        float scale = 2.0f;
        //动效
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(btnMenu.transform.DOScale(new Vector3(scale + 0.05f, scale - 0.05f, 1), 0.15f));
        mySequence.Append(btnMenu.transform.DOScale(new Vector3(scale - 0.05f, scale + 0.05f, 1), 0.2f));
        mySequence.Append(btnMenu.transform.DOScale(new Vector3(scale, scale, 1), 0.15f));
        mySequence.Play();
        // There is no click lock here: each tap builds its own sequence and each completion
        // toggles m_isShow, so two quick taps expand and then collapse the menu.
        mySequence.OnComplete(() =>
        {
            if (!m_isShow)
            {
                ShowBtn(0.5f);
                m_isShow = true;
            }
            else
            {
                HideBtn(0.5f);
                m_isShow = false;
            }
        });
    }
    /// <summary>
    /// 商店
    /// </summary>

    public void OnShopClick()
    {
        if (!m_canClick)
        {
            return;
        }
        m_canClick = false;
        float scale = 2.0f;
        //动效
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(btnShop.transform.DOScale(new Vector3(scale + 0.05f, scale - 0.05f, 1), 0.15f));
        mySequence.Append(btnShop.transform.DOScale(new Vector3(scale - 0.05f, scale + 0.05f, 1), 0.2f));
        mySequence.Append(btnShop.transform.DOScale(new Vector3(scale, scale, 1), 0.15f));
        mySequence.Play();
        mySequence.OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1.0f, 0);
            // The popup prefab is loaded from Resources and parented under the object tagged
            // Canvas; SetParent keeps the world transform, so local scale and position are reset
            // afterwards.
            Transform IapObj = Instantiate(Resources.Load<Transform>("IapPopUp"));
            IapObj.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            IapObj.localScale = Vector3.one;
            IapObj.localPosition = Vector3.zero;
            // Released once the popup exists, not when it closes.
            m_canClick = true;
        });
    }

    public void OnRateusClick()
    {
        if (!m_canClick)
        {
            return;
        }
        m_canClick = false;
        float scale = 2.0f;
        //动效
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(btnRateus.transform.DOScale(new Vector3(scale + 0.05f, scale - 0.05f, 1), 0.15f));
        mySequence.Append(btnRateus.transform.DOScale(new Vector3(scale - 0.05f, scale + 0.05f, 1), 0.2f));
        mySequence.Append(btnRateus.transform.DOScale(new Vector3(scale, scale, 1), 0.15f));
        mySequence.Play();
        mySequence.OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1.0f, 0);
            RateUsPopUp rateUsPopup = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
            rateUsPopup.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            rateUsPopup.transform.localScale = Vector3.one;
            rateUsPopup.transform.localPosition = Vector3.zero;
            m_canClick = true;
        });
    }

    /// <summary>
    /// 音乐
    /// </summary>
    public void OnMusicClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1.0f, 0);
        float scale = 2.0f;
        // Bounces whichever button is currently visible, according to the cached state.
        Transform targetTrans = m_flag ?   btnMusic.transform :btnMusicOff.transform;
        
        //动效
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(targetTrans.DOScale(new Vector3(scale + 0.05f, scale - 0.05f, 1), 0.15f));
        mySequence.Append(targetTrans.DOScale(new Vector3(scale - 0.05f, scale + 0.05f, 1), 0.2f));
        mySequence.Append(targetTrans.DOScale(new Vector3(scale, scale, 1), 0.15f));
        mySequence.Play();
        mySequence.OnComplete(() =>
        {
            // Example: with sound on, m_flag becomes false, 0 is saved, the volume drops to 0, and
            // MusicShow then shows the off button.
            m_flag = !m_flag;
            PlayerPrefs.SetInt("audio", m_flag ? 1 : 0);
            AudioListener.volume = m_flag ? 1 : 0;
            PlayerPrefs.Save();
            MusicShow();
        });
    }
    /// <summary>
    /// 返回主页
    /// </summary>
    public void OnHomeClick()
    {
        if (!m_canClick)
        {
            return;
        }
        m_canClick = false;
        float scale = 2.0f;

        //动效
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(btnHome.transform.DOScale(new Vector3(scale + 0.05f, scale - 0.05f, 1), 0.15f));
        mySequence.Append(btnHome.transform.DOScale(new Vector3(scale - 0.05f, scale + 0.05f, 1), 0.2f));
        mySequence.Append(btnHome.transform.DOScale(new Vector3(scale, scale, 1), 0.15f));
        mySequence.Play();
        mySequence.OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1.0f, 0);
            BackMapAlertPopController backMapAlert = BackMapAlertPopController.CreateAlert();
            backMapAlert.OnChangeWord(false);
            // The lock is released as soon as the alert is created, before the player answers it.
            m_canClick = true;
            backMapAlert.Show((value) =>
            {
                // Only a true answer leaves the scene, through a Loading object given HomePage as
                // its target.
                if (value)
                {
                    Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                    loading.nextScene = "HomePage";
                }
            });
        });
    }
}
