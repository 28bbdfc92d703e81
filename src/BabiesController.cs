/*
 * Runs the baby character selection page. Awake clears the GameManager cloth-change flag and
 * publishes this object as Instance; Init preloads the view; once loading is removed it enters the
 * character module, plays the selection voice line and initializes the view.
 */
using UnityEngine;

public class BabiesController : GamePageManager {

	public GameObject lock1;
    public GameObject lock2;
    public GameObject lock3;
    
    public static BabiesController Instance = null;

    [Space]
    public BabiesView view;
    public BabiesUi ui;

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
        ModuleManager.Instance.EnterModule("dailycare1.0_character");
        AudioManager.Instance.PlaySoundEffect("VO/pre3_baby/character select");
      
        view.Init();
    }

    protected override void OnUnlockContents()
    {
    }

    protected override void OnUnlockLevels()
    {
    }

    /// <summary>
    /// Hides all three lock overlays, leaving the characters uncovered; the content and level
    /// unlock hooks do nothing here.
    /// </summary>
    protected override void OnUnlockCaracters()
    {
        lock1.SetActive(false);
        lock2.SetActive(false);
        lock3.SetActive(false);
    }

}
