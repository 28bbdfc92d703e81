using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The scenes from launch to the map (Launch, HomePage, StoryPage, Babies, Map), wired as the scenes hold them.
static partial class Scenes
{
    public static readonly string[] babies = { "blackboy_selectpage", "blackgirl_selectpage", "whiteboy_selectpage", "whitegirl_selectpage" };
    public static readonly string[] spots = { "Lv_BabyCare", "Lv_DressUp", "Lv_SandCastale", "Lv_IceCar", "Lv_HuntShell", "Lv_Play" };

    public static Transform Canvas => GameObject.FindGameObjectWithTag("Canvas").transform;

    /// <summary>A prefab of the project (an asset: no Awake until instantiated).</summary>
    public static T Prefab<T>(string path) where T : Component
    {
        GameObject g = new GameObject(path);
        Host.AddResource(path, g);
        return g.AddComponent<T>();
    }

    /// <summary>Opens scene through the Loading screen, as the game does, and returns once it is gone.</summary>
    public static void Go(string scene)
    {
        Loading.Create(scene);
        for (int i = 0; i < 30 && Loading.current != null; i++) Host.Frame();
    }

    public static T Open<T>(string scene, Func<T> build)
    {
        T page = default;
        OnLoad(scene, () => page = build());
        Go(scene);
        return page;
    }

    public static RectTransform Btn(string name, UnityAction click, float x = 0, float y = 0)
    {
        RectTransform r = Obj(name, Canvas).AddComponent<RectTransform>();
        r.anchoredPosition = new Vector2(x, y);
        Button b = r.gameObject.AddComponent<Button>();
        if (click != null) b.onClick.AddListener(click);
        return r;
    }

    /// <summary>The event system's click on a UI button (only while it is active, enabled and interactable).</summary>
    public static void Click(Component c) => c.GetComponent<Button>().OnPointerClick(new PointerEventData());

    static SpriteRenderer Sr(string name, Transform parent = null) => Obj(name, parent).AddComponent<SpriteRenderer>();

    static RectTransform[] Menu(UnityAction menu, UnityAction shop, UnityAction music, UnityAction rate, UnityAction home) => new[]
    {
        Btn("BtnMenu", menu, -580, 300), Btn("BtnShop", shop, -460, 300), Btn("BtnMusic", music, -340, 300),
        Btn("BtnMusicOff", music, -340, 300), Btn("BtnRateus", rate, -220, 300), Btn("BtnHome", home, -100, 300)
    };

    /// <summary>Every store id field holds " its own name " (LaunchManager trims them).</summary>
    public static LaunchManager Launcher()
    {
        LaunchManager l = Add<LaunchManager>("LaunchManager");
        foreach (var f in typeof(LaunchManager).GetFields())
            if (f.FieldType == typeof(string)) f.SetValue(l, " " + f.Name + " ");
        return l;
    }

    public static void DefaultIds()
    {
        UnlockManager.full_version = "full_version"; UnlockManager.all_content = "all_content";
        UnlockManager.all_level = "all_level"; UnlockManager.no_ads = "no_ads"; UnlockManager.all_caracter = "all_caracter";
    }

    /// <summary>The crab is the object named PlayBtn (its collider comes when it arrives); playBtn is its sign.</summary>
    public static HomePageManager Home()
    {
        HomePageViewController v = Add<HomePageViewController>("HomePageView");
        Obj("MoreGameButton", Canvas);
        v.logo = Sr("Logo");
        Add<ParticleSystem>("LogoParticle", v.logo.transform);
        v.logoHidePos = new Vector3(0, 9, 0); v.logoShowPos = new Vector3(0, 2.5f, 0); v.logoMoveTime = 1;
        v.skyBg = Sr("Sky"); v.beachBg = Sr("Beach"); v.cloud1Bg = Sr("Cloud1"); v.cloud2Bg = Sr("Cloud2"); v.cloud3Bg = Sr("Cloud3");
        v.BgFromV3 = new Vector3(-20, 0, 0); v.BgToV3 = new Vector3(20, 0, 0); v.mbMoveSpeed = 0.01f;
        v.crab = Obj("PlayBtn").transform; v.crabMoveTime = 0.5f;
        v.crabHidePos = new Vector3(12, -3, 0); v.crabShowPos = new Vector3(4, -3, 0);
        v.playBtn = Obj("PlaySign", v.crab).transform;
        HomePageUIController u = Add<HomePageUIController>("HomePageUI");
        u.gameObject.AddComponent<SpriteLayerInputManager>();
        u.btnShop = Btn("BtnShop", u.OnClickShop, -560, 300);
        u.btnSound = Btn("BtnSound", null, 560, 300);
        u.btnSound.gameObject.AddComponent<Toggle>();
        u.btnPrivacy = Btn("BtnPrivacy", u.ShowPrivacy, 440, 300);
        u.btnRateus = Btn("BtnRateus", u.ShowRateus, -560, 150);
        HomePageManager m = Add<HomePageManager>("HomePageManager");
        m.uiController = u; m.viewController = v; m.uiTime = 0.5f;
        return m;
    }

