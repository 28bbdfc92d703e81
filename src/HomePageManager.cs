/*
 * Drives the home page. Init preloads the view. Once loading is removed, the module is entered,
 * the view is initialised and, after uiTime seconds, the title voice plays and the remaining
 * buttons fly in. Pressing Escape opens a quit confirmation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class HomePageManager : GamePageManager
{
	public HomePageUIController uiController;
	public HomePageViewController viewController;

	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened home page manager.
	/// </summary>
	public static HomePageManager Instance;
	
	protected override void Init ()
	{
		viewController.PerLoad ();
	}
	void Awake(){
		Instance = this;
	}

	protected override void OnLoadingRemoved ()
	{
		// The second argument is the inverse of IsAdRemovedByIAP, so it is false once ads have
		// been removed by purchase.
		ModuleManager.Instance.EnterModule("dailycare1.0_home",!PluginManager.Instance.IsAdRemovedByIAP);
		viewController.Init ();
		StartCoroutine(ShowAnim());
	}

  public float uiTime;
  IEnumerator ShowAnim()
  {
    yield return new WaitForSeconds(uiTime);
    AudioManager.Instance.PlayMusic("VO/pre1_home/title");
    uiController.ShowOtherButtons();
    AudioManager.Instance.PlaySoundEffect("Tools/fly");
  }

  void Update()
  {
    // Escape is ignored while a Loading is current or a confirm popup already exists, so repeated
    // presses do not open a second dialog.
    if(Loading.current == null && Input.GetKeyDown(KeyCode.Escape) && ConfirmPopUpController.instance == null)
    {
      ConfirmPopUpController confirmPopUp = ConfirmPopUpController.CreateAlert();
      confirmPopUp.Show("Are you sure you want to quit this game?", (bool result) =>
        {
          if(result)
          {
            PluginManager.Instance.QuitGame();
          }
        });
    }
  }
}
