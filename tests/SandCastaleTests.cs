/*
 * Drives the sand-castle level through the shared scene builder and the simulated touch path. Open
 * comes in through the Loading screen as the map does, while Build makes the scene directly for
 * the single-rule tests. Tier runs one whole bucket tier: confirm the bucket pick, three scoops,
 * watering, the turn and the lift. The tests share the controller singleton and Scenes.SandIcons,
 * which each SandCastale build replaces, so every test starts from Reset through Open or Build.
 */
using UnityEngine;
using Xunit;

public class SandCastaleTests
{
    /// <summary>
    /// Read through the singleton on each use, so C and V always point at the scene the latest Open
    /// or Build made.
    /// </summary>
    static SandCastaleController C => SandCastaleController.Instance;
    static SandCastaleView V => C.view;
    /// <summary>
    /// Touch positions in screen pixels: Low at the lower right, High at the upper left, Mid
    /// between them. Low to High is a full forward turn that flips the bucket, as Tier and the turn
    /// test rely on. Low to Mid turns it only part way.
    /// </summary>
    static readonly Vector2 Low = new Vector2(1200, 60), Mid = new Vector2(900, 300), High = new Vector2(60, 700);

    // The map opens the level: the baby chosen, then the Loading screen.
    static void Open()
    {
        Scenes.Reset();
        // Baby 4 is chosen, and Scenes.SandCastale is the builder that runs when the scene loads.
        Scenes.OpenLevel("SandCastale", 4, Scenes.SandCastale);
        Host.Run(1);
    }

    // The scene on its own (no Loading), for the rules.
    static void Build() { Scenes.Reset(); GameManager.Instance.curBabyId = 1; Scenes.SandCastale(); Host.Run(1); }

    static void PressIcons(params string[] icons)
    {
        // Each press is followed by a second of play, so the icon's bar change or pick settles
        // before the next press.
        foreach (string icon in icons) { Scenes.Press(Scenes.SandIcons[icon]); Host.Run(1); }
    }

    /// <summary>
    /// One touch phase at a screen point, then frames so the view can read it; the turn test holds
    /// Began for five frames so the hand hint can show.
    /// </summary>
    static void Touch(Vector2 screen, TouchPhase phase, int frames = 1) { Host.Touch(screen, phase); Scenes.Frames(frames); }

    // The finger on the screen, turning about the bucket (the view reads the touches itself).
    static void Turn(Vector2 from, Vector2 to) { Touch(from, TouchPhase.Began); Touch(to, TouchPhase.Moved); Touch(to, TouchPhase.Ended); }

    // Finish the bucket pick, three scoops into the bucket, water it, turn it over and lift it off.
    static void Tier(SpriteRenderer[] piles, GameObject range, SpriteRenderer head)
    {
        // The finish button confirms the bucket picked just before, which starts the scooping.
        Scenes.Press(C.ui.buttonFinish);
        Host.Run(1.5f);
        foreach (SpriteRenderer pile in piles)
        {
            // The shovel goes to the pile first, which takes a scoop, and then from the pile to
            // the bucket's range, which pours it; 2.5 seconds lets the shovel pour and return to
            // its rest spot.
            Scenes.Drag(V.shovel.transform.position, pile.transform.position);
            Scenes.Drag(pile.transform.position, range.transform.position);
            Host.Run(2.5f);
        }
        Host.Run(1);
        // Watering comes after all three scoops; seven seconds covers the pour.
        Scenes.Drag(V.kettle.transform.position, range.transform.position);
        Host.Run(7);
        Turn(Low, High);
        Host.Run(1);
        // The flipped bucket's head is pulled along its lift line to HeadEndPos, which the builder
        // placed at the tier's liftEnd.
        Scenes.Drag(head.transform.position, head.transform.parent.Find("HeadEndPos").position);
        Host.Run(3.5f);
    }

    [Fact]
    public void BuildsBothTiersDecoratesAndFinishes()
    {
        Open();
        // Starting at 2, the rate counter is expected to end at 3 after the finish.
        PlayerPrefs.SetInt("rateUs", 2);
        // Buying all_level right after Open removes the Full_Level lock the builder put on the
        // Cat2 tab.
        PluginManager.Instance.PurchaseDelivered(UnlockManager.all_level, false);
        Host.Frame();
        Assert.Null(Scenes.SandIcons["Cat2"].transform.Find("lockImg"));
        Scenes.CloseTip();
        Assert.Equal(SandCastaleState.pileBottomSand, C.m_curState);
        // The bottom bucket's pick waits 2.5 seconds until the level is ready for it.
        Host.Run(2.5f);
        PressIcons("Cat0", "Pot_3");
        Tier(new[] { V.bigSand1, V.bigSand2, V.bigSand3 }, V.bigRangeObj, V.bottomPotHead180);
        Assert.Equal(SandCastaleState.pileTopSand, C.m_curState);
        PressIcons("Cat1", "Pot_5");
        Tier(new[] { V.smallSand1, V.smallSand2, V.smallSand3 }, V.smallRangeObj, V.topPotHead180);
        // The top tier lands by both picks: bottom 3 and top 5.
        Assert.True(V.topPotHead.transform.parent.localPosition == new Vector3(-0.03f, -0.16f, 0));
        Assert.Equal(SandCastaleState.decorate, C.m_curState);
        // One pick from each decoration bar; the third pick moves the state to finish.
        PressIcons("Cat2", "Door_1", "Cat3", "Window_2", "Cat4", "Shell_3");
        Assert.Equal(SandCastaleState.finish, C.m_curState);
        Host.Run(1.5f);
        // Two seconds after the press, level 3 is expected saved as done, with rateUs at 3 and the
        // Map scene active.
        Scenes.FinishToMap(C.ui.buttonFinish, 2, 3, 3);
    }

