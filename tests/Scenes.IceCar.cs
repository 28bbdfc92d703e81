using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// IceCar: the baby prefabs and the scene as it holds its objects.
static partial class Scenes
{
    /// <summary>Registers the baby prefabs and builds the IceCar scene whenever the game loads it.</summary>
    public static void IceCar()
    {
        foreach (string b in new[] { "blackboy", "blackgirl", "whiteboy", "whitegirl" })
        {
            GameObject baby = Obj(b + "_stand");
            baby.AddComponent<Bone2D.Armature>();
            baby.AddComponent<Animator>();
            Chain(baby.transform, "root/hip/body/face/mouth_1/mouth_1/ice_dirty").gameObject.AddComponent<RenderTexturePainter>();
            Chain(baby.transform, "root/hip/body/arm_l/forearm_l/hand_l_1/hand_l_1/iceCream");
            Host.AddResource(b + "_stand", baby);
        }
        OnLoad("IceCar", BuildIceCar);
    }

    static Transform Chain(Transform t, string path)
    {
        foreach (string n in path.Split('/')) t = t.Find(n) ?? Obj(n, t).transform;
        return t;
    }

    static SpriteRenderer SR(string name, Transform parent, float x = 0, float y = 0) =>
        Obj(name, parent, new Vector3(x, y)).AddComponent<SpriteRenderer>();

    // Three items of a step panel in a row at the top left, named name1..3 (IceCream_1..3 for the boxes).
    static List<SpriteRenderer> Row(string name, Transform panel, System.Action<GameObject> click, bool drag)
    {
        List<SpriteRenderer> list = new List<SpriteRenderer>();
        for (int i = 1; i <= 3; i++)
        {
            SpriteRenderer sr = SR(name + i, panel, 2 * i - 9, 2);
            GameObject go = sr.gameObject;
            if (name != "Jam" && name != "K" && name != "furit") SR("Icon", go.transform);
            if (name == "Jam") go.AddComponent<ParticleSystem>();
            if (name == "IceCream_") go.AddComponent<BoxCollider2D>();
            else
            {
                UIToolIconButton b = go.AddComponent<UIToolIconButton>();
                b.isSpriteDrag = drag;
                b.onClickEvent.AddListener(() => click(go));
            }
            list.Add(sr);
        }
        return list;
    }

