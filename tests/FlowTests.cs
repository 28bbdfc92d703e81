using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Issue 6: launch, home page, story, babies, map, shop and unlocks.
public class FlowTests
{
    static string Active => SceneManager.GetActiveScene().name;
    static string Module => ModuleManager.Instance.currentModule;

    static Func<int> CountLoads(string scene)
    {
        int n = 0;
        SceneManager.sceneLoaded += (s, m) => n += s.name == scene ? 1 : 0;
        return () => n;
    }

    [Fact]
    public void LaunchEntersStudioThenOpensHome()
    {
        Scenes.Reset();
        try
        {
            PlayerPrefs.SetInt("audio", 0);
            AudioListener.volume = 1;
            Scenes.Launcher();
            Host.Run(0.98f);
            Assert.Null(Module);
            Host.Run(0.05f);
            Assert.Equal("dailycare1.0_studio", Module);
            Assert.Equal(0, AudioListener.volume);
            Host.Run(3.9f);
            Assert.NotEqual("HomePage", Active);
            Host.Run(0.2f);
            Assert.Equal("HomePage", Active);
        }
        finally { Scenes.DefaultIds(); }
    }

    [Theory]
    [InlineData(0, "ios_")]
    [InlineData(32, "gp_")]
    [InlineData(7, "amazon_")]
    public void LaunchPicksTheStoreIds(int platformCode, string store)
    {
        Scenes.Reset();
        try
        {
            if (platformCode > 0)
            {
                Host.platform = RuntimePlatform.Android;
                new AndroidJavaClass("IapManager").SetStatic("platformCode", platformCode);
            }
            Scenes.Launcher();
            Scenes.Frames();
            Assert.Equal(new[] { "full_version", "all_content", "all_level", "no_ads", "all_babies" }.Select(s => store + s),
                new[] { UnlockManager.full_version, UnlockManager.all_content, UnlockManager.all_level, UnlockManager.no_ads, UnlockManager.all_caracter });
        }
        finally { Scenes.DefaultIds(); }
    }

    [Fact]
    public void HomeShowsLogoAndCrab_PlayLoadsStoryOnce()
    {
        Scenes.Reset();
        Func<int> stories = CountLoads("StoryPage");
        HomePageViewController v = Scenes.Open("HomePage", Scenes.Home).viewController;
        Assert.Equal("dailycare1.0_home", Module);
        Assert.Null(v.logo.GetComponent<Collider2D>());
        Host.Run(1.1f);
        Assert.Equal(v.logoShowPos, v.logo.transform.localPosition);
        Assert.Equal(v.crabShowPos, v.crab.localPosition);
        Assert.NotNull(v.logo.GetComponent<Collider2D>());
        Vector3 play = v.crab.position + new Vector3(0, 2.2f, 0);
        Scenes.Tap(play);
        Host.Run(0.2f);
        Scenes.Tap(play);
        Host.Run(0.2f);
        Assert.True(Loading.current == null);
        Host.Run(0.2f);
        Assert.True(Loading.current != null);
        Host.Run(2);
        Assert.Equal("StoryPage", Active);
        Assert.Equal(1, stories());
    }

