/*
 * Drives the ice cream car level through its states: the scene lock, scoops, sauce, fruit,
 * sprinkles and flag, then eating and wiping. C and V read the singleton controller and its view.
 * Range(n) returns trigger range n counted from 1, so Range(1) is triggerRangeList[0]. Open starts
 * the level for baby 1 and Finish presses the enabled finish button. Steps replays the build steps
 * in order and checks the state after each finish.
 */
using UnityEngine;
using Xunit;

public class IceCarTests
{
    static IceCarController C => IceCarController.Instance;
    static IceCarView V => C.view;

    static Vector3 Range(int n) => V.triggerRangeList[n - 1].transform.position;

    /// <summary>The map opens the level for baby 1; the story runs until the scene lock asks.</summary>
    static void Open(bool unlocked)
    {
        // Saving IceCar as unlocked before opening skips the lock popup. The 8 s run lets the
        // story play up to the lock.
        if (unlocked) UnlockManager.instance.SaveMapSceneUnlocked("IceCar");
        Scenes.OpenIceCar(1);
        Host.Run(8);
    }

    static void Finish()
    {
        Assert.True(C.ui.buttonFinish.enabled);
        Scenes.Press(C.ui.buttonFinish);
        Host.Run(1.6f);
    }

    /// <summary>From the scoop step: places the first item of each step on scoop 1 and presses finish.</summary>
    static void Steps(int count)
    {
        for (int s = 0; s < count; s++)
        {
            // Step 0 taps a scoop and step 4 taps the first flag. Steps 1 to 3 drag the first jam,
            // fruit and sprinkle onto range 1.
            if (s == 0 || s == 4) Scenes.Tap(s == 0 ? GameObject.Find("IceCream_1") : V.flagList[0].gameObject);
            else Scenes.Drag(new[] { V.jamList, V.furitList, V.kList }[s - 1][0].transform.position, Range(1));
            // Each step waits 2, 10, 2, 5 or 2 seconds before finish.
            Host.Run(new[] { 2f, 10, 2, 5, 2 }[s]);
            Finish();
            // Finishing step s enters state value s + 2, so step 0 gives (IceCarState)2, step2Jam.
            if (s < 4) Assert.Equal((IceCarState)(s + 2), C.m_curState);
        }
    }

    [Fact]
    public void PlayThroughEatWipeAndBackToMap()
    {
        Scenes.Reset();
        Open(false);
        PluginManager.Instance.VideoWatched("IceCar");
        Scenes.Frames();
        Scenes.CloseTip();
        Assert.Equal(IceCarState.step1IceCream, C.m_curState);
        Steps(5);
        Host.Run(9);
        Assert.Equal(IceCarState.stepEnd, C.m_curState);
        // In stepEnd the baby plays ice_car_eat, and its mouth carries the RenderTexturePainter
        // that the wipe paints on.
        Assert.Equal("ice_car_eat", V.babyTrans.GetComponentInChildren<Animator>().playingState);
        Transform mouth = V.babyTrans.GetComponentInChildren<RenderTexturePainter>().transform;
        RectTransform bar = (RectTransform)C.ui.AnchorTop.Find("Progress/Bar");
        // A short wipe just right of the mouth leaves the bar between 100 and 370 with no ice
        // particle. A wipe across to the left of the mouth plays psIce, moves kd to 150 and
        // enables finish.
        Scenes.Drag(V.tool.transform.position, mouth.position + new Vector3(0.25f, 0));
        Host.Run(1);
        Assert.InRange(bar.sizeDelta.x, 100, 370);
        Assert.False(V.psIce.isPlaying);
        Scenes.Drag(V.tool.transform.position, mouth.position - new Vector3(1, 0));
        Host.Run(3);
        Assert.True(V.psIce.isPlaying);
        Assert.Equal(150, C.ui.kd.anchoredPosition.x, 1);
        Assert.True(C.ui.buttonFinish.enabled);
        Scenes.FinishToMap(C.ui.buttonFinish, 1.6f, 4, 1);
    }

