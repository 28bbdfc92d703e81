/*
 * Drives the play scene through its lifecycle. Awake publishes the static Instance and starts in
 * partCur, and Init preloads the view. Once loading is removed, the scene lock leads to StartGame,
 * which shows an alert. Dismissing that alert plays a voice line and sets view.isStartClick. Both
 * unlock callbacks forward to the ui first and then to the view.
 */
using UnityEngine;

public class playController : GamePageManager {
	

	public static playController Instance;

	public PlayState m_curState;
	[Space]
	public playView view;
	public playUi ui;

	void Awake () {
		Instance = this;
		m_curState = PlayState.partCur;
	}


	protected override void Init ()
	{
		view.PerLoad ();
	}

	protected override void OnLoadingRemoved ()
	{
		ModuleManager.Instance.EnterModule("dailycare1.0_noncore_baby_play", !PluginManager.Instance.IsAdRemovedByIAP);
		ShowSceneLock ("Play", () => StartGame ());
	}

	void StartGame () {
		var popCtrl = GameTipAlertPopController.CreateAlert();
		popCtrl.Show ("Find an activity for the baby.", () => {	
			AudioManager.Instance.PlaySoundEffect ("VO/cur6_play/1 - Choose an activity to enjoy your beach time",1f);
			view.isStartClick = true;
		});
	}

	protected override void OnUnlockContents ()
	{
		ui.UnlockIcons ();
		view.UnlockIcons ();
	}

	protected override void OnUnlockLevels ()
	{
		ui.UnlockLevels ();
		view.UnlockLevels ();
	}

}
