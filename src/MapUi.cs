/*
 * A collapsible menu whose shop, music, rate and home buttons fan out from the menu button. Start
 * records each button's laid-out position, stacks every button on the menu button and disables
 * their Button components. OnMenuClick toggles between ShowBtn, which tweens them back out and
 * re-enables each on arrival, and HideBtn, which tweens them home, deactivates and disables them.
 * Each click handler first plays a squash-and-stretch scale sequence and acts only when it
 * completes; shop, rate and home share m_canClick to drop repeat taps. Music state lives in
 * PlayerPrefs "audio" (1 on, 0 off), mirrored by AudioListener.volume and by which music button is
 * active.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MapUi : MonoBehaviour {

	/// <summary>
	/// btnMusic and btnMusicOff share one slot, and MusicShow keeps only one of them active.
	/// </summary>
	public RectTransform btnShop;
	public RectTransform btnMusic;
	public RectTransform btnRateus;
	public RectTransform btnMenu;
	public RectTransform btnHome;
	public RectTransform btnMusicOff;
	/// <summary>
	/// Authored positions captured in Start and used as fly-out targets; m_posMenu is where the
	/// buttons collapse to.
	/// </summary>
	private Vector2 m_posShop;
	private Vector2 m_posMusic;
	private Vector2 m_posRateus;
	private Vector2 m_posReset;
	private Vector2 m_posHome;
	private Vector2 m_posMenu;

	/// <summary>
	/// True while the buttons are fanned out; flipped only when the menu tap's bounce completes.
	/// </summary>
	private bool m_isShow = false;
	/// <summary>
	/// Cached music state: true means audio on, matching PlayerPrefs "audio" equal to 1.
	/// </summary>
	private bool m_flag = false;
	/// <summary>
	/// Set false when shop, rate or home is tapped and true again when that tap's sequence
	/// completes, so taps on any of the three in between are ignored.
	/// </summary>
	private bool m_canClick = true;


	void Start()
	{
		// btnMusicOff gets no stored position of its own; ShowBtn sends it to btnMusic's spot.
		m_posShop = btnShop.anchoredPosition;
		m_posMusic = btnMusic.anchoredPosition;
		m_posRateus = btnRateus.anchoredPosition;
		m_posHome = btnHome.anchoredPosition;
		m_posMenu = btnMenu.anchoredPosition;

		// Every button starts collapsed on the menu button with its Button disabled, so nothing
		// can be pressed until a ShowBtn tween arrives.
		btnShop.anchoredPosition = m_posMenu;
		btnMusic.anchoredPosition = m_posMenu;
		btnMusicOff.anchoredPosition = m_posMenu;
		btnRateus.anchoredPosition = m_posMenu;
		btnHome.anchoredPosition = m_posMenu;

		SetEnabled(btnShop.transform);
		SetEnabled(btnMusic.transform);
		SetEnabled(btnMusicOff.transform);
		SetEnabled(btnRateus.transform);
		SetEnabled(btnHome.transform);

	}


	//展示按钮动画
	public void ShowBtn(float Speed)
	{
		// Running tweens are killed first so a hide still in flight cannot finish and deactivate a
		// button that is being shown.
		btnShop.DOKill();
		btnMusic.DOKill();
		btnMusicOff.DOKill();
		btnRateus.DOKill();
		btnHome.DOKill();
		// The music buttons are not activated here; MusicShow activates the one matching the saved
		// audio state.
		MusicShow();

		btnShop.gameObject.SetActive(true);
		btnRateus.gameObject.SetActive(true);
		btnHome.gameObject.SetActive(true);
		// Each Button is re-enabled only when its OutBack tween arrives, so taps during the
		// fly-out are ignored.
		btnShop.DOAnchorPos(m_posShop, Speed).SetEase(Ease.OutBack).OnComplete(delegate(){SetEnabled(btnShop.transform,true);});
		btnMusic.DOAnchorPos(m_posMusic, Speed).SetEase(Ease.OutBack).OnComplete(delegate(){SetEnabled(btnMusic.transform,true);});
		btnMusicOff.DOAnchorPos(m_posMusic, Speed).SetEase(Ease.OutBack).OnComplete(delegate(){SetEnabled(btnMusicOff.transform,true);});		
		btnRateus.DOAnchorPos(m_posRateus, Speed).SetEase(Ease.OutBack).OnComplete(delegate(){SetEnabled(btnRateus.transform,true);});
		btnHome.DOAnchorPos(m_posHome, Speed).SetEase(Ease.OutBack).OnComplete(delegate(){SetEnabled(btnHome.transform,true);});
	}

	//隐藏按钮动画
	public void HideBtn(float Speed)
	{
		btnShop.DOKill();
		btnMusic.DOKill();
		btnMusicOff.DOKill();
		btnRateus.DOKill();
		btnHome.DOKill();
		// On arrival each button is deactivated and its Button disabled, the same state Start
		// leaves it in.
		btnShop.DOAnchorPos(m_posMenu, Speed).OnComplete(delegate(){btnShop.gameObject.SetActive(false);SetEnabled(btnShop.transform);});
		btnMusic.DOAnchorPos(m_posMenu, Speed).OnComplete(delegate(){btnMusic.gameObject.SetActive(false);SetEnabled(btnMusic.transform);});
		btnMusicOff.DOAnchorPos(m_posMenu, Speed).OnComplete(delegate(){btnMusicOff.gameObject.SetActive(false);SetEnabled(btnMusicOff.transform);});
		btnRateus.DOAnchorPos(m_posMenu, Speed).OnComplete(delegate(){btnRateus.gameObject.SetActive(false);SetEnabled(btnRateus.transform);});
		btnHome.DOAnchorPos(m_posMenu, Speed).OnComplete(delegate(){btnHome.gameObject.SetActive(false);SetEnabled(btnHome.transform);});
	}

	/// <summary>
	/// Only the Button component is toggled, not the GameObject; omitting flag disables it, and a
	/// transform with no Button is left untouched.
	/// </summary>
	public void SetEnabled(Transform trans, bool flag = false)
	{
		if (trans.GetComponent<Button>() != null) {
			trans.GetComponent<Button>().enabled = flag;
		}
	}

	public void MusicShow()
	{
		// A missing "audio" key reads as 1, so audio counts as on until the player turns it off.
		m_flag = (PlayerPrefs.GetInt("audio", 1) == 1);
		if (m_flag) {
			btnMusicOff.gameObject.SetActive(false);
			btnMusic.gameObject.SetActive (true);
		} else {
			btnMusicOff.gameObject.SetActive (true);
			btnMusic.gameObject.SetActive (false);
		}
	}

	//背景音乐开关改变
	void OnAudioChange(bool flag)
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		// The flag is inverted here: true writes 0 and mutes the listener, false writes 1 and
		// restores full volume.
		PlayerPrefs.SetInt("audio", (flag ? 0 : 1));
		AudioListener.volume = (flag ? 0 : 1);
		PlayerPrefs.Save();
	}

	//菜单点击
	public void OnMenuClick()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		// The bounce goes 2.05×1.95, then 1.95×2.05, then 2×2, over 0.15 + 0.2 + 0.15 = 0.5 s, so
		// the button is expected to rest at scale 2; the other handlers use the same pattern.
		float value = 2f;
		Sequence mySequence = DOTween.Sequence ();
		mySequence.Append (btnMenu.transform.DOScale (new Vector3(value + 0.05f, value - 0.05f, 1), 0.15f));
		mySequence.Append (btnMenu.transform.DOScale (new Vector3(value - 0.05f, value + 0.05f, 1), 0.2f));
		mySequence.Append (btnMenu.transform.DOScale (new Vector3(value, value, 1), 0.15f));
		mySequence.Play ();

		// The show or hide toggle runs only after the bounce completes; this handler has no
		// m_canClick check.
		mySequence.OnComplete(delegate {
			if (!m_isShow) {
				ShowBtn (0.5f);
				m_isShow = true;
			} else {
				HideBtn (0.5f);
				m_isShow = false;
			}
		});
	}

	//商城界面点击
	public void OnShopClick()
	{
		if (!m_canClick) {
			return;
		}
		m_canClick = false;
		float value = 2f;
		Sequence mySequence = DOTween.Sequence ();
		mySequence.Append (btnShop.transform.DOScale (new Vector3(value + 0.05f, value - 0.05f, 1), 0.15f));
		mySequence.Append (btnShop.transform.DOScale (new Vector3(value - 0.05f, value + 0.05f, 1), 0.2f));
		mySequence.Append (btnShop.transform.DOScale (new Vector3(value, value, 1), 0.15f));
		mySequence.Play ();

		mySequence.OnComplete(delegate {
			AudioManager.Instance.PlaySoundEffect("UI/button_common");
			// The shop popup is loaded from Resources, parented to the object tagged Canvas, and
			// reset to unit scale at the canvas centre.
			GameObject shop = GameObject.Instantiate(Resources.Load<Transform>("IapPopUp")).gameObject;
			shop.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
			shop.transform.localScale = Vector3.one;
			shop.transform.localPosition = Vector3.zero;
			m_canClick = true;
		});
	}

	//点击评价功能
	public void OnRateusClick()
	{
		if (!m_canClick) {
			return;
		}
		m_canClick = false;
		float value = 2f;
		Sequence mySequence = DOTween.Sequence ();
		mySequence.Append (btnRateus.transform.DOScale (new Vector3(value + 0.05f, value - 0.05f, 1), 0.15f));
		mySequence.Append (btnRateus.transform.DOScale (new Vector3(value - 0.05f, value + 0.05f, 1), 0.2f));
		mySequence.Append (btnRateus.transform.DOScale (new Vector3(value, value, 1), 0.15f));
		mySequence.Play ();

		mySequence.OnComplete(delegate {
			AudioManager.Instance.PlaySoundEffect("UI/button_common");
			// Same placement as the shop popup, using the RateUsPopUp prefab.
			RateUsPopUp rateUs = GameObject.Instantiate (Resources.Load<RateUsPopUp> ("RateUsPopUp"));
			rateUs.transform.SetParent (GameObject.FindGameObjectWithTag ("Canvas").transform);
			rateUs.transform.localScale = Vector3.one;
			rateUs.transform.localPosition = Vector3.zero;
			m_canClick = true;
		});
	}


	//音乐开关
	public void OnMusicClick()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		float value = 2f;
		// Animates whichever music button is showing, chosen from m_flag as last set by MusicShow
		// or an earlier toggle.
		Transform trans = m_flag ? btnMusic.transform : btnMusicOff.transform;
		Sequence mySequence = DOTween.Sequence ();
		mySequence.Append (trans.DOScale (new Vector3(value + 0.05f, value - 0.05f, 1), 0.15f));
		mySequence.Append (trans.DOScale (new Vector3(value - 0.05f, value + 0.05f, 1), 0.2f));
		mySequence.Append (trans.DOScale (new Vector3(value, value, 1), 0.15f));
		mySequence.Play ();

		mySequence.OnComplete(delegate {
			// Example: with audio on, m_flag becomes false, "audio" is saved as 0, volume drops to
			// 0, and MusicShow then swaps in btnMusicOff.
			m_flag = !m_flag;
			PlayerPrefs.SetInt("audio", (m_flag ? 1 : 0));
			AudioListener.volume = (m_flag ? 1 : 0);
			PlayerPrefs.Save();
			MusicShow();
		});

	}
		

	//点击Home按钮
	public void OnHomeClick()
	{
		if (!m_canClick) {
			return;
		}
		m_canClick = false;
		float value = 2f;
		Sequence mySequence = DOTween.Sequence ();
		mySequence.Append (btnHome.transform.DOScale (new Vector3(value + 0.05f, value - 0.05f, 1), 0.15f));
		mySequence.Append (btnHome.transform.DOScale (new Vector3(value - 0.05f, value + 0.05f, 1), 0.2f));
		mySequence.Append (btnHome.transform.DOScale (new Vector3(value, value, 1), 0.15f));
		mySequence.Play ();

		mySequence.OnComplete(delegate {
			AudioManager.Instance.PlaySoundEffect("UI/button_common");
			BackMapAlertPopController alert = BackMapAlertPopController.CreateAlert();
			alert.OnChangeWord(false);
			// The lock is released before the dialog's answer arrives, so the buttons accept taps
			// again while it is open.
			m_canClick = true;
			alert.Show(delegate(bool isConfirm){

				// Only a confirmed answer spawns the Loading prefab aimed at the HomePage scene; a
				// cancel does nothing more.
				if(isConfirm){
					//去首页
					Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
					loading.nextScene = "HomePage";
				}
			});	
		});
	}

}