    public static StoryPageManager Story()
    {
        StoryPageManager s = Add<StoryPageManager>("StoryPageManager");
        s.skipBtn = Btn("SkipBtn", s.OnClickSkip).GetComponent<Button>();
        s.skipOutTime = 0.5f; s.story1Time = 1; s.story2Time = 1;
        s.story1Trans = Obj("Story1").transform; s.story2Trans = Obj("Story2").transform;
        s.story2Trans.gameObject.SetActive(false);
        return s;
    }

    /// <summary>whiteboy has no lock; lock1-3 are the lock children of blackboy, blackgirl and whitegirl.</summary>
    public static BabiesController Babies()
    {
        BabiesView v = Add<BabiesView>("BabiesView");
        v.gameObject.AddComponent<SpriteLayerInputManager>();
        v.cloud1 = Sr("Cloud1"); v.cloud2 = Sr("Cloud2"); v.cloud3 = Sr("Cloud3"); v.beach = Sr("Beach"); v.sky = Sr("Sky");
        v.BgFromV3 = new Vector3(-20, 0, 0); v.BgToV3 = new Vector3(20, 0, 0); v.mbMoveSpeed = 0.01f;
        v.babyList = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            GameObject b = Sprite(babies[i], null, new Vector3(4 * i - 6, -1, 0));
            b.AddComponent<Animator>();
            Add<ParticleSystem>("lightObj", b.transform);
            if (i != 2) Obj("lock", b.transform);
            v.babyList.Add(b);
        }
        BabiesUi u = Add<BabiesUi>("BabiesUi");
        RectTransform[] m = Menu(u.OnMenuClick, u.OnShopClick, u.OnMusicClick, u.OnRateusClick, u.OnHomeClick);
        u.btnMenu = m[0]; u.btnShop = m[1]; u.btnMusic = m[2]; u.btnMusicOff = m[3]; u.btnRateus = m[4]; u.btnHome = m[5];
        BabiesController c = Add<BabiesController>("BabiesController");
        c.view = v; c.ui = u;
        c.lock1 = v.babyList[0].transform.Find("lock").gameObject;
        c.lock2 = v.babyList[1].transform.Find("lock").gameObject;
        c.lock3 = v.babyList[3].transform.Find("lock").gameObject;
        return c;
    }

    /// <summary>The level spots sit on the panned map root, each with its Animator on a child.</summary>
    public static MapController Map()
    {
        MapView v = Add<MapView>("MapView");
        v.gameObject.AddComponent<SpriteLayerInputManager>();
        v.cloud1 = Sr("Cloud1"); v.cloud2 = Sr("Cloud2"); v.cloud3 = Sr("Cloud3"); v.beach = Sr("Beach"); v.sky = Sr("Sky");
        v.BgFromV3 = new Vector3(-20, 0, 0); v.BgToV3 = new Vector3(20, 0, 0); v.mbMoveSpeed = 0.01f;
        v.moveTarget = Obj("MapRoot").transform;
        v.moveStartPos = new Vector3(4, 0, 0); v.moveEndPos = new Vector3(-4, 0, 0); v.moveSpeed = 1; v.fingerDistance = 50;
        v.gameHandTrans = Obj("Hand").transform;
        v.gameHandTrans.gameObject.SetActive(false);
        v.lvTransList = new List<Transform>();
        for (int i = 0; i < 6; i++)
        {
            GameObject l = Sprite(spots[i], v.moveTarget, new Vector3(2 * i - 1, 3, 0));
            Add<Animator>("Anim", l.transform);
            v.lvTransList.Add(l.transform);
        }
        MapUi u = Add<MapUi>("MapUi");
        RectTransform[] m = Menu(u.OnMenuClick, u.OnShopClick, u.OnMusicClick, u.OnRateusClick, u.OnHomeClick);
        u.btnMenu = m[0]; u.btnShop = m[1]; u.btnMusic = m[2]; u.btnMusicOff = m[3]; u.btnRateus = m[4]; u.btnHome = m[5];
        MapController c = Add<MapController>("MapController");
        c.view = v; c.ui = u;
        return c;
    }

    /// <summary>A side icon (a sprite) with its two lock sprites.</summary>
    public static UIToolIconButton Icon(string id, UIToolIconButton.LockType lockType, IapPopUp.IapShopType shop = IapPopUp.IapShopType.Full_Decora)
    {
        UIToolIconButton i = Sprite(id).AddComponent<UIToolIconButton>();
        i.id = id; i.lockType = lockType; i.iapShopType = shop;
        i.iapUnlockSprite = Resources.Load<UnityEngine.Sprite>("lock_iap");
        i.adUnlockSprite = Resources.Load<UnityEngine.Sprite>("lock_ad");
        return i;
    }
}