    [Fact]
    public void SceneLockHoldsUntilTheLevelsAreBought()
    {
        Scenes.Reset();
        Open(false);
        Assert.Equal("dailycare1.0_noncore_baby_icecream", ModuleManager.Instance.currentModule);
        IapPopUp pop = Scenes.Popup<IapPopUp>();
        Assert.Equal(IapPopUp.IapShopType.Full_Level, pop.shopType);
        // Video and buy with nothing delivered keep the popup open. A scoop tap is ignored: the
        // state stays step0 and the click count stays 0.
        pop.OnClickVideo();
        pop.OnClickBuy();
        Scenes.Tap(GameObject.Find("IceCream_1"));
        Host.Run(1);
        Assert.True(pop);
        Assert.Null(Scenes.Popup<GameTipAlertPopController>());
        Assert.Equal(IceCarState.step0, C.m_curState);
        Assert.Equal(0, V.m_iceCreamClickCount);
        // all_level closes the popup and unlocks IceCar. Closing the tip then enters
        // step1IceCream.
        PluginManager.Instance.PurchaseDelivered(UnlockManager.all_level, false);
        Scenes.Frames();
        Assert.False(pop);
        Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus("IceCar"));
        Scenes.CloseTip();
        Assert.Equal(IceCarState.step1IceCream, C.m_curState);
    }

    // A sauce dropped where the ray from scoop 1's range through the drop point meets the highest
    // placed scoop pours there; elsewhere it goes back and the finish button stays off.
    [Theory]
    [InlineData(1, 2, 0)]
    [InlineData(2, 1, 1)]
    [InlineData(3, 4, 3)]
    public void SauceGoesOnlyOnAPlacedScoop(int scoops, int range, int poured)
    {
        Scenes.Reset();
        Open(true);
        Scenes.CloseTip();
        for (int i = 0; i < scoops; i++) Scenes.Tap(GameObject.Find("IceCream_1"));
        Host.Run(2);
        Finish();
        Assert.Equal(IceCarState.step2Jam, C.m_curState);
        Transform jam = V.jamList[0].transform;
        Vector3 rest = jam.localPosition;
        // Range 4 stands for the point midway between ranges 1 and 3.
        Scenes.Drag(jam.position, range == 4 ? (Range(1) + Range(3)) / 2 : Range(range));
        Host.Run(10);
        SpriteRenderer[] fly = { V.iceCreamFly1, V.iceCreamFly2, V.iceCreamFly3 };
        for (int k = 1; k <= 3; k++) Assert.Equal(k == poured, fly[k - 1].transform.Find("jam(Clone)") != null);
        // Hit or miss, the bottle ends back at its rest position.
        Assert.Equal(rest, jam.localPosition);
        Assert.Equal(poured > 0, C.ui.buttonFinish.enabled);
    }

    // Taps on a sauce bottle or sprinkle shaker before its drop still give one layer per drop.
    [Theory]
    [InlineData(1, "jam(Clone)")]
    [InlineData(3, "k(Clone)")]
    public void TappedToolPoursOnce(int steps, string layer)
    {
        Scenes.Reset();
        Open(true);
        Scenes.CloseTip();
        Steps(steps);
        // Steps(1) leaves the level at the jam step and Steps(3) at the sprinkle step. The first
        // tool of that step is tapped twice, 1.5 s apart.
        GameObject tool = (steps == 1 ? V.jamList : V.kList)[0].gameObject;
        for (int i = 0; i < 2; i++) { Scenes.Tap(tool); Host.Run(1.5f); }
        Scenes.Drag(tool.transform.position, Range(1));
        Host.Run(10);
        Assert.Single(V.iceCreamFly1.GetComponentsInChildren<SpriteRenderer>(true), r => r.name == layer);
    }

    // The tray never runs out: a dragged fruit leaves a copy; a missed drop takes the copy away again.
    [Fact]
    public void FruitTrayKeepsACopyOnlyWhenTheFruitIsPlaced()
    {
        Scenes.Reset();
        Open(true);
        Scenes.CloseTip();
        Steps(2);
        Transform fruit = V.furitList[0].transform;
        Vector3 rest = fruit.position;
        // A drop at the origin misses. The fruit returns, the list keeps 3 entries, a single
        // furit1 drag object remains and finish stays off.
        Scenes.Drag(rest, new Vector3(0, 0));
        Host.Run(2);
        Assert.Equal(3, V.furitList.Count);
        Assert.Equal(rest, fruit.position);
        Assert.Single(Object.FindObjectsOfType<SpriteDrag>(), d => d.name == "furit1");
        Assert.False(C.ui.buttonFinish.enabled);
        // A drop on range 1 parents the fruit to scoop 1, and a new fruit at index 2 takes the old
        // rest position.
        Scenes.Drag(rest, Range(1));
        Host.Run(2);
        Assert.Equal(V.iceCreamFly1.transform, fruit.parent);
        Assert.Equal(3, V.furitList.Count);
        Assert.Equal(rest, V.furitList[2].transform.position);
        Assert.True(C.ui.buttonFinish.enabled);
    }
}
