using System;
using System.Collections.Generic;
using System.Linq;
using Bone2D;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The SandCastale scene: the view's sprites and tools, the selection bars and the finish button.
static partial class Scenes
{
    // The side icons of the last built scene by name: the tabs Cat0..4 open the bars.
    public static Dictionary<string, ToolIconButton> SandIcons;

    public static void SandCastale()
    {
        foreach (string n in new[] { "blackboy_stand", "blackgirl_stand", "whiteboy_stand", "whitegirl_stand" })
        {
            GameObject baby = Obj(n);
            baby.AddComponent<Armature>(); baby.AddComponent<Animator>(); Obj("body", baby.transform).AddComponent<SpriteRenderer>();
            Host.AddResource(n, baby);
        }
        SandCastaleView v = Add<SandCastaleView>("SandCastaleView");
        v.gameObject.AddComponent<SpriteLayerInputManager>();
        Transform t = v.transform;
        v.sandcastaleBg = SandSR("Bg", t);
        SpriteRenderer[] p = SandPot(v, t, new Vector3(-3, -3));
        v.bottomPotHead = p[0]; v.bottomPotBack = p[1]; v.bigMiddleSand01 = p[2]; v.bigMiddleSand02 = p[3];
        v.bigMiddleSand03 = p[4]; v.bottomPotHead180 = p[5]; v.bottomPotBack180 = p[6];
        p = SandPot(v, Obj("TopAnchor", t, new Vector3(0, 1)).transform, new Vector3(0, -3));
        v.topPotHead = p[0]; v.topPotBack = p[1]; v.smallMiddleSand01 = p[2]; v.smallMiddleSand02 = p[3];
        v.smallMiddleSand03 = p[4]; v.topPotHead180 = p[5]; v.topPotBack180 = p[6];
        p[0].transform.parent.localPosition = v.topPotHidePos = new Vector3(-12, -2);
        v.bottomPotShowPos = new Vector3(-3, -1); v.bottomPotHidePos = new Vector3(-12, -1); v.topPotShowPos = new Vector3(-3, -2);
        v.bottomPotSandPos = new Vector3(0, -2); v.bottomPot180GoV3 = new Vector3(0, -12); v.shovelShowPos = new Vector3(4, -3);
        v.shovelHidePos = new Vector3(10, -3); v.waterV3 = v.smallWaterV3 = new Vector3(-2, 1.5f);
        v.bottomPotFlyTime = v.boottomPotSandTime = v.bottomPot180GoTime = v.shovelShowTime = 0.5f;

        SandTool(v.shovel = SandSR("Shovel", t, v.shovelHidePos), v.SandToShovel);
        p = SandGrains(v.shovel.transform, "ShovelBSand");
        v.shovelBSand1 = p[0]; v.shovelBSand2 = p[1]; v.shovelBSand3 = p[2];
        p = SandGrains(v.shovel.transform, "ShovelSSand");
        v.shovelSSand1 = p[0]; v.shovelSSand2 = p[1]; v.shovelSSand3 = p[2];
        p = SandPiles(t, "bSand", -1);
        v.bigSand1 = p[0]; v.bigSand2 = p[1]; v.bigSand3 = p[2];
        v.smallSands = Obj("SmallSands", t);
        p = SandPiles(v.smallSands.transform, "sSand", -2);
        v.smallSand1 = p[0]; v.smallSand2 = p[1]; v.smallSand3 = p[2];
        v.smallSands.SetActive(false);
        v.bigRangeObj = Sprite("PourSandRange", t, new Vector3(-3, 0.5f));
        (v.smallRangeObj = Sprite("PourSandSRange", t, new Vector3(-3, 1))).SetActive(false);
        Sprite("PotFlyOutRange", t, new Vector3(3, 1)); Sprite("SmallPotFlyOutRange", t, new Vector3(0, 3.8f));
        SandTool(v.kettle = Sprite("Kettle", t, v.shovelHidePos).GetComponent<SpriteRenderer>(), v.SandToKettle);
        Obj("Pouring", v.kettle.transform).AddComponent<ParticleSystem>();
        v.sandNCObj = Obj("sandnewC", t); v.handTrans = Obj("Hand", t).transform; v.rotate = Obj("Rotate", t).transform;
        v.babyTrans = Obj("Baby", t, new Vector3(-6, -2)).transform;
        Transform deco = Obj("Castle", t).transform;
        SpriteRenderer[] d = new[] { 0, 1, 2, 3, 4 }.Select(i => SandSR("Deco" + i, deco)).ToArray();
        foreach (SpriteRenderer r in d) r.gameObject.AddComponent<ParticleSystem>();
        v.down = d[0]; v.up = d[1]; v.door = d[2]; v.window = d[3]; v.shell = d[4];

        RectTransform u = SandRect("SandCastaleUi", GameObject.FindGameObjectWithTag("Canvas").transform);
        SandCastaleUi ui = u.gameObject.AddComponent<SandCastaleUi>();
        ui.uiBar = SandRect("UiBar", u); ui.firstContent = SandRect("FirstContent", ui.uiBar);
        ui.firSelectTrans = SandRect("FirSelect", u); ui.secSelectTrans = SandRect("SecSelect", u);
        ui.secondContent = SandRect("SecondContent", ui.secSelectTrans); ui.kd = SandRect("Kd", u);
        (ui.buttonFinish = SandRect("Finish", u).gameObject.AddComponent<Button>()).onClick.AddListener(ui.OnClickFinish);
        ui.doneArrow = SandRect("DoneArrow", ui.buttonFinish.transform).gameObject;
        ui.barAboutIndex = new List<RectTransform>(); ui.barAboutBg = new List<GameObject>();
        ui.step1List = new List<GameObject>(); ui.step2List = new List<GameObject>(); ui.step3List = new List<GameObject>();
        SandIcons = new Dictionary<string, ToolIconButton>();
        string[] bars = { "BSIcons", "SSIcons", "DoorIcons", "WindowIcons", "ShellIcons" };
        Action<GameObject>[] picks = { v.ChangeBotoomPot, v.ChangeTopPot, v.ChangeDoor, v.ChangeWindow, v.ChangeShell };
        string[] icons = { "Pot_3", "Pot_5", "Door_1", "Window_2", "Shell_3" };
        GameObject[] b = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            RectTransform bar = SandRect(bars[i], u);
            SandIcon(icons[i], bar, picks[i]);
            (b[i] = bar.gameObject).SetActive(false);
            ToolIconButton cat = SandIcon("Cat" + i, ui.firstContent, g => ui.ShowSecSelect(bar));
            ui.barAboutIndex.Add(bar); ui.barAboutBg.Add(cat.transform.Find("bg").gameObject);
            (i == 0 ? ui.step1List : i == 1 ? ui.step2List : ui.step3List).Add(cat.gameObject);
        }
        ui.BSIcons = b[0]; ui.SSIcons = b[1]; ui.DoorIcons = b[2]; ui.WindowIcons = b[3]; ui.ShellIcons = b[4];
        // The decoration tabs are sold with the levels.
        ToolIconButton locked = SandIcons["Cat2"];
        locked.gameObject.AddComponent<SpriteRenderer>();
        locked.lockType = UIToolIconButton.LockType.Iap; locked.iapShopType = IapPopUp.IapShopType.Full_Level; locked.id = "sand_deco";
        SandCastaleController c = Add<SandCastaleController>("SandCastaleController");
        c.view = v; c.ui = ui;
    }

    static SpriteRenderer SandSR(string name, Transform parent, Vector3 pos = default, bool active = true)
    {
        GameObject go = Obj(name, parent, pos);
        go.SetActive(active);
        return go.AddComponent<SpriteRenderer>();
    }

    static RectTransform SandRect(string name, Transform parent) => Obj(name, parent).AddComponent<RectTransform>();

    static void SandTool(Component c, UnityAction<SpriteCollisionTriggerTool> onTrigger)
    {
        c.gameObject.AddComponent<SpriteDrag>();
        c.gameObject.AddComponent<SpriteCollisionTriggerTool>().onTrigger.AddListener(onTrigger);
    }

    // A bucket: Head, Back, the sand inside (dry 1, 2 hidden; wet 3 clear) and "180", the flipped bucket with its lift line.
    static SpriteRenderer[] SandPot(SandCastaleView v, Transform parent, Vector3 liftEnd)
    {
        Transform r = Obj("Pot", parent).transform, mid = Obj("Sand", r).transform, f = Obj("180", r).transform;
        SpriteRenderer[] p = { SandSR("Head", r), SandSR("Back", r), SandSR("Sand1", mid, default, false),
            SandSR("Sand2", mid, default, false), SandSR("Sand3", mid), SandSR("Head180", f), SandSR("Back180", f, default, false) };
        p[0].gameObject.AddComponent<ParticleSystem>();
        p[4].color = new Color(1, 1, 1, 0);
        SandTool(p[5], v.potToFly);
        Obj("HeadStartPos", f);
        Obj("HeadEndPos", f, liftEnd);
        return p;
    }

    static SpriteRenderer[] SandGrains(Transform shovel, string name)
    {
        Transform g = Obj(name, shovel).transform;
        g.gameObject.SetActive(false);
        return new[] { 1, 2, 3 }.Select(i => SandSR(name + i, g, default, false)).ToArray();
    }

    static SpriteRenderer[] SandPiles(Transform parent, string name, float y) =>
        new[] { 5, 6.5f, 8 }.Select((x, i) => Sprite(name + (i + 1), parent, new Vector3(x, y)).GetComponent<SpriteRenderer>()).ToArray();

    static ToolIconButton SandIcon(string name, Transform parent, Action<GameObject> click)
    {
        RectTransform t = SandRect(name, parent);
        Obj("Icon", t); Obj("bg", t).AddComponent<Image>();
        ToolIconButton b = t.gameObject.AddComponent<ToolIconButton>();
        b.onClickEvent.AddListener(() => click(t.gameObject));
        return SandIcons[name] = b;
    }
}
