/*
 * Runs the ice cream car scene. Awake clears a cloth flag and publishes the singleton, Init
 * preloads the view, and once loading is removed the view plays its intro animation. Passing the
 * scene lock shows an alert, and dismissing it enters the first step. ChangeState stores each
 * step, then plays that step's voice line and hand hint through the view.
 */
using UnityEngine;

public class IceCarController : GamePageManager
{
	public static IceCarController Instance;

	public bool tr1;

	public bool tr2;

	public bool tr3;

	public IceCarState m_curState = IceCarState.step0;

	public bool isCurCollider = true;

	public string iceColliderName = string.Empty;

	[Space]
	public IceCarView view;

	public IceCarUi ui;

	private void Awake()
	{
		GameManager.Instance.isChangeCloth = false;
		// IceCarUi reads this static instance to check the current step and to reach the view.
		Instance = this;
	}

	protected override void Init()
	{
		view.PerLoad();
	}

	protected override void OnLoadingRemoved()
	{
		view.StartCoroutine(view.ShowNewAnim());
	}

	public void LockAbout()
	{
		ModuleManager.Instance.EnterModule("dailycare1.0_noncore_baby_icecream", !PluginManager.Instance.IsAdRemovedByIAP);
		ShowSceneLock("IceCar", delegate
		{
			StartGame();
		});
	}

	private void StartGame()
	{
		GameTipAlertPopController.CreateAlert().Show("Serve the baby with delicious ice cream.", delegate
		{
			ChangeState(IceCarState.step1IceCream);
			// Clicks on the ice cream are allowed only after the alert is dismissed and the first
			// step has been entered.
			view.isClickIce = true;
		});
	}

	protected override void OnUnlockContents()
	{
		view.UnlockIcons();
	}

	protected override void OnUnlockLevels()
	{
		view.UnlockLevels();
	}

	private void OnEnterSatate()
	{
		// Cases without an entry here, such as step0 and stepEnd, store the state but play
		// nothing.
		switch (m_curState)
		{
		case IceCarState.step1IceCream:
			AudioManager.Instance.PlaySoundEffect("VO/cur4_icecar/1 - choose the flavor you like");
			view.handChangeOne();
			break;
		case IceCarState.step2Jam:
			view.handChangeTwo(view.jamList);
			break;
		case IceCarState.step3Fruit:
			view.handChangeTwo(view.furitList);
			break;
		case IceCarState.step4K:
			AudioManager.Instance.PlaySoundEffect("VO/cur4_icecar/3 - Sugar decorations");
			view.handChangeTwo(view.kList);
			break;
		case IceCarState.step5Flag:
			view.handChangeOne();
			break;
		}
	}

	public void ChangeState(IceCarState state)
	{
		m_curState = state;
		OnEnterSatate();
	}
}
