/*
 * Drives the sand castle scene through SandCastaleState. ChangeState stores the new state and runs
 * its entry actions: a voice line, the finish button or background scaling. Init enters preLoad to
 * load the view. Once loading is removed, the scene lock and then an intro alert lead into
 * pileBottomSand.
 */
using Bone2D;
using UnityEngine;

public class SandCastaleController : GamePageManager {
    public static SandCastaleController Instance;

    public SandCastaleState m_curState;

    [Space]
    public SandCastaleView view;
    public SandCastaleUi ui;

    /// <summary>
    /// Publishes this as the static Instance that the alert callback in StartGame uses.
    /// </summary>
    private void Awake() {
        GameManager.Instance.isChangeCloth = true;
        Instance = this;
    }

    protected override void Init() {
        ChangeState(SandCastaleState.preLoad);
    }

    protected override void OnLoadingRemoved() {
        // The second argument is true unless ads were removed by purchase.
        ModuleManager.Instance.EnterModule("dailycare1.0_noncore_baby_sandcastle",!PluginManager.Instance.IsAdRemovedByIAP);
        ShowSceneLock("SandCastale", () => {
            StartGame();
        });
    }

    void StartGame() {
        GameTipAlertPopController.CreateAlert().Show("Building sand castle is the best activity.", () => {
            Instance.ChangeState(SandCastaleState.pileBottomSand);
        });
    }

    protected override void OnUnlockContents() {
        ui.UnlockIcons();
    }

    protected override void OnUnlockLevels() {
        ui.UnlockLevels();
    }

    private void OnEnterSatate() {

        switch(m_curState) {
            case SandCastaleState.preLoad:
                view.PerLoad();
                break;
            case SandCastaleState.pileBottomSand:
                AudioManager.Instance.PlaySoundEffect("VO/cur3_sandcastle/1 - Wow, so many castle molds");
                ui.ShowFinishBtn();
                break;
            case SandCastaleState.pileTopSand:
                AudioManager.Instance.PlaySoundEffect("VO/cur3_sandcastle/2 - So fun");
                ui.ShowFinishBtn();
                break;
            case SandCastaleState.decorate:
                AudioManager.Instance.PlaySoundEffect("VO/cur3_sandcastle/3 - Add more decorations");
                view.BGScale();
                break;
            case SandCastaleState.finish:
                ui.ShowFinishBtn();
                break;
        }
    }

    /// <summary>
    /// There is no check against the current state, so passing the same state repeats its entry
    /// actions.
    /// </summary>
    public void ChangeState(SandCastaleState state) {
        m_curState = state;
        OnEnterSatate();
    }
}
