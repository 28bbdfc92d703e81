/*
 * Rebuilds each scene's object tree in code (camera, Canvas, views, UI and prefabs registered as
 * resources) so the game's own controllers run on it, and drives input through Host touches or
 * direct pointer clicks on UI. A level opener registers its builder with OnLoad, then loads the
 * scene through the Loading screen, so the builder runs when the game itself loads that scene.
 * Reset comes first in every test: it resets Host, the store ids and the GameManager fields, and
 * makes a fresh camera and Canvas. Many fields are filled by name through reflection (SetField,
 * Wire, CreateDelegate), so a field or method renamed in the game makes these builders throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bone2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Builds the scenes' objects the way the scenes hold them, and acts through the real input path.
static class Scenes
{
    /// <summary>
    /// Ids are 1-based, so baby id n uses babyNames[n - 1]; odd ids are the boys.
    /// </summary>
    public static readonly string[] babyNames = { "blackboy", "blackgirl", "whiteboy", "whitegirl" };

    // A fresh engine with the camera and the Canvas every scene holds; the game's data back at its start.
    public static void Reset()
    {
        // Host is reset before anything else, because every object made below belongs to the fresh
        // engine.
        Host.Reset();
        // Store ids are their own plain names, so tests can deliver purchases by these fields, as
        // in PurchaseDelivered(UnlockManager.all_level, false).
        UnlockManager.full_version = "full_version"; UnlockManager.all_content = "all_content";
        UnlockManager.all_level = "all_level"; UnlockManager.no_ads = "no_ads"; UnlockManager.all_caracter = "all_caracter";
        GameManager g = GameManager.Instance;
        // Puts back the GameManager fields the levels read, including the chosen baby and the
        // saved outfits, so no test sees another test's choices.
        g.sLv = -1; g.curBabyId = 0; g.isChangeCloth = false; g.canClick = true;
        g.savedBoy1 = g.savedBoy2 = g.savedGirl1 = g.savedGirl2 = null;
        // Every scene needs the main camera for Screen and a tagged Canvas for the UI builders.
        Camera();
    }

    // Builds a scene's objects when the game loads it (engine scenes are not part of the project).
    public static void OnLoad(string scene, Action build)
    {
        // The handler stays subscribed, so each later load of the same scene, such as a second
        // Go("Play"), builds the scene again with its own camera and Canvas first.
        SceneManager.sceneLoaded += (s, m) => { if (s.name == scene) { Camera(); build(); } };
    }

    static void Camera()
    {
        GameObject cam = new GameObject("Main Camera");
        // The MainCamera tag is what lets Camera.main, used by Screen, find this camera.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // At z -10 the camera sits in front of the scene objects built at z 0.
        cam.transform.position = new Vector3(0, 0, -10);
        GameObject canvas = new GameObject("Canvas");
        // The Canvas property looks the UI root up by this tag.
        canvas.tag = "Canvas";
        canvas.AddComponent<Canvas>();
    }

    /// <summary>
    /// Looked up on every use instead of cached, so after a scene load it returns the new scene's
    /// Canvas.
    /// </summary>
    public static Transform Canvas => GameObject.FindGameObjectWithTag("Canvas").transform;

    public static GameObject Obj(string name, Transform parent = null, Vector3 pos = default)
    {
        GameObject go = new GameObject(name);
        // Parenting with worldPositionStays false, followed by localPosition, makes pos relative
        // to the parent; without a parent it is a world position.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = pos;
        return go;
    }

    // A sprite with a 1x1 box collider, as the scenes' tappable and draggable objects are.
    public static GameObject Sprite(string name, Transform parent = null, Vector3 pos = default)
    {
        GameObject go = Obj(name, parent, pos);
        // The sprite is loaded from Resources by the object's name; when no such asset exists the
        // renderer simply has no sprite, and the collider is still added.
        go.AddComponent<SpriteRenderer>().sprite = Resources.Load<UnityEngine.Sprite>(name);
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    // A sprite renderer only (no collider, no sprite yet).
    static SpriteRenderer PlainSprite(string name, Transform parent = null, float x = 0, float y = 0) =>
        Obj(name, parent, new Vector3(x, y)).AddComponent<SpriteRenderer>();

    /// <summary>
    /// Gives the object a RectTransform, so UI fields typed RectTransform can hold it.
    /// </summary>
    static RectTransform UiRect(string name, Transform parent) => Obj(name, parent).AddComponent<RectTransform>();

    public static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

    /// <summary>
    /// Takes either a GameObject or a Component, hides the object behind it, and returns the same
    /// value so it can be used inline.
    /// </summary>
    static T Inactive<T>(T o) where T : UnityEngine.Object
    {
        (o as GameObject ?? (o as Component).gameObject).SetActive(false);
        return o;
    }

    // The object at path under root, made along the way.
    static GameObject Descendant(GameObject root, string path)
    {
        Transform t = root.transform;
        // Find looks only at direct children, so the path is walked one name at a time; a missing
        // step is created and an existing one reused, so several paths can share their leading
        // bones.
        foreach (string n in path.Split('/')) t = t.Find(n) ?? Obj(n, t).transform;
        return t.gameObject;
    }

    /// <summary>
    /// Only public instance fields are found; a name with no matching field makes GetField return
    /// null and the call throw.
    /// </summary>
    static void SetField(object o, string field, object value) => o.GetType().GetField(field).SetValue(o, value);

    // A prefab of the project, registered once built: an asset, no Awake until instantiated.
    static GameObject Prefab(GameObject g)
    {
        // Registered under its own name, so the game loads it by that name, for example
        // "whiteboy_selectpage".
        Host.AddResource(g.name, g);
        return g;
    }

    /// <summary>
    /// An empty prefab carrying only T, named by path, such as the IapPopUp the video-lock test
    /// needs.
    /// </summary>
    public static T Prefab<T>(string path) where T : Component => Prefab(new GameObject(path)).AddComponent<T>();

    // A baby prefab's root: the Armature with its Animator.
    static GameObject Baby(string name)
    {
        GameObject b = Obj(name);
        // The armature and animator sit on the root itself, where the levels look for them.
        b.AddComponent<Armature>(); b.AddComponent<Animator>();
        return b;
    }

    public static void Frames(int n = 1) { for (int i = 0; i < n; i++) Host.Frame(); }

    /// <summary>
    /// Converts a world point to pixels with the main camera, since Host.Touch takes screen
    /// positions.
    /// </summary>
    static Vector2 Screen(Vector3 world) => UnityEngine.Camera.main.WorldToScreenPoint(world);

    public static void Tap(Vector3 world)
    {
        // A frame follows each phase, so the input readers see Began and Ended in separate frames.
        Host.Touch(Screen(world), TouchPhase.Began); Host.Frame();
        Host.Touch(Screen(world), TouchPhase.Ended); Host.Frame();
    }

    public static void Tap(GameObject go) => Tap(go.transform.position);

    // Presses at the first point, moves through the others in 10 steps each, and releases at the last.
    public static void Drag(params Vector3[] points)
    {
        Host.Touch(Screen(points[0]), TouchPhase.Began); Host.Frame();
        // Each leg from points[k-1] to points[k] is cut into tenths. From (0,0) to (1,0) the moves
        // land at 0.1, 0.2 ... 1.0, so the last move already reaches the end point where the
        // release happens. A drag through n points takes 10(n - 1) + 2 frames, for example 72
        // frames for the eight heights of the first Pump call.
        for (int k = 1; k < points.Length; k++)
            for (int i = 1; i <= 10; i++)
            {
                Host.Touch(Screen(points[k - 1] + (points[k] - points[k - 1]) * (i / 10f)), TouchPhase.Moved); Host.Frame();
            }
        Host.Touch(Screen(points[points.Length - 1]), TouchPhase.Ended); Host.Frame();
    }

    // A tap on a UI object: the event system's click on its handlers (Button, Toggle...) and its side icon.
    public static void Press(GameObject ui)
    {
        var e = new PointerEventData();
        // Every click handler on the object is called directly, with no raycast, so a press works
        // wherever the object sits and whatever covers it.
        foreach (IPointerClickHandler h in ui.GetComponents<IPointerClickHandler>()) h.OnPointerClick(e);
        // A UIToolIconButton (ToolIconButton included) gets OnPointerClick called through this
        // line too.
        if (ui.GetComponent<UIToolIconButton>()) ui.GetComponent<UIToolIconButton>().OnPointerClick(e);
    }

    public static void Press(Component c) => Press(c.gameObject);

    /// <summary>
    /// GameObject.Find sees only active objects, so an item icon inside a hidden bar can be pressed
    /// by name only after its category has opened the bar; a name that finds nothing makes Press
    /// throw.
    /// </summary>
    public static void Press(string path) => Press(GameObject.Find(path));

    // What the program printed while act ran (Application.OpenURL and Quit print).
    public static string Output(Action act)
    {
        TextWriter old = Console.Out;
        StringWriter sw = new StringWriter();
        Console.SetOut(sw);
        // The finally block puts the old writer back even when act throws, so later output is not
        // swallowed.
        try { act(); } finally { Console.SetOut(old); }
        return sw.ToString();
    }

    // Opens scene through the Loading screen and returns once the Loading is gone.
    public static void Go(string scene)
    {
        Loading.Create(scene);
        // Waits at most 30 frames for the Loading screen to go; if it is still there after that,
        // Go returns anyway.
        for (int i = 0; i < 30 && Loading.current != null; i++) Host.Frame();
    }

    public static T Open<T>(string scene, Func<T> build)
    {
        T page = default;
        // The builder's result is caught by the load handler; page stays default if the scene does
        // not load during Go.
        OnLoad(scene, () => page = build());
        Go(scene);
        return page;
    }

    // Opens a level as the map does: the baby chosen, then the Loading screen.
    public static T OpenLevel<T>(string scene, int baby, Func<T> build)
    {
        // The baby is set before loading, because the scene reads the chosen baby while it builds
        // itself.
        GameManager.Instance.curBabyId = baby;
        return Open(scene, build);
    }

    // The live popup of type T (null when none; two are an error).
    public static T Popup<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().SingleOrDefault();

    // Closes the level's tip popup as its close button does, then lets the level go on for wait seconds.
    public static void CloseTip(float wait = 0)
    {
        // A tip popup must be showing: with none, Popup returns null and the close call throws.
        Popup<GameTipAlertPopController>().OnClickClose();
        Host.Run(wait);
    }

    // Presses a level's finish button: after wait the level is saved as done, the rate counter set, and the map open.
    public static void FinishToMap(Button finish, float wait, int level, int rateUs)
    {
        // All three checks run once, after the single wait.
        Press(finish); Host.Run(wait);
        Assert.Equal(level, PlayerPrefs.GetInt("lvCompelete", 0));
        Assert.Equal(rateUs, PlayerPrefs.GetInt("rateUs", 0));
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
    }

    // The level's video watched: its lock popup goes, the level is saved open, and its tip shows.
    public static void WatchLevelVideo(IapPopUp lockPopup, string level)
    {
        // One frame after the watched-video callback, the destroyed popup counts as false through
        // Unity's object comparison, and the level's PlayerPrefs key holds 1.
        PluginManager.Instance.VideoWatched(level); Host.Frame();
        Assert.False(lockPopup);
        Assert.Equal(1, PlayerPrefs.GetInt(level, 0));
        Assert.NotNull(Popup<GameTipAlertPopController>());
    }

    // A RectTransform with a Button calling click, under parent (the Canvas by default).
    public static RectTransform Btn(string name, UnityAction click = null, Transform parent = null)
    {
        // With no parent given, the button sits under the current Canvas.
        RectTransform r = UiRect(name, parent ?? Canvas);
        Button b = r.gameObject.AddComponent<Button>();
        // The button's listener is optional, so buttons wired by the game itself can be made
        // without one.
        if (click != null) b.onClick.AddListener(click);
        return r;
    }

    // A side icon (id its name) on a sprite, with the Icon that flies and the bg that marks it; a click hands click its object.
    public static ToolIconButton Icon(string name, Transform parent = null, Action<GameObject> click = null)
    {
        // The icon carries a renderer, an "Icon" child and a "bg" child with an Image; the bars'
        // barAboutBg lists take that bg.
        RectTransform t = UiRect(name, parent);
        t.gameObject.AddComponent<SpriteRenderer>();
        Obj("Icon", t); Obj("bg", t).AddComponent<Image>();
        ToolIconButton b = t.gameObject.AddComponent<ToolIconButton>();
        b.id = name;
        // The click hands over the icon's own object, so a pick handler receives the icon it came
        // from.
        if (click != null) b.onClickEvent.AddListener(() => click(t.gameObject));
        return b;
    }

    // Locks an icon: an Iap lock opens the shop, a Video lock the video popup, until its content is bought or watched.
    public static T Lock<T>(T b, UIToolIconButton.LockType type = UIToolIconButton.LockType.Iap,
        IapPopUp.IapShopType shop = IapPopUp.IapShopType.Full_Decora) where T : UIToolIconButton
    {
        // Without arguments the lock opens the shop for Full_Decora content.
        b.lockType = type; b.iapShopType = shop;
        // The lock sprites come from Resources by name.
        b.iapUnlockSprite = Resources.Load<UnityEngine.Sprite>("lock_iap");
        b.adUnlockSprite = Resources.Load<UnityEngine.Sprite>("lock_ad");
        return b;
    }

    // A level's top bar: the progress bar (hidden until used) with its show and hide positions.
    static Transform TopBar(Transform parent, float show, float hide)
    {
        // The bar's root is named AnchorTop, and the levels look up "Progress" under it.
        Transform t = Obj("AnchorTop", parent).transform;
        UiRect("Bar", Inactive(Obj("Progress", t)).transform);
        // ShowPos and HidePos are children at the given heights, giving the bar's shown and hidden
        // places relative to AnchorTop.
        Obj("ShowPos", t, new Vector3(0, show)); Obj("HidePos", t, new Vector3(0, hide));
        return t;
    }

    // A tool that calls onTrigger while it hovers target (or, with none, any other collider).
    static SpriteCollisionTriggerTool TriggerTool(GameObject g, UnityAction<SpriteCollisionTriggerTool> onTrigger, Collider2D target = null)
    {
        // The tool's first target slot gets target, which may be null.
        SpriteCollisionTriggerTool t = g.AddComponent<SpriteCollisionTriggerTool>();
        t.cols[0] = target; t.onTrigger.AddListener(onTrigger);
        return t;
    }

    // Launch to the map: LaunchManager, HomePage, StoryPage, Babies and Map.
    public static readonly string[] babies = babyNames.Select(b => b + "_selectpage").ToArray();
    /// <summary>
    /// The six level spots in map order; Map puts spot i at x 2i - 1, so from -1 to 9.
    /// </summary>
    static readonly string[] spots = { "Lv_BabyCare", "Lv_DressUp", "Lv_SandCastale", "Lv_IceCar", "Lv_HuntShell", "Lv_Play" };

    // Unset SpriteRenderer fields get a sprite object; btnX fields a button calling OnXClick (btnMusicOff: OnMusicClick).
    static T Wire<T>(T c) where T : Component
    {
        // Only public fields are visited, and only a null SpriteRenderer is filled, so renderers
        // set by hand before Wire stay as they are.
        foreach (var f in typeof(T).GetFields())
            if (f.FieldType == typeof(SpriteRenderer) && f.GetValue(c) == null) f.SetValue(c, PlainSprite(f.Name));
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
        v.logo = PlainSprite("Logo");
        // The logo's particle effect is a child of the logo, so it moves with the logo.
        Add<ParticleSystem>("LogoParticle", v.logo.transform);
        // The logo moves from y 9 down to y 2.5 over one second.
        v.logoHidePos = new Vector3(0, 9, 0); v.logoShowPos = new Vector3(0, 2.5f, 0); v.logoMoveTime = 1;
        // The crab slides from x 12 to x 4 at y -3 in half a second.
        v.crab = Obj("PlayBtn").transform; v.crabMoveTime = 0.5f;
        v.crabHidePos = new Vector3(12, -3, 0); v.crabShowPos = new Vector3(4, -3, 0);
        v.playBtn = Obj("PlaySign", v.crab).transform;
        HomePageUIController u = Add<HomePageUIController>("HomePageUI");
        u.gameObject.AddComponent<SpriteLayerInputManager>();
        u.btnShop = Btn("BtnShop", u.OnClickShop);
        // The sound button has no click listener; it carries a Toggle instead.
        u.btnSound = Btn("BtnSound");
        u.btnSound.gameObject.AddComponent<Toggle>();
        u.btnPrivacy = Btn("BtnPrivacy", u.ShowPrivacy);
        u.btnRateus = Btn("BtnRateus", u.ShowRateus);
        HomePageManager m = Add<HomePageManager>("HomePageManager");
        // Wire runs on the view after its fields are set by hand, so only renderers still missing
        // get filled.
        m.uiController = u; m.viewController = Wire(v); m.uiTime = 0.5f;
        return m;
    }

    public static StoryPageManager Story()
    {
        StoryPageManager s = Add<StoryPageManager>("StoryPageManager");
        s.skipBtn = Btn("SkipBtn", s.OnClickSkip).GetComponent<Button>();
        // Short times keep the story pages quick in tests; the second page starts hidden.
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
            // The four babies stand at x -6, -2, 2 and 6.
            GameObject b = Sprite(babies[i], null, new Vector3(4 * i - 6, -1, 0));
            b.AddComponent<Animator>();
            Add<ParticleSystem>("lightObj", b.transform);
            // Index 2 is whiteboy, the only baby without a lock child.
            if (i != 2) Obj("lock", b.transform);
            v.babyList.Add(b);
        }
        BabiesController c = Add<BabiesController>("BabiesController");
        c.view = v; c.ui = Wire(Add<BabiesUi>("BabiesUi"));
        // lock1 to lock3 come from indices 0, 1 and 3, skipping the unlocked whiteboy.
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
        // The spots are children of MapRoot, so moving MapRoot between x 4 and -4 pans them all.
        v.moveTarget = Obj("MapRoot").transform;
        // Pan range from x 4 to -4, with fingerDistance 50 as the finger threshold the view reads.
        v.moveStartPos = new Vector3(4, 0, 0); v.moveEndPos = new Vector3(-4, 0, 0); v.moveSpeed = 1; v.fingerDistance = 50;
        v.gameHandTrans = Inactive(Obj("Hand")).transform;
        v.lvTransList = new List<Transform>();
        for (int i = 0; i < 6; i++)
        {
            GameObject l = Sprite(spots[i], v.moveTarget, new Vector3(2 * i - 1, 3, 0));
            // Each spot's Animator sits on an "Anim" child, not on the spot itself.
            Add<Animator>("Anim", l.transform);
            v.lvTransList.Add(l.transform);
        }
        MapController c = Add<MapController>("MapController");
        c.view = v; c.ui = Wire(Add<MapUi>("MapUi"));
        return c;
    }

    // BabyCare: the baby (painters and kelp all on its spot), the tools off screen at x 12, the mini games, the tool bar.
    public static BabyCareController OpenBabyCare(int baby)
    {
        // The id is 1-based; baby 1 is blackboy.
        string name = babyNames[baby - 1];
        // Two prefabs per level: the standing baby, and the care version named "bcg002_" plus the
        // baby's name.
        GameObject stand = Baby(name + "_stand"), care = Obj("bcg002_" + name);
        care.AddComponent<Animator>();
        // These two parts start hidden.
        Inactive(Descendant(stand, "root/hip/hip/dirtyHip")); Inactive(Descendant(stand, "root/hip/body/body/readSwimRing"));
        // The wipeable layers (sand, oil, dirt) and the kelp, where the view looks them up.
        string b = "hip/body/", layers = b + "arm_r/forearm_r/forearm_r/sand_arm " + b + "body/sand_body leg_l/foreleg_l/foreleg_l/sand_leg";
        foreach (string x in new[] { "oil", "dirt" })
            foreach (string s in new[] { "r", "l" })
                layers += (s == "r" ? $" {b}body/{x}_body" : "") + $" {b}arm_{s}/forearm_{s}/forearm_{s}/{x}_fore_arm_{s} {b}arm_{s}/arm_{s}/{x}_arm_{s} leg_{s}/foreleg_{s}/foreleg_{s}/{x}_fore_leg_{s} leg_{s}/leg_{s}/{x}_leg_{s}";
        // Each wipeable layer gets a painter and a particle system.
        foreach (string p in layers.Split(' ')) { GameObject o = Descendant(stand, "root/" + p); o.AddComponent<RenderTexturePainter>(); o.AddComponent<ParticleSystem>(); }
        foreach (string p in new[] { b + "arm_r/arm_r/kelp_arm", b + "body/kelp_body", "leg_r/leg_r/kelp_leg" })
        {
            // The three kelp parts get the kelp sprite and a polygon collider, which the pliers'
            // trigger can hit.
            GameObject k = Descendant(stand, "root/" + p);
            k.AddComponent<SpriteRenderer>().sprite = Resources.Load<UnityEngine.Sprite>("kelp");
            k.AddComponent<PolygonCollider2D>();
        }
        // Creates the slot paths in the care prefab.
        foreach (string p in new[] { "pants_05/pants_05", "pants_04/pants_04", "arm_01", "arm_02", "arm_03" }) Descendant(care, "slots/" + p);
        // Both are registered only after all their parts are made.
        Prefab(stand); Prefab(care);
        OpenLevel("BabyCare", baby, BabyCare);
        // The tip is closed with one second of play, so the level is ready when the controller is
        // returned.
        CloseTip(1);
        return BabyCareController.Instance;
    }

    // The mini games lie under a SmallGame scaled to 0.
    static BabyCareController BabyCare()
    {
        // All wakes at once, fields set, as a loaded scene does.
        GameObject root = Inactive(Obj("BabyCare")), uo = Inactive(Obj("Ui", Canvas));
        // The controller, view and UI all get their fields while both roots are hidden.
        Transform r = root.transform;
        BabyCareController c = root.AddComponent<BabyCareController>();
        BabyCareView v = c.view = Add<BabyCareView>("View", r);
        BabyCareUi u = c.ui = uo.AddComponent<BabyCareUi>();
        v.gameObject.AddComponent<SpriteLayerInputManager>();
        v.skyBg = PlainSprite("Sky", r); v.beachBg = PlainSprite("Beach", r);
        v.cloud1Bg = PlainSprite("Cloud1", r); v.cloud2Bg = PlainSprite("Cloud2", r); v.cloud3Bg = PlainSprite("Cloud3", r);
        // The background pieces drift from x -20 to x 20 at the given speed.
        v.BgFromV3 = new Vector3(-20, 0); v.BgToV3 = new Vector3(20, 0); v.mbMoveSpeed = 0.01f;
        v.babyTrans = Obj("Baby", r, new Vector3(0, 0.5f)).transform;
        // The three wiping tools start off screen at (12, -2), their drags off.
        v.towerTool = CareTool("TowerTool", r); v.spongeTool = CareTool("SpongeTool", r); v.screenTool = CareTool("ScreenTool", r);
        GameObject pl = (v.pliersTool = CareTool("PliersTool", r, false)).gameObject;
        // The pliers wipe nothing; a polygon collider and a trigger tool with no target call
        // CleanKelp when they touch another collider.
        pl.AddComponent<PolygonCollider2D>(); TriggerTool(pl, v.CleanKelp);
        Obj("PliersTwo", pl.transform).transform.localEulerAngles = new Vector3(0, 0, 25);
        // The tools in bar order: towel, sponge, pliers, screen.
        v.m_toolTransList = new List<Transform> { v.towerTool.transform, v.spongeTool.transform, v.pliersTool.transform, v.screenTool.transform };
        v.TrashTrans = Sprite("DishTool", r, new Vector3(-8, -1.4f)).transform;
        v.gameHandTrans = Inactive(Obj("GameHand", r)).transform; v.smallGameMaskTrans = Inactive(Obj("SmallGameMask", r)).transform;
        Transform sg = v.smallGameTrans = Obj("SmallGame", r).transform;
        // CloseBtn sits at the small game's upper right.
        Sprite("CloseBtn", sg, new Vector3(5.5f, 3));
        // Swim game: the ring Aport1 (with the buoy), the valve toolCollider on Aport2, the pump and its handle.
        Transform swim = Obj("SwimGame", sg).transform;
        // The ring Aport1 holds the buoy as a child, slightly right of its center.
        v.aport1 = Sprite("Aport1", swim, new Vector3(-1.1f, 0.28f)).GetComponent<SpriteRenderer>();
        v.buoy = PlainSprite("Buoy", v.aport1.transform, 0.12f);
        v.aport2 = PlainSprite("Aport2", swim, -3, 1);
        // The valve collider rides on Aport2, and the pump's trigger fires only over it.
        BoxCollider2D valve = Add<BoxCollider2D>("toolCollider", v.aport2.transform);
        Inactive(swim);
        // The pump starts at (-8, -2) and goes back to its start when released off the valve.
        GameObject pump = CareDrag(Obj("Pump", sg, new Vector3(-8, -2))).gameObject;
        pump.AddComponent<BoxCollider2D>();
        TriggerTool(pump, v.pumpToAport, valve);
        v.pumpPart1 = PlainSprite("Pump1", pump.transform);
        // The handle Pump2 starts at local (-0.31, 0.35) and can be dragged.
        v.pumpPart2 = PlainSprite("Pump2", pump.transform, -0.31f, 0.35f);
        CareDrag(v.pumpPart2.gameObject);
        // endTrans marks the top of the handle's stroke, 1.2 up on the same x.
        Obj("endTrans", pump.transform, new Vector3(-0.31f, 1.2f));
        Inactive(pump);
        // Diaper game: the crying baby, the towel, the dirt template and the three taps.
        v.babyCareObj = Obj("BabyCareGame", sg);
        // The crying baby, the bottom layer and the towel, which starts hidden.
        Transform bc = v.babyCareObj.transform; v.careBabyTrans = Obj("CareBaby", bc).transform; v.bottomCare = PlainSprite("Bottom", bc);
        v.towel = Inactive(PlainSprite("Towel", bc, 6, -2).gameObject);
        // The dirt template has a painter and starts hidden under SmallGame.
        v.shit = Obj("Shit", sg); v.shit.AddComponent<RenderTexturePainter>(); Inactive(v.shit);
        // The three tap spots sit near the baby's middle, each with its collider.
        v.step1 = Sprite("ClickStep1", bc, new Vector3(0.57f, -0.86f));
        v.step2 = Sprite("ClickStep2", bc, new Vector3(1.4f, -0.75f));
        v.step3 = Sprite("ClickStep3", bc, new Vector3(-0.45f, -0.8f));
        Inactive(v.babyCareObj);
        sg.localScale = Vector3.zero;
        Transform ut = uo.transform;
        // The tool bar starts 300 below its anchor.
        u.uiBar = UiRect("UiBar", ut); u.uiBar.anchoredPosition = new Vector2(0, -300);
        u.firSelectTrans = UiRect("FirSelect", u.uiBar); u.secSelectTrans = UiRect("SecSelect", u.uiBar);
        u.firstContent = UiRect("Content", u.firSelectTrans);
        // The progress bar shows at -60 and hides at 100.
        u.AnchorTop = TopBar(ut, -60, 100);
        ((RectTransform)u.AnchorTop.Find("Progress/Bar")).sizeDelta = new Vector2(0, 30);
        u.doneArrow = Inactive(Obj("DoneArrow", ut));
        // The finish button calls the UI's own OnClickFinish.
        u.buttonFinish = Btn("ButtonFinish", u.OnClickFinish, ut).GetComponent<Button>();
        u.kd = UiRect("Kd", ut);
        u.barAboutIndex = new List<Transform>(); u.barAboutBg = new List<GameObject>();
        // Towel, Sponge, Pliers and Screen send their tools in; Pants and Pump open their mini
        // games instead.
        u.TowelObj = CareIcon("Towel", u, v, v.towerTool); u.SpongeObj = CareIcon("Sponge", u, v, v.spongeTool);
        u.PantsObj = CareIcon("Pants", u, v, null, v.BeginCareGame); u.PliersObj = CareIcon("Pliers", u, v, v.pliersTool);
        u.ScreenObj = CareIcon("Screen", u, v, v.screenTool); u.PumpObj = CareIcon("Pump", u, v, null, v.BeginSwimGame);
        // Only the mini-game icons carry Toggles, which CareIcon adds.
        u.pants = u.PantsObj.GetComponent<Toggle>(); u.pump = u.PumpObj.GetComponent<Toggle>();
        // Pliers, Screen and Pump icons start hidden.
        Inactive(u.PliersObj); Inactive(u.ScreenObj); Inactive(u.PumpObj);
        // Both roots wake only now, with every field set.
        root.SetActive(true); uo.SetActive(true);
        return c;
    }

    // Back to its start when released off target.
    static SpriteDrag CareDrag(GameObject g)
    {
        SpriteDrag d = g.AddComponent<SpriteDrag>();
        // Releasing off target tweens the object back to its start over 0.5 seconds, at a linear
        // pace.
        d.releaseAutoBack = true; d.backDuring = 0.5f; d.tweenEase = Ease.Linear;
        return d;
    }

    // A cleaning tool off screen; its drag is off until it has flown in.
    static SpriteRenderer CareTool(string n, Transform p, bool wipe = true)
    {
        // Every tool starts at (12, -2).
        SpriteRenderer sr = PlainSprite(n, p, 12, -2);
        // The drag stays off until the game turns it on.
        CareDrag(sr.gameObject).enabled = false;
        // All the tools wipe except the pliers, which pass wipe as false.
        if (wipe) sr.gameObject.AddComponent<WipeTool>();
        return sr;
    }

    // A bar icon with its done mark: it sends a cleaning tool in (its bg marks it), or opens its mini game (and toggles).
    static GameObject CareIcon(string n, BabyCareUi u, BabyCareView v, SpriteRenderer tool, Action<Transform> game = null)
    {
        // With a tool, a click sends that tool's SpriteDrag in. Without one, the click opens game
        // with the icon's transform, so one of the two must be given or the click throws.
        GameObject g = Icon(n, u.firstContent, tool ? _ => v.CleanToolMoveToScreen(tool.GetComponent<SpriteDrag>()) : o => game(o.transform)).gameObject;
        // The done mark starts hidden.
        Inactive(Obj("done", g.transform));
        if (!tool) g.AddComponent<Toggle>().isOn = false;
        else { u.barAboutIndex.Add(tool.transform); u.barAboutBg.Add(g.transform.Find("bg").gameObject); }
        return g;
    }

    // DressUp: baby prefabs, page, view and UI with its icons.

    // "(baby)_stand": Armature root, animated "root" bones each holding a hidden outfit layer, "DressUpInfo" with BodyPart.
    static void DressUpStand(int id)
    {
        // Id n uses babyNames[n - 1].
        GameObject b = Obj(babyNames[id - 1] + "_stand");
        b.AddComponent<Armature>();
        Transform root = Obj("root", b.transform).transform;
        root.gameObject.AddComponent<Animator>();
        BodyPart p = Add<BodyPart>("DressUpInfo", b.transform);
        // Ten bones, each with a renderer and a hidden "dress" child, which is set on the BodyPart
        // field of the same name.
        foreach (string n in new[] { "body", "armL", "armR", "hip", "legL", "legR", "mask", "hat", "swimRing", "toy" })
        {
            GameObject bone = Obj(n, root);
            bone.AddComponent<SpriteRenderer>();
            SetField(p, n, Inactive(PlainSprite("dress", bone.transform)));
        }
        // Odd ids (blackboy, whiteboy) get whiteHip and hair; even ids (blackgirl, whitegirl) get
        // whiteHip, whair1, whair2 and wbow.
        foreach (string n in id % 2 == 1 ? new[] { "whiteHip", "hair" } : new[] { "whiteHip", "whair1", "whair2", "wbow" })
            SetField(p, n, Obj(n, root));
        Prefab(b);
    }

    static DressUpController DressUp()
    {
        DressUpController c = Add<DressUpController>("DressUpController");
        DressUpView v = c.view = Add<DressUpView>("View");
        // The five background renderers are children of the view.
        foreach (string n in new[] { "skyBg", "beachBg", "cloud1Bg", "cloud2Bg", "cloud3Bg" }) SetField(v, n, Add<SpriteRenderer>(n, v.transform));
        // One particle system per kind of outfit, each set on the view's field of that name.
        foreach (string n in new[] { "clothParticle", "hatParticle", "swimRingParticle", "maskParticle", "toyParticle" }) SetField(v, n, Add<ParticleSystem>(n, v.transform));
        v.babyTrans = Obj("Baby", v.transform).transform;
        DressUpUi ui = c.ui = Add<DressUpUi>("DressUpUi", Canvas);
        // These four rectangles are made under the UI directly.
        foreach (string n in new[] { "uiBar", "firSelectTrans", "secSelectTrans", "kd" }) SetField(ui, n, UiRect(n, ui.transform));
        ui.uiBar.anchoredPosition = new Vector2(0, -300);
        ui.firstContent = UiRect("firstContent", ui.uiBar);
        ui.secondContent = UiRect("secondContent", ui.secSelectTrans);
        ui.buttonFinish = Btn("Finish", ui.OnClickFinish, ui.transform).GetComponent<Button>();
        ((RectTransform)ui.buttonFinish.transform).anchoredPosition = new Vector2(60, 0);
        ui.doneArrow = Inactive(Obj("doneArrow", ui.buttonFinish.transform));
        ui.barAboutIndex = new List<RectTransform>();
        ui.barAboutBg = new List<GameObject>();
        // A category icon in firstContent opens its item bar (parked under the UI): a Reset icon and items "<kind>_1..3".
        foreach (string k in new[] { "BoyCloth", "GirlCloth", "BoyHat", "GirlHat", "BoyMask", "GirlMask", "SwimRing", "Toy" })
        {
            // The bar's name is also its field name on the UI, with "Mask" read as "Glasses":
            // BoyMask's bar is BoyGlassesIcons. It starts hidden.
            RectTransform bar = Inactive(UiRect(k.Replace("Mask", "Glasses") + "Icons", ui.transform));
            SetField(ui, bar.name, bar.gameObject);
            ToolIconButton cat = Icon(k, ui.firstContent, g => ui.ShowSecSelect(bar));
            // The category's field name is the kind with its first letter lowered, as in boyCloth;
            // a kind with no such field is skipped.
            ui.GetType().GetField(char.ToLower(k[0]) + k.Substring(1))?.SetValue(ui, cat.gameObject);
            // A bar and its category's bg are added together, so they share an index.
            ui.barAboutIndex.Add(bar);
            ui.barAboutBg.Add(cat.transform.Find("bg").gameObject);
            // Binds the view's "Reset" plus kind method by name, for example ResetBoyCloth; a
            // missing method makes CreateDelegate throw.
            var reset = (Action)Delegate.CreateDelegate(typeof(Action), v, "Reset" + k);
            Icon("Reset", bar, g => reset());
            // Each item icon calls the view's "Change" plus kind method with the icon itself.
            var change = (Action<GameObject>)Delegate.CreateDelegate(typeof(Action<GameObject>), v, "Change" + k);
            for (int i = 1; i <= 3; i++)
            {
                ToolIconButton it = Icon(k + "_" + i, bar, change);
                // Only SwimRing_3 is locked, with the default Iap lock for Full_Decora.
                if (k == "SwimRing" && i == 3) Lock(it);
            }
            // The Toy category itself is locked, for Full_Level.
            if (k == "Toy") Lock(cat, shop: IapPopUp.IapShopType.Full_Level);
        }
        return c;
    }

    // Opens DressUp as the map does; the scene lock saved open unless locked.
    public static DressUpController OpenDressUp(int baby, bool locked = false)
    {
        // All four stands are registered whichever baby is chosen.
        for (int i = 1; i <= 4; i++) DressUpStand(i);
        // A 1 under "Dressup" saves the scene as open, so no lock popup comes up unless locked is
        // true.
        if (!locked) PlayerPrefs.SetInt("Dressup", 1);
        return OpenLevel("DressUp", baby, DressUp);
    }

    // Opens the kind's bar and taps item i; the icon lands and the item loads.
    public static void Dress(string kind, int i)
    {
        // Opens the kind's bar first, so the item, hidden until then, can be found by name.
        // Dress("Toy", 2) presses "Toy" and then "Toy_2".
        Press(kind); Host.Frame();
        Host.Run(1f);
        Press(kind + "_" + i); Host.Frame();
        Host.Run(1f);
    }

    /// <summary>
    /// The first BodyPart under the baby holder, that of the stand the level placed there.
    /// </summary>
    public static BodyPart DressedBaby() => DressUpController.Instance.view.babyTrans.GetComponentInChildren<BodyPart>();

    // HuntShell: the sand page (rows, shells, rake, bag) and the picture page (x 11.3) on one panned root, and its UI.
    public static readonly float[] huntRows = { -1.2f, -2.4f, -3.6f };

    public static HuntShellController OpenHunt(int baby)
    {
        // Every baby's stand is registered; the chosen id decides which one the level uses.
        foreach (string b in babyNames) Prefab(Baby(b + "_stand"));
        return OpenLevel("HuntShell", baby, HuntShell);
    }

    // Sand row r is painter r (3 x 1 at x -1) over shells at x -2, -1, 0; cc1 (1x1) and cc2, cc3 (4x4) lie on the picture.
    static HuntShellController HuntShell()
    {
        HuntShellView v = Add<HuntShellView>("HuntShellView");
        v.gameObject.AddComponent<SpriteLayerInputManager>();
        Transform pages = Obj("Pages", v.transform).transform;
        // The picture page lies 11.3 to the right of the sand page, on the same panned root.
        v.bgLeft = PlainSprite("BgLeft", pages); v.bgRight = PlainSprite("BgRight", pages, 11.3f); v.pic1 = PlainSprite("Pic", pages, 11.3f);
        // cc1 has a 1 by 1 box, while cc2 and cc3 have 4 by 4 boxes.
        for (int i = 1; i <= 3; i++) Obj("cc" + i, pages, new Vector3(11.3f, 0, 0)).AddComponent<BoxCollider2D>().size = Vector2.one * (i == 1 ? 1 : 4);
        // The array holds the same lists as the view's three row fields, so filling rows[r] fills
        // them.
        var rows = new[] { v.m_shell1List = new List<Transform>(), v.m_shell2List = new List<Transform>(), v.m_shell3List = new List<Transform>() };
        v.shellTrans = new List<Transform>();
        RenderTexturePainter[] painters = new RenderTexturePainter[3];
        for (int r = 0; r < 3; r++)
        {
            float y = huntRows[r];
            // The row's sprite goes to dealSandS1 to dealSandS3.
            SetField(v, "dealSandS" + (r + 1), PlainSprite("DealSand" + r, pages, -1, y));
            painters[r] = Obj("SandRow" + r, pages, new Vector3(-1, y, 0)).AddComponent<RenderTexturePainter>();
            // The painter is three units wide, covering the row's three shells.
            painters[r].transform.localScale = new Vector3(3, 1, 1);
            // The row's sand change starts hidden.
            SetField(v, "sandChange" + (r + 1), Inactive(PlainSprite("SandChange" + r, pages, -1, y)).transform);
            for (int i = 0; i < 3; i++)
            {
                SpriteRenderer s = PlainSprite("Shell" + r + i, pages, i - 2, y);
                s.gameObject.AddComponent<SpriteMask>(); s.gameObject.AddComponent<ParticleSystem>();
                // The fields shell1 to shell9 count row by row: row 1, shell 2 is shell6. Every
                // shell starts hidden.
                SetField(v, "shell" + (3 * r + i + 1), Inactive(s));
                rows[r].Add(s.transform); v.shellTrans.Add(s.transform);
            }
        }
        // The rake starts at its hidden place (-9, -1.2) and shows at (-4, -1.2).
        GameObject rake = Sprite("Rake", pages, new Vector3(-9, -1.2f, 0));
        v.rake = rake.GetComponent<SpriteRenderer>();
        rake.AddComponent<SpriteDrag>();
        // The rake wipes all three row painters.
        rake.AddComponent<WipeTool>().painters = painters;
        v.rankeHidePos = new Vector3(-9, -1.2f, 0); v.rakeShowPos = new Vector3(-4, -1.2f, 0); v.rakeflyTime = 0.5f;
        Transform bag = Obj("Bag", pages, new Vector3(-8, 1.3f, 0)).transform;
        v.bagPart1 = PlainSprite("Up", bag); v.bagPart2 = PlainSprite("Down", bag);
        v.handObj = Inactive(PlainSprite("Hand", pages)).transform;
        v.babyTrans = Obj("Baby", pages, new Vector3(5, -1, 0)).transform;
        // The picture's shell starts high on the picture page, at (11.3, 8).
        v.shell = PlainSprite("Shell", pages, 11.3f, 8);
        v.shell.gameObject.AddComponent<ParticleSystem>(); v.shell.gameObject.AddComponent<HuntConllider>();

        // The UI stays hidden until its icons are built.
        GameObject ug = Inactive(Obj("HuntShellUi", Canvas));
        HuntShellUi u = ug.AddComponent<HuntShellUi>();
        // The progress bar shows at 300 and hides at 450.
        u.AnchorTop = TopBar(Canvas, 300, 450);
        u.uiBar = UiRect("UiBar", Canvas);
        u.firstContent = UiRect("FirstContent", u.uiBar);
        u.kd = UiRect("Kd", Canvas);
        u.buttonFinish = Btn("BtnFinish", u.OnClickFinish).GetComponent<Button>();
        u.doneArrow = Obj("DoneArrow", u.buttonFinish.transform);
        u.picIconsList = new List<GameObject>(); u.shellIconsList = new List<GameObject>();
        // Four picture icons and five shell icons; the shell icons start hidden.
        for (int i = 1; i <= 5; i++)
        {
            if (i <= 4) u.picIconsList.Add(Icon("pic_" + i, u.firstContent, v.ChoosePic).gameObject);
            u.shellIconsList.Add(Inactive(Icon("shell_" + i, u.firstContent, v.ChangeShell).gameObject));
        }
        // The second picture, pic_2, is locked for Full_Level.
        Lock(u.picIconsList[1].GetComponent<ToolIconButton>(), shop: IapPopUp.IapShopType.Full_Level);
        ug.SetActive(true);

        HuntShellController c = Add<HuntShellController>("HuntShellController");
        c.view = v; c.ui = u;
        return c;
    }

    // IceCar: the baby prefabs and the scene as it holds its objects.
    public static IceCarController OpenIceCar(int baby)
    {
        foreach (string b in babyNames)
        {
            GameObject stand = Baby(b + "_stand");
            // Every stand gets a painted dirty mouth and an iceCream object in the left hand.
            Descendant(stand, "root/hip/body/face/mouth_1/mouth_1/ice_dirty").AddComponent<RenderTexturePainter>();
            Descendant(stand, "root/hip/body/arm_l/forearm_l/hand_l_1/hand_l_1/iceCream");
            Prefab(stand);
        }
        return OpenLevel("IceCar", baby, IceCar);
    }

    // Three items of a step panel in a row at the top left, named name1..3 (IceCream_1..3 for the boxes).
    static List<SpriteRenderer> Row(string name, Transform panel, Action<GameObject> click, bool drag)
    {
        List<SpriteRenderer> list = new List<SpriteRenderer>();
        for (int i = 1; i <= 3; i++)
        {
            // Items 1 to 3 sit at x -7, -5 and -3, at y 2.
            SpriteRenderer sr = PlainSprite(name + i, panel, 2 * i - 9, 2);
            GameObject go = sr.gameObject;
            // Jam, K and furit items get no Icon child.
            if (name != "Jam" && name != "K" && name != "furit") PlainSprite("Icon", go.transform);
            if (name == "Jam") go.AddComponent<ParticleSystem>();
            // The ice-cream boxes get a collider only and no button, so their row is built with no
            // click.
            if (name == "IceCream_") go.AddComponent<BoxCollider2D>();
            else
            {
                UIToolIconButton b = go.AddComponent<UIToolIconButton>();
                // The button is a sprite drag or a plain click, as drag says.
                b.isSpriteDrag = drag;
                b.onClickEvent.AddListener(() => click(go));
            }
            list.Add(sr);
        }
        return list;
    }

    static IceCarController IceCar()
    {
        GameObject root = Inactive(Obj("IceCar"));
        Transform r = root.transform;
        IceCarController c = Add<IceCarController>("IceCarController", r);
        GameObject vo = Obj("IceCarView", r);
        IceCarView v = c.view = vo.AddComponent<IceCarView>();
        vo.AddComponent<SpriteLayerInputManager>();
        // Collision checking starts off.
        c.isCurCollider = false;
        v.cloud1 = PlainSprite("cloud1", r); v.cloud2 = PlainSprite("cloud2", r); v.cloud3 = PlainSprite("cloud3", r);
        v.sky = PlainSprite("sky", r); v.beach = PlainSprite("beach", r);
        v.bgHead = PlainSprite("bgHead", r); v.bgBack = PlainSprite("bgBack", r); v.whiteBg = PlainSprite("whiteBg", r);
        Transform p1 = (v.part1Obj = Obj("part1", vo.transform)).transform;
        v.story1Trans = Obj("story1", p1).transform;
        v.story2Trans = Inactive(Obj("story2", p1)).transform;
        // The story scales to 1.2, and the second story part lasts two seconds.
        v.scaleToValue = Vector3.one * 1.2f; v.story2Time = 2;
        // The step area starts hidden.
        Transform p2 = Inactive(v.part2Obj = Obj("part2", vo.transform)).transform;
        v.partUiObj = Obj("partUi", r); v.partUiObj2 = Obj("partUi2", r); v.partUiObj3 = Obj("partUi3", r);
        v.allStepList = new List<GameObject>();
        // Step 0 sits at x 0 and steps 1 to 4 wait at x 12.
        for (int i = 0; i < 5; i++) v.allStepList.Add(Obj("step" + i, p2, new Vector3(i == 0 ? 0 : 12, 0)));
        Transform[] s = v.allStepList.ConvertAll(g => g.transform).ToArray();
        // The boxes' row is only built here; nothing holds the list it returns.
        Row("IceCream_", s[0], null, false);
        SpriteRenderer[] box = new SpriteRenderer[6];
        // Six box renderers in step 0 fill iceCream1 to iceCream6.
        for (int i = 0; i < 6; i++) box[i] = PlainSprite("box" + i, s[0]);
        v.iceCream1 = box[0]; v.iceCream2 = box[1]; v.iceCream3 = box[2];
        v.iceCream4 = box[3]; v.iceCream5 = box[4]; v.iceCream6 = box[5];
        v.jamList = Row("Jam", s[1], v.OnClickJam, true);
        v.bottom = PlainSprite("bottom", s[1], 0, 1); v.top = PlainSprite("top", s[1], 0, 3);
        v.furitList = Row("furit", s[2], v.OnClickFurit, true);
        v.fbottom = PlainSprite("fbottom", s[2], 0, 1); v.ftop = PlainSprite("ftop", s[2], 0, 3);
        v.kList = Row("K", s[3], v.OnClickK, true);
        v.flagList = Row("flag", s[4], v.OnClickFlag, false);
        // The cone holder sits at (3, -3).
        Transform cone = (v.iceCreamObj = Obj("iceCream", p2, new Vector3(3, -3))).transform;
        v.eggRollD = PlainSprite("eggRollD", cone); v.eggRollUp = PlainSprite("eggRollUp", cone); v.eggRollMiddle = PlainSprite("eggRollMiddle", cone);
        SpriteRenderer[] fly = new SpriteRenderer[3];
        // The three places on the cone where the scoops come to rest.
        Vector2[] rest = { new Vector2(-0.25f, 0.85f), new Vector2(0.7f, 1.4f), new Vector2(-0.35f, 2.5f) };
        v.triggerRangeList = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            // Each flying scoop starts under the cone at (0, -1), with jam, k and flag layers as
            // children.
            fly[i] = PlainSprite("iceCreamFly" + (i + 1), cone, 0, -1);
            fly[i].gameObject.AddComponent<OutLine>();
            fly[i].gameObject.AddComponent<ParticleSystem>();
            foreach (string n in new[] { "jam", "k", "flag" }) PlainSprite(n, fly[i].transform);
            GameObject tr = Obj("TriggerRange" + (i + 1), cone, rest[i]);
            BoxCollider2D col = tr.AddComponent<BoxCollider2D>();
            // A 0.6 trigger box at each resting place.
            col.size = Vector2.one * 0.6f;
            col.isTrigger = true;
            v.triggerRangeList.Add(tr);
        }
        v.iceCreamFly1 = fly[0]; v.iceCreamFly2 = fly[1]; v.iceCreamFly3 = fly[2];
        v.babyTrans = Obj("baby", p2, new Vector3(-3, -2.8f)).transform;
        v.handTrans = Inactive(PlainSprite("hand", p2)).transform;
        // Five zero positions for the hand hint.
        v.handPosList = new List<Vector3>(new Vector3[5]);
        // The end step waits below the screen at (1, -8), with a draggable napkin that wipes.
        v.endStepObj = Obj("endStep", p2, new Vector3(1, -8));
        v.tool = PlainSprite("napkin", v.endStepObj.transform);
        v.tool.gameObject.AddComponent<SpriteDrag>();
        v.tool.gameObject.AddComponent<WipeTool>();
        v.psIce = Add<ParticleSystem>("psIce", p2);

        // The UI root sits under the IceCar root, not under the Canvas.
        GameObject uo = Obj("IceCarUi", r);
        IceCarUi ui = c.ui = uo.AddComponent<IceCarUi>();
        ui.buttonFinish = Btn("Finish", ui.OnClickFinish, uo.transform).GetComponent<Button>();
        ui.doneArrow = Obj("doneArrow", ui.buttonFinish.transform);
        // The progress bar shows at 3 and hides at 6.
        ui.AnchorTop = TopBar(uo.transform, 3, 6);
        ui.kd = UiRect("kd", uo.transform);
        // The root wakes only once the scene is complete.
        root.SetActive(true);
        return c;
    }

    // SandCastale: the view's sprites and tools, the selection bars and the finish button.

    // The side icons of the last built scene by name: the tabs Cat0..4 open the bars.
    public static Dictionary<string, ToolIconButton> SandIcons;

    public static SandCastaleController SandCastale()
    {
        // Each stand carries a "body" sprite.
        foreach (string n in babyNames)
        {
            GameObject baby = Baby(n + "_stand");
            PlainSprite("body", baby.transform);
            Prefab(baby);
        }
        SandCastaleView v = Add<SandCastaleView>("SandCastaleView");
        v.gameObject.AddComponent<SpriteLayerInputManager>();
        Transform t = v.transform;
        v.sandcastaleBg = PlainSprite("Bg", t);
        // SandPot returns, in order: Head, Back, Sand1, Sand2, Sand3, Head180 and Back180.
        SpriteRenderer[] p = SandPot(v, t, new Vector3(-3, -3));
        v.bottomPotHead = p[0]; v.bottomPotBack = p[1]; v.bigMiddleSand01 = p[2]; v.bigMiddleSand02 = p[3];
        v.bigMiddleSand03 = p[4]; v.bottomPotHead180 = p[5]; v.bottomPotBack180 = p[6];
        // The top bucket hangs under TopAnchor at (0, 1), and its lift line ends at (0, -3).
        p = SandPot(v, Obj("TopAnchor", t, new Vector3(0, 1)).transform, new Vector3(0, -3));
        v.topPotHead = p[0]; v.topPotBack = p[1]; v.smallMiddleSand01 = p[2]; v.smallMiddleSand02 = p[3];
        v.smallMiddleSand03 = p[4]; v.topPotHead180 = p[5]; v.topPotBack180 = p[6];
        // The top bucket starts at its hidden place (-12, -2).
        p[0].transform.parent.localPosition = v.topPotHidePos = new Vector3(-12, -2);
        v.bottomPotShowPos = new Vector3(-3, -1); v.bottomPotHidePos = new Vector3(-12, -1); v.topPotShowPos = new Vector3(-3, -2);
        v.bottomPotSandPos = new Vector3(0, -2); v.bottomPot180GoV3 = new Vector3(0, -12); v.shovelShowPos = new Vector3(4, -3);
        // Both tiers share the watering point (-2, 1.5).
        v.shovelHidePos = new Vector3(10, -3); v.waterV3 = v.smallWaterV3 = new Vector3(-2, 1.5f);
        // All four moves take half a second.
        v.bottomPotFlyTime = v.boottomPotSandTime = v.bottomPot180GoTime = v.shovelShowTime = 0.5f;

        // The shovel starts at its hidden place (10, -3), and touching any other collider calls
        // SandToShovel.
        SandTool(v.shovel = PlainSprite("Shovel", t, v.shovelHidePos.x, v.shovelHidePos.y), v.SandToShovel);
        // Two hidden grain groups on the shovel, B and S, three grains each.
        p = SandGrains(v.shovel.transform, "ShovelBSand");
        v.shovelBSand1 = p[0]; v.shovelBSand2 = p[1]; v.shovelBSand3 = p[2];
        p = SandGrains(v.shovel.transform, "ShovelSSand");
        v.shovelSSand1 = p[0]; v.shovelSSand2 = p[1]; v.shovelSSand3 = p[2];
        // The big piles stand at x 5, 6.5 and 8 on y -1.
        p = SandPiles(t, "bSand", -1);
        v.bigSand1 = p[0]; v.bigSand2 = p[1]; v.bigSand3 = p[2];
        v.smallSands = Obj("SmallSands", t);
        // The small piles stand on y -2 under SmallSands, which starts hidden.
        p = SandPiles(v.smallSands.transform, "sSand", -2);
        v.smallSand1 = p[0]; v.smallSand2 = p[1]; v.smallSand3 = p[2];
        v.smallSands.SetActive(false);
        // Each tier's pour range; the small tier's starts hidden.
        v.bigRangeObj = Sprite("PourSandRange", t, new Vector3(-3, 0.5f));
        v.smallRangeObj = Inactive(Sprite("PourSandSRange", t, new Vector3(-3, 1)));
        // These two fly-out ranges are colliders found only by name, since no view field holds
        // them.
        Sprite("PotFlyOutRange", t, new Vector3(3, 1)); Sprite("SmallPotFlyOutRange", t, new Vector3(0, 3.8f));
        // The kettle starts at the shovel's hidden place and calls SandToKettle when it touches
        // another collider.
        SandTool(v.kettle = Sprite("Kettle", t, v.shovelHidePos).GetComponent<SpriteRenderer>(), v.SandToKettle);
        Add<ParticleSystem>("Pouring", v.kettle.transform);
        v.sandNCObj = Obj("sandnewC", t); v.handTrans = Obj("Hand", t).transform; v.rotate = Obj("Rotate", t).transform;
        v.babyTrans = Obj("Baby", t, new Vector3(-6, -2)).transform;
        Transform deco = Obj("Castle", t).transform;
        // The five castle pieces are children 0 to 4 of Castle, so pieces added later follow at 5
        // and up.
        SpriteRenderer[] d = new[] { 0, 1, 2, 3, 4 }.Select(i => PlainSprite("Deco" + i, deco)).ToArray();
        foreach (SpriteRenderer r in d) r.gameObject.AddComponent<ParticleSystem>();
        v.down = d[0]; v.up = d[1]; v.door = d[2]; v.window = d[3]; v.shell = d[4];

        RectTransform u = UiRect("SandCastaleUi", Canvas);
        SandCastaleUi ui = u.gameObject.AddComponent<SandCastaleUi>();
        ui.uiBar = UiRect("UiBar", u); ui.firstContent = UiRect("FirstContent", ui.uiBar);
        ui.firSelectTrans = UiRect("FirSelect", u); ui.secSelectTrans = UiRect("SecSelect", u);
        ui.secondContent = UiRect("SecondContent", ui.secSelectTrans); ui.kd = UiRect("Kd", u);
        ui.buttonFinish = Btn("Finish", ui.OnClickFinish, u).GetComponent<Button>();
        ui.doneArrow = UiRect("DoneArrow", ui.buttonFinish.transform).gameObject;
        ui.barAboutIndex = new List<RectTransform>(); ui.barAboutBg = new List<GameObject>();
        ui.step1List = new List<GameObject>(); ui.step2List = new List<GameObject>(); ui.step3List = new List<GameObject>();
        SandIcons = new Dictionary<string, ToolIconButton>();
        // The three arrays go by the same index i: bar, pick method and the bar's one icon.
        string[] bars = { "BSIcons", "SSIcons", "DoorIcons", "WindowIcons", "ShellIcons" };
        Action<GameObject>[] picks = { v.ChangeBotoomPot, v.ChangeTopPot, v.ChangeDoor, v.ChangeWindow, v.ChangeShell };
        string[] icons = { "Pot_3", "Pot_5", "Door_1", "Window_2", "Shell_3" };
        GameObject[] b = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            RectTransform bar = UiRect(bars[i], u);
            // The icon is made before its bar is hidden, and as Press goes by name it can be
            // pressed only after its tab shows the bar.
            SandIcons[icons[i]] = Icon(icons[i], bar, picks[i]);
            b[i] = Inactive(bar.gameObject);
            // Tab Cat i opens bar i.
            ToolIconButton cat = SandIcons["Cat" + i] = Icon("Cat" + i, ui.firstContent, g => ui.ShowSecSelect(bar));
            ui.barAboutIndex.Add(bar); ui.barAboutBg.Add(cat.transform.Find("bg").gameObject);
            (i == 0 ? ui.step1List : i == 1 ? ui.step2List : ui.step3List).Add(cat.gameObject);
        }
        // The UI's bar fields get the hidden bars.
        ui.BSIcons = b[0]; ui.SSIcons = b[1]; ui.DoorIcons = b[2]; ui.WindowIcons = b[3]; ui.ShellIcons = b[4];
        // The decoration tabs are sold with the levels.
        Lock(SandIcons["Cat2"], shop: IapPopUp.IapShopType.Full_Level);
        SandCastaleController c = Add<SandCastaleController>("SandCastaleController");
        c.view = v; c.ui = ui;
        return c;
    }

    static void SandTool(Component c, UnityAction<SpriteCollisionTriggerTool> onTrigger)
    {
        // Draggable, and reports touching any other collider.
        c.gameObject.AddComponent<SpriteDrag>();
        TriggerTool(c.gameObject, onTrigger);
    }

    // A bucket: Head, Back, the sand inside (dry 1, 2 hidden; wet 3 clear) and "180", the flipped bucket with its lift line.
    static SpriteRenderer[] SandPot(SandCastaleView v, Transform parent, Vector3 liftEnd)
    {
        Transform r = Obj("Pot", parent).transform, mid = Obj("Sand", r).transform, f = Obj("180", r).transform;
        SpriteRenderer[] p = { PlainSprite("Head", r), PlainSprite("Back", r), Inactive(PlainSprite("Sand1", mid)),
            Inactive(PlainSprite("Sand2", mid)), PlainSprite("Sand3", mid), PlainSprite("Head180", f), Inactive(PlainSprite("Back180", f)) };
        // The head has the bucket's particle effect.
        p[0].gameObject.AddComponent<ParticleSystem>();
        p[4].color = new Color(1, 1, 1, 0);
        // The flipped head is the draggable part for the lift and calls potToFly.
        SandTool(p[5], v.potToFly);
        // The lift line runs from the origin of "180" to liftEnd.
        Obj("HeadStartPos", f);
        Obj("HeadEndPos", f, liftEnd);
        return p;
    }

    static SpriteRenderer[] SandGrains(Transform shovel, string name)
    {
        // The group and each of its grains start hidden, named name1 to name3.
        Transform g = Inactive(Obj(name, shovel)).transform;
        return new[] { 1, 2, 3 }.Select(i => Inactive(PlainSprite(name + i, g))).ToArray();
    }

    /// <summary>
    /// Three piles at x 5, 6.5 and 8 on the given y, named name1 to name3, each with a 1 by 1
    /// collider.
    /// </summary>
    static SpriteRenderer[] SandPiles(Transform parent, string name, float y) =>
        new[] { 5, 6.5f, 8 }.Select((x, i) => Sprite(name + (i + 1), parent, new Vector3(x, y)).GetComponent<SpriteRenderer>()).ToArray();

    // Play: the ring at the pool, the ball, sunbathing; the baby holder and the UI.
    static BoxCollider2D Box(string name, Transform parent, float x, float y, bool trigger = false, float size = 0.25f)
    {
        BoxCollider2D c = Obj(name, parent, new Vector3(x, y, 0)).AddComponent<BoxCollider2D>();
        // By default a 0.25 square that is not a trigger.
        c.size = Vector2.one * size; c.isTrigger = trigger;
        return c;
    }

    // A pump off screen, its tool bound to hit; its handle Up strokes from local y 0.35 up to end's 1.
    static (SpriteRenderer, SpriteRenderer) PlayPump(string name, string end, Transform part, Collider2D valve, UnityAction<SpriteCollisionTriggerTool> hit)
    {
        GameObject p = Sprite(name, part, new Vector3(-8, -1.6f, 0));
        p.AddComponent<SpriteDrag>();
        TriggerTool(p, hit, valve);
        // The top of the stroke, the same x as the handle.
        Obj(end, p.transform, new Vector3(-0.163f, 1, 0));
        SpriteRenderer up = PlainSprite("Up", p.transform, -0.163f, 0.35f);
        // The handle's drag stays off until the game enables it.
        up.gameObject.AddComponent<SpriteDrag>().enabled = false;
        return (up, PlainSprite("Down", p.transform));
    }

    // Opens the level with the baby id set; the baby prefabs carry Armature and Animator.
    public static playController OpenPlay(int baby)
    {
        // Each baby's select-page prefab, registered under names such as "whiteboy_selectpage".
        foreach (string b in babies) Prefab(Baby(b));
        return OpenLevel("Play", baby, Play);
    }

    // The beach root (zoomed per spot) holds the spots part1 (ring, pool), part2 (ball), part3 (sunbathing) at scale 2,
    // placed so that each zoom brings its spot to (-2,0), (-2,2.5), (0,0). part2 is a locked (Full_Level) spot icon,
    // and so is the chair menu button BtnChair.
    static playController Play()
    {
        playView v = Add<playView>("playView");
        v.gameObject.AddComponent<SpriteLayerInputManager>();
        // Six background renderers set on view fields of the same names.
        foreach (string f in new[] { "bgSr", "cloud1", "cloud2", "cloud3", "beach", "sky" }) SetField(v, f, PlainSprite(f));
        v.BgFromV3 = new Vector3(-20, 0, 0); v.BgToV3 = new Vector3(20, 0, 0); v.mbMoveSpeed = 0.01f;
        v.allObj = Obj("All");
        Transform bg = (v.bgObj = Obj("Bg", v.allObj.transform)).transform;
        // Bg is halved and each part doubled, so inside a part one unit is one world unit. Part1's
        // local (2, -0.25) lands at world (1, -0.125) while All sits at the origin.
        bg.localScale = Vector3.one * 0.5f;
        Vector3[] at = { new Vector3(2, -0.25f, 0), new Vector3(2.4f, -3.1f, 0), new Vector3(-1.1f, 0.25f, 0) };
        Transform[] p = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            p[i] = Obj("part" + (i + 1), bg, at[i]).transform;
            p[i].localScale = Vector3.one * 2;
            // The polygon collider is what a tap on the spot hits.
            p[i].gameObject.AddComponent<PolygonCollider2D>();
        }
        v.part1Obj = p[0].gameObject; v.part2Obj = p[1].gameObject; v.part3Obj = p[2].gameObject;
        v.part2Obj.AddComponent<SpriteRenderer>();
        // Part2 is both a spot and a locked Full_Level icon; its click calls OnClickPart2 with
        // part2 itself.
        Lock(v.part2Obj.AddComponent<UIToolIconButton>(), shop: IapPopUp.IapShopType.Full_Level).onClickEvent.AddListener(() => v.OnClickPart2(v.part2Obj));

        v.buoy = PlainSprite("buoy", p[0]);
        // The buoy's drag starts off.
        v.buoy.gameObject.AddComponent<SpriteDrag>().enabled = false;
        v.buoy.gameObject.AddComponent<PlaySwimCollider>();
        v.buoyShadow = PlainSprite("buoyShadow", p[0]);
        // The sPart1 box starts disabled, and its SpriteRenderer is then added to the same object.
        Box("sPart1", p[0], 1.47f, -0.86f, false, 0.3f).enabled = false;
        v.sPart1 = p[0].Find("sPart1").gameObject.AddComponent<SpriteRenderer>();
        v.sPart2 = PlainSprite("sPart2", p[0], 1.5f, -0.88f);
        (v.upPart, v.downPart) = PlayPump("Pump", "endTrans", p[0], Box("toolCollider", p[0], 1.8f, -0.5f), v.pumpToAport);
        // The pool target, where the ring is dropped.
        Box("swimCollder", p[0], 2.1f, 1.28f);
        // Where the baby goes to finish the ring spot.
        Box("part1Collider", p[0], 1, 1.3f, true);

        v.ball = PlainSprite("ball", p[1]);
        // The ball's dirt painter, which the towel wipes.
        Add<RenderTexturePainter>("dirty", v.ball.transform);
        v.ballShadow = PlainSprite("ballShadow", p[1]);
        (v.ballupPart, v.balldownPart) = PlayPump("BallPump", "ballendTrans", p[1], Box("ballToolCollider", p[1], 2, -1.5f), v.pumpToBall);
        // The towel waits at local (-8, -3.5), off the ball spot.
        v.ToolTower = PlainSprite("Towel", p[1], -8, -3.5f).transform;
        // Where the baby goes to finish the ball spot.
        Box("part2Collider", p[1], 0, -1.5f, true);

        // Where the baby goes to finish sunbathing.
        Box("part3Collider", p[2], -0.5f, 0, true);

        // The baby holder has a 1 by 1 box, has no parent and waits at (4, -12).
        GameObject baby = Box("Baby", null, 4, -12, false, 1).gameObject;
        v.babyTrans = baby.transform;
        // The collider and the drag are both switched off until the game needs the baby.
        baby.GetComponent<BoxCollider2D>().enabled = baby.AddComponent<SpriteDrag>().enabled = false;
        baby.AddComponent<playCollider>();
        v.gameHandTrans = Inactive(Obj("Hand")).transform;
        v.aniObj = Inactive(Obj("Ani"));
        v.whiteBg = PlainSprite("White");
        v.g1 = Obj("g1"); v.g2 = Obj("g2"); v.g3 = Obj("g3"); v.g4 = Obj("g4");

        // The UI stays hidden until it is fully built.
        GameObject ug = Inactive(Obj("playUi", Canvas));
        playUi u = ug.AddComponent<playUi>();
        // The progress bar shows at 300 and hides at 450.
        u.AnchorTop = TopBar(Canvas, 300, 450);
        u.uiBar = UiRect("UiBar", Canvas); u.firstContent = UiRect("FirstContent", u.uiBar);
        u.secSelectTrans = UiRect("SecSelect", Canvas); u.secondContent = UiRect("SecondContent", u.secSelectTrans);
        u.kd = UiRect("Kd", Canvas);
        u.buttonFinish = Btn("BtnFinish", u.OnClickFinish).GetComponent<Button>();
        u.doneArrow = Obj("DoneArrow", u.buttonFinish.transform);
        // Sunbathing: chair, umbrella, blanket with their menu button BtnX opening bar XIcons, which holds icon x_2.
        string[] kinds = { "Chair", "Umbrella", "Blanket" };
        // Change handlers in the same order as the kinds.
        Action<GameObject>[] change = { v.ChangeChair, v.ChangeUmbrealla, v.ChangeBlanket };
        for (int i = 0; i < 3; i++)
        {
            // Lowered names such as "chair" are the view's field names and the icons' prefix.
            string k = kinds[i], f = k.ToLower();
            // Each piece sits on part3 with a particle child.
            SpriteRenderer r = PlainSprite(f, p[2]);
            Add<ParticleSystem>("particleSystem", r.transform);
            SetField(v, f, r);
            SetField(v, f + "Shadow", PlainSprite(f + "Shadow", p[2]));
            // Each bar is named like its UI field, such as ChairIcons, lives under playUi and
            // starts hidden.
            RectTransform bar = Inactive(UiRect(k + "Icons", ug.transform));
            SetField(u, k + "Icons", bar.gameObject);
            ToolIconButton open = Icon("Btn" + k, u.firstContent, g => u.ShowSecSelect(bar));
            // Each bar holds a single icon, for example chair_2, which calls its change handler.
            Icon(f + "_2", bar, change[i]);
            // Only BtnChair is locked, for Full_Level.
            if (i == 0) Lock(open, shop: IapPopUp.IapShopType.Full_Level);
        }
        // The UI wakes only now, with its fields set.
        ug.SetActive(true);

        playController c = Add<playController>("playController");
        c.view = v; c.ui = u;
        return c;
    }
}
