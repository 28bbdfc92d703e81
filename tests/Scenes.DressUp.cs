using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The DressUp scene (issue 7): baby prefabs, page, view and UI with its icons, wired as the scene holds them.
static partial class Scenes
{
    public static readonly string[] DuBabies = { null, "blackboy", "blackgirl", "whiteboy", "whitegirl" };

    static void DuSet(object o, string field, object v) => o.GetType().GetField(field).SetValue(o, v);

    /// <summary>"(baby)_stand": Armature root, animated "root" bones each holding a hidden outfit layer, "DressUpInfo" with BodyPart.</summary>
    static void DuStand(int id)
    {
        GameObject b = Obj(DuBabies[id] + "_stand");
        b.AddComponent<Bone2D.Armature>();
        Transform root = Obj("root", b.transform).transform;
        root.gameObject.AddComponent<Animator>();
        BodyPart p = Add<BodyPart>("DressUpInfo", b.transform);
        foreach (string n in new[] { "body", "armL", "armR", "hip", "legL", "legR", "mask", "hat", "swimRing", "toy" })
        {
            GameObject bone = Obj(n, root), layer = Obj("dress", bone.transform);
            bone.AddComponent<SpriteRenderer>();
            layer.SetActive(false);
            DuSet(p, n, layer.AddComponent<SpriteRenderer>());
        }
        foreach (string n in id % 2 == 1 ? new[] { "whiteHip", "hair" } : new[] { "whiteHip", "whair1", "whair2", "wbow" })
            DuSet(p, n, Obj(n, root));
        Host.AddResource(b.name, b);
    }

    static RectTransform DuRect(string name, Transform parent) => Obj(name, parent).AddComponent<RectTransform>();

    static ToolIconButton DuIcon(string name, Transform parent, UnityAction click)
    {
        ToolIconButton b = Sprite(name, parent).AddComponent<ToolIconButton>();
        if (click != null) b.onClickEvent.AddListener(click);
        return b;
    }

    static void DressUpScene()
    {
        DressUpController c = Add<DressUpController>("DressUpController");
        DressUpView v = c.view = Add<DressUpView>("View");
        foreach (string n in new[] { "skyBg", "beachBg", "cloud1Bg", "cloud2Bg", "cloud3Bg" }) DuSet(v, n, Add<SpriteRenderer>(n, v.transform));
        foreach (string n in new[] { "clothParticle", "hatParticle", "swimRingParticle", "maskParticle", "toyParticle" }) DuSet(v, n, Add<ParticleSystem>(n, v.transform));
        v.babyTrans = Obj("Baby", v.transform).transform;
        DressUpUi ui = c.ui = Add<DressUpUi>("DressUpUi", GameObject.FindGameObjectWithTag("Canvas").transform);
        foreach (string n in new[] { "uiBar", "firSelectTrans", "secSelectTrans", "kd" }) DuSet(ui, n, DuRect(n, ui.transform));
        ui.uiBar.anchoredPosition = new Vector2(0, -300);
        ui.firstContent = DuRect("firstContent", ui.uiBar);
        ui.secondContent = DuRect("secondContent", ui.secSelectTrans);
        ui.buttonFinish = DuRect("Finish", ui.transform).gameObject.AddComponent<Button>();
        ui.buttonFinish.onClick.AddListener(ui.OnClickFinish);
        ((RectTransform)ui.buttonFinish.transform).anchoredPosition = new Vector2(60, 0);
        ui.doneArrow = Obj("doneArrow", ui.buttonFinish.transform);
        ui.doneArrow.SetActive(false);
        ui.barAboutIndex = new List<RectTransform>();
        ui.barAboutBg = new List<GameObject>();
        // A category icon in firstContent opens its item bar (parked under the UI): a Reset icon and items "<kind>_1..3" with an "Icon".
        foreach (string k in new[] { "BoyCloth", "GirlCloth", "BoyHat", "GirlHat", "BoyMask", "GirlMask", "SwimRing", "Toy" })
        {
            RectTransform bar = DuRect(k.Replace("Mask", "Glasses") + "Icons", ui.transform);
            bar.gameObject.SetActive(false);
            DuSet(ui, bar.name, bar.gameObject);
            ToolIconButton cat = DuIcon(k, ui.firstContent, () => ui.ShowSecSelect(bar));
            ui.GetType().GetField(char.ToLower(k[0]) + k.Substring(1))?.SetValue(ui, cat.gameObject);
            ui.barAboutIndex.Add(bar);
            ui.barAboutBg.Add(Obj("bg", cat.transform));
            DuIcon("Reset", bar, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), v, "Reset" + k));
            var change = (Action<GameObject>)Delegate.CreateDelegate(typeof(Action<GameObject>), v, "Change" + k);
            for (int i = 1; i <= 3; i++)
            {
                ToolIconButton it = DuIcon(k + "_" + i, bar, null);
                Sprite("Icon", it.transform);
                it.onClickEvent.AddListener(() => change(it.gameObject));
                if (k == "SwimRing" && i == 3) it.lockType = ToolIconButton.LockType.Iap;
            }
            if (k == "Toy") { cat.lockType = ToolIconButton.LockType.Iap; cat.iapShopType = IapPopUp.IapShopType.Full_Level; }
        }
    }

    /// <summary>Opens DressUp as the map does (curBabyId, then Loading); the scene lock saved open unless locked.</summary>
    public static DressUpController OpenDressUp(int baby, bool locked = false)
    {
        GameManager.Instance.curBabyId = baby;
        for (int i = 1; i <= 4; i++) DuStand(i);
        if (!locked) PlayerPrefs.SetInt("Dressup", 1);
        OnLoad("DressUp", DressUpScene);
        Loading.Create("DressUp");
        Frames(5);
        return DressUpController.Instance;
    }

    public static void DuCloseTip()
    {
        UnityEngine.Object.FindObjectOfType<GameTipAlertPopController>().OnClickClose();
        Host.Run(1f);
    }

    /// <summary>A tap on a side icon: the event system calls its OnPointerClick.</summary>
    public static void DuClick(string path)
    {
        GameObject.Find(path).GetComponent<ToolIconButton>().OnPointerClick(new PointerEventData());
        Host.Frame();
    }

    /// <summary>Opens the kind's bar and taps item i; the icon lands and the item loads.</summary>
    public static void DuDress(string kind, int i)
    {
        DuClick(kind);
        Host.Run(1f);
        DuClick(kind + "_" + i);
        Host.Run(1f);
    }

    public static BodyPart DressedBaby() => DressUpController.Instance.view.babyTrans.GetComponentInChildren<BodyPart>();
}
