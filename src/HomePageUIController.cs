/*
 * Controls the home page buttons and taps on the logo and play button. Start records each button's
 * resting position, moves the buttons off their spots so that ShowOtherButtons can tween them
 * back, and binds the sound toggle to the stored "audio" preference. The shop and rate-us buttons
 * instantiate popups from Resources under the object tagged "Canvas". A play tap runs a squash
 * animation once, then creates a Loading object that moves to the story scene.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class HomePageUIController : MonoBehaviour
{

    public RectTransform btnShop;

    public RectTransform btnSound;

    public RectTransform btnPrivacy;

    public RectTransform btnRateus;

    /// <summary>
    /// Resting anchored positions captured in Start, used as tween targets by ShowOtherButtons.
    /// </summary>
    private Vector2 m_shopPos;

    private Vector2 m_soundPos;

    private Vector2 m_privacyPos;

    private Vector2 m_rateUsPos;

    void Start()
    {
        m_shopPos = btnShop.anchoredPosition;

        m_soundPos = btnSound.anchoredPosition;

        m_privacyPos = btnPrivacy.anchoredPosition;

        m_rateUsPos = btnRateus.anchoredPosition;

        // Sound and privacy start 200 units above their rest spot and shop 200 units to the left;
        // ShowOtherButtons must be called to bring them back.
        btnSound.anchoredPosition += new Vector2(0, 200);

        btnPrivacy.anchoredPosition += new Vector2(0, 200);

        btnShop.anchoredPosition += new Vector2(-200, 0);

        // Rate-us starts at the shop's already shifted position, so both slide in from the same
        // point to their own rest spots.
        btnRateus.anchoredPosition = btnShop.anchoredPosition;

        // A stored value of 1, the default, means sound on, so the toggle's isOn state means
        // muted: audio 1 gives isOn false.
        int audio = PlayerPrefs.GetInt("audio", 1);

        btnSound.GetComponent<Toggle>().isOn = audio == 0 ? true : false;

        // The listener is added after isOn is set, so loading the preference does not fire
        // OnAudioChange or its click sound.
        btnSound.GetComponent<Toggle>().onValueChanged.AddListener(OnAudioChange);
    }

    public void ShowOtherButtons()
    {
        btnPrivacy.DOAnchorPos(m_privacyPos, 0.5f, false);

        btnSound.DOAnchorPos(m_soundPos, 0.5f, false);

        // Only shop and rate-us use the OutBack ease; privacy and sound use the default ease.
        btnShop.DOAnchorPos(m_shopPos, 0.5f, false).SetEase(Ease.OutBack);

        btnRateus.DOAnchorPos(m_rateUsPos, 0.5f, false).SetEase(Ease.OutBack);
    }

    public void OnClickShop()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Transform iapPopup = Instantiate(Resources.Load<Transform>("IapPopUp"));
        iapPopup.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        iapPopup.localScale = Vector3.one;
        iapPopup.localPosition = Vector3.zero;
    }

    void OnAudioChange(bool flag)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSound.GetComponent<Toggle>().isOn = flag;
        // Inverts the flag: a muted toggle stores 0 and sets the global listener volume to 0;
        // unmuted stores 1 and volume 1.
        PlayerPrefs.SetInt("audio", flag ? 0 : 1);
        AudioListener.volume = flag ? 0 : 1;
        PlayerPrefs.Save();
    }

    public void ShowPrivacy()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Application.OpenURL("https://www.game-studio.example/privacy/");
    }

    public void ShowRateus()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        RateUsPopUp rateUs = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
        rateUs.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        rateUs.transform.localScale = Vector3.one;
        rateUs.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Guards the play button so the animation and scene change happen only once per page.
    /// </summary>
    private bool m_isPlay = true;

    /// <summary>
    /// Chooses the action by the touched object's name; other names are ignored.
    /// </summary>
    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        switch (evt.pointerOnObject.name)
        {
            case "Logo":
                // The collider is turned off for the squash and turned back on in OnComplete, so
                // repeated taps cannot stack sequences.
                evt.pointerOnObject.GetComponent<Collider2D>().enabled = false;

                AudioManager.Instance.PlaySoundEffect("UI/show");

                ParticleSystem ps = evt.pointerOnObject.GetComponentInChildren<ParticleSystem>();
                if (ps)
                {
                    ps.Play();
                }

                float defaultScale = 0.9f;

                Sequence seq = DOTween.Sequence();
                // Squashes to 0.95×0.85, stretches to 0.85×0.95, then returns to 0.9 over 0.5 s in
                // total.
                seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(defaultScale + 0.05f,
                    defaultScale - 0.05f, 1f), 0.15f));
                seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(defaultScale - 0.05f,
                    defaultScale + 0.05f, 1f), 0.2f));
                seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(defaultScale, defaultScale, 1f), 0.15f));
                seq.Play();
                seq.OnComplete(() => { evt.pointerOnObject.GetComponent<Collider2D>().enabled = true; });
                AudioManager.Instance.PlayMusic("VO/pre1_home/title");
                break;
            case "PlayBtn":
                if (m_isPlay)
                {
                    m_isPlay = false;
                    AudioManager.Instance.PlaySoundEffect("VO/pre1_home/play");
                    float defaultScale1 = 1f;

                    Transform tra = evt.pointerOnObject.transform;
                    seq = DOTween.Sequence();
                    seq.Append(tra.DOScale(new Vector3(defaultScale1 + 0.1f, defaultScale1 - 0.1f, 1f), 0.2f));
                    seq.Append(tra.DOScale(new Vector3(defaultScale1 - 0.1f, defaultScale1 + 0.1f, 1f), 0.2f));
                    seq.Append(tra.DOScale(new Vector3(defaultScale1, defaultScale1, 1f), 0.15f));
                    seq.Play();
                    seq.OnComplete(() =>
                    {

                        AudioManager.Instance.PlaySoundEffect("VO/pre1_home/play click");
                        NextScene();
                    });
                }
                break;
        }
    }

    /// <summary>
    /// The Loading object is given "StoryPage" as its next scene and a 1.6 s delay.
    /// </summary>
    void NextScene()
    {
        Loading ldingScene = Instantiate(Resources.Load<Loading>("Loading"));
        ldingScene.nextScene = "StoryPage";
        ldingScene.delay = 1.6f;
    }

}
