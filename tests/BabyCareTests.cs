using UnityEngine;
using Xunit;

public class BabyCareTests
{
    /// <summary>
    /// Rest is where a picked tool sits, which the pliers test checks after each release; Body is
    /// on the baby, Dish is where the pliers drop a piece, and Up is one full pump stroke.
    /// </summary>
    static readonly Vector3 Rest = new Vector3(1.95f, -2), Body = new Vector3(0, 0.5f), Dish = new Vector3(-2.3f, -1.4f), Up = new Vector3(0, 0.9f);

    /// <summary>
    /// An icon without a child named done makes Find return null, so the test fails with an
    /// exception rather than a false result.
    /// </summary>
    static bool Done(GameObject icon) => icon.transform.Find("done").gameObject.activeSelf;

    // The tool flies in from its icon and is wiped across the baby.
    static void Clean(GameObject icon)
    {
        Scenes.Press(icon); Host.Run(1);
        // The wipe runs from (-0.8, 0.5) to (0.8, 0.5), 1.6 units straight across Body.
        Scenes.Drag(Rest, Body - new Vector3(0.8f, 0), Body + new Vector3(0.8f, 0)); Host.Run(1.5f);
    }

    // The diaper game played through.
    static void Diaper(BabyCareController c)
    {
        Scenes.Press(c.ui.PantsObj); Host.Run(1);
        Scenes.Tap(c.view.step1); Host.Run(6.5f);
        Scenes.Drag(new Vector3(2, -2), new Vector3(-0.6f, -0.95f), new Vector3(0.8f, -0.95f)); Host.Run(6.5f);
        Scenes.Tap(c.view.step2); Scenes.Tap(c.view.step3); Host.Run(2);
    }

    // The swim game up to the pump on the ring's valve.
    static void PumpOn(BabyCareController c)
    {
        Scenes.Press(c.ui.PumpObj); Host.Run(1);
        Scenes.Tap(c.view.aport1.gameObject); Host.Run(2.5f);
        Scenes.Drag(new Vector3(-2, -2), new Vector3(-3, 1)); Host.Run(1.5f);
    }

    [Fact]
    public void SixTasksThenFinishSavesAndGoesToMap()
    {
        Scenes.Reset();
        PlayerPrefs.SetInt("rateUs", 2);
        BabyCareController c = Scenes.OpenBabyCare(3);
        BabyCareView v = c.view; BabyCareUi u = c.ui;
        Clean(u.TowelObj); Clean(u.SpongeObj);
        Assert.True(Done(u.TowelObj) && Done(u.SpongeObj));
        // The pliers only show up once the diaper game is done, as the check after Diaper shows.
        Assert.False(u.PliersObj.activeSelf);

        Diaper(c);
        Assert.True(Done(u.PantsObj));
        Assert.True(u.PliersObj.activeSelf && u.ScreenObj.activeSelf && u.PumpObj.activeSelf && !u.TowelObj.activeSelf);

        Scenes.Press(u.PliersObj); Host.Run(1);
        // Each pass carries one piece from the baby to the dish, and three passes are needed
        // before the pliers count as done.
        for (int i = 0; i < 3; i++) { Scenes.Drag(Rest, Body, Dish); Host.Run(3); }
        Assert.True(Done(u.PliersObj));
        Clean(u.ScreenObj); Assert.True(Done(u.ScreenObj));

        PumpOn(c);
        Vector3 h = v.pumpPart2.transform.position;
        // Thirteen points: six strokes from h up by Up and back to h, ending on h.
        Scenes.Drag(h, h + Up, h, h + Up, h, h + Up, h, h + Up, h, h + Up, h, h + Up, h); Host.Run(1.5f);
        Scenes.Tap(v.aport1.gameObject); Host.Run(2.5f);
        Assert.True(Done(u.PumpObj));

        Scenes.FinishToMap(u.buttonFinish, 2, 1, 3);
    }

    [Fact]
    public void ToolPickedJustAfterAToolFinishesStaysIn()
    {
        Scenes.Reset();
        BabyCareController c = Scenes.OpenBabyCare(1);
        Scenes.Press(c.ui.TowelObj); Host.Run(1);
        // The sponge is picked with no wait after the towel's wipe, while the towel is still
        // finishing.
        Scenes.Drag(Rest, Body - new Vector3(0.8f, 0), Body + new Vector3(0.8f, 0));
        Scenes.Press(c.ui.SpongeObj); Host.Run(1.5f);
        Assert.True(Done(c.ui.TowelObj) && !c.view.towerTool.gameObject.activeSelf && c.view.spongeTool.gameObject.activeSelf);
    }