    static void BuildIceCar()
    {
        GameObject root = Obj("IceCar");
        root.SetActive(false);
        Transform r = root.transform;
        IceCarController c = Obj("IceCarController", r).AddComponent<IceCarController>();
        GameObject vo = Obj("IceCarView", r);
        IceCarView v = c.view = vo.AddComponent<IceCarView>();
        vo.AddComponent<SpriteLayerInputManager>();
        c.isCurCollider = false;
        v.cloud1 = SR("cloud1", r); v.cloud2 = SR("cloud2", r); v.cloud3 = SR("cloud3", r);
        v.sky = SR("sky", r); v.beach = SR("beach", r);
        v.bgHead = SR("bgHead", r); v.bgBack = SR("bgBack", r); v.whiteBg = SR("whiteBg", r);
        Transform p1 = (v.part1Obj = Obj("part1", vo.transform)).transform;
        v.story1Trans = Obj("story1", p1).transform;
        v.story2Trans = Obj("story2", p1).transform;
        v.story2Trans.gameObject.SetActive(false);
        v.scaleToValue = Vector3.one * 1.2f; v.story2Time = 2;
        Transform p2 = (v.part2Obj = Obj("part2", vo.transform)).transform;
        p2.gameObject.SetActive(false);
        v.partUiObj = Obj("partUi", r); v.partUiObj2 = Obj("partUi2", r); v.partUiObj3 = Obj("partUi3", r);
        v.allStepList = new List<GameObject>();
        for (int i = 0; i < 5; i++) v.allStepList.Add(Obj("step" + i, p2, new Vector3(i == 0 ? 0 : 12, 0)));
        Transform[] s = v.allStepList.ConvertAll(g => g.transform).ToArray();
        Row("IceCream_", s[0], null, false);
        SpriteRenderer[] box = new SpriteRenderer[6];
        for (int i = 0; i < 6; i++) box[i] = SR("box" + i, s[0]);
        v.iceCream1 = box[0]; v.iceCream2 = box[1]; v.iceCream3 = box[2];
        v.iceCream4 = box[3]; v.iceCream5 = box[4]; v.iceCream6 = box[5];
        v.jamList = Row("Jam", s[1], v.OnClickJam, true);
        v.bottom = SR("bottom", s[1], 0, 1); v.top = SR("top", s[1], 0, 3);
        v.furitList = Row("furit", s[2], v.OnClickFurit, true);
        v.fbottom = SR("fbottom", s[2], 0, 1); v.ftop = SR("ftop", s[2], 0, 3);
        v.kList = Row("K", s[3], v.OnClickK, true);
        v.flagList = Row("flag", s[4], v.OnClickFlag, false);
        Transform cone = (v.iceCreamObj = Obj("iceCream", p2, new Vector3(3, -3))).transform;
        v.eggRollD = SR("eggRollD", cone); v.eggRollUp = SR("eggRollUp", cone); v.eggRollMiddle = SR("eggRollMiddle", cone);
        SpriteRenderer[] fly = new SpriteRenderer[3];
        Vector2[] rest = { new Vector2(-0.25f, 0.85f), new Vector2(0.7f, 1.4f), new Vector2(-0.35f, 2.5f) };
        v.triggerRangeList = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            fly[i] = SR("iceCreamFly" + (i + 1), cone, 0, -1);
            fly[i].gameObject.AddComponent<OutLine>();
            fly[i].gameObject.AddComponent<ParticleSystem>();
            foreach (string n in new[] { "jam", "k", "flag" }) SR(n, fly[i].transform);
            GameObject tr = Obj("TriggerRange" + (i + 1), cone, rest[i]);
            BoxCollider2D col = tr.AddComponent<BoxCollider2D>();
            col.size = Vector2.one * 0.6f;
            col.isTrigger = true;
            v.triggerRangeList.Add(tr);
        }
        v.iceCreamFly1 = fly[0]; v.iceCreamFly2 = fly[1]; v.iceCreamFly3 = fly[2];
        v.babyTrans = Obj("baby", p2, new Vector3(-3, -2.8f)).transform;
        v.handTrans = SR("hand", p2).transform;
        v.handTrans.gameObject.SetActive(false);
        v.handPosList = new List<Vector3>(new Vector3[5]);
        v.endStepObj = Obj("endStep", p2, new Vector3(1, -8));
        v.tool = SR("napkin", v.endStepObj.transform);
        v.tool.gameObject.AddComponent<SpriteDrag>();
        v.tool.gameObject.AddComponent<WipeTool>();
        v.psIce = Obj("psIce", p2).AddComponent<ParticleSystem>();

        GameObject uo = Obj("IceCarUi", r);
        IceCarUi ui = c.ui = uo.AddComponent<IceCarUi>();
        GameObject fin = Obj("Finish", uo.transform);
        fin.AddComponent<RectTransform>();
        ui.buttonFinish = fin.AddComponent<Button>();
        ui.buttonFinish.onClick.AddListener(ui.OnClickFinish);
        ui.doneArrow = Obj("doneArrow", fin.transform);
        ui.AnchorTop = Obj("AnchorTop", uo.transform).transform;
        GameObject progress = Obj("Progress", ui.AnchorTop);
        Obj("Bar", progress.transform).AddComponent<RectTransform>();
        progress.SetActive(false);
        Obj("ShowPos", ui.AnchorTop, new Vector3(0, 3));
        Obj("HidePos", ui.AnchorTop, new Vector3(0, 6));
        GameObject kd = Obj("kd", uo.transform);
        ui.kd = kd.AddComponent<RectTransform>();
        root.SetActive(true);
    }
}
