/*
 * Walks the app's flow scene by scene. It covers launch and store product ids, the home page,
 * story, baby choice, map and rate prompt, then the purchase and video unlock rules, lock icons
 * and the touch-scale button. The shortcut properties read the active scene, the current module
 * and the two singletons. Loads counts scene loads so a test can show that repeated taps load a
 * scene once. Timing is checked by advancing Host.Run to just before and just after a delay.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scenes;

// Issue 6: launch, home page, story, babies, map, shop and unlocks.
public class FlowTests
{
    static string Active => SceneManager.GetActiveScene().name;
    static string Module => ModuleManager.Instance.currentModule;
    static UnlockManager U => UnlockManager.instance;
    static GameManager G => GameManager.Instance;

    /// <summary>
    /// Returns a counter of sceneLoaded events for the named scene. Only loads after the call are
    /// counted, so call it before the action under test.
    /// </summary>
    static Func<int> Loads(string scene)
    {
        int n = 0;
        SceneManager.sceneLoaded += (s, m) => n += s.name == scene ? 1 : 0;
        return () => n;
    }

    /// <summary>
    /// platformCode 0 keeps the default platform and expects ios_ ids. Codes 32 and 7 switch to
    /// Android and set IapManager's static platformCode, expecting gp_ and amazon_.
    /// </summary>
    [Theory]
    [InlineData(0, "ios_")]
    [InlineData(32, "gp_")]
    [InlineData(7, "amazon_")]
    public void LaunchSetsStoreIds_EntersStudio_OpensHome(int platformCode, string store)
    {
        Reset();
        if (platformCode > 0)
        {
            Host.platform = RuntimePlatform.Android;
            new AndroidJavaClass("IapManager").SetStatic("platformCode", platformCode);
        }
        // The stored audio setting of 0 is applied at launch, so the listener volume reads 0.
        PlayerPrefs.SetInt("audio", 0);
        Launcher();
        Frames();
        // Each of the five product fields must equal the store prefix plus the suffix at the same
        // position. all_caracter pairs with all_babies.
        Assert.Equal(new[] { "full_version", "all_content", "all_level", "no_ads", "all_babies" }.Select(s => store + s),
            new[] { UnlockManager.full_version, UnlockManager.all_content, UnlockManager.all_level, UnlockManager.no_ads, UnlockManager.all_caracter });
        // The studio module is set between 0.97 and 1.02 seconds after launch.
        Host.Run(0.97f);
        Assert.Null(Module);
        Host.Run(0.05f);
        Assert.Equal("dailycare1.0_studio", Module);
        Assert.Equal(0, AudioListener.volume);
        // HomePage becomes active between 4.92 s (0.97 + 0.05 + 3.9) and 5.12 s.
        Host.Run(3.9f);
        Assert.NotEqual("HomePage", Active);
        Host.Run(0.2f);
        Assert.Equal("HomePage", Active);
    }

    [Fact]
    public void HomeShowsLogoAndCrab_LogoSquashes_PlayLoadsStoryOnce()
    {
        Reset();
        Func<int> stories = Loads("StoryPage");
        HomePageViewController v = Open("HomePage", Home).viewController;
        Assert.Equal("dailycare1.0_home", Module);
        // The logo starts with no collider. After the 1.1 s intro, logo and crab sit at their show
        // positions and the crab has a collider.
        Assert.Null(v.logo.GetComponent<Collider2D>());
        Host.Run(1.1f); Assert.Equal(v.logoShowPos, v.logo.transform.localPosition);
        Assert.Equal(v.crabShowPos, v.crab.localPosition);
        Assert.True(v.crab.GetComponent<Collider2D>());
        // Tapping the logo disables its collider and plays its particle. At 0.1 s it is wider than
        // tall, and by 0.6 s the collider is enabled again.
        Tap(v.logo.gameObject);
        Collider2D logo = v.logo.GetComponent<Collider2D>();
        Assert.False(logo.enabled);
        Assert.True(v.logo.GetComponentInChildren<ParticleSystem>().isPlaying);
        Host.Run(0.1f); Assert.True(v.logo.transform.localScale.x > v.logo.transform.localScale.y);
        Host.Run(0.5f); Assert.True(logo.enabled);
        // The play spot is 2.2 units above the crab.
        Vector3 play = v.crab.position + new Vector3(0, 2.2f, 0);
        Tap(play);
        // The second tap comes 0.2 s after the first. The loading screen is absent at 0.4 s and
        // present at 0.6 s, and StoryPage loads only once.
        Host.Run(0.2f); Tap(play);
        Host.Run(0.2f); Assert.True(Loading.current == null);
        Host.Run(0.2f); Assert.True(Loading.current != null);
        Host.Run(2); Assert.Equal("StoryPage", Active);
        Assert.Equal(1, stories());
    }

    [Fact]
    public void HomeSoundShopPrivacy_EscapeAsksOnceAndQuits()
    {
        Reset();
        Prefab<IapPopUp>("IapPopUp");
        HomePageUIController u = Open("HomePage", Home).uiController;
        Press(u.btnSound);
        Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        Assert.Equal(0, AudioListener.volume);
        Press(u.btnShop);
        Assert.NotNull(Popup<IapPopUp>());
        // Output runs the press, and its result is checked for the OpenURL line.
        Assert.Contains("OpenURL https://www.game-studio.example/privacy/", Output(() => Press(u.btnPrivacy)));
        // Escape is sent twice, a frame apart. A confirm popup is then present, and its yes button
        // produces Quit.
        Host.Key(KeyCode.Escape); Frames();
        Host.Key(KeyCode.Escape); Frames();
        Assert.NotNull(Popup<ConfirmPopUpController>());
        Assert.Contains("Quit", Output(ConfirmPopUpController.instance.OnClickYes));
    }

    [Fact]
    public void PlayButtonControllerLoadsItsScene()
    {
        Reset();
        // The button is built by hand from UITouchScale, the controller, a ButtonPlay tween child
        // and a particle. All of them are added before Frames runs.
        RectTransform b = Btn("PlayButton");
        b.gameObject.AddComponent<UITouchScale>();
        HomePagePlayButtonController p = b.gameObject.AddComponent<HomePagePlayButtonController>();
        Add<DOTweenAnimation>("ButtonPlay", b);
        p.playParticle = Add<ParticleSystem>("Particle", b);
        Frames();
        Press(p);
        // Pressing disables the button and plays the particle. Comic1Page becomes active between
        // 1.5 and 1.7 s.
        Assert.False(b.GetComponent<Button>().interactable);
        Assert.True(p.playParticle.isPlaying);
        Host.Run(1.5f); Assert.NotEqual("Comic1Page", Active);
        Host.Run(0.2f); Assert.Equal("Comic1Page", Active);
    }

    [Fact]
    public void StoryShowsSecondPanelThenBabies()
    {
        Reset();
        StoryPageManager s = Open("StoryPage", Story);
        // Panel 1 gives way to panel 2 between 0.9 and 1.1 s, and Babies is active by 1.7 s.
        Host.Run(0.9f); Assert.True(s.story1Trans.gameObject.activeSelf);
        Host.Run(0.2f); Assert.False(s.story1Trans.gameObject.activeSelf);
        Assert.True(s.story2Trans.gameObject.activeSelf);
        Host.Run(0.6f); Assert.Equal("Babies", Active);
    }

    [Fact]
    public void SkipLoadsBabiesOnce()
    {
        Reset();
        Prefab<Loading>("Loading").delay = 1;
        Func<int> babies = Loads("Babies");
        StoryPageManager s = Open("StoryPage", Story);
        // A skip press right after opening starts no loading. A second press at 1.1 s does, and
        // Babies is loaded once.
        Press(s.skipBtn);
        Assert.True(Loading.current == null);
        Host.Run(1.1f);
        Press(s.skipBtn);
        Assert.True(Loading.current != null);
        Host.Run(3); Assert.Equal("Babies", Active);
        Assert.Equal(1, babies());
    }

    [Fact]
    public void BabySelectedThenConfirmedOpensMap()
    {
        Reset();
        BabiesController c = Open("Babies", Babies);
        // All three baby locks start on.
        Assert.True(c.lock1.activeSelf && c.lock2.activeSelf && c.lock3.activeSelf);
        GameObject white = c.view.babyList[2];
        // The first tap only selects baby index 2: it plays select_happy, the others play
        // select_unhappy and curBabyId stays 0. A second tap confirms it, sets curBabyId to 3
        // (index 2 + 1) and opens Map within 0.1 s.
        Tap(white);
        Assert.Equal(new[] { "select_unhappy", "select_unhappy", "select_happy", "select_unhappy" },
            c.view.babyList.Select(b => b.GetComponent<Animator>().playingState));
        Assert.Equal(0, G.curBabyId);
        Tap(white);
        Assert.Equal(3, G.curBabyId);
        Host.Run(0.1f); Assert.Equal("Map", Active);
    }

    [Fact]
    public void LockedBabiesOpenOnlyByVideoOrDeliveredPurchase()
    {
        Reset();
        Prefab<IapPopUp>("MiniIapPopup");
        BabiesController c = Open("Babies", Babies);
        // Tapping locked baby 0 opens the Full_Caracters shop. Video and buy with nothing
        // delivered keep lock1, leave both unlock checks false and leave the baby on
        // select_breath.
        Tap(c.view.babyList[0]);
        IapPopUp pop = Popup<IapPopUp>();
        Assert.Equal(IapPopUp.IapShopType.Full_Caracters, pop.shopType);
        pop.OnClickVideo();
        pop.OnClickBuy();
        Frames(); Assert.True(c.lock1.activeSelf);
        Assert.False(U.GetCaracterUnlockStatus(babies[0]) || U.GetUnlockAllCaracters());
        Assert.Equal("select_breath", c.view.babyList[0].GetComponent<Animator>().playingState);
        // A video keyed by this baby unlocks only it: lock1 goes and lock2 stays.
        PluginManager.Instance.VideoWatched(babies[0]);
        Assert.False(c.lock1.activeSelf);
        Assert.True(U.GetCaracterUnlockStatus(babies[0]));
        Assert.True(c.lock2.activeSelf);
        Tap(c.view.babyList[1]);
        // The all_caracter purchase clears the remaining locks at once.
        PluginManager.Instance.PurchaseDelivered(UnlockManager.all_caracter, false);
        Assert.True(U.GetUnlockAllCaracters());
        Assert.False(c.lock2.activeSelf || c.lock3.activeSelf);
    }

    [Fact]
    public void BabiesMenuMusicAndHome()
    {
        Reset();
        BabiesUi u = Open("Babies", Babies).ui;
        // The menu is given 1.1 s to open before music is pressed. Turning music off saves audio
        // 0, mutes the listener and swaps the on button for the off one.
        Press(u.btnMenu);
        Host.Run(1.1f);
        Press(u.btnMusic);
        Host.Run(0.6f); Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        Assert.Equal(0, AudioListener.volume);
        Assert.True(u.btnMusicOff.gameObject.activeSelf && !u.btnMusic.gameObject.activeSelf);
        // Home asks through BackMapAlertPopController. Choosing yes returns to HomePage within 0.1
        // s.
        Press(u.btnHome);
        Host.Run(0.6f);
        Popup<BackMapAlertPopController>().OnClickYes();
        Host.Run(0.1f); Assert.Equal("HomePage", Active);
    }

    [Fact]
    public void MapFirstVisitPansThenDressUp()
    {
        Reset();
        MapView v = Open("Map", Map).view;
        Assert.Equal("dailycare1.0_map", Module);
        // Spot 1's collider is off during the first-visit pan. After 1.1 s the map rests at
        // moveEndPos, sLv is 0 and the hand hint is shown.
        Assert.False(v.lvTransList[1].GetComponent<Collider2D>().enabled);
        Host.Run(1.1f); Assert.Equal(v.moveEndPos, v.moveTarget.localPosition);
        Assert.Equal(0, G.sLv);
        Assert.True(v.gameHandTrans.gameObject.activeSelf);
        GameObject dress = v.lvTransList[1].gameObject;
        // Tapping spot 1 sets sLv to 2 and plays its store animation. DressUp becomes active
        // between 0.9 and 1.1 s with no loading screen shown at 0.9 s.
        Tap(dress);
        Assert.Equal(2, G.sLv);
        Assert.Equal("map_item_store_2", dress.GetComponentInChildren<Animator>().playingState);
        Host.Run(0.9f); Assert.True(Loading.current == null);
        Host.Run(0.2f); Assert.Equal("DressUp", Active);
    }

    /// <summary>
    /// sLv is always the spot index plus one, from spot 0 giving 1 to spot 5 giving 6. Spot 1
    /// (DressUp) is covered by the test above.
    /// </summary>
    [Theory]
    [InlineData(0, 1, "map_item_chair_2", "BabyCare")]
    [InlineData(2, 3, "map_item_castle_2", "SandCastale")]
    [InlineData(3, 4, "map_item_icecream_2", "IceCar")]
    [InlineData(4, 5, "map_item_treasure_2", "HuntShell")]
    [InlineData(5, 6, "map_item_ball_2", "Play")]
    public void MapSpotOpensItsLevel(int spot, int sLv, string anim, string scene)
    {
        Reset();
        G.sLv = 0;
        GameObject s = Open("Map", Map).view.lvTransList[spot].gameObject;
        Tap(s);
        Assert.Equal(sLv, G.sLv);
        Assert.Equal(anim, s.GetComponentInChildren<Animator>().playingState);
        Host.Run(1.1f); Assert.Equal(scene, Active);
    }

    [Fact]
    public void SwipeMovesMapBetweenEnds()
    {
        Reset();
        G.sLv = 0;
        MapView v = Open("Map", Map).view;
        // With sLv 0 the map opens at moveEndPos. A right-to-left drag moves it to moveStartPos
        // and the opposite drag moves it back, each within 1.6 s.
        Assert.Equal(v.moveEndPos, v.moveTarget.localPosition);
        Drag(new Vector3(3, -3, 0), new Vector3(-3, -3, 0));
        Host.Run(1.6f); Assert.Equal(v.moveStartPos, v.moveTarget.localPosition);
        Drag(new Vector3(-3, -3, 0), new Vector3(3, -3, 0));
        Host.Run(1.6f); Assert.Equal(v.moveEndPos, v.moveTarget.localPosition);
    }

    [Fact]
    public void RatePromptAtSixUntilRated()
    {
        Reset();
        G.sLv = 0;
        // A stored count of 6 shows the rate popup on opening the map and resets the count to 0.
        // After rating, the same count no longer shows it and stays 6.
        PlayerPrefs.SetInt("rateUs", 6);
        Open("Map", Map);
        RateUsPopUp r = Popup<RateUsPopUp>();
        Assert.Equal(0, PlayerPrefs.GetInt("rateUs", 0));
        Output(r.OnClickRate);
        PlayerPrefs.SetInt("rateUs", 6);
        Go("Map");
        Assert.Null(Popup<RateUsPopUp>());
        Assert.Equal(6, PlayerPrefs.GetInt("rateUs", 0));
    }

    [Theory]
    [InlineData(0, true, true, true)]
    [InlineData(1, true, false, false)]
    [InlineData(2, false, true, true)]
    public void PurchaseFlagsOpenTheirContent(int product, bool decora, bool levelIcon, bool levels)
    {
        Reset();
        // product picks one save: 0 is full version, 1 is all content, 2 is all levels. All
        // content opens plain icon locks only. All levels opens Full_Level icons, map level 4 and
        // food, but not plain icons.
        new Action[] { U.SaveUnlockFullVersion, U.SaveUnlockAllContent, U.SaveUnlockAllLevel }[product]();
        Assert.Equal(decora, U.GetSideIconUnlockStatusByUi(Lock(Icon("a"))));
        Assert.Equal(levelIcon, U.GetSideIconUnlockStatusByUi(Lock(Icon("b"), shop: IapPopUp.IapShopType.Full_Level)));
        Assert.Equal(levels, U.GetMapSceneUnlockStatus(UnlockManager.Level4));
        Assert.Equal(levels, U.GetFoodContentUnlockStatus("food_1"));
        // Only the full version also opens every character.
        Assert.Equal(product == 0, U.GetUnlockAllCaracters() && U.GetCaracterUnlockStatus(babies[0]) && U.GetUnlockFullVersion() &&
            U.GetSideIconUnlockStatusByUi(Lock(Icon("c"), shop: IapPopUp.IapShopType.Full_Caracters)));
    }

    [Fact]
    public void VideoUnlocksLast24Hours_MapLevelOnlyRises()
    {
        Reset();
        UIToolIconButton video = Lock(Icon("hat_1"), UIToolIconButton.LockType.Video), iap = Lock(Icon("hat_2"));
        // An IAP-type lock stays locked after SaveSideIconUnlockByUi.
        U.SaveSideIconUnlockByUi(iap);
        Assert.False(U.GetSideIconUnlockStatusByUi(iap));
        foreach (double h in new[] { 23.5, 24.5 })
        {
            // Video unlocks are stored as DateTime tick strings under the item's key. Set 23.5
            // hours ago they still count; at 24.5 hours they do not, for icons, babies and food
            // alike.
            string at = (DateTime.Now.Ticks - TimeSpan.FromHours(h).Ticks).ToString();
            foreach (string k in new[] { "hat_1", babies[0], "food_1" }) PlayerPrefs.SetString(k, at);
            Assert.Equal(h < 24, U.GetSideIconUnlockStatusByUi(video));
            Assert.Equal(h < 24, U.GetCaracterUnlockStatus(babies[0]));
            Assert.Equal(h < 24, U.GetFoodContentUnlockStatus("food_1"));
        }
        // SetMapLevel keeps the highest level seen, so 3 then 2 leaves 3.
        U.SetMapLevel(3);
        U.SetMapLevel(2);
        Assert.Equal(3, U.GetUnlockMapLevel());
    }

    [Fact]
    public void LockedIconOpensItsPopup_UnlockedClicks()
    {
        Reset();
        Prefab<IapPopUp>("MiniIapPopup");
        Prefab<IapPopUp>("IapPopUp");
        UIToolIconButton video = Lock(Icon("hat_1"), UIToolIconButton.LockType.Video, IapPopUp.IapShopType.Full_Level);
        UIToolIconButton iap = Lock(Icon("hat_2"));
        int clicks = 0;
        video.onClickEvent.AddListener(() => clicks++);
        // A locked icon gets a lockImg child after a frame.
        Frames(); Assert.NotNull(video.transform.Find("lockImg"));
        // A plain lock opens IapPopUp. A video lock of type Full_Level opens a MiniIapPopup of
        // that type, and neither press reaches onClickEvent.
        Press(iap);
        Assert.NotNull(Scenes.Canvas.Find("IapPopUp(Clone)"));
        Press(video);
        Assert.Equal(IapPopUp.IapShopType.Full_Level, Scenes.Canvas.Find("MiniIapPopup(Clone)").GetComponent<IapPopUp>().shopType);
        Assert.Equal(0, clicks);
        // A VideoWatched call with the icon's key removes the lock image and lets the next press
        // through.
        PluginManager.Instance.VideoWatched("hat_1");
        Frames(); Assert.Null(video.transform.Find("lockImg"));
        Press(video);
        Assert.Equal(1, clicks);
        // A new icon with the same key starts unlocked, because the unlock is tied to the key
        // rather than the instance.
        UIToolIconButton again = Lock(Icon("hat_1"), UIToolIconButton.LockType.Video);
        Frames(); Assert.Null(again.transform.Find("lockImg"));
    }

    [Fact]
    public void TouchScaleSquashesOnlyWhileInteractable()
    {
        Reset();
        RectTransform b = Btn("Btn");
        UITouchScale t = b.gameObject.AddComponent<UITouchScale>();
        t.onTouchDown = new UnityEvent();
        int downs = 0;
        t.onTouchDown.AddListener(() => downs++);
        Frames();
        // While the button is not interactable, a pointer down neither fires onTouchDown nor
        // changes the scale.
        b.GetComponent<Button>().interactable = false;
        t.OnPointerDown(new PointerEventData());
        Host.Run(0.1f); Assert.Equal(0, downs);
        Assert.Equal(Vector3.one, b.localScale);
        b.GetComponent<Button>().interactable = true;
        // Once interactable, a pointer down fires one event, and 0.12 s later the button is wider
        // than 1 and shorter than 1.
        t.OnPointerDown(new PointerEventData());
        Host.Run(0.12f); Assert.Equal(1, downs);
        Assert.True(b.localScale.x > 1 && b.localScale.y < 1);
    }
}
