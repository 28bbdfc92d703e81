using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BabyCareTests
{
    static readonly Vector3 Rest = new Vector3(1.95f, -2), Body = new Vector3(0, 0.5f), Dish = new Vector3(-2.3f, -1.4f), Up = new Vector3(0, 0.9f);

    static bool Done(GameObject icon) => icon.transform.Find("done").gameObject.activeSelf;

    // The tool flies in from its icon and is wiped across the baby.
    static void Clean(GameObject icon)
    {
        Scenes.Press(icon); Host.Run(1);
        Scenes.Stroke(Rest, Body - new Vector3(0.8f, 0), Body + new Vector3(0.8f, 0)); Host.Run(1.5f);
    }

    // The swim game up to the pump on the ring's valve.
    static void PumpOn(BabyCareController c)
    {
        Scenes.Press(c.ui.PumpObj); Host.Run(1);
        Scenes.Tap(c.view.aport1.gameObject); Host.Run(2.5f);
        Scenes.Stroke(new Vector3(-2, -2), new Vector3(-3, 1)); Host.Run(1.5f);
    }

    [Fact]
    public void SixTasksThenFinishSavesAndGoesToMap()
    {
        Scenes.Reset();
        PlayerPrefs.SetInt("rateUs", 2);
        GameManager.Instance.curBabyId = 3;
        BabyCareController c = Scenes.OpenBabyCare();
        BabyCareView v = c.view; BabyCareUi u = c.ui;
        Clean(u.TowelObj); Clean(u.SpongeObj);
        Assert.True(Done(u.TowelObj) && Done(u.SpongeObj));
        Assert.False(u.PliersObj.activeSelf);

        Scenes.Press(u.PantsObj); Host.Run(1);
        Scenes.Tap(v.step1); Host.Run(6.5f);
        Scenes.Stroke(new Vector3(2, -2), new Vector3(-0.6f, -0.95f), new Vector3(0.8f, -0.95f)); Host.Run(6.5f);
        Scenes.Tap(v.step2); Scenes.Tap(v.step3); Host.Run(2);
        Assert.True(Done(u.PantsObj));
        Assert.True(u.PliersObj.activeSelf && u.ScreenObj.activeSelf && u.PumpObj.activeSelf && !u.TowelObj.activeSelf);

        Scenes.Press(u.PliersObj); Host.Run(1);
        for (int i = 0; i < 3; i++) { Scenes.Stroke(Rest, Body, Dish); Host.Run(3); }
        Assert.True(Done(u.PliersObj));
        Clean(u.ScreenObj); Assert.True(Done(u.ScreenObj));

        PumpOn(c);
        Vector3 h = v.pumpPart2.transform.position;
        Scenes.Stroke(h, h + Up, h, h + Up, h, h + Up, h, h + Up, h, h + Up, h, h + Up, h); Host.Run(1.5f);
        Scenes.Tap(v.aport1.gameObject); Host.Run(2.5f);
        Assert.True(Done(u.PumpObj));

        Scenes.Press(u.buttonFinish.gameObject); Host.Run(2);
        Assert.Equal(1, PlayerPrefs.GetInt("lvCompelete", 0));
        Assert.Equal(3, PlayerPrefs.GetInt("rateUs", 0));
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PliersDropOnlyAHeldPieceAndCarryOneAtATime()
    {
        Scenes.Reset();
        GameManager.Instance.curBabyId = 1;
        BabyCareController c = Scenes.OpenBabyCare();
        Transform pliers = c.view.pliersTool.transform;
        Scenes.Press(c.ui.PliersObj); Host.Run(1);
        // Empty over the dish: nothing happens, and released off a piece the pliers go back.
        Scenes.Stroke(Rest, Dish); Host.Run(1);
        Assert.True(pliers.position == Rest && pliers.GetComponent<SpriteDrag>().enabled);
        // A piece is held through a release, and passing the baby again picks no second one.
        Scenes.Stroke(Rest, Body, Body + new Vector3(1.5f, 0)); Host.Run(1);
        Assert.True(pliers.position == Rest && pliers.childCount == 2);
        Scenes.Stroke(Rest, Body, Dish); Host.Run(3);
        Assert.Equal(2, pliers.childCount);
        Assert.True(pliers.GetChild(1).localScale == Vector3.zero && pliers.position == Rest);
        Assert.False(Done(c.ui.PliersObj));
    }

    [Fact]
    public void PumpCountsOnlyStrokesThatGoBackDown()
    {
        Scenes.Reset();
        GameManager.Instance.curBabyId = 2;
        BabyCareController c = Scenes.OpenBabyCare();
        PumpOn(c);
        Vector3 h = c.view.pumpPart2.transform.position, m = h + Up * 0.3f; // handle at 0.62: not back down
        Scenes.Stroke(h, h + Up, m, h + Up, m, h + Up, m, h + Up, m, h + Up, m, h + Up, h); Host.Run(0.5f);
        Assert.NotEqual("BabyCare/tools/buoy_2.png", c.view.buoy.sprite.texture.name);
        Scenes.Stroke(h, h + Up, h, h + Up, h); Host.Run(0.5f);
        Assert.Equal("BabyCare/tools/buoy_2.png", c.view.buoy.sprite.texture.name);
    }

    [Fact]
    public void DiaperGameClosedEarlyStaysUndoneAndStartsOver()
    {
        Scenes.Reset();
        GameManager.Instance.curBabyId = 4;
        BabyCareController c = Scenes.OpenBabyCare();
        BabyCareView v = c.view;
        Scenes.Press(c.ui.PantsObj); Host.Run(1);
        Assert.False(GameManager.Instance.canClick);
        Scenes.Tap(v.step1); Host.Run(6.5f);
        Scenes.Tap(v.smallGameTrans.Find("CloseBtn").gameObject); Host.Run(1.5f);
        Assert.True(GameManager.Instance.canClick);
        Assert.False(Done(c.ui.PantsObj) || v.babyCareObj.activeSelf || v.towel.activeSelf || v.towel.GetComponent<WipeTool>());
        Assert.True(v.babyTrans.GetChild(0).Find("root/hip/hip/dirtyHip").gameObject.activeSelf);
        Scenes.Press(c.ui.PantsObj); Host.Run(1);
        Assert.True(v.step1.activeSelf && v.towel.GetComponent<WipeTool>() && v.towel.GetComponent<SpriteDrag>());
    }
}
