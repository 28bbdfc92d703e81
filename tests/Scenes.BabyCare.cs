using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The BabyCare scene: the baby (painters and kelp all on the baby's spot), the tools off screen at x 12,
// the mini games under a SmallGame scaled to 0, and the tool bar.
static partial class Scenes
{
    static readonly string[] CareBabies = { "blackboy", "blackgirl", "whiteboy", "whitegirl" };

    // Opens BabyCare for GameManager's curBabyId as the map does and closes the tip popup as its close button does.
    public static BabyCareController OpenBabyCare()
    {
        string baby = CareBabies[GameManager.Instance.curBabyId - 1];
        GameObject stand = Obj(baby + "_stand"), care = Obj("bcg002_" + baby);
        stand.AddComponent<Bone2D.Armature>(); stand.AddComponent<Animator>(); care.AddComponent<Animator>();
        CareOff(CarePath(stand, "root/hip/hip/dirtyHip")); CareOff(CarePath(stand, "root/hip/body/body/readSwimRing"));
        // The wipeable layers (sand, oil, dirt) and the kelp, where the view looks them up.
        string b = "hip/body/", layers = b + "arm_r/forearm_r/forearm_r/sand_arm " + b + "body/sand_body leg_l/foreleg_l/foreleg_l/sand_leg";
        foreach (string x in new[] { "oil", "dirt" })
            foreach (string s in new[] { "r", "l" })
                layers += (s == "r" ? $" {b}body/{x}_body" : "") + $" {b}arm_{s}/forearm_{s}/forearm_{s}/{x}_fore_arm_{s} {b}arm_{s}/arm_{s}/{x}_arm_{s} leg_{s}/foreleg_{s}/foreleg_{s}/{x}_fore_leg_{s} leg_{s}/leg_{s}/{x}_leg_{s}";
        foreach (string p in layers.Split(' ')) { GameObject o = CarePath(stand, "root/" + p); o.AddComponent<RenderTexturePainter>(); o.AddComponent<ParticleSystem>(); }
        foreach (string p in new[] { b + "arm_r/arm_r/kelp_arm", b + "body/kelp_body", "leg_r/leg_r/kelp_leg" })
        {
            GameObject k = CarePath(stand, "root/" + p);
            k.AddComponent<SpriteRenderer>().sprite = Resources.Load<UnityEngine.Sprite>("kelp");
            k.AddComponent<PolygonCollider2D>();
        }
        foreach (string p in new[] { "pants_05/pants_05", "pants_04/pants_04", "arm_01", "arm_02", "arm_03" }) CarePath(care, "slots/" + p);
        Host.AddResource(baby + "_stand", stand); Host.AddResource("bcg002_" + baby, care);
        OnLoad("BabyCare", BuildBabyCare);
        Loading.Create("BabyCare");
        Frames(5);
        UnityEngine.Object.FindObjectOfType<GameTipAlertPopController>().OnClickClose();
        Host.Run(1);
        return BabyCareController.Instance;
    }

    // The child at path under root, made along the way.
    static GameObject CarePath(GameObject root, string path)
    {
        Transform t = root.transform;
        foreach (string n in path.Split('/')) t = t.Find(n) ?? Obj(n, t).transform;
        return t.gameObject;
    }

    static void BuildBabyCare()
    {
        // All wakes at once, fields set, as a loaded scene does.
        GameObject root = Obj("BabyCare"), uo = Obj("Ui", GameObject.FindGameObjectWithTag("Canvas").transform);
        root.SetActive(false); uo.SetActive(false);
        Transform r = root.transform;
        BabyCareController c = root.AddComponent<BabyCareController>();
        BabyCareView v = c.view = Add<BabyCareView>("View", r);
        BabyCareUi u = c.ui = uo.AddComponent<BabyCareUi>();
        v.gameObject.AddComponent<SpriteLayerInputManager>();
        v.skyBg = CareSpr("Sky", r); v.beachBg = CareSpr("Beach", r); v.cloud1Bg = CareSpr("Cloud1", r); v.cloud2Bg = CareSpr("Cloud2", r); v.cloud3Bg = CareSpr("Cloud3", r);
        v.BgFromV3 = new Vector3(-20, 0); v.BgToV3 = new Vector3(20, 0); v.mbMoveSpeed = 0.01f;
        v.babyTrans = Obj("Baby", r, new Vector3(0, 0.5f)).transform;
        v.towerTool = CareTool("TowerTool", r); v.spongeTool = CareTool("SpongeTool", r); v.screenTool = CareTool("ScreenTool", r);
        GameObject pl = (v.pliersTool = CareTool("PliersTool", r, false)).gameObject;
        pl.AddComponent<PolygonCollider2D>(); pl.AddComponent<SpriteCollisionTriggerTool>().onTrigger.AddListener(v.CleanKelp);
        Obj("PliersTwo", pl.transform).transform.localEulerAngles = new Vector3(0, 0, 25);
        v.m_toolTransList = new List<Transform> { v.towerTool.transform, v.spongeTool.transform, v.pliersTool.transform, v.screenTool.transform };
        v.TrashTrans = Sprite("DishTool", r, new Vector3(-8, -1.4f)).transform;
        v.gameHandTrans = CareOff(Obj("GameHand", r)).transform; v.smallGameMaskTrans = CareOff(Obj("SmallGameMask", r)).transform;
        Transform sg = v.smallGameTrans = Obj("SmallGame", r).transform;
        Sprite("CloseBtn", sg, new Vector3(5.5f, 3));
        // Swim game: the ring Aport1 (with the buoy), the valve toolCollider on Aport2, the pump and its handle.
        Transform swim = Obj("SwimGame", sg).transform;
        v.aport1 = Sprite("Aport1", swim, new Vector3(-1.1f, 0.28f)).GetComponent<SpriteRenderer>();
        v.buoy = CareSpr("Buoy", v.aport1.transform, new Vector3(0.12f, 0));
        v.aport2 = CareSpr("Aport2", swim, new Vector3(-3, 1));
        BoxCollider2D valve = Obj("toolCollider", v.aport2.transform).AddComponent<BoxCollider2D>();
        CareOff(swim.gameObject);
        GameObject pump = CareDrag(Obj("Pump", sg, new Vector3(-8, -2))).gameObject;
        pump.AddComponent<BoxCollider2D>();
        SpriteCollisionTriggerTool pt = pump.AddComponent<SpriteCollisionTriggerTool>();
        pt.cols[0] = valve; pt.onTrigger.AddListener(v.pumpToAport);
        v.pumpPart1 = CareSpr("Pump1", pump.transform);
        v.pumpPart2 = CareSpr("Pump2", pump.transform, new Vector3(-0.31f, 0.35f));
        CareDrag(v.pumpPart2.gameObject);
        Obj("endTrans", pump.transform, new Vector3(-0.31f, 1.2f));
        CareOff(pump);
        // Diaper game: the crying baby, the towel, the dirt template and the three taps.
        v.babyCareObj = Obj("BabyCareGame", sg);
        Transform bc = v.babyCareObj.transform; v.careBabyTrans = Obj("CareBaby", bc).transform; v.bottomCare = CareSpr("Bottom", bc);
        v.towel = CareOff(CareSpr("Towel", bc, new Vector3(6, -2)).gameObject);
        v.shit = Obj("Shit", sg); v.shit.AddComponent<RenderTexturePainter>(); CareOff(v.shit);
        v.step1 = Sprite("ClickStep1", bc, new Vector3(0.57f, -0.86f));
        v.step2 = Sprite("ClickStep2", bc, new Vector3(1.4f, -0.75f));
        v.step3 = Sprite("ClickStep3", bc, new Vector3(-0.45f, -0.8f));
        CareOff(v.babyCareObj);
        sg.localScale = Vector3.zero;
        Transform ut = uo.transform;
        u.uiBar = CareRect("UiBar", ut); u.uiBar.anchoredPosition = new Vector2(0, -300);
        u.firSelectTrans = CareRect("FirSelect", u.uiBar); u.secSelectTrans = CareRect("SecSelect", u.uiBar);
        u.firstContent = CareRect("Content", u.firSelectTrans);
        u.AnchorTop = Obj("AnchorTop", ut).transform;
        CareRect("Bar", CareOff(Obj("Progress", u.AnchorTop)).transform).sizeDelta = new Vector2(0, 30);
        Obj("ShowPos", u.AnchorTop, new Vector3(0, -60)); Obj("HidePos", u.AnchorTop, new Vector3(0, 100));
        u.doneArrow = CareOff(Obj("DoneArrow", ut));
        (u.buttonFinish = CareRect("ButtonFinish", ut).gameObject.AddComponent<Button>()).onClick.AddListener(u.OnClickFinish);
        u.kd = CareRect("Kd", ut);
        u.barAboutIndex = new List<Transform>(); u.barAboutBg = new List<GameObject>();
        u.TowelObj = CareIcon("Towel", u, v, v.towerTool); u.SpongeObj = CareIcon("Sponge", u, v, v.spongeTool);
        u.PantsObj = CareIcon("Pants", u, v, null, v.BeginCareGame); u.PliersObj = CareIcon("Pliers", u, v, v.pliersTool);
        u.ScreenObj = CareIcon("Screen", u, v, v.screenTool); u.PumpObj = CareIcon("Pump", u, v, null, v.BeginSwimGame);
        u.pants = u.PantsObj.GetComponent<Toggle>(); u.pump = u.PumpObj.GetComponent<Toggle>();
        CareOff(u.PliersObj); CareOff(u.ScreenObj); CareOff(u.PumpObj);
        root.SetActive(true); uo.SetActive(true);
    }

    static GameObject CareOff(GameObject g) { g.SetActive(false); return g; }

    static SpriteRenderer CareSpr(string n, Transform p, Vector3 pos = default) => Obj(n, p, pos).AddComponent<SpriteRenderer>();

    static RectTransform CareRect(string n, Transform p) => Obj(n, p).AddComponent<RectTransform>();

    // Back to its start when released off target.
    static SpriteDrag CareDrag(GameObject g)
    {
        SpriteDrag d = g.AddComponent<SpriteDrag>();
        d.releaseAutoBack = true; d.backDuring = 0.5f; d.tweenEase = Ease.Linear;
        return d;
    }

    // A cleaning tool off screen; its drag is off until it has flown in.
    static SpriteRenderer CareTool(string n, Transform p, bool wipe = true)
    {
        SpriteRenderer sr = CareSpr(n, p, new Vector3(12, -2));
        CareDrag(sr.gameObject).enabled = false;
        if (wipe) sr.gameObject.AddComponent<WipeTool>();
        return sr;
    }

    // A bar icon with its bg and done marks: it sends a cleaning tool in, or opens its mini game (and toggles).
    static GameObject CareIcon(string n, BabyCareUi u, BabyCareView v, SpriteRenderer tool, Action<Transform> game = null)
    {
        GameObject g = CareRect(n, u.firstContent).gameObject;
        GameObject bg = Obj("bg", g.transform);
        CareOff(Obj("done", g.transform));
        ToolIconButton b = g.AddComponent<ToolIconButton>();
        if (tool)
        {
            u.barAboutIndex.Add(tool.transform); u.barAboutBg.Add(bg);
            b.onClickEvent.AddListener(() => v.CleanToolMoveToScreen(tool.GetComponent<SpriteDrag>()));
            return g;
        }
        b.onClickEvent.AddListener(() => game(g.transform));
        g.AddComponent<Toggle>().isOn = false;
        return g;
    }

    // A tap on a UI object: its click handlers and side icon get the pointer click.
    public static void Press(GameObject ui)
    {
        var e = new PointerEventData();
        foreach (IPointerClickHandler h in ui.GetComponents<IPointerClickHandler>()) h.OnPointerClick(e);
        if (ui.GetComponent<ToolIconButton>()) ui.GetComponent<ToolIconButton>().OnPointerClick(e);
    }

    // Presses at the first point, moves through the others in steps, releases at the last.
    public static void Stroke(params Vector3[] pts)
    {
        Host.Touch(Screen(pts[0]), TouchPhase.Began); Host.Frame();
        for (int k = 1; k < pts.Length; k++)
            for (int i = 1; i <= 8; i++) { Host.Touch(Screen(pts[k - 1] + (pts[k] - pts[k - 1]) * (i / 8f)), TouchPhase.Moved); Host.Frame(); }
        Host.Touch(Screen(pts[pts.Length - 1]), TouchPhase.Ended); Host.Frame();
    }
}
