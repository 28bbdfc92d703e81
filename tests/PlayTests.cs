using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Mini game 6 (Play): the ring at the pool, the ball, sunbathing; the finish plays the ending and goes to the map.
public class PlayTests
{
    // One press on the pump's handle through these heights in the pump's space.
    static void Pump(SpriteRenderer up, params float[] ys) =>
        Scenes.Drag(ys.Select(y => up.transform.parent.TransformPoint(new Vector3(-0.163f, y, 0))).ToArray());

    static string Anim(playView v) => v.babyTrans.GetChild(0).GetComponent<Animator>().playingState;

    static Vector3 At(GameObject part, string name) => part.transform.Find(name).position;

    [Fact]
    public void ThreeSpotsThenFinishPlaysEndingToMap()
    {
        Scenes.Reset();
        PlayerPrefs.SetInt("rateUs", 2);
        playController c = Scenes.OpenPlay(4);
        playView v = c.view; playUi u = c.ui;
        Assert.True(v.part2Obj.transform.Find("lockImg"));
        PluginManager.Instance.PurchaseDelivered(UnlockManager.all_level, false); Scenes.Frames();
        Assert.False(v.part2Obj.transform.Find("lockImg"));
        Assert.False(u.firstContent.Find("BtnChair/lockImg"));
        Scenes.CloseTip();

        // Ring: the valve aside, the pump onto it, strokes (jitter between 0.4 and 0.6 counts none), back, the pool, the baby.
        Scenes.Tap(v.part1Obj); Host.Run(3.2f);
        Assert.Equal(PlayState.part1, c.m_curState);
        Scenes.Tap(v.sPart1.gameObject); Host.Run(2.2f);
        Scenes.Drag(v.upPart.transform.parent.position, At(v.part1Obj, "toolCollider")); Host.Run(1.2f);
        Pump(v.upPart, 0.35f, 0.65f, 0.45f, 0.65f, 0.45f, 0.35f, 1, 0.35f); Scenes.Frames(2);
        Assert.Equal("Play/other/buoy_1.png", v.buoy.sprite.texture.name);
        Pump(v.upPart, 0.35f, 1, 0.35f); Scenes.Frames(2);
        Assert.Equal("BabyCare/tools/buoy_2.png", v.buoy.sprite.texture.name);
        Pump(v.upPart, 0.35f, 1, 0.35f, 1, 0.35f, 1); Host.Run(1.2f);
        Scenes.Tap(v.sPart1.gameObject); Host.Run(1.2f);
        Scenes.Drag(v.buoy.transform.position, At(v.part1Obj, "swimCollder")); Host.Run(3.3f);
        Scenes.Drag(v.babyTrans.position, At(v.part1Obj, "part1Collider")); Host.Run(2.5f);
        Assert.Equal(PlayState.part1End, c.m_curState);
        Assert.StartsWith("playwater_", Anim(v));
        Scenes.Press(u.buttonFinish); Host.Run(5);
        Assert.Equal(PlayState.partOld, c.m_curState);
        Assert.False(u.buttonFinish.enabled);

        // Ball (the spot unlocked by the purchase): pump onto it, six strokes, the towel wipes it clean, the baby.
        Scenes.Tap(v.part2Obj); Host.Run(4.3f);
        Scenes.Drag(v.ballupPart.transform.parent.position, At(v.part2Obj, "ballToolCollider")); Host.Run(1.2f);
        Pump(v.ballupPart, 0.35f, 1, 0.35f, 1, 0.35f, 1, 0.35f, 1, 0.35f, 1, 0.35f, 1); Host.Run(2.3f);
        Assert.True(u.AnchorTop.Find("Progress").gameObject.activeSelf);
        Vector3 b = v.ball.transform.position;
        Scenes.Drag(v.ToolTower.position, b + new Vector3(-0.8f, 0.3f), b + new Vector3(0.8f, 0.3f), b + new Vector3(0.8f, -0.3f), b + new Vector3(-0.8f, -0.3f)); Host.Run(3.5f);
        Scenes.Drag(v.babyTrans.position, At(v.part2Obj, "part2Collider")); Host.Run(2.5f);
        Assert.Equal(PlayState.part2End, c.m_curState);
        Assert.StartsWith("playball_", Anim(v));
        // A repeated full progress after the bar has filled finishes the wipe no second time.
        Vector3 at = v.babyTrans.position;
        Messenger.Broadcast("EVENT_UIEVENT_SET_PROGRESS", 1f); Host.Run(3.5f);
        Assert.StartsWith("playball_", Anim(v));
        Assert.Equal(at, v.babyTrans.position);
        Scenes.Press(u.buttonFinish); Host.Run(5);
        Assert.False(u.buttonFinish.enabled);

        // Sunbathing: restyle chair, umbrella and blanket, then the baby (a drop on another spot counts none); the third
        // spot is always happy.
        Scenes.Tap(v.part3Obj); Host.Run(3.2f);
        Assert.Equal(PlayState.part3, c.m_curState);
        foreach (string k in new[] { "BtnChair", "chair_2", "BtnUmbrella", "umbrella_2", "BtnBlanket", "blanket_2" })
            Scenes.Press(k);
        Host.Run(1.5f);
        Assert.Equal("Play/chair/chair_2.png", v.chair.sprite.texture.name);
        Assert.Equal("Play/umbrella/beach_umbrella_2.png", v.umbrella.sprite.texture.name);
        Assert.Equal("Play/blanket/blanket_2.png", v.blanket.sprite.texture.name);
        Scenes.Press(u.buttonFinish); Host.Run(2.7f);
        Scenes.Drag(v.babyTrans.position, At(v.part1Obj, "part1Collider")); Host.Run(1.2f);
        Assert.Equal(PlayState.part3, c.m_curState);
        Scenes.Drag(v.babyTrans.position, At(v.part3Obj, "part3Collider")); Host.Run(2.5f);
        Assert.Equal(PlayState.part3End, c.m_curState);
        Assert.Equal("sunglass_happy", Anim(v));
        Assert.Equal(150, u.kd.anchoredPosition.x);

        // Back on the overview the finish shows after three spots; it plays the ending, then the map.
        Scenes.Press(u.buttonFinish); Host.Run(5);
        Assert.Equal(PlayState.partOld, c.m_curState);
        Scenes.Press(u.buttonFinish); Host.Run(3);
        Assert.Equal(3, PlayerPrefs.GetInt("rateUs", 0));
        Assert.Equal(6, PlayerPrefs.GetInt("lvCompelete", 0));
        Host.Run(11);
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SceneLockHoldsUntilVideoAndLockedSpotOpensShop()
    {
        Scenes.Reset();
        Scenes.Prefab<IapPopUp>("IapPopUp");
        playController c = Scenes.OpenPlay(0);
        Assert.Equal("whiteboy_selectpage(Clone)", c.view.babyTrans.GetChild(0).name);
        IapPopUp pop = Scenes.Popup<IapPopUp>();
        Assert.Equal(IapPopUp.IapShopType.Full_Level, pop.shopType);
        Assert.Null(Scenes.Popup<GameTipAlertPopController>());
        pop.OnClickVideo();
        Scenes.Tap(c.view.part3Obj); Host.Run(3.2f);
        Assert.True(pop);
        Assert.Equal(PlayState.partCur, c.m_curState);

        Scenes.WatchLevelVideo(pop, "Play");
        Scenes.CloseTip();

        // The video opened the scene only: the locked ball spot opens the shop instead of the zoom.
        Scenes.Tap(c.view.part2Obj); Host.Run(3.2f);
        Assert.Equal("IapPopUp(Clone)", Scenes.Popup<IapPopUp>().name);
        Assert.Equal(PlayState.partCur, c.m_curState);

        // Saved, the scene opens at once next time.
        Scenes.Go("Play");
        Assert.Null(Scenes.Popup<IapPopUp>());
        Assert.True(Scenes.Popup<GameTipAlertPopController>());
    }
}