    [Fact]
    public void LogoTapSquashesIt()
    {
        Scenes.Reset();
        SpriteRenderer logo = Scenes.Open("HomePage", Scenes.Home).viewController.logo;
        Host.Run(1.1f);
        Scenes.Tap(logo.gameObject);
        Assert.False(logo.GetComponent<Collider2D>().enabled);
        Assert.True(logo.GetComponentInChildren<ParticleSystem>().isPlaying);
        Host.Run(0.1f);
        Assert.True(logo.transform.localScale.x > logo.transform.localScale.y);
        Host.Run(0.5f);
        Assert.True(logo.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void HomeSoundShopAndPrivacy()
    {
        Scenes.Reset();
        AudioListener.volume = 1;
        Scenes.Prefab<IapPopUp>("IapPopUp");
        HomePageUIController u = Scenes.Open("HomePage", Scenes.Home).uiController;
        u.btnSound.GetComponent<Toggle>().OnPointerClick(new PointerEventData());
        Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        Assert.Equal(0, AudioListener.volume);
        Scenes.Click(u.btnShop);
        Assert.NotNull(Scenes.Canvas.GetComponentInChildren<IapPopUp>());
        Assert.Contains("OpenURL https://www.game-studio.example/privacy/", Scenes.Output(() => Scenes.Click(u.btnPrivacy)));
    }

    [Fact]
    public void EscapeAsksOnce_YesQuits()
    {
        Scenes.Reset();
        Scenes.Open("HomePage", Scenes.Home);
        Host.Key(KeyCode.Escape);
        Scenes.Frames();
        Host.Key(KeyCode.Escape);
        Scenes.Frames();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ConfirmPopUpController>());
        Assert.Contains("Quit", Scenes.Output(ConfirmPopUpController.instance.OnClickYes));
    }

    [Fact]
    public void PlayButtonControllerLoadsItsScene()
    {
        Scenes.Reset();
        RectTransform b = Scenes.Btn("PlayButton", null);
        b.gameObject.AddComponent<UITouchScale>();
        HomePagePlayButtonController p = b.gameObject.AddComponent<HomePagePlayButtonController>();
        Scenes.Add<DOTweenAnimation>("ButtonPlay", b);
        p.playParticle = Scenes.Add<ParticleSystem>("Particle", b);
        Scenes.Frames();
        p.OnPointerClick(new PointerEventData());
        Assert.False(b.GetComponent<Button>().interactable);
        Assert.True(p.playParticle.isPlaying);
        Host.Run(1.5f);
        Assert.NotEqual("Comic1Page", Active);
        Host.Run(0.2f);
        Assert.Equal("Comic1Page", Active);
    }

    [Fact]
    public void StoryShowsSecondPanelThenBabies()
    {
        Scenes.Reset();
        StoryPageManager s = Scenes.Open("StoryPage", Scenes.Story);
        Host.Run(0.9f);
        Assert.True(s.story1Trans.gameObject.activeSelf);
        Host.Run(0.2f);
        Assert.False(s.story1Trans.gameObject.activeSelf);
        Assert.True(s.story2Trans.gameObject.activeSelf);
        Host.Run(0.6f);
        Assert.Equal("Babies", Active);
    }

    [Fact]
    public void SkipLoadsBabiesOnce()
    {
        Scenes.Reset();
        Scenes.Prefab<Loading>("Loading").delay = 1;
        Func<int> babies = CountLoads("Babies");
        StoryPageManager s = Scenes.Open("StoryPage", Scenes.Story);
        Scenes.Click(s.skipBtn);
        Assert.True(Loading.current == null);
        Host.Run(1.1f);
        Scenes.Click(s.skipBtn);
        Assert.True(Loading.current != null);
        Host.Run(3);
        Assert.Equal("Babies", Active);
        Assert.Equal(1, babies());
    }

    [Fact]
    public void BabySelectedThenConfirmedOpensMap()
    {
        Scenes.Reset();
        BabiesController c = Scenes.Open("Babies", Scenes.Babies);
        Assert.True(c.lock1.activeSelf && c.lock2.activeSelf && c.lock3.activeSelf);
        GameObject white = c.view.babyList[2];
        Scenes.Tap(white);
        Assert.Equal(new[] { "select_unhappy", "select_unhappy", "select_happy", "select_unhappy" },
            c.view.babyList.Select(b => b.GetComponent<Animator>().playingState));
        Assert.Equal(0, GameManager.Instance.curBabyId);
        Scenes.Tap(white);
        Assert.Equal(3, GameManager.Instance.curBabyId);
        Host.Run(0.1f);
        Assert.Equal("Map", Active);
    }

    [Fact]
    public void LockedBabyAsksForVideo()
    {
        Scenes.Reset();
        Scenes.Prefab<IapPopUp>("MiniIapPopup");
        BabiesController c = Scenes.Open("Babies", Scenes.Babies);
        GameObject black = c.view.babyList[0];
        Scenes.Tap(black);
        IapPopUp pop = Scenes.Canvas.GetComponentInChildren<IapPopUp>();
        Assert.Equal(IapPopUp.IapShopType.Full_Caracters, pop.shopType);
        pop.OnClickVideo();
        Scenes.Frames();
        Assert.True(c.lock1.activeSelf);
        Assert.False(UnlockManager.instance.GetCaracterUnlockStatus(Scenes.babies[0]));
        Assert.Equal("select_breath", black.GetComponent<Animator>().playingState);
        PluginManager.Instance.VideoWatched(Scenes.babies[0]);
        Assert.False(c.lock1.activeSelf);
        Assert.True(UnlockManager.instance.GetCaracterUnlockStatus(Scenes.babies[0]));
    }

    [Fact]
    public void BabiesMenuMusicAndHome()
    {
        Scenes.Reset();
        AudioListener.volume = 1;
        BabiesUi u = Scenes.Open("Babies", Scenes.Babies).ui;
        Scenes.Click(u.btnMenu);
        Host.Run(1.1f);
        Scenes.Click(u.btnMusic);
        Host.Run(0.6f);
        Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        Assert.Equal(0, AudioListener.volume);
        Assert.True(u.btnMusicOff.gameObject.activeSelf && !u.btnMusic.gameObject.activeSelf);
        Scenes.Click(u.btnHome);
        Host.Run(0.6f);
        Scenes.Canvas.GetComponentInChildren<BackMapAlertPopController>().OnClickYes();
        Host.Run(0.1f);
        Assert.Equal("HomePage", Active);
    }

    [Fact]
    public void MapFirstVisitPansThenDressUp()
    {
        Scenes.Reset();
        MapView v = Scenes.Open("Map", Scenes.Map).view;
        Assert.Equal("dailycare1.0_map", Module);
        Assert.False(v.lvTransList[1].GetComponent<Collider2D>().enabled);
        Host.Run(1.1f);
        Assert.Equal(v.moveEndPos, v.moveTarget.localPosition);
        Assert.Equal(0, GameManager.Instance.sLv);
        Assert.True(v.gameHandTrans.gameObject.activeSelf);
        GameObject dress = v.lvTransList[1].gameObject;
        Scenes.Tap(dress);
        Assert.Equal(2, GameManager.Instance.sLv);
        Assert.Equal("map_item_store_2", dress.GetComponentInChildren<Animator>().playingState);
        Host.Run(0.9f);
        Assert.True(Loading.current == null);
        Host.Run(0.2f);
        Assert.Equal("DressUp", Active);
    }

    [Theory]
    [InlineData(0, 1, "map_item_chair_2", "BabyCare")]
    [InlineData(2, 3, "map_item_castle_2", "SandCastale")]
    [InlineData(3, 4, "map_item_icecream_2", "IceCar")]
    [InlineData(4, 5, "map_item_treasure_2", "HuntShell")]
    [InlineData(5, 6, "map_item_ball_2", "Play")]
    public void MapSpotOpensItsLevel(int spot, int sLv, string anim, string scene)
    {
        Scenes.Reset();
        GameManager.Instance.sLv = 0;
        GameObject s = Scenes.Open("Map", Scenes.Map).view.lvTransList[spot].gameObject;
        Scenes.Tap(s);
        Assert.Equal(sLv, GameManager.Instance.sLv);
        Assert.Equal(anim, s.GetComponentInChildren<Animator>().playingState);
        Host.Run(1.1f);
        Assert.Equal(scene, Active);
    }

    [Fact]
    public void SwipeMovesMapBetweenEnds()
    {
        Scenes.Reset();
        GameManager.Instance.sLv = 0;
        MapView v = Scenes.Open("Map", Scenes.Map).view;
        Assert.Equal(v.moveEndPos, v.moveTarget.localPosition);
        Scenes.Drag(new Vector3(3, -3, 0), new Vector3(-3, -3, 0));
        Host.Run(1.6f);
        Assert.Equal(v.moveStartPos, v.moveTarget.localPosition);
        Scenes.Drag(new Vector3(-3, -3, 0), new Vector3(3, -3, 0));
        Host.Run(1.6f);
        Assert.Equal(v.moveEndPos, v.moveTarget.localPosition);
    }

    [Fact]
    public void RatePromptAtSixUntilRated()
    {
        Scenes.Reset();
        GameManager.Instance.sLv = 0;
        PlayerPrefs.SetInt("rateUs", 6);
        Scenes.Open("Map", Scenes.Map);
        RateUsPopUp r = Scenes.Canvas.GetComponentInChildren<RateUsPopUp>();
        Assert.Equal(0, PlayerPrefs.GetInt("rateUs", 0));
        Scenes.Output(r.OnClickRate);
        PlayerPrefs.SetInt("rateUs", 6);
        Scenes.Go("Map");
        Assert.Null(Scenes.Canvas.GetComponentInChildren<RateUsPopUp>());
        Assert.Equal(6, PlayerPrefs.GetInt("rateUs", 0));
    }

    [Theory]
    [InlineData(0, true, true, true)]
    [InlineData(1, true, false, false)]
    [InlineData(2, false, true, true)]
    public void PurchaseFlagsOpenTheirContent(int product, bool decora, bool levelIcon, bool levels)
    {
        Scenes.Reset();
        UnlockManager u = UnlockManager.instance;
        new Action[] { u.SaveUnlockFullVersion, u.SaveUnlockAllContent, u.SaveUnlockAllLevel }[product]();
        Assert.Equal(decora, u.GetSideIconUnlockStatusByUi(Scenes.Icon("a", UIToolIconButton.LockType.Iap)));
        Assert.Equal(levelIcon, u.GetSideIconUnlockStatusByUi(Scenes.Icon("b", UIToolIconButton.LockType.Iap, IapPopUp.IapShopType.Full_Level)));
        Assert.Equal(levels, u.GetMapSceneUnlockStatus(UnlockManager.Level4));
        Assert.Equal(levels, u.GetFoodContentUnlockStatus("food_1"));
        Assert.Equal(product == 0, u.GetUnlockAllCaracters() && u.GetCaracterUnlockStatus(Scenes.babies[0]) && u.GetUnlockFullVersion() &&
            u.GetSideIconUnlockStatusByUi(Scenes.Icon("c", UIToolIconButton.LockType.Iap, IapPopUp.IapShopType.Full_Caracters)));
    }

    [Fact]
    public void VideoUnlocksLast24Hours_MapLevelOnlyRises()
    {
        Scenes.Reset();
        UnlockManager u = UnlockManager.instance;
        UIToolIconButton video = Scenes.Icon("hat_1", UIToolIconButton.LockType.Video), iap = Scenes.Icon("hat_2", UIToolIconButton.LockType.Iap);
        u.SaveSideIconUnlockByUi(iap);
        Assert.False(u.GetSideIconUnlockStatusByUi(iap));
        foreach (double h in new[] { 23.5, 24.5 })
        {
            string at = (DateTime.Now.Ticks - TimeSpan.FromHours(h).Ticks).ToString();
            foreach (string k in new[] { "hat_1", "blackboy_selectpage", "food_1" }) PlayerPrefs.SetString(k, at);
            Assert.Equal(h < 24, u.GetSideIconUnlockStatusByUi(video));
            Assert.Equal(h < 24, u.GetCaracterUnlockStatus("blackboy_selectpage"));
            Assert.Equal(h < 24, u.GetFoodContentUnlockStatus("food_1"));
        }
        u.SetMapLevel(3);
        u.SetMapLevel(2);
        Assert.Equal(3, u.GetUnlockMapLevel());
    }

    [Fact]
    public void LockedIconOpensItsPopup_UnlockedClicks()
    {
        Scenes.Reset();
        Scenes.Prefab<IapPopUp>("MiniIapPopup");
        Scenes.Prefab<IapPopUp>("IapPopUp");
        UIToolIconButton video = Scenes.Icon("hat_1", UIToolIconButton.LockType.Video, IapPopUp.IapShopType.Full_Level);
        UIToolIconButton iap = Scenes.Icon("hat_2", UIToolIconButton.LockType.Iap);
        int clicks = 0;
        video.onClickEvent.AddListener(() => clicks++);
        Scenes.Frames();
        Assert.NotNull(video.transform.Find("lockImg"));
        iap.OnPointerClick(new BaseEventData());
        Assert.NotNull(Scenes.Canvas.Find("IapPopUp(Clone)"));
        video.OnPointerClick(new BaseEventData());
        Assert.Equal(IapPopUp.IapShopType.Full_Level, Scenes.Canvas.Find("MiniIapPopup(Clone)").GetComponent<IapPopUp>().shopType);
        Assert.Equal(0, clicks);
        PluginManager.Instance.VideoWatched("hat_1");
        Scenes.Frames();
        Assert.Null(video.transform.Find("lockImg"));
        video.OnPointerClick(new BaseEventData());
        Assert.Equal(1, clicks);
        UIToolIconButton again = Scenes.Icon("hat_1", UIToolIconButton.LockType.Video);
        Scenes.Frames();
        Assert.Null(again.transform.Find("lockImg"));
    }

    [Fact]
    public void DeliveredPurchaseUnlocksTheOpenPage()
    {
        Scenes.Reset();
        Scenes.Prefab<IapPopUp>("MiniIapPopup");
        BabiesController c = Scenes.Open("Babies", Scenes.Babies);
        Scenes.Tap(c.view.babyList[0]);
        Scenes.Canvas.GetComponentInChildren<IapPopUp>().OnClickBuy();
        Scenes.Frames();
        Assert.True(c.lock2.activeSelf);
        Assert.False(UnlockManager.instance.GetUnlockAllCaracters());
        PluginManager.Instance.PurchaseDelivered(UnlockManager.all_caracter, false);
        Assert.True(UnlockManager.instance.GetUnlockAllCaracters());
        Assert.False(c.lock1.activeSelf || c.lock2.activeSelf || c.lock3.activeSelf);
    }

    [Fact]
    public void TouchScaleSquashesOnlyWhileInteractable()
    {
        Scenes.Reset();
        RectTransform b = Scenes.Btn("Btn", null);
        UITouchScale t = b.gameObject.AddComponent<UITouchScale>();
        t.onTouchDown = new UnityEvent();
        int downs = 0;
        t.onTouchDown.AddListener(() => downs++);
        Scenes.Frames();
        b.GetComponent<Button>().interactable = false;
        t.OnPointerDown(new PointerEventData());
        Host.Run(0.1f);
        Assert.Equal(0, downs);
        Assert.Equal(Vector3.one, b.localScale);
        b.GetComponent<Button>().interactable = true;
        t.OnPointerDown(new PointerEventData());
        Host.Run(0.12f);
        Assert.Equal(1, downs);
        Assert.True(b.localScale.x > 1 && b.localScale.y < 1);
    }
}
