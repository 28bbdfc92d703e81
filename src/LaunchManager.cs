/*
 * Startup routine. It fixes the frame rate and single touch, and copies this platform's store
 * product ids into UnlockManager's static keys. After one second it enters the studio module and
 * applies the saved audio settings. Four seconds later it spawns Loading2 to open HomePage.
 */
using UnityEngine;
using System.Collections;

public class LaunchManager : MonoBehaviour
{
	/// <summary>
	/// Each product id is trimmed before use, so stray spaces typed in the Inspector do not end up
	/// in the PlayerPrefs keys.
	/// </summary>
	[Header("ios iap id")]
	public string ios_full_version = string.Empty;
	public string ios_all_content = string.Empty;
	public string ios_all_level = string.Empty;
	public string ios_no_ads = string.Empty;
	public string ios_all_babies = string.Empty;

	[Header("google play iap id")]
	public string gp_full_version = string.Empty;
	public string gp_all_content = string.Empty;
	public string gp_all_level = string.Empty;
	public string gp_no_ads = string.Empty;
	public string gp_all_babies = string.Empty;
	[Header("amazon iap id")]
	public string amazon_full_version = string.Empty;
	public string amazon_all_content = string.Empty;
	public string amazon_all_level = string.Empty;
	public string amazon_no_ads = string.Empty;
	public string amazon_all_babies = string.Empty;
	[Header("Other")]
	[Range(0.1f,1f)]
	public float bgVolume = 1;

	IEnumerator Start ()
	{
    Application.targetFrameRate = 60;
    Input.multiTouchEnabled = false;
    // iap id
    UnlockManager.full_version = ios_full_version.Trim();
    // The iOS ids are applied first as the default, and Android overwrites them. UnlockManager
    // uses these strings as PlayerPrefs keys, so any lookup made before this point reads the
    // built-in key names instead.
    UnlockManager.all_content = ios_all_content.Trim();
    UnlockManager.all_level = ios_all_level.Trim();
    UnlockManager.no_ads = ios_no_ads.Trim();
    UnlockManager.all_caracter = ios_all_babies.Trim();
		if(Application.platform == RuntimePlatform.Android)
		{
			int platform = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
			// A platformCode of 32 selects the gp_ ids; any other value selects the amazon_ ids.
			if(platform == 32)
			{
				UnlockManager.full_version = gp_full_version.Trim();
        UnlockManager.all_content = gp_all_content.Trim();
        UnlockManager.all_level = gp_all_level.Trim();
        UnlockManager.no_ads = gp_no_ads.Trim();
        UnlockManager.all_caracter = gp_all_babies.Trim();
			}else
			{
				UnlockManager.full_version = amazon_full_version.Trim();
        UnlockManager.all_content = amazon_all_content.Trim();
        UnlockManager.all_level = amazon_all_level.Trim();
        UnlockManager.no_ads = amazon_no_ads.Trim();
        UnlockManager.all_caracter = amazon_all_babies.Trim();
			}
		}
    yield return new WaitForSeconds(1);
    ModuleManager.Instance.EnterModule("dailycare1.0_studio", false);
    // The saved "audio" int defaults to 1, which is full volume; a stored 0 mutes all audio
    // through the listener.
    AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
    AudioManager.Instance.bgMusicVolume = bgVolume;
    yield return new WaitForSeconds(4);
    // showLoadingAlways is set to false on this loading screen, which then goes to HomePage.
    Loading loading = Instantiate<Loading>(Resources.Load<Loading>("Loading2"));
    loading.showLoadingAlways = false;
    loading.nextScene = "HomePage";
  }
}
