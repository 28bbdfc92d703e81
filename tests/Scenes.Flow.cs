using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The scenes from launch to the map, wired as the scenes hold them.
static partial class Scenes
{
    public static readonly string[] babies = { "blackboy_selectpage", "blackgirl_selectpage", "whiteboy_selectpage", "whitegirl_selectpage" };
    public static readonly string[] spots = { "Lv_BabyCare", "Lv_DressUp", "Lv_SandCastale", "Lv_IceCar", "Lv_HuntShell", "Lv_Play" };

    public static Transform Canvas => GameObject.FindGameObjectWithTag("Canvas").transform;

    // A prefab of the project: an asset, no Awake until instantiated.
    public static T Prefab<T>(string path) where T : Component
    {
        GameObject g = new GameObject(path);
        Host.AddResource(path, g);
        return g.AddComponent<T>();
    }

    // Opens scene through the Loading screen and returns once the Loading is gone.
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

    public static RectTransform Btn(string name, UnityAction click = null)
    {
        RectTransform r = Obj(name, Canvas).AddComponent<RectTransform>();
        Button b = r.gameObject.AddComponent<Button>();
        if (click != null) b.onClick.AddListener(click);
        return r;
    }

    // The event system's click: only on an active, enabled, interactable button.
    public static void Click(Component c) => c.GetComponent<Button>().OnPointerClick(new PointerEventData());

    static SpriteRenderer Sr(string name) => Obj(name).AddComponent<SpriteRenderer>();

    // Unset SpriteRenderer fields get a sprite object; btnX fields a button calling OnXClick (btnMusicOff: OnMusicClick).
    static T Wire<T>(T c) where T : Component
    {
        foreach (var f in typeof(T).GetFields())
            if (f.FieldType == typeof(SpriteRenderer) && f.GetValue(c) == null) f.SetValue(c, Sr(f.Name));
            else if (f.FieldType == typeof(RectTransform) && typeof(T).GetMethod("On" + f.Name.Substring(3).Replace("Off", "") + "Click") is var m && m != null)
                f.SetValue(c, Btn(f.Name, (UnityAction)m.CreateDelegate(typeof(UnityAction), c)));
        return c;
    }

    // Every store id field holds " its own name " (LaunchManager trims them).
    public static LaunchManager Launcher()
    {
        LaunchManager l = Add<LaunchManager>("LaunchManager");
        foreach (var f in typeof(LaunchManager).GetFields())
            if (f.FieldType == typeof(string)) f.SetValue(l, " " + f.Name + " ");
        return l;
    }

    // The crab is the object named PlayBtn (its collider comes on arrival); playBtn is its sign.
    public static HomePageManager Home()
    {
        HomePageViewController v = Add<HomePageViewController>("HomePageView");
        Obj("MoreGameButton", Canvas);
        v.logo = Sr("Logo");
        Add<ParticleSystem>("LogoParticle", v.logo.transform);
        v.logoHidePos = new Vector3(0, 9, 0); v.logoShowPos = new Vector3(0, 2.5f, 0); v.logoMoveTime = 1;
        v.crab = Obj("PlayBtn").transform; v.crabMoveTime = 0.5f;
        v.crabHidePos = new Vector3(12, -3, 0); v.crabShowPos = new Vector3(4, -3, 0);
        v.playBtn = Obj("PlaySign", v.crab).transform;
        HomePageUIController u = Add<HomePageUIController>("HomePageUI");
        u.gameObject.AddComponent<SpriteLayerInputManager>();
        u.btnShop = Btn("BtnShop", u.OnClickShop);
        u.btnSound = Btn("BtnSound");
        u.btnSound.gameObject.AddComponent<Toggle>();
        u.btnPrivacy = Btn("BtnPrivacy", u.ShowPrivacy);
        u.btnRateus = Btn("BtnRateus", u.ShowRateus);
        HomePageManager m = Add<HomePageManager>("HomePageManager");
        m.uiController = u; m.viewController = Wire(v); m.uiTime = 0.5f;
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

    // whiteboy has no lock; lock1-3 are the "lock" children of blackboy, blackgirl and whitegirl.
    public static BabiesController Babies()
    {
        BabiesView v = Wire(Add<BabiesView>("BabiesView"));
        v.gameObject.AddComponent<SpriteLayerInputManager>();
        v.babyList = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            GameObject b = Sprite(babies[i], null, new Vector3(4 * i - 6, -1, 0));
            b.AddComponent<Animator>();
            Add<ParticleSystem>("lightObj", b.transform);
            if (i != 2) Obj("lock", b.transform);
            v.babyList.Add(b);
        }
        BabiesController c = Add<BabiesController>("BabiesController");
        c.view = v; c.ui = Wire(Add<BabiesUi>("BabiesUi"));
        c.lock1 = v.babyList[0].transform.Find("lock").gameObject;
        c.lock2 = v.babyList[1].transform.Find("lock").gameObject;
        c.lock3 = v.babyList[3].transform.Find("lock").gameObject;
        return c;
    }

    // The level spots sit on the panned map root, each with its Animator on a child.
    public static MapController Map()
    {
        MapView v = Wire(Add<MapView>("MapView"));
        v.gameObject.AddComponent<SpriteLayerInputManager>();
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
        MapController c = Add<MapController>("MapController");
        c.view = v; c.ui = Wire(Add<MapUi>("MapUi"));
        return c;
    }

    public static UIToolIconButton Icon(string id, UIToolIconButton.LockType lockType, IapPopUp.IapShopType shop = IapPopUp.IapShopType.Full_Decora)
    {
        UIToolIconButton i = Sprite(id).AddComponent<UIToolIconButton>();
        i.id = id; i.lockType = lockType; i.iapShopType = shop;
        i.iapUnlockSprite = Resources.Load<UnityEngine.Sprite>("lock_iap");
        i.adUnlockSprite = Resources.Load<UnityEngine.Sprite>("lock_ad");
        return i;
    }
}
