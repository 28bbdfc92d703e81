/*
 * Runs the baby-care page: Awake clears the cloth-change flag and sets the static instance, Init
 * preloads the view, and after loading the module is entered and a tip alert opens the first
 * selection once closed.
 */
using UnityEngine;

public class BabyCareController : GamePageManager
{

    public static BabyCareController Instance;
    [Space]
    public BabyCareView view; 
    public BabyCareUi ui; 

    void Awake()
    {
        GameManager.Instance.isChangeCloth = false;
        Instance = this;
    } 

    protected override void Init()
    {
        view.PerLoad();
    }

    protected override void OnLoadingRemoved()
    {
        // True only while ads are not removed by purchase.
        ModuleManager.Instance.EnterModule("dailycare1.0_core_baby_care",!PluginManager.Instance.IsAdRemovedByIAP);
        StartGame();
    }

    //开始游戏
    private void StartGame()
    {
        GameTipAlertPopController.CreateAlert().Show("Woops, clean up the baby before enjoying the beach time.",()=>{
            ui.ShowFirSelect();
        });
    }
    protected override void OnUnlockContents(){}
    protected override void OnUnlockLevels() {
    ui.UnlockLevels();
    }
}
