/*
 * Plays the shell hunt mini game end to end and checks its level lock and progress bar. Tests open
 * the level with Scenes.OpenHunt and handle the lock popup. They then rake along rows placed at
 * Scenes.huntRows heights, tap shells into the bag, pick a picture, place shell pieces and finish
 * to the map.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Mini game 5 (HuntShell): rake the sand, bag the shells, choose a picture, place five shells, finish to the map.
public class HuntShellTests
{
    static Vector3 Row(int r, float x) => new Vector3(x, Scenes.huntRows[r], 0);

    static void Rake(HuntShellView v, params Vector3[] to)
    {
        // Each drag starts from the rake's current position, so a chain of points traces one
        // continuous stroke.
        foreach (Vector3 p in to) Scenes.Drag(v.rake.transform.position, p);
    }

    [Fact]
    public void RakeBagChoosePlaceFiveAndFinishToMap()
    {
        Scenes.Reset();
        PlayerPrefs.SetInt("rateUs", 2);
        HuntShellController c = Scenes.OpenHunt(2);
        HuntShellView v = c.view;
        HuntShellUi u = c.ui;
        Assert.Equal("blackgirl_stand(Clone)", v.babyTrans.GetChild(0).name);
        // Picture icon 2 carries a lock and the shop is open. Delivering all_level removes both
        // within a frame.
        Assert.True(u.picIconsList[1].transform.Find("lockImg"));
        Assert.NotNull(Scenes.Popup<IapPopUp>());
        PluginManager.Instance.PurchaseDelivered(UnlockManager.all_level, false);
        Scenes.Frames();
        Assert.False(u.picIconsList[1].transform.Find("lockImg"));
        Assert.Null(Scenes.Popup<IapPopUp>());
        Scenes.CloseTip(1);
        Assert.Equal(v.rakeShowPos, v.rake.transform.localPosition);

        // Two thirds of row 0 wiped: its shells 0 and 1 (and sand2) show, nothing else yet.
        Rake(v, Row(0, -1));
        Scenes.Frames();
        Assert.Equal(new[] { true, true, false, false }, new[] { v.m_shell1List[0], v.m_shell1List[1], v.m_shell1List[2], v.m_shell2List[0] }.Select(t => t.gameObject.activeSelf));
        Assert.True(v.sandChange1.gameObject.activeSelf);
        Assert.Equal("HuntShell/Sand/sand2.png", v.sandChange1.GetComponent<SpriteRenderer>().sprite.texture.name);
        // These strokes sweep rows 0 to 2 back and forth. Afterwards every shell is visible, and
        // within 2.5 s the rake is at its hide position.
        Rake(v, Row(0, 0.7f), Row(1, 0.7f), Row(1, -2.7f), Row(2, -2.7f), Row(2, 0.7f));
        Assert.All(v.shellTrans, t => Assert.True(t.gameObject.activeSelf));
        Host.Run(2.5f);
        Assert.Equal(v.rankeHidePos, v.rake.transform.localPosition);
        // ToArray copies the list first, because tapping a shell removes it from shellTrans.
        foreach (Transform s in v.shellTrans.ToArray()) Scenes.Tap(s.gameObject);
        Assert.Empty(v.shellTrans);
        Host.Run(5.5f);
        // 5.5 s after the last shell is bagged, bgRight's parent sits at x -11.3.
        Assert.Equal(new Vector3(-11.3f, 0, 0), v.bgRight.transform.parent.localPosition);

        // picIndex is one more than the icon index: icon 3 gives 4 and icon 1 gives 2.
        Scenes.Press(u.picIconsList[3]);
        Host.Run(1);
        Assert.Equal(4, v.picIndex);
        Assert.False(v.pic1.sprite);
        Scenes.Press(u.picIconsList[1]);
        Host.Run(1);
        Assert.Equal(2, v.picIndex);
        Assert.True(u.buttonFinish.enabled);
        // Finish is pressed twice. The scene stays HuntShell, enters part two and shows the shell
        // icons.
        Scenes.Press(u.buttonFinish);
        Scenes.Press(u.buttonFinish);
        Host.Run(2);
        Assert.True(v.m_isPart2);
        Assert.True(u.shellIconsList[0].activeSelf);
        Assert.Equal("HuntShell", SceneManager.GetActiveScene().name);

        // Each shell icon press adds a piece, with a second between presses. Afterwards six
        // HuntConllider objects exist.
        foreach (GameObject icon in u.shellIconsList) { Scenes.Press(icon); Host.Run(1); }
        Assert.Equal(6, Object.FindObjectsOfType<HuntConllider>().Length);
        // Off cc1 (not this picture's) it stays; off cc2 it is removed.
        Scenes.Drag(Vector3.zero, new Vector3(1.5f, 0, 0));
        Assert.Equal(6, Object.FindObjectsOfType<HuntConllider>().Length);
        Scenes.Drag(new Vector3(1.5f, 0, 0), new Vector3(3, 0, 0));
        Scenes.Frames();
        Assert.Equal(5, Object.FindObjectsOfType<HuntConllider>().Length);
        Host.Run(1.5f);
        Scenes.FinishToMap(u.buttonFinish, 1, 5, 3);
    }

    [Fact]
    public void LevelStaysLockedUntilItsVideoIsWatched()
    {
        Scenes.Reset();
        HuntShellController c = Scenes.OpenHunt(0);
        // Map spot 0 opens with curBabyId 3 and the whiteboy prefab.
        Assert.Equal(3, GameManager.Instance.curBabyId);
        Assert.Equal("whiteboy_stand(Clone)", c.view.babyTrans.GetChild(0).name);
        Assert.Equal("dailycare1.0_noncore_baby_treasurehunt", ModuleManager.Instance.currentModule);
        IapPopUp pop = Scenes.Popup<IapPopUp>();
        pop.OnClickBuy();
        pop.OnClickVideo();
        // A video watched for another level's key leaves this one locked. The popup stays open, no
        // tip appears and the HuntShell pref is still 0.
        PluginManager.Instance.VideoWatched("Dressup");
        Host.Run(1);
        Assert.True(pop);
        Assert.Null(Scenes.Popup<GameTipAlertPopController>());
        Assert.Equal(0, PlayerPrefs.GetInt("HuntShell"));
        Scenes.WatchLevelVideo(pop, "HuntShell");
    }

    [Fact]
    public void ProgressBarNeverShrinksAndStopsFull()
    {
        Scenes.Reset();
        // With the HuntShell pref at 1 the level opens without its lock.
        PlayerPrefs.SetInt("HuntShell", 1);
        HuntShellController c = Scenes.OpenHunt(1);
        Scenes.CloseTip(1.5f);
        RectTransform bar = (RectTransform)c.ui.AnchorTop.Find("Progress/Bar");
        // The bar width is 380 times the progress. 0.5 gives 190, and the lower 0.4 leaves it at
        // 190.
        foreach (float p in new[] { 0.5f, 0.4f })
        {
            Messenger.Broadcast("EVENT_UIEVENT_SET_PROGRESS", p);
            Host.Run(0.5f);
            Assert.Equal(190, bar.sizeDelta.x, 1);
        }
        // A progress of 2 stops at the full 380. The bar's parent then hides and the rake moves to
        // its hide position.
        Messenger.Broadcast("EVENT_UIEVENT_SET_PROGRESS", 2f);
        Host.Run(1);
        Assert.Equal(380, bar.sizeDelta.x, 1);
        Assert.False(bar.parent.gameObject.activeSelf);
        Assert.Equal(c.view.rankeHidePos, c.view.rake.transform.localPosition);
    }
}
