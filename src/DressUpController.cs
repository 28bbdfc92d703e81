/*
 * Runs the dress-up scene. Awake clears GameManager.isChangeCloth and publishes Instance, and Init
 * preloads the view. After loading, a scene lock and then a tip popup lead to
 * DressUpUi.ShowFirSelect. The unlock callbacks forward to the UI.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DressUpController : GamePageManager
{
    public static DressUpController Instance;
    [Space]
    public DressUpView view;
    public DressUpUi ui;

    void Awake()
    {
        GameManager.Instance.isChangeCloth = false;
        // DressUpUi.OnClickFinish reaches the view through this.
        Instance = this;
    }

    protected override void Init()
    {
        view.PerLoad();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_core_baby_dressup", !PluginManager.Instance.IsAdRemovedByIAP);
        ShowSceneLock("Dressup", () =>
        {
            StartGame();
        });
    }

    private void StartGame()
    {
        var popup = GameTipAlertPopController.CreateAlert();
        popup.Show("Find a perfect beach outfit for the baby.", () =>
        {
            ui.ShowFirSelect();
        });
    }

    protected override void OnUnlockContents()
    {
        ui.UnlockIcons();
    }

    protected override void OnUnlockLevels()
    {
        ui.UnlockLevels();
    }
}
