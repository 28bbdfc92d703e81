/*
 * Scene controller for the shell hunt. It publishes itself as the static Instance, preloads the
 * view on Init, and once loading is removed enters the module and shows a scene lock. The lock's
 * callback then shows an alert whose callback flies the rake to the sand.
 */
using UnityEngine;
using DG.Tweening;

public class HuntShellController : GamePageManager
{
	public static HuntShellController Instance;

	[Space()]
	public HuntShellView view;
	public HuntShellUi ui;

	void Awake()
	{
        GameManager.Instance.isChangeCloth = true;
        // Other scripts, such as the trigger collider, read view through this static field.
        Instance = this;
    }

	protected override void Init()
	{
		view.PerLoad ();
	}
    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_noncore_baby_treasurehunt", !PluginManager.Instance.IsAdRemovedByIAP);
        ShowSceneLock("HuntShell", () =>
        {
            StartGame();
        });
    }

    private void StartGame()
    {        
        GameTipAlertPopController.CreateAlert().Show("What can you find in the sand? ", () =>
        {
            view.FlyRakeToSand();
        });
    }

	protected override void OnUnlockContents()
	{
		ui.UnlockIcons ();
	}

	protected override void OnUnlockLevels()
	{
		ui.UnlockLevels ();
	}
}
