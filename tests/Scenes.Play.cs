using Bone2D;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The Play scene: the beach root (zoomed per spot) holds the spots part1 (ring, pool), part2 (ball), part3 (sunbathing)
// at scale 2, placed so that each zoom brings its spot to (-2,0), (-2,2.5), (0,0); the baby holder and UI.
static partial class Scenes
{
    static SpriteRenderer PlSr(string name, Transform parent, float x = 0, float y = 0) =>
        Obj(name, parent, new Vector3(x, y, 0)).AddComponent<SpriteRenderer>();

    static BoxCollider2D PlCol(string name, Transform parent, float x, float y, bool trigger = false, float size = 0.25f)
    {
        BoxCollider2D c = Obj(name, parent, new Vector3(x, y, 0)).AddComponent<BoxCollider2D>();
        c.size = Vector2.one * size; c.isTrigger = trigger;
        return c;
    }

    static RectTransform PlRt(string name, Transform parent) => Obj(name, parent).AddComponent<RectTransform>();

    // A pump off screen, its tool bound to hit; its handle Up strokes from local y 0.35 up to end's 1.
    static (SpriteRenderer, SpriteRenderer) PlPump(string name, string end, Transform part, Collider2D valve, UnityAction<SpriteCollisionTriggerTool> hit)
    {
        GameObject p = Sprite(name, part, new Vector3(-8, -1.6f, 0));
        p.AddComponent<SpriteDrag>();
        SpriteCollisionTriggerTool t = p.AddComponent<SpriteCollisionTriggerTool>();
        t.cols = new Collider2D[] { valve }; t.onTrigger.AddListener(hit);
        Obj(end, p.transform, new Vector3(-0.163f, 1, 0));
        SpriteRenderer up = PlSr("Up", p.transform, -0.163f, 0.35f);
        up.gameObject.AddComponent<SpriteDrag>().enabled = false;
        return (up, PlSr("Down", p.transform));
    }

    static ToolIconButton PlIcon(string name, Transform parent)
    {
        ToolIconButton b = Obj(name, parent).AddComponent<ToolIconButton>();
        b.gameObject.AddComponent<SpriteRenderer>();
        Obj("Icon", b.transform);
        return b;
    }

    static void PlLock(UIToolIconButton b)
    {
        b.lockType = UIToolIconButton.LockType.Iap; b.iapShopType = IapPopUp.IapShopType.Full_Level;
        b.iapUnlockSprite = Resources.Load<UnityEngine.Sprite>("lock_iap");
    }

    // Opens the level through Loading with the baby id set; the baby prefabs carry Armature and Animator.
    public static playController OpenPlay(int baby)
    {
        foreach (string b in babies)
        {
            GameObject g = Resources.Load<GameObject>(b);
            g.AddComponent<Armature>(); g.AddComponent<Animator>();
        }
        GameManager.Instance.curBabyId = baby;
        return Open("Play", Play);
    }

    // part2 is a locked (Full_Level) spot icon, and so is the chair menu button BtnChair.
    static playController Play()
    {
        playView v = Add<playView>("playView");
        v.gameObject.AddComponent<SpriteLayerInputManager>();
        foreach (string f in new[] { "bgSr", "cloud1", "cloud2", "cloud3", "beach", "sky" }) typeof(playView).GetField(f).SetValue(v, Sr(f));
        v.BgFromV3 = new Vector3(-20, 0, 0); v.BgToV3 = new Vector3(20, 0, 0); v.mbMoveSpeed = 0.01f;
        v.allObj = Obj("All");
        Transform bg = (v.bgObj = Obj("Bg", v.allObj.transform)).transform;
        bg.localScale = Vector3.one * 0.5f;
        Vector3[] at = { new Vector3(2, -0.25f, 0), new Vector3(2.4f, -3.1f, 0), new Vector3(-1.1f, 0.25f, 0) };
        Transform[] p = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            p[i] = Obj("part" + (i + 1), bg, at[i]).transform;
            p[i].localScale = Vector3.one * 2;
            p[i].gameObject.AddComponent<PolygonCollider2D>();
        }
        v.part1Obj = p[0].gameObject; v.part2Obj = p[1].gameObject; v.part3Obj = p[2].gameObject;
        v.part2Obj.AddComponent<SpriteRenderer>();
        UIToolIconButton spot = v.part2Obj.AddComponent<UIToolIconButton>();
        PlLock(spot); spot.onClickEvent.AddListener(() => v.OnClickPart2(v.part2Obj));

