/*
 * Exercises the dress-up mini game through the Scenes and Host helpers. Each test calls
 * Scenes.Reset, opens the scene for a baby id and usually closes the intro tip. It then drives
 * item taps and purchase or video callbacks, and checks sprites, UI positions and the GameManager
 * save slots. Host.Run advances time so tweens and delayed steps settle before the asserts.
 * Scenes.Frames lets listeners react to a delivered purchase.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 7, mini game 2: DressUp.
public class DressUpTests
{
    [Fact]
    public void SceneLockHoldsUntilVideoWatched()
    {
        Scenes.Reset();
        DressUpController c = Scenes.OpenDressUp(1, locked: true);
        Assert.Equal("dailycare1.0_core_baby_dressup", ModuleManager.Instance.currentModule);
        IapPopUp popup = Scenes.Popup<IapPopUp>();
        Assert.Equal(IapPopUp.IapShopType.Full_Level, popup.shopType);
        // Pressing video and then buy, with nothing delivered, leaves the lock popup open after
        // two seconds and shows no tip popup.
        popup.OnClickVideo();
        popup.OnClickBuy();
        Host.Run(2f);
        Assert.True(popup);
        Assert.Null(Scenes.Popup<GameTipAlertPopController>());
        // While the scene is locked the UI bar stays at y -300. The next test sees it at -50 once
        // the tip is closed after unlocking.
        Assert.Equal(-300, c.ui.uiBar.anchoredPosition.y);
        Scenes.WatchLevelVideo(popup, "Dressup");
        // The level video does not unlock item icons: the Toy lock image is still found after it.
        Assert.NotNull(GameObject.Find("Toy/lockImg"));
    }

    [Fact]
    public void FiveItemsShowFinishWhichSavesAndOpensMap()
    {
        Scenes.Reset();
        DressUpController c = Scenes.OpenDressUp(1, locked: true);
        DressUpUi ui = c.ui;
        Assert.NotNull(GameObject.Find("Toy/lockImg"));
        // Delivering all_level removes the item lock image within a frame, unlike the level video
        // above.
        PluginManager.Instance.PurchaseDelivered(UnlockManager.all_level, false);
        Scenes.Frames();
        Assert.Null(GameObject.Find("Toy/lockImg"));
        Scenes.CloseTip(1);
        // A precision of 2 decimals is used because the bar is tweened into place.
        Assert.Equal(-50, ui.uiBar.anchoredPosition.y, 2);
        Assert.True(ui.boyHat.activeSelf && !ui.girlHat.activeSelf);
        BodyPart baby = Scenes.DressedBaby();
        // Scenes.Dress(category, n) selects item n of that category. A hat hides the hair and
        // plays the hat particle.
        Scenes.Dress("BoyHat", 2);
        Assert.Equal("DressUp/BoyHat/hat_2.png", baby.hat.sprite.texture.name);
        Assert.True(baby.hat.gameObject.activeSelf && !baby.hair.activeSelf);
        Assert.True(c.view.hatParticle.isPlaying);
        Scenes.Dress("BoyCloth", 1);
        Scenes.Dress("BoyMask", 3);
        Scenes.Dress("SwimRing", 1);
        // After four items the finish button sits at x 60. The fifth item (Toy) moves it to -60
        // within a second, enables it and shows the done arrow.
        RectTransform finish = (RectTransform)ui.buttonFinish.transform;
        Assert.Equal(60, finish.anchoredPosition.x);
        Scenes.Dress("Toy", 2);
        Host.Run(1f);
        Assert.Equal(-60, finish.anchoredPosition.x, 2);
        Assert.True(ui.buttonFinish.enabled && ui.doneArrow.activeSelf);
        Assert.Equal(150, ui.kd.anchoredPosition.x, 2);
        Assert.Equal("DressUp/BoyCloth/leg_r_1.png", baby.legR.sprite.texture.name);
        Assert.Equal("DressUp/BoyGlasses/glasses3.png", baby.mask.sprite.texture.name);
        Assert.Equal("DressUp/SwimRing/swinring_1.png", baby.swimRing.sprite.texture.name);
        Assert.Equal("DressUp/Toys/toy_2.png", baby.toy.sprite.texture.name);
        // Once clothing is on, the white hip is hidden.
        Assert.False(baby.whiteHip.activeSelf);
        Scenes.FinishToMap(ui.buttonFinish, 2, 2, 1);
        // After FinishToMap the dressed baby is kept in GameManager.savedBoy1 as an inactive
        // object that still holds toy_2.
        GameObject saved = GameManager.Instance.savedBoy1;
        Assert.True(saved && !saved.activeSelf);
        Assert.Equal("DressUp/Toys/toy_2.png", saved.GetComponentInChildren<BodyPart>(true).toy.sprite.texture.name);
    }

    // Each baby: its prefab, its categories, its hat file, its save slot, and a later scene's BodyPart copying from that slot.
    [Theory]
    [InlineData(1, "BoyHat", "DressUp/BoyHat/hat_1.png", "savedBoy1")]
    [InlineData(2, "GirlHat", "DressUp/GirlHat/hat1.png", "savedGirl1")]
    [InlineData(3, "BoyHat", "DressUp/BoyHat/hat_1.png", "savedBoy2")]
    [InlineData(4, "GirlHat", "DressUp/GirlHat/hat1.png", "savedGirl2")]
    public void EachBabyKeepsItsOutfitInItsSlot(int id, string hat, string url, string slot)
    {
        Scenes.Reset();
        DressUpController c = Scenes.OpenDressUp(id);
        Scenes.CloseTip(1);
        BodyPart baby = Scenes.DressedBaby();
        // babyNames is zero-based, so id 1 reads babyNames[0]. The BodyPart's parent is that
        // name's _stand prefab clone.
        Assert.Equal(Scenes.babyNames[id - 1] + "_stand(Clone)", baby.transform.parent.name);
        bool boy = hat == "BoyHat";
        // Boy babies (ids 1 and 3) show the boy cloth and mask categories and hide the girl cloth.
        Assert.True(c.ui.boyCloth.activeSelf == boy && c.ui.boyMask.activeSelf == boy && c.ui.girlCloth.activeSelf != boy);
        Scenes.Dress(hat, 1);
        Assert.Equal(url, baby.hat.sprite.texture.name);
        // Null hair pieces are skipped because boy and girl prefabs fill different ones. Every
        // piece that exists must be hidden under the hat.
        Assert.All(new[] { baby.hair, baby.whair1, baby.whair2, baby.wbow }.Where(h => h != null), h => Assert.False(h.activeSelf));
        c.ui.buttonFinish.onClick.Invoke();
        Host.Run(2f);
        GameManager g = GameManager.Instance;
        // Exactly one of the four slots is filled, the one named by this case. It is read by
        // reflection so the InlineData string picks the field.
        foreach (string s in new[] { "savedBoy1", "savedBoy2", "savedGirl1", "savedGirl2" })
            Assert.Equal(s == slot, (GameObject)typeof(GameManager).GetField(s).GetValue(g) != null);
        GameObject prefab = Resources.Load<GameObject>(Scenes.babyNames[id - 1] + "_stand");
        // An instance made while isChangeCloth is false keeps an empty hat. One made after it is
        // set copies the saved outfit once a frame has run.
        BodyPart plain = Object.Instantiate(prefab).GetComponentInChildren<BodyPart>();
        Scenes.Frames();
        g.isChangeCloth = true;
        BodyPart later = Object.Instantiate(prefab).GetComponentInChildren<BodyPart>();
        Scenes.Frames();
        Assert.Null(plain.hat.sprite);
        Assert.StartsWith(url, later.hat.sprite.texture.name);
        Assert.True(later.hat.gameObject.activeSelf);
        Assert.All(new[] { later.hair, later.whair1, later.whair2, later.wbow }.Where(h => h != null), h => Assert.False(h.activeSelf));
        // Resetting the copy's hat leaves the saved slot's hat with a sprite and texture.
        if (boy) later.ResetBoyHat(); else later.ResetGirlHat();
        SpriteRenderer savedHat = ((GameObject)typeof(GameManager).GetField(slot).GetValue(g)).GetComponentInChildren<BodyPart>(true).hat;
        Assert.True(savedHat.sprite && savedHat.sprite.texture);
    }

    [Fact]
    public void ResetClearsItemsAndCancelsIconInFlight()
    {
        Scenes.Reset();
        Scenes.OpenDressUp(3);
        Scenes.CloseTip(1);
        BodyPart baby = Scenes.DressedBaby();
        Scenes.Dress("BoyHat", 1);
        Scenes.Dress("BoyCloth", 2);
        // The cloth category's Reset icon brings back the bare body: whiteHip and jhip are on and
        // all six clothing renderers are cleared.
        Scenes.Press("BoyClothIcons/Reset"); Scenes.Frames();
        Assert.True(baby.whiteHip.activeSelf && baby.jhip);
        Assert.All(new[] { baby.body, baby.armL, baby.armR, baby.hip, baby.legL, baby.legR }, r => Assert.Null(r.sprite));
        // Hat 3 is pressed and the category Reset follows before it lands. A second later the hat
        // is still empty and the hair is back.
        Scenes.Press("BoyHat"); Scenes.Frames();
        Host.Run(1f);
        Scenes.Press("BoyHat_3"); Scenes.Frames();
        Scenes.Press("BoyHatIcons/Reset"); Scenes.Frames();
        Host.Run(1f);
        Assert.Null(baby.hat.sprite);
        Assert.True(baby.hair.activeSelf && baby.jhair);
    }

    [Fact]
    public void LockedItemOpensShopUntilContentBought()
    {
        Scenes.Reset();
        Scenes.Prefab<IapPopUp>("IapPopUp");
        Scenes.OpenDressUp(2);
        Scenes.CloseTip(1);
        BodyPart baby = Scenes.DressedBaby();
        // Swim ring 3 is locked for baby 2: selecting it leaves the ring empty and opens the shop.
        Scenes.Dress("SwimRing", 3);
        Assert.Null(baby.swimRing.sprite);
        Assert.NotNull(Scenes.Popup<IapPopUp>());
        // all_content closes the shop and drops the item lock within a frame. Pressing the item
        // again then dresses it.
        PluginManager.Instance.PurchaseDelivered(UnlockManager.all_content, false);
        Scenes.Frames();
        Assert.Null(Scenes.Popup<IapPopUp>());
        Assert.Null(GameObject.Find("SwimRing_3/lockImg"));
        Scenes.Press("SwimRing_3"); Scenes.Frames();
        Host.Run(1f);
        Assert.Equal("DressUp/SwimRing/swinring_3.png", baby.swimRing.sprite.texture.name);
    }
}
