using System.Collections.Generic;
using Bone2D;
using UnityEngine;
using UnityEngine.UI;

// The HuntShell scene: the sand page (rows, shells, rake, bag) and the picture page (x 11.3) on one panned root, and its UI.
static partial class Scenes
{
    public static readonly float[] huntRows = { -1.2f, -2.4f, -3.6f };

    static SpriteRenderer HsSr(string name, Transform parent, float x = 0, float y = 0) =>
        Obj(name, parent, new Vector3(x, y, 0)).AddComponent<SpriteRenderer>();

    static void HsSet(object o, string field, object value) => o.GetType().GetField(field).SetValue(o, value);

    /// <summary>Opens the level through Loading with baby id set; the stand baby prefabs carry Armature and Animator.</summary>
    public static HuntShellController OpenHunt(int baby)
    {
        foreach (string b in new[] { "blackboy_stand", "blackgirl_stand", "whiteboy_stand", "whitegirl_stand" })
        {
            GameObject g = Resources.Load<GameObject>(b);
            g.AddComponent<Armature>(); g.AddComponent<Animator>();
        }
        GameManager.Instance.curBabyId = baby;
        HuntShellController c = null;
        OnLoad("HuntShell", () => c = HuntShell());
        Loading.Create("HuntShell");
        for (int i = 0; i < 30 && Loading.current != null; i++) Host.Frame();
        return c;
    }

    /// <summary>Sand row r is painter r (3 x 1 at x -1) over shells at x -2, -1, 0; cc1 (1x1) and cc2, cc3 (4x4) lie on the picture.</summary>
    static HuntShellController HuntShell()
    {
        HuntShellView v = Add<HuntShellView>("HuntShellView");
        v.gameObject.AddComponent<SpriteLayerInputManager>();
        Transform pages = Obj("Pages", v.transform).transform;
        v.bgLeft = HsSr("BgLeft", pages); v.bgRight = HsSr("BgRight", pages, 11.3f); v.pic1 = HsSr("Pic", pages, 11.3f);
        for (int i = 1; i <= 3; i++) Obj("cc" + i, pages, new Vector3(11.3f, 0, 0)).AddComponent<BoxCollider2D>().size = Vector2.one * (i == 1 ? 1 : 4);
        var rows = new[] { v.m_shell1List = new List<Transform>(), v.m_shell2List = new List<Transform>(), v.m_shell3List = new List<Transform>() };
        v.shellTrans = new List<Transform>();
        RenderTexturePainter[] painters = new RenderTexturePainter[3];
        for (int r = 0; r < 3; r++)
        {
            float y = huntRows[r];
            HsSet(v, "dealSandS" + (r + 1), HsSr("DealSand" + r, pages, -1, y));
            painters[r] = Obj("SandRow" + r, pages, new Vector3(-1, y, 0)).AddComponent<RenderTexturePainter>();
            painters[r].transform.localScale = new Vector3(3, 1, 1);
            SpriteRenderer change = HsSr("SandChange" + r, pages, -1, y);
            change.gameObject.SetActive(false);
            HsSet(v, "sandChange" + (r + 1), change.transform);
            for (int i = 0; i < 3; i++)
            {
                SpriteRenderer s = HsSr("Shell" + r + i, pages, i - 2, y);
                s.gameObject.AddComponent<SpriteMask>(); s.gameObject.AddComponent<ParticleSystem>();
                s.gameObject.SetActive(false);
                HsSet(v, "shell" + (3 * r + i + 1), s);
                rows[r].Add(s.transform); v.shellTrans.Add(s.transform);
            }
        }
        GameObject rake = Sprite("Rake", pages, new Vector3(-9, -1.2f, 0));
        v.rake = rake.GetComponent<SpriteRenderer>();
        rake.AddComponent<SpriteDrag>();
        rake.AddComponent<WipeTool>().painters = painters;
        v.rankeHidePos = new Vector3(-9, -1.2f, 0); v.rakeShowPos = new Vector3(-4, -1.2f, 0); v.rakeflyTime = 0.5f;
        Transform bag = Obj("Bag", pages, new Vector3(-8, 1.3f, 0)).transform;
        v.bagPart1 = HsSr("Up", bag); v.bagPart2 = HsSr("Down", bag);
        v.handObj = HsSr("Hand", pages).transform;
        v.handObj.gameObject.SetActive(false);
        v.babyTrans = Obj("Baby", pages, new Vector3(5, -1, 0)).transform;
        v.shell = HsSr("Shell", pages, 11.3f, 8);
        v.shell.gameObject.AddComponent<ParticleSystem>(); v.shell.gameObject.AddComponent<HuntConllider>();

        Transform canvas = GameObject.FindGameObjectWithTag("Canvas").transform;
        GameObject ug = Obj("HuntShellUi", canvas);
        ug.SetActive(false);
        HuntShellUi u = ug.AddComponent<HuntShellUi>();
        u.AnchorTop = Obj("AnchorTop", canvas).transform;
        GameObject progress = Obj("Progress", u.AnchorTop);
        Obj("Bar", progress.transform).AddComponent<RectTransform>();
        progress.SetActive(false);
        Obj("ShowPos", u.AnchorTop, new Vector3(0, 300, 0)); Obj("HidePos", u.AnchorTop, new Vector3(0, 450, 0));
        u.uiBar = Obj("UiBar", canvas).AddComponent<RectTransform>();
        u.firstContent = Obj("FirstContent", u.uiBar).AddComponent<RectTransform>();
        u.kd = Obj("Kd", canvas).AddComponent<RectTransform>();
        u.buttonFinish = Obj("BtnFinish", canvas).AddComponent<RectTransform>().gameObject.AddComponent<Button>();
        u.buttonFinish.onClick.AddListener(u.OnClickFinish);
        u.doneArrow = Obj("DoneArrow", u.buttonFinish.transform);
        u.picIconsList = new List<GameObject>(); u.shellIconsList = new List<GameObject>();
        for (int i = 1; i <= 5; i++)
        {
            if (i <= 4) u.picIconsList.Add(HsIcon("pic_" + i, u.firstContent, v.ChoosePic));
            u.shellIconsList.Add(HsIcon("shell_" + i, u.firstContent, v.ChangeShell));
            u.shellIconsList[i - 1].SetActive(false);
        }
        ToolIconButton locked = u.picIconsList[1].GetComponent<ToolIconButton>();
        locked.id = "pic_2"; locked.lockType = UIToolIconButton.LockType.Iap; locked.iapShopType = IapPopUp.IapShopType.Full_Level;
        locked.iapUnlockSprite = Resources.Load<UnityEngine.Sprite>("lock_iap");
        ug.SetActive(true);

        HuntShellController c = Add<HuntShellController>("HuntShellController");
        c.view = v; c.ui = u;
        return c;
    }

    static GameObject HsIcon(string name, Transform parent, System.Action<GameObject> click)
    {
        ToolIconButton b = Obj(name, parent).AddComponent<ToolIconButton>();
        b.gameObject.AddComponent<SpriteRenderer>();
        Obj("Icon", b.transform); Obj("bg", b.transform);
        b.onClickEvent.AddListener(() => click(b.gameObject));
        return b.gameObject;
    }
}