    [Fact]
    public void LockedLevelWaitsForTheVideo()
    {
        Open();
        IapPopUp pop = Scenes.Popup<IapPopUp>();
        // The video button on its own unlocks nothing: the popup stays, no tip shows and the state
        // stays preLoad until the video counts as watched.
        pop.OnClickVideo();
        Host.Run(3);
        Assert.True(pop);
        Assert.Null(Scenes.Popup<GameTipAlertPopController>());
        Assert.Equal(SandCastaleState.preLoad, C.m_curState);
        Scenes.WatchLevelVideo(pop, "SandCastale");
        Scenes.CloseTip();
        Assert.Equal(SandCastaleState.pileBottomSand, C.m_curState);
    }

    // The bottom bucket brought to its turning spot; returns the bucket.
    static Transform BucketAtTurn()
    {
        Build();
        // Moves the bucket straight to its turning spot on a Build scene, skipping the scooping;
        // 1.1 seconds lets the move finish.
        V.BottomPotToRatatePos(V.bottomPotHead.transform);
        Host.Run(1.1f);
        return V.bottomPotHead.transform.parent;
    }

    [Fact]
    public void BucketTurnsOnlyForwardAndFlipsAt180()
    {
        Transform pot = BucketAtTurn();
        // Held for five frames, the touch shows the hand hint, and the release hides it.
        Touch(Low, TouchPhase.Began, 5);
        Assert.True(V.handTrans.gameObject.activeSelf);
        Touch(Mid, TouchPhase.Moved);
        Touch(Mid, TouchPhase.Ended);
        Assert.False(V.handTrans.gameObject.activeSelf);
        // After the partial turn from Low to Mid, the bucket's up points left but is neither
        // straight up nor straight down.
        Vector3 part = pot.TransformDirection(Vector3.up);
        Assert.True(part.x < 0 && part.y > -1 && part.y < 1);
        // A turn from High back to Low runs backward and leaves the bucket's angle exactly where
        // it was.
        Turn(High, Low);
        Assert.True(pot.TransformDirection(Vector3.up) == part);
        // The full forward turn reaches 180 degrees, so the bucket faces down, moves to
        // bottomPotSandPos, and its flipped head gets a collider and a drag line for the lift.
        Turn(Low, High);
        Host.Run(1);
        Assert.True(pot.TransformDirection(Vector3.up) == Vector3.down);
        Assert.True(pot.localPosition == V.bottomPotSandPos);
        Assert.NotNull(V.bottomPotHead180.GetComponent<BoxCollider2D>());
        Assert.NotNull(V.bottomPotHead180.GetComponent<SpriteDragLine>());
    }

    [Fact]
    public void BucketTurnsAboutItsPlaceOnScreen()
    {
        Transform pot = BucketAtTurn();
        // Down along the bucket's left side: counterclockwise about the bucket.
        Turn(new Vector2(300, 700), new Vector2(300, 500));
        // Turning counterclockwise from upright swings the bucket's up toward negative x.
        Assert.True(pot.TransformDirection(Vector3.up).x < 0);
    }

    [Fact]
    public void ShovelCarriesOneScoopAtATime()
    {
        Build();
        // Brings the shovel in to the big piles directly; 0.6 seconds lets it arrive at its rest
        // spot.
        V.FlyShovelToBig(true);
        Host.Run(0.6f);
        Vector3 rest = V.shovel.transform.position, range = V.bigRangeObj.transform.position;
        Transform grains = V.shovel.transform.Find("ShovelBSand");
        // An empty shovel dragged to the range pours nothing, so all three grain children remain.
        Scenes.Drag(rest, range);
        Host.Run(2.5f);
        Assert.Equal(3, grains.childCount);
        // The drag into the first pile takes a scoop, and the drag on into the second pile takes
        // no second one: only pile 1 is gone and only grain 1 shows.
        Scenes.Drag(range, V.bigSand1.transform.position);
        Scenes.Drag(V.bigSand1.transform.position, V.bigSand2.transform.position);
        Assert.True(!V.bigSand1.gameObject.activeSelf && V.bigSand2.gameObject.activeSelf);
        Assert.True(V.shovelBSand1.gameObject.activeSelf && !V.shovelBSand2.gameObject.activeSelf);
        // Pouring that scoop removes one grain child, leaves the dry Sand1 layer hidden, and
        // brings the shovel back to its rest spot.
        Scenes.Drag(V.bigSand2.transform.position, range);
        Host.Run(2.5f);
        Assert.Equal(2, grains.childCount);
        Assert.False(V.bigMiddleSand01.gameObject.activeSelf);
        Assert.True(V.shovel.transform.position == rest);
    }

    [Fact]
    public void PiecesStackAndFollowTheFinger()
    {
        Build();
        // Jumps straight to the decorate state, without the bucket tiers.
        C.ChangeState(SandCastaleState.decorate);
        Host.Run(2);
        // Two presses on the same door icon give two door pieces, and the state stays decorate.
        PressIcons("Door_1", "Door_1");
        Assert.Equal(SandCastaleState.decorate, C.m_curState);
        // The Castle root holds five built pieces at indices 0 to 4, so the two pressed doors are
        // expected at 5 and 6.
        Transform first = V.door.transform.parent.GetChild(5), second = V.door.transform.parent.GetChild(6);
        Scenes.Drag(second.position, new Vector3(2, 1));
        // The dragged piece follows the finger to (2, 1), and each new piece sits 0.001 closer to
        // the camera than the one before; the first piece stays at its drop spot.
        Assert.True(second.position == new Vector3(2, 1, -0.002f));
        Assert.True(first.position == new Vector3(0, -1, -0.001f));
    }
}