    [Fact]
    public void ScreenToolPickedAgainKeepsOneCollider()
    {
        Scenes.Reset();
        BabyCareController c = Scenes.OpenBabyCare(2);
        Clean(c.ui.TowelObj); Clean(c.ui.SpongeObj); Diaper(c);
        Scenes.Press(c.ui.ScreenObj); Host.Run(1);
        Scenes.Press(c.ui.PliersObj); Host.Run(1);
        Scenes.Press(c.ui.ScreenObj); Host.Run(1);
        // The screen tool was picked twice, and the drag over the baby must still leave exactly
        // one collider on it.
        Scenes.Drag(Rest, Body); Host.Run(1);
        Assert.Single(c.view.screenTool.gameObject.GetComponents<PolygonCollider2D>());
    }

    [Fact]
    public void PliersDropOnlyAHeldPieceAndCarryOneAtATime()
    {
        Scenes.Reset();
        BabyCareController c = Scenes.OpenBabyCare(1);
        Transform pliers = c.view.pliersTool.transform;
        Scenes.Press(c.ui.PliersObj); Host.Run(1);
        // Empty over the dish: nothing happens, and released off a piece the pliers go back.
        Scenes.Drag(Rest, Dish); Host.Run(1);
        Assert.True(pliers.position == Rest && pliers.GetComponent<SpriteDrag>().enabled);
        // A piece is held through a release, and passing the baby again picks no second one.
        Scenes.Drag(Rest, Body, Body + new Vector3(1.5f, 0)); Host.Run(1);
        Assert.True(pliers.position == Rest && pliers.childCount == 2);
        Scenes.Drag(Rest, Body, Dish); Host.Run(3);
        Assert.Equal(2, pliers.childCount);
        // The piece dropped in the dish shrinks to zero scale; one piece out of the three the full
        // game needs leaves the pliers not done.
        Assert.True(pliers.GetChild(1).localScale == Vector3.zero && pliers.position == Rest);
        Assert.False(Done(c.ui.PliersObj));
    }

    [Fact]
    public void PumpCountsOnlyStrokesThatGoBackDown()
    {
        Scenes.Reset();
        BabyCareController c = Scenes.OpenBabyCare(2);
        PumpOn(c);
        Vector3 h = c.view.pumpPart2.transform.position, m = h + Up * 0.3f; // handle at 0.62: not back down
        // Every stroke goes fully up, but the handle comes back only to m until the last one, so
        // only the final stroke returns to h.
        Scenes.Drag(h, h + Up, m, h + Up, m, h + Up, m, h + Up, m, h + Up, m, h + Up, h); Host.Run(0.5f);
        Assert.NotEqual("BabyCare/tools/buoy_2.png", c.view.buoy.sprite.texture.name);
        // Two more full strokes are enough to change the ring's sprite to buoy_2.
        Scenes.Drag(h, h + Up, h, h + Up, h); Host.Run(0.5f);
        Assert.Equal("BabyCare/tools/buoy_2.png", c.view.buoy.sprite.texture.name);
    }

    [Fact]
    public void SwimGameClosedWhileTheRingMovesStaysClosed()
    {
        Scenes.Reset();
        BabyCareView v = Scenes.OpenBabyCare(3).view;
        Scenes.Press(BabyCareController.Instance.ui.PumpObj); Host.Run(1);
        // The close tap and the tap on the ring come in one step with no wait between them.
        Scenes.Tap(v.smallGameTrans.Find("CloseBtn").gameObject); Scenes.Tap(v.aport1.gameObject); Host.Run(2.5f);
        // The ring stays at its start position and the hand hint stays hidden.
        Assert.True(v.aport1.transform.localPosition == new Vector3(-1.1f, 0.28f) && !v.gameHandTrans.gameObject.activeSelf);
    }

    [Fact]
    public void DiaperGameClosedEarlyStaysUndoneAndStartsOver()
    {
        Scenes.Reset();
        BabyCareController c = Scenes.OpenBabyCare(4);
        BabyCareView v = c.view;
        Scenes.Press(c.ui.PantsObj); Host.Run(1);
        // Clicks are blocked while the diaper game is open, and closing the game must unblock
        // them.
        Assert.False(GameManager.Instance.canClick);
        Scenes.Tap(v.step1); Host.Run(6.5f);
        Scenes.Tap(v.smallGameTrans.Find("CloseBtn").gameObject); Host.Run(1.5f);
        Assert.True(GameManager.Instance.canClick);
        Assert.False(Done(c.ui.PantsObj) || v.babyCareObj.activeSelf || v.towel.activeSelf || v.towel.GetComponent<WipeTool>());
        // The baby's dirty hip shows again, since the diaper change was never finished.
        Assert.True(v.babyTrans.GetChild(0).Find("root/hip/hip/dirtyHip").gameObject.activeSelf);
        Scenes.Press(c.ui.PantsObj); Host.Run(1);
        // Reopening starts at step1 again, with the towel given back its WipeTool and SpriteDrag.
        Assert.True(v.step1.activeSelf && v.towel.GetComponent<WipeTool>() && v.towel.GetComponent<SpriteDrag>());
    }
}