        v.buoy = PlSr("buoy", p[0]);
        v.buoy.gameObject.AddComponent<SpriteDrag>().enabled = false;
        v.buoy.gameObject.AddComponent<PlaySwimCollider>();
        v.buoyShadow = PlSr("buoyShadow", p[0]);
        PlCol("sPart1", p[0], 1.47f, -0.86f, false, 0.3f).enabled = false;
        v.sPart1 = p[0].Find("sPart1").gameObject.AddComponent<SpriteRenderer>();
        v.sPart2 = PlSr("sPart2", p[0], 1.5f, -0.88f);
        (v.upPart, v.downPart) = PlPump("Pump", "endTrans", p[0], PlCol("toolCollider", p[0], 1.8f, -0.5f), v.pumpToAport);
        PlCol("swimCollder", p[0], 2.1f, 1.28f);
        PlCol("part1Collider", p[0], 1, 1.3f, true);

        v.ball = PlSr("ball", p[1]);
        Obj("dirty", v.ball.transform).AddComponent<RenderTexturePainter>();
        v.ballShadow = PlSr("ballShadow", p[1]);
        (v.ballupPart, v.balldownPart) = PlPump("BallPump", "ballendTrans", p[1], PlCol("ballToolCollider", p[1], 2, -1.5f), v.pumpToBall);
        v.ToolTower = PlSr("Towel", p[1], -8, -3.5f).transform;
        PlCol("part2Collider", p[1], 0, -1.5f, true);

        PlCol("part3Collider", p[2], -0.5f, 0, true);

        GameObject baby = PlCol("Baby", null, 4, -12, false, 1).gameObject;
        v.babyTrans = baby.transform;
        baby.GetComponent<BoxCollider2D>().enabled = baby.AddComponent<SpriteDrag>().enabled = false;
        baby.AddComponent<playCollider>();
        (v.gameHandTrans = Obj("Hand").transform).gameObject.SetActive(false);
        (v.aniObj = Obj("Ani")).SetActive(false);
        v.whiteBg = Sr("White");
        v.g1 = Obj("g1"); v.g2 = Obj("g2"); v.g3 = Obj("g3"); v.g4 = Obj("g4");

        GameObject ug = Obj("playUi", Canvas);
        ug.SetActive(false);
        playUi u = ug.AddComponent<playUi>();
        u.AnchorTop = Obj("AnchorTop", Canvas).transform;
        PlRt("Bar", Obj("Progress", u.AnchorTop).transform).parent.gameObject.SetActive(false);
        Obj("ShowPos", u.AnchorTop, new Vector3(0, 300, 0)); Obj("HidePos", u.AnchorTop, new Vector3(0, 450, 0));
        u.uiBar = PlRt("UiBar", Canvas); u.firstContent = PlRt("FirstContent", u.uiBar);
        u.secSelectTrans = PlRt("SecSelect", Canvas); u.secondContent = PlRt("SecondContent", u.secSelectTrans);
        u.kd = PlRt("Kd", Canvas);
        u.buttonFinish = Btn("BtnFinish", u.OnClickFinish).GetComponent<Button>();
        u.doneArrow = Obj("DoneArrow", u.buttonFinish.transform);
        // Sunbathing: chair, umbrella, blanket with their menu button BtnX opening bar XIcons, which holds icon x_2.
        string[] kinds = { "Chair", "Umbrella", "Blanket" };
        System.Action<GameObject>[] change = { v.ChangeChair, v.ChangeUmbrealla, v.ChangeBlanket };
        for (int i = 0; i < 3; i++)
        {
            string k = kinds[i], f = k.ToLower();
            SpriteRenderer r = PlSr(f, p[2]);
            Add<ParticleSystem>("particleSystem", r.transform);
            typeof(playView).GetField(f).SetValue(v, r);
            typeof(playView).GetField(f + "Shadow").SetValue(v, PlSr(f + "Shadow", p[2]));
            RectTransform bar = PlRt(k + "Icons", ug.transform);
            typeof(playUi).GetField(k + "Icons").SetValue(u, bar.gameObject);
            ToolIconButton open = PlIcon("Btn" + k, u.firstContent), pick = PlIcon(f + "_2", bar);
            bar.gameObject.SetActive(false);
            if (i == 0) PlLock(open);
            open.onClickEvent.AddListener(() => u.ShowSecSelect(bar));
            System.Action<GameObject> act = change[i];
            pick.onClickEvent.AddListener(() => act(pick.gameObject));
        }
        ug.SetActive(true);

        playController c = Add<playController>("playController");
        c.view = v; c.ui = u;
        return c;
    }
}
