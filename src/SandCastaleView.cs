/*
 * Runs a beach scene in steps: the player picks a large and a small bucket, shovels sand into
 * each, waters it with a kettle, turns it over with a finger, drags the bucket away, and then
 * decorates the castle. PerLoad sets the sprites, registers drag handlers and flies the large
 * bucket in. From then on, progress moves through DOTween completion callbacks, drag-end handlers
 * and Update, with state changes and step prompts sent to SandCastaleController.Instance. A
 * looping guide hand (handTrans) is re-aimed at each step by HandMove or HandMoveByTwoPos and is
 * hidden whenever the shovel, kettle or an upturned bucket starts being dragged. Flags such as
 * m_isHaveSand, m_bigSandIndex, m_bottomPotRotate and m_isRotateBig carry the current step between
 * callbacks, so the large bucket's sequence must finish before the small bucket's begins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Bone2D;
using UnityEngine;

public class SandCastaleView : MonoBehaviour
{
    /// <summary>
    /// Background renderer; PerLoad assigns its sprite and BGScale zooms it to 1.3.
    /// </summary>
    public SpriteRenderer sandcastaleBg;
    public SpriteRenderer bottomPotHead;
    public SpriteRenderer bottomPotBack;
    /// <summary>
    /// FlyBottomPot moves the parent of bottomPotHead from bottomPotHidePos to bottomPotShowPos
    /// over bottomPotFlyTime.
    /// </summary>
    public Vector3 bottomPotShowPos;
    public Vector3 bottomPotHidePos;
    public float bottomPotFlyTime;
    /// <summary>
    /// Where BottomPotToSand moves the large bucket's root while it turns over; boottomPotSandTime
    /// is also the fade and move time for the small bucket in TopPotToSand.
    /// </summary>
    public Vector3 bottomPotSandPos;
    public float boottomPotSandTime;

    public SpriteRenderer topPotHead;
    public SpriteRenderer topPotBack;
    /// <summary>
    /// Start and end of the small bucket's fly-in when potToFly sends the large one away.
    /// </summary>
    public Vector3 topPotShowPos;
    public Vector3 topPotHidePos;
    public Vector3 topPotSandPos;
    /// <summary>
    /// Activated by DealBigSand once the shovel's last load for the large bucket has been poured.
    /// </summary>
    public GameObject smallSands;

    /// <summary>
    /// Sand piles for the small bucket; SetSmallSandListByBig fades each to full alpha over one
    /// second.
    /// </summary>
    public SpriteRenderer smallSand1;
    public SpriteRenderer smallSand2;
    public SpriteRenderer smallSand3;
    /// <summary>
    /// Fill stages of the small bucket: DealBigSand shows 01 and then swaps to 02, and kettleAni
    /// fades in 03. Their shared parent is repositioned by SmallSandPosChange.
    /// </summary>
    public SpriteRenderer smallMiddleSand01;
    public SpriteRenderer smallMiddleSand02;
    public SpriteRenderer smallMiddleSand03;

    /// <summary>
    /// Upside-down sprites of the large bucket. The head gets drag handlers in ListenEvent and,
    /// after the turn-over, a SpriteDragLine and a BoxCollider2D.
    /// </summary>
    public SpriteRenderer bottomPotHead180;
    public SpriteRenderer bottomPotBack180;
    /// <summary>
    /// Destination for either upturned bucket head once it is dropped on its fly-out range in
    /// potToFly.
    /// </summary>
    public Vector3 bottomPot180GoV3;
    public float bottomPot180GoTime;
    public SpriteRenderer topPotHead180;
    public SpriteRenderer topPotBack180;

    public SpriteRenderer shovel;
    /// <summary>
    /// shovelHidePos is also the position the kettle returns to after pouring, and the shovel's
    /// final resting place once its loads are used up.
    /// </summary>
    public Vector3 shovelHidePos;
    public Vector3 shovelShowPos;
    public float shovelShowTime;
    /// <summary>
    /// Loads carried on the shovel for the large bucket; SetSandListByBig puts them in
    /// m_bigSandList.
    /// </summary>
    public SpriteRenderer shovelBSand1;
    public SpriteRenderer shovelBSand2;
    public SpriteRenderer shovelBSand3;
    public SpriteRenderer shovelSSand1;
    public SpriteRenderer shovelSSand2;
    public SpriteRenderer shovelSSand3;

    public SpriteRenderer bigSand1;
    public SpriteRenderer bigSand2;
    public SpriteRenderer bigSand3;
    /// <summary>
    /// Fill stages of the large bucket, shown in the same order as the small ones; their parent is
    /// repositioned by BigSandPosChange.
    /// </summary>
    public SpriteRenderer bigMiddleSand01;
    public SpriteRenderer bigMiddleSand02;
    public SpriteRenderer bigMiddleSand03;
    /// <summary>
    /// Shovel loads for the bucket now being filled. SandToShovel shows element 0, and DealBigSand
    /// removes each poured load, so the list shrinks from three to none. SetSmallSandListByBig
    /// refills the same list for the small bucket.
    /// </summary>
    private List<Transform> m_bigSandList;
    /// <summary>
    /// Rest position recorded when the shovel or the kettle finishes flying in. It is where the
    /// shovel returns between loads and where most guide-hand loops start.
    /// </summary>
    private Vector3 m_oldShovelV3 = Vector3.zero;

    public SpriteRenderer kettle;
    /// <summary>
    /// Positions the kettle moves to before tilting over the large (waterV3) or small
    /// (smallWaterV3) bucket.
    /// </summary>
    public Vector3 waterV3;
    public Vector3 smallWaterV3;
    /// <summary>
    /// The localPosition of each range object is the guide hand's destination. SandToKettle hides
    /// bigRangeObj and shows smallRangeObj after the large bucket is watered.
    /// </summary>
    public GameObject bigRangeObj;
    public GameObject smallRangeObj;

    /// <summary>
    /// Counts the load being poured into the current bucket, starting at 1. After pouring load 2
    /// the first fill stage appears; after load 3 it swaps to the second. It is reset to 1 once the
    /// shovel is empty.
    /// </summary>
    private int m_bigSandIndex = 1;

    /// <summary>
    /// True while the shovel carries sand. SandToShovel lets it scoop only when false and pour only
    /// when true; DealBigSand clears it after the shovel returns.
    /// </summary>
    private bool m_isHaveSand = false;
    /// <summary>
    /// Set at the end of PerLoad; until then Update neither restores missing sprites nor runs the
    /// bucket rotation.
    /// </summary>
    private bool m_isPerLoadCompelete = false;
    /// <summary>
    /// Lets Update call RotatePotObj every frame. Set by BottomPotToRatatePos and cleared when the
    /// total angle reaches 180.
    /// </summary>
    private bool m_bottomPotRotate = false;
    /// <summary>
    /// Degrees the current bucket has turned since it reached its rotation position, capped at 180.
    /// </summary>
    private float m_curPotAngleTotal = 0;
    /// <summary>
    /// Landing positions for the small bucket when it is turned over. Each key is the large choice
    /// followed by the small choice, as in "23".
    /// </summary>
    private Dictionary<string,Vector3> m_nVDic;

    /// <summary>
    /// Offsets for the fill-stage parents, indexed by bucket choice minus one; eight entries each.
    /// </summary>
    private List<Vector3> m_bigSandPosList;
    private List<Vector3> m_smallSandPosList;

    /// <summary>
    /// Screen positions read by RotatePotObj. The start stays at the touch-down point until the
    /// finger lifts.
    /// </summary>
    private Vector3 m_startFingerPos;
    private Vector3 m_curFingerPos;

    /// <summary>
    /// True until the small bucket is watered. It picks which bucket Update rotates and whether
    /// BottomPotToSand or TopPotToSand runs at 180 degrees.
    /// </summary>
    private bool m_isRotateBig = true;
    private float m_xMoveDic;
    private float m_yMoveDic;

    /// <summary>
    /// While true, Update spins the guide hand and the rotate indicator every frame.
    /// BottomPotToRatatePos sets it; the first finger movement in RotatePotObj clears it.
    /// </summary>
    private bool m_isHandRotate;
    public Transform handTrans;

    //装饰部分
    public SpriteRenderer down;
    public SpriteRenderer up;
    public SpriteRenderer door;
    public SpriteRenderer window;
    public SpriteRenderer shell; 

    public Transform babyTrans;

    /// <summary>
    /// Chosen bucket numbers as strings, taken from the suffix of the picked icon's name. They
    /// start at "1", matching the sprites PerLoad loads, and build both asset paths and the m_nVDic
    /// key.
    /// </summary>
    private string m_bottomIndex = "1";
    private string m_topIndex = "1";

    /// <summary>
    /// The spawned baby, or null when curBabyId is not 1 to 4; PlayHappyOrUnHappy plays its
    /// reaction animations.
    /// </summary>
    private GameObject m_obj;
    /// <summary>
    /// Indicator spun together with the guide hand during the rotation step and hidden when either
    /// bucket turns over.
    /// </summary>
    public Transform rotate;

    /// <summary>
    /// Starts at 4 so the first reaction plays a voice. Each voice resets it to 0, and every
    /// reaction adds 1, so voices play on reactions 1, 5, 9 and so on.
    /// </summary>
    private int m_playSoundCount = 4;
    /// <summary>
    /// Handle returned by PlayMusic for the looping water sound, so kettleAni can stop that sound
    /// when pouring ends.
    /// </summary>
    string waterSoundId;

    #region 装饰用
    /// <summary>
    /// Depth offsets for cloned decorations; each clone lowers its kind's value by 0.001, so every
    /// clone gets its own z.
    /// </summary>
    private float m_doorBase;
    private float m_windowBase;
    private float m_shellBase;

    /// <summary>
    /// AnctionByDec moves the selected object only while this is false, and resets it whenever no
    /// touches remain.
    /// </summary>
    private bool isTwoFinger = false;// 记录是否两指操作  

    /// <summary>
    /// Object that AnctionByDec moves to the pointer; OnDown sets it and OnUp or a touch count of
    /// zero clears it.
    /// </summary>
    private GameObject m_Selected = null; // 当前正在操作的物体  
    #endregion 

    /// <summary>
    /// DesGoEnd increments it before each reaction; from the third decoration on, reactions are
    /// always happy and the state becomes finish.
    /// </summary>
    private int m_desCount; //点击装饰的次数

    /// <summary>
    /// Hidden by SandToKettle when the small bucket is watered.
    /// </summary>
    public GameObject sandNCObj;
    /// <summary>
    /// Start only spawns the baby; the rest of the scene waits for an external call to PerLoad.
    /// </summary>
    void Start()
    {
        CreateBabyById();

    }
    /// <summary>
    /// Maps curBabyId 1 to 4 to a prefab loaded from Resources. Any other id spawns nothing and
    /// leaves m_obj null, which the null check below skips.
    /// </summary>
    void CreateBabyById()
    {
        switch (GameManager.Instance.curBabyId)
        {
            case 1:
                m_obj = Instantiate(Resources.Load<GameObject>("blackboy_stand"));
                break;
            case 2:
                m_obj = Instantiate(Resources.Load<GameObject>("blackgirl_stand"));
                break;
            case 3:
                m_obj = Instantiate(Resources.Load<GameObject>("whiteboy_stand"));
                break;
            case 4:
                m_obj = Instantiate(Resources.Load<GameObject>("whitegirl_stand"));
                break;
        }
        if (null != m_obj)
        {
            // The baby is placed under babyTrans at its origin with unit scale, so its size and
            // position come from babyTrans alone.
            m_obj.transform.parent = babyTrans;
            m_obj.transform.localScale = Vector3.one;
            m_obj.transform.localPosition = Vector3.zero;
            m_obj.transform.GetComponent<Armature>().sortingOrder = 0;
            m_obj.transform.GetComponentInChildren<Animator>().Play("dress_up_breath");
        }
    }

    /// <summary>
    /// Fills every renderer with its choice-1 sprite, then registers drag handlers, builds the
    /// position tables, sets the ready flag, flies the large bucket in and loads the large-bucket
    /// shovel list. Note that 01 of each fill-stage set gets the _3 image and 03 gets the _1 image.
    /// </summary>
    public void PerLoad()
    {
        //背景
        sandcastaleBg.sprite = ResManager.Instance.GetAsset("Bg/3_beach_bg.png").sprite;
        //桶
        topPotHead.sprite = ResManager.Instance.GetAsset("SandCastale/miniZheng/mini_zheng_1.png").sprite;
        topPotBack.sprite = ResManager.Instance.GetAsset("SandCastale/miniBack/mini_back_1.png").sprite;

        topPotHead180.sprite = ResManager.Instance.GetAsset("SandCastale/miniDao/mini_dao_1.png").sprite;
        topPotBack180.sprite = ResManager.Instance.GetAsset("SandCastale/miniSandUp/mini_sandcastle_sand_up_1.png").sprite;

        bottomPotHead.sprite = ResManager.Instance.GetAsset("SandCastale/zheng/zheng_1.png").sprite;
        bottomPotBack.sprite = ResManager.Instance.GetAsset("SandCastale/back/back_1.png").sprite;

        bottomPotHead180.sprite = ResManager.Instance.GetAsset("SandCastale/dao/dao_1.png").sprite;
        bottomPotBack180.sprite = ResManager.Instance.GetAsset("SandCastale/sandBottom/sandcastle_sand_up_1.png").sprite;

        //工具
        shovel.sprite = ResManager.Instance.GetAsset("SandCastale/tools/shovel.png").sprite;
        kettle.sprite = ResManager.Instance.GetAsset("SandCastale/tools/kettle.png").sprite;
        //沙粒
        bigSand1.sprite = ResManager.Instance.GetAsset("SandCastale/sand/sand.png").sprite;
        bigSand2.sprite = ResManager.Instance.GetAsset("SandCastale/sand/sand.png").sprite;
        bigSand3.sprite = ResManager.Instance.GetAsset("SandCastale/sand/sand.png").sprite;
        shovelBSand1.sprite = ResManager.Instance.GetAsset("SandCastale/sand/sand2.png").sprite;
        shovelBSand2.sprite = ResManager.Instance.GetAsset("SandCastale/sand/sand2.png").sprite;
        shovelBSand3.sprite = ResManager.Instance.GetAsset("SandCastale/sand/sand2.png").sprite;

        smallSand1.sprite = ResManager.Instance.GetAsset("SandCastale/sand/sand.png").sprite;
        smallSand2.sprite = ResManager.Instance.GetAsset("SandCastale/sand/sand.png").sprite;
        smallSand3.sprite = ResManager.Instance.GetAsset("SandCastale/sand/sand.png").sprite;
        shovelSSand1.sprite = ResManager.Instance.GetAsset("SandCastale/sand/sand2.png").sprite;
        shovelSSand2.sprite = ResManager.Instance.GetAsset("SandCastale/sand/sand2.png").sprite;
        shovelSSand3.sprite = ResManager.Instance.GetAsset("SandCastale/sand/sand2.png").sprite;

        bigMiddleSand01.sprite = ResManager.Instance.GetAsset("SandCastale/up/sand_up_3.png").sprite;
        bigMiddleSand02.sprite = ResManager.Instance.GetAsset("SandCastale/up/sand_up_2.png").sprite;
        bigMiddleSand03.sprite = ResManager.Instance.GetAsset("SandCastale/up/sand_up_1.png").sprite;

        smallMiddleSand01.sprite = ResManager.Instance.GetAsset("SandCastale/miniUp/mini_sand_up_3.png").sprite;
        smallMiddleSand02.sprite = ResManager.Instance.GetAsset("SandCastale/miniUp/mini_sand_up_2.png").sprite;
        smallMiddleSand03.sprite = ResManager.Instance.GetAsset("SandCastale/miniUp/mini_sand_up_1.png").sprite;

        // Handlers and tables are set up before m_isPerLoadCompelete turns true, so Update's
        // per-frame work never runs against missing lookups.
        ListenEvent();
        InitSandPotPos();
        SandPosListInit();
        m_isPerLoadCompelete = true;
        FlyBottomPot(bottomPotHead.transform, bottomPotHidePos, bottomPotShowPos);
        SetSandListByBig();
    }

    /// <summary>
    /// Builds a fresh list holding the three large-bucket loads; this is the list SandToShovel and
    /// DealBigSand work on first.
    /// </summary>
    public void SetSandListByBig()
    {
        m_bigSandList = new List<Transform>();
        m_bigSandList.Clear();
        m_bigSandList.Add(shovelBSand1.transform);
        m_bigSandList.Add(shovelBSand2.transform);
        m_bigSandList.Add(shovelBSand3.transform);
    }

    /// <summary>
    /// Reuses the list created by SetSandListByBig, so it must have run first. It swaps in the
    /// three small-bucket loads and fades the small piles in.
    /// </summary>
    public void SetSmallSandListByBig()
    {
        m_bigSandList.Clear();
        m_bigSandList.Add(shovelSSand1.transform);
        m_bigSandList.Add(shovelSSand2.transform);
        m_bigSandList.Add(shovelSSand3.transform);
        smallSand1.GetComponent<SpriteRenderer>().DOFade(1, 1f);
        smallSand2.GetComponent<SpriteRenderer>().DOFade(1, 1f);
        smallSand3.GetComponent<SpriteRenderer>().DOFade(1, 1f);
    }

    //铁锹从点位飞出来
    public void FlyShovelToBig(bool bigSand = true)
    {
        shovel.transform.localPosition = shovelHidePos;
        // Once the shovel arrives it gets a BoxCollider2D and its rest position is stored. The
        // flag then picks the step prompt, which load group to activate, and a guide loop that
        // runs from the rest position, to just below the fill stages, to the pour range.
        shovel.transform.DOLocalMove(shovelShowPos, shovelShowTime).OnComplete(() =>
        {
            shovel.gameObject.AddComponent<BoxCollider2D>();
            m_oldShovelV3 = shovel.transform.localPosition;
            if (bigSand)
            {
                SandCastaleController.Instance.ui.Step2Btn();
                shovelBSand1.transform.parent.gameObject.SetActive(true);
                Vector3 from = m_oldShovelV3;
                // The guide's middle point sits 2.5 units below the large fill stages here and 3
                // units below the small ones in the other branch.
                Vector3 middle = bigMiddleSand01.transform.parent.localPosition + new Vector3(0, -2.5f, 0);
                Vector3 to = bigRangeObj.transform.localPosition;
                StartCoroutine(HandMoveByTwoPos(from, middle, to));
            }
            else
            {
                SandCastaleController.Instance.ui.Step3Btn();
                shovelSSand1.transform.parent.gameObject.SetActive(true);
                Vector3 from = m_oldShovelV3;
                Vector3 middle = smallMiddleSand01.transform.parent.localPosition + new Vector3(0, -3, 0);
                Vector3 to = smallRangeObj.transform.localPosition;
                StartCoroutine(HandMoveByTwoPos(from, middle, to));
            }
        });
    }

    //水壶从点位飞出来
    public void FlyKettle()
    {
        // The kettle always enters from (8, -3) and stops at (2.15, -3); its rest position
        // overwrites m_oldShovelV3, which the shovel shares.
        kettle.transform.localPosition = new Vector3(8, -3, 0);
        AudioManager.Instance.PlaySoundEffect("Tools/fly");

        kettle.transform.DOLocalMove(new Vector3(2.15f, -3, 0), shovelShowTime).OnComplete(() =>
        {
            m_oldShovelV3 = kettle.transform.localPosition;
            // In pileBottomSand the guide points at the large bucket's range; in any other state
            // it points at the small one.
            if (SandCastaleController.Instance.m_curState == SandCastaleState.pileBottomSand)
            {
                HandMove(m_oldShovelV3, bigRangeObj.transform.localPosition);
            }
            else
            {
                HandMove(m_oldShovelV3, smallRangeObj.transform.localPosition);
            }
        });
    }

    /// <summary>
    /// Moves the bucket's parent rather than the head, so the head, back and fill stages travel
    /// together. It serves the large bucket in PerLoad and the small one in potToFly, and asks the
    /// UI for the selection panel when the move ends.
    /// </summary>
    public void FlyBottomPot(Transform targetTrans, Vector3 hidePos, Vector3 showPos, bool isBig = true)
    {
        Transform rootTrans = targetTrans.parent;
        rootTrans.transform.localPosition = hidePos;
        AudioManager.Instance.PlaySoundEffect("Tools/fly");
        rootTrans.transform.DOLocalMove(showPos, bottomPotFlyTime).OnComplete(() =>
        {
            SandCastaleController.Instance.ui.ShowFirSelect();
        });
    }

    //铁锹盛沙子 铁锹放沙
    public void SandToShovel(SpriteCollisionTriggerTool tool)
    {
        if (tool == null || tool.hoverCollider2D == null)
        {
            return;
        }
        string targetName = tool.hoverCollider2D.transform.name;
        Transform colliderTrans = tool.hoverCollider2D.transform;
        if (targetName.Contains("bSand") && m_isHaveSand == false)
        {
            if (m_bigSandList == null || m_bigSandList.Count < 0)
                return;
            AudioManager.Instance.PlaySoundEffect("Tools/sand");
            m_isHaveSand = true;
            // Element 0 is always shown. DealBigSand removes the poured load from the list, so the
            // next scoop shows the next one. Sorting 11 over 10 draws the load above the shovel.
            Transform bsandTrans = m_bigSandList[0];
            bsandTrans.gameObject.SetActive(true);
            // The touched pile is hidden, so each pile can be scooped only once.
            tool.hoverCollider2D.transform.gameObject.SetActive(false);
            shovel.sortingOrder = 10;
            bsandTrans.GetComponent<SpriteRenderer>().sortingOrder = 11;
            shovel.transform.DOLocalRotate(Vector3.zero, 0.5f);
        }

        if (targetName.Contains("sSand") && m_isHaveSand == false)
        {
            if (m_bigSandList == null || m_bigSandList.Count < 0)
                return;
            AudioManager.Instance.PlaySoundEffect("Tools/sand");

            m_isHaveSand = true;
            Transform bsandTrans = m_bigSandList[0];
            bsandTrans.gameObject.SetActive(true);
            tool.hoverCollider2D.transform.gameObject.SetActive(false);
            shovel.sortingOrder = 10;
            bsandTrans.GetComponent<SpriteRenderer>().sortingOrder = 11;
            shovel.transform.DOLocalRotate(Vector3.zero, 0.5f);
        }

        //倾倒大沙粒到大桶中
        if (targetName.Equals("PourSandRange") && m_isHaveSand == true)
        {
            DealBigSand(colliderTrans, "ShovelBSand", bigMiddleSand01.gameObject, bigMiddleSand02.gameObject);
        }

        //倾倒小沙粒到小桶中
        if (targetName.Equals("PourSandSRange") && m_isHaveSand == true)
        {
            DealBigSand(colliderTrans, "ShovelSSand", smallMiddleSand01.gameObject, smallMiddleSand02.gameObject);
        }
    }

    //沙桶飞到某处
    public void potToFly(SpriteCollisionTriggerTool tool)
    {
        if (tool == null || tool.hoverCollider2D == null)
        {
            return;
        }
        string targetName = tool.hoverCollider2D.transform.name;

        if (targetName.Equals("PotFlyOutRange"))
        {
            bottomPotHead180.GetComponent<SpriteDragLine>().enabled = false;
            bottomPotHead180.GetComponent<SpriteCollisionTriggerTool>().enabled = false;
            bottomPotHead180.GetComponent<SpriteDrag>().enabled = false;
            bottomPotHead180.transform.DOLocalMove(bottomPot180GoV3, bottomPot180GoTime).OnComplete(() =>
            {
                // When the head has left, the sand shape gets a trigger PolygonCollider2D and the
                // head's own BoxCollider2D is disabled.
                var polygon = bottomPotBack180.gameObject.AddComponent<PolygonCollider2D>();
                polygon.isTrigger = true;

                bottomPotHead180.GetComponent<BoxCollider2D>().enabled = false;
                //坐标变化，第二个桶飞进来
                FlyBottomPot(topPotHead.transform, topPotHidePos, topPotShowPos, false);
                SetSmallSandListByBig();
                SandCastaleController.Instance.ChangeState(SandCastaleState.pileTopSand);
            });
        }
        if (targetName.Equals("SmallPotFlyOutRange"))
        {
            topPotHead180.GetComponent<SpriteDragLine>().enabled = false;
            topPotHead180.GetComponent<SpriteCollisionTriggerTool>().enabled = false;
            topPotHead180.GetComponent<SpriteDrag>().enabled = false;
            topPotHead180.transform.DOLocalMove(bottomPot180GoV3, bottomPot180GoTime).OnComplete(() =>
            {
                var polygon = topPotBack180.gameObject.AddComponent<PolygonCollider2D>();
                polygon.isTrigger = true;
                topPotHead180.GetComponent<BoxCollider2D>().enabled = false;
                SandCastaleController.Instance.ChangeState(SandCastaleState.decorate);
            });
        }
    }

    //倾倒沙子到壶
    public void SandToKettle(SpriteCollisionTriggerTool tool)
    {
        if (tool == null || tool.hoverCollider2D == null)
        {
            return;
        }
        string targetName = tool.hoverCollider2D.transform.name;
        if (targetName.Equals("PourSandRange"))
        {
            bigRangeObj.SetActive(false);
            kettleAni(bigMiddleSand02, bigMiddleSand03, waterV3, bottomPotHead.transform);
            smallRangeObj.SetActive(true);
        }
        if (targetName.Equals("PourSandSRange"))
        {
            m_isRotateBig = false;
            kettleAni(smallMiddleSand02, smallMiddleSand03, smallWaterV3, topPotHead.transform);
            sandNCObj.SetActive(false);
        }
    }

    /// <summary>
    /// Runs the pouring as one callback chain: move to waterPos (0.5 s), tilt 55 degrees (0.5 s),
    /// fade in the last fill stage (3 s), tilt back (0.5 s) and return to shovelHidePos (1 s). That
    /// is 5.5 s before the bucket moves to its rotation spot. Drag and collision are disabled for
    /// the whole chain so the kettle cannot be moved mid-pour.
    /// </summary>
    public void kettleAni(SpriteRenderer b2, SpriteRenderer b3, Vector3 waterPos, Transform targetTrans)
    {
        var drag = kettle.GetComponent<SpriteDrag>();
        drag.enabled = false;
        var tool = kettle.GetComponent<SpriteCollisionTriggerTool>();
        tool.enabled = false;
        var render = kettle.GetComponent<SpriteRenderer>();
        render.sortingOrder = 2;
        AudioManager.Instance.PlaySoundEffect("Tools/fly");
        kettle.transform.DOLocalMove(waterPos, 0.5f).OnComplete(() =>
        {
            kettle.transform.DOLocalRotate(new Vector3(0f, 0f, 55), 0.5f).OnComplete(() =>
                {
                    // The particle system and the looping water sound run only while b3 fades in;
                    // both are stopped in the fade's completion callback.
                    kettle.transform.Find("Pouring").GetComponent<ParticleSystem>().Play();
                    waterSoundId = AudioManager.Instance.PlayMusic("Tools/water");
                    b3.DOFade(1f, 3f).OnComplete(() =>
                    {
                        b2.gameObject.SetActive(false);
                        kettle.transform.Find("Pouring").GetComponent<ParticleSystem>().Stop();
                        AudioManager.Instance.StopMusicByGUID(waterSoundId);
                        // The Pouring child stays inactive while the kettle returns and is
                        // reactivated only after the bucket has started moving.
                        kettle.transform.Find("Pouring").GetComponent<ParticleSystem>().gameObject.SetActive(false);
                        render.sortingOrder = 5;
                        kettle.transform.DOLocalRotate(Vector3.zero, 0.5f).OnComplete(() =>
                            {
                                kettle.transform.DOLocalMove(shovelHidePos, 1f).OnComplete(() =>
                                    {
                                        render.sortingOrder = 6;
                                        drag.enabled = true;
                                        tool.enabled = true;
                                        BottomPotToRatatePos(targetTrans);
                                        kettle.transform.Find("Pouring").GetComponent<ParticleSystem>().gameObject.SetActive(true);
                                    });
                            });
                    });
                });
        });
    }

    /// <summary>
    /// Used for both buckets despite its name. It dips the root to (0, -1) and raises it to (0,
    /// 1.5), 0.5 s each, then resets the angle and turns on finger rotation and the spinning hand
    /// guide.
    /// </summary>
    public void BottomPotToRatatePos(Transform targetTrans)
    {
        var rootTrans = targetTrans.parent;
        AudioManager.Instance.PlaySoundEffect("Tools/fly");
        rootTrans.transform.DOLocalMove(new Vector3(0, -1, 0), 0.5f).OnComplete(() =>
            {
                rootTrans.transform.DOLocalMove(new Vector3(0, 1.5f, 0), 0.5f).OnComplete(() =>
                    {
                        m_bottomPotRotate = true;
                        m_curPotAngleTotal = 0;

                        m_isHandRotate = true;
                    });
            });
    }

    //旋转到某位置后沙桶颠倒
    public void BottomPotToSand()
    {
        rotate.gameObject.SetActive(false);
        Transform targetTrans = bottomPotHead.transform.parent.transform;
        bottomPotHead.DOFade(0, boottomPotSandTime);
        bottomPotBack.DOFade(0, boottomPotSandTime);
        bottomPotHead180.DOFade(1, boottomPotSandTime);
        bigMiddleSand03.DOFade(0, boottomPotSandTime);
        AudioManager.Instance.PlaySoundEffect("Tools/fly");
        targetTrans.transform.DOLocalMove(bottomPotSandPos, boottomPotSandTime).OnComplete(() =>
            {
                //创建沙子,颠倒出现   
                bottomPotBack180.gameObject.SetActive(true);

                // Makes the upturned head draggable along a line whose ends are the root's
                // "180/HeadStartPos" and "180/HeadEndPos" children. The guide then loops from the
                // sand up to (0, 3).
                SpriteDragLine line = bottomPotHead180.gameObject.AddComponent<SpriteDragLine>();
                line.dragStartPos = targetTrans.Find("180/HeadStartPos");
                line.dragEndPos = targetTrans.Find("180/HeadEndPos");

                bottomPotHead180.gameObject.AddComponent<BoxCollider2D>();
                HandMove(bottomPotBack180.transform.localPosition, new Vector3(0f, 3, 0));

            });
    }

    //旋转到某位置后沙桶颠倒
    public void TopPotToSand()
    {
        rotate.gameObject.SetActive(false);
        Transform targetTrans = topPotHead.transform.parent.transform;
        topPotHead.DOFade(0, boottomPotSandTime);
        topPotBack.DOFade(0, boottomPotSandTime);
        topPotHead180.DOFade(1, boottomPotSandTime);
        smallMiddleSand03.DOFade(0, boottomPotSandTime);
        AudioManager.Instance.PlaySoundEffect("Tools/fly");
        // Both indices must be 1 to 8, because the table holds only those 64 keys.
        targetTrans.transform.DOLocalMove(m_nVDic[m_bottomIndex + m_topIndex], boottomPotSandTime).OnComplete(() =>
            {
                //创建沙子,颠倒出现   
                topPotBack180.gameObject.SetActive(true);

                SpriteDragLine line = topPotHead180.gameObject.AddComponent<SpriteDragLine>();
                line.dragStartPos = targetTrans.Find("180/HeadStartPos");
                line.dragEndPos = targetTrans.Find("180/HeadEndPos");

                topPotHead180.gameObject.AddComponent<BoxCollider2D>();
                HandMove(topPotBack180.transform.localPosition, new Vector3(0f, 3, 0));

            });
    }


    //控制大沙粒数量
    public void DealBigSand(Transform colliderTrans, string findName, GameObject b1, GameObject b2)
    {
        var tarfindTrans = shovel.transform.Find(findName);
        int childCount = tarfindTrans.childCount;
        if (childCount == 0)
        {
            return;
        }
        Transform findTrans = null;
        for (int i = 0; i < childCount; i++)
        {
            GameObject childObj = tarfindTrans.GetChild(i).gameObject;
            if (childObj != null && childObj.activeSelf)
            {
                findTrans = childObj.transform;
                break;
            }
        }
        if (findTrans == null)
        {
            return;
        }
        var drag = shovel.GetComponent<SpriteDrag>();
        drag.enabled = false;
        var tool = shovel.GetComponent<SpriteCollisionTriggerTool>();
        tool.enabled = false;

        // After a 30-degree tilt, the load is reparented to the range it is over, so it can fall
        // on its own while the shovel stays put. Sorting 2 over 1 keeps it drawn in front of the
        // shovel.
        shovel.transform.DOLocalRotate(new Vector3(0, 0, 30), 0.5f).OnComplete(() =>
        {
            findTrans.parent = colliderTrans;

            shovel.GetComponent<SpriteRenderer>().sortingOrder = 1;
            findTrans.GetComponent<SpriteRenderer>().sortingOrder = 2;

            float findPosY = findTrans.localPosition.y;
            float moveOffsetY = 2.5f;

            // The load drops 2.5 units, or 1.8 when the shovel hangs below y 1.82, over 0.5 s.
            if (shovel.transform.localPosition.y < 1.82f)
                moveOffsetY = 1.8f;

            AudioManager.Instance.PlaySoundEffect("Tools/sand");
            findTrans.gameObject.AddComponent<sandNCCollider>();
            findTrans.DOLocalMoveY(findPosY - moveOffsetY, 0.5f).OnComplete(() =>
            {
                m_bigSandList.Remove(findTrans);
                DestroyImmediate(findTrans.gameObject);
                // Trace for three loads: pouring load 1 leaves the bucket unchanged, load 2 shows
                // b1, and load 3 hides b1 and shows b2.
                if (m_bigSandIndex == 2)
                {
                    //大沙子显示
                    b1.SetActive(true);
                }
                if (m_bigSandIndex == 3)
                {
                    //大沙子显示
                    b1.gameObject.SetActive(false);
                    b2.gameObject.SetActive(true);
                }
                shovel.GetComponent<SpriteRenderer>().sortingOrder = 6;
                shovel.transform.DOLocalRotate(Vector3.zero, 0.5f);

                Vector3 oldPosV3 = m_oldShovelV3;
                // Each poured load was reparented at the tilt step, so the container's childCount
                // already leaves it out. With three loads it reads 2, 1, then 0, and at 0 the
                // shovel goes to its hide position instead of its rest position.
                if (tarfindTrans.childCount <= 0)
                {
                    oldPosV3 = shovelHidePos;
                }

                shovel.transform.DOLocalMove(oldPosV3, 1f).OnComplete(() =>
                {
                    // Input is re-enabled and m_bigSandIndex advanced only after the shovel is
                    // back, so a new scoop cannot start mid-animation.
                    drag.enabled = true;
                    tool.enabled = true;
                    m_isHaveSand = false;
                    m_bigSandIndex++;
                    if (tarfindTrans.childCount <= 0)
                    {
                        // With no loads left the shovel loses its BoxCollider2D, the kettle flies
                        // in, the small piles appear and the load counter restarts at 1 for the
                        // next bucket.
                        var boxCollider = shovel.gameObject.GetComponent<BoxCollider2D>();
                        if (boxCollider != null)
                        {
                            DestroyImmediate(boxCollider);
                        }
                        FlyKettle();
                        smallSands.SetActive(true);
                        m_bigSandIndex = 1;
                    }
                    else
                    {
                        if (SandCastaleController.Instance.m_curState == SandCastaleState.pileBottomSand)
                        {
                            Vector3 from = m_oldShovelV3;
                            Vector3 middle = b1.transform.parent.localPosition + new Vector3(0, -2.5f, 0);
                            Vector3 to = bigRangeObj.transform.localPosition;
                            StartCoroutine(HandMoveByTwoPos(from, middle, to));
                        }
                        else
                        {
                            Vector3 from = m_oldShovelV3;
                            Vector3 middle = smallMiddleSand01.transform.parent.localPosition + new Vector3(0, -3, 0);
                            Vector3 to = smallRangeObj.transform.localPosition;
                            StartCoroutine(HandMoveByTwoPos(from, middle, to));
                        }
                    }
                });
            });
        });
    }

    /// <summary>
    /// Called every frame from Update while rotation is enabled, and reads only the first touch.
    /// The angle of the finger around the bucket's screen position is compared with the angle at
    /// touch-down; only positive differences turn the bucket.
    /// </summary>
    public void RotatePotObj(GameObject targetObj)
    {
        if (Input.touchCount > 0)
        {
            //按下
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                m_startFingerPos = Input.GetTouch(0).position;
            }

            //保持
            m_curFingerPos = Input.GetTouch(0).position;
            if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                //松手
                m_startFingerPos = m_curFingerPos;
                return;
            }

            if (m_curFingerPos == m_startFingerPos)
            {
                return;
            }
            //开始旋转  
            m_isHandRotate = false;
            handTrans.DOKill();
            handTrans.gameObject.SetActive(false);
            Vector2 oPoint = Camera.main.WorldToScreenPoint(targetObj.transform.position);
            float a = Mathf.Atan2(m_curFingerPos.y - oPoint.y, m_curFingerPos.x - oPoint.x);
            float oldA = Mathf.Atan2(m_startFingerPos.y - oPoint.y, m_startFingerPos.x - oPoint.x);

            if ((a - oldA) < 0)
            {
                return;
            }

            // The radian difference is multiplied by 180. Because the start stays at the
            // touch-down point, the full offset is added again every frame the finger stays away.
            // A finger held 0.1 rad past its start adds 18 degrees per frame until the total hits
            // 180.
            float angleDelta = a - oldA;
            float oldAngle = m_curPotAngleTotal;
            float setAngle = angleDelta * 180;
            m_curPotAngleTotal += setAngle;
            // The last step is trimmed so the total lands exactly on 180. With 170 already applied
            // and 18 requested, only 10 is rotated.
            if (m_curPotAngleTotal > 180)
            {
                m_curPotAngleTotal = 180;
                setAngle = m_curPotAngleTotal - oldAngle;
            }
            targetObj.transform.RotateAround(targetObj.transform.position, new Vector3(0, 0, 1), setAngle); //旋转
            // At exactly 180 degrees rotation stops and the chosen bucket turns over.
            if (m_curPotAngleTotal == 180f)
            {
                m_bottomPotRotate = false;
                if (m_isRotateBig)
                {
                    BottomPotToSand();
                }
                else
                {
                    TopPotToSand();
                }
            }
        }
    }

    /// <summary>
    /// Handles a large-bucket choice button: hides its "bg" child and flies its icon to the bucket.
    /// On arrival, the icon name's suffix becomes m_bottomIndex and must parse as an integer. The
    /// fill-stage offset and all four bucket sprites then follow that choice.
    /// </summary>
    public void ChangeBotoomPot(GameObject go)
    {
        SandCastaleController.Instance.ui.LightStep1();
        go.transform.Find("bg").gameObject.SetActive(false);
        FlyIcon(go, bottomPotHead.transform.position, (string i) =>
        {
            m_bottomIndex = i;
            BigSandPosChange(int.Parse(m_bottomIndex) - 1);
            StartCoroutine(LoadTextureAndReplace("SandCastale/zheng/zheng_" + i + ".png", bottomPotHead));
            StartCoroutine(LoadTextureAndReplace("SandCastale/back/back_" + i + ".png", bottomPotBack));

            StartCoroutine(LoadTextureAndReplace("SandCastale/dao/dao_" + i + ".png", bottomPotHead180));
            StartCoroutine(LoadTextureAndReplace("SandCastale/sandBottom/sandcastle_sand_up_" + i + ".png", bottomPotBack180, (Texture2D t) =>
                    {
                    }));
            bottomPotHead.GetComponent<ParticleSystem>().Play();
            // Scale is reset to one first, so the pulse always goes to 1.2 and back to 1 over 0.4
            // s, even if an earlier pulse was still running.
            bottomPotHead.transform.parent.localScale = Vector3.one;
            Sequence seq = DOTween.Sequence();
            seq.Append(bottomPotHead.transform.parent.DOScale(bottomPotHead.transform.parent.localScale.x + 0.2f, 0.2f));
            seq.Append(bottomPotHead.transform.parent.DOScale(bottomPotHead.transform.parent.localScale.x, 0.2f));
            seq.Play();
        });
    }

    /// <summary>
    /// Small-bucket counterpart of ChangeBotoomPot; it stores m_topIndex, which TopPotToSand later
    /// combines with m_bottomIndex.
    /// </summary>
    public void ChangeTopPot(GameObject go)
    {
        SandCastaleController.Instance.ui.LightStep2();
        go.transform.Find("bg").gameObject.SetActive(false);
        FlyIcon(go, topPotHead.transform.position, (string i) =>
        {
            m_topIndex = i;
            SmallSandPosChange(int.Parse(m_topIndex) - 1);
            StartCoroutine(LoadTextureAndReplace("SandCastale/miniZheng/mini_zheng_" + i + ".png", topPotHead));
            StartCoroutine(LoadTextureAndReplace("SandCastale/miniBack/mini_back_" + i + ".png", topPotBack));

            StartCoroutine(LoadTextureAndReplace("SandCastale/miniDao/mini_dao_" + i + ".png", topPotHead180));
            StartCoroutine(LoadTextureAndReplace("SandCastale/miniSandUp/mini_sandcastle_sand_up_" + i + ".png", topPotBack180, (Texture2D t) =>
            {
            }));
            topPotHead.transform.parent.localScale = Vector3.one;

            topPotHead.GetComponent<ParticleSystem>().Play();
            Sequence seq = DOTween.Sequence();
            seq.Append(topPotHead.transform.parent.DOScale(topPotHead.transform.parent.localScale.x + 0.2f, 0.2f));
            seq.Append(topPotHead.transform.parent.DOScale(topPotHead.transform.parent.localScale.x, 0.2f));
            seq.Play();
        });
    }

    /// <summary>
    /// 注册事件监听
    /// </summary>
    private void ListenEvent()
    {
        shovel.transform.GetComponent<SpriteDrag>().OnDragAction += HandAboutOne;
        shovel.transform.GetComponent<SpriteDrag>().OnEndDragAction += HandAboutTwo;

        kettle.transform.GetComponent<SpriteDrag>().OnDragAction += HandAboutOne;
        kettle.transform.GetComponent<SpriteDrag>().OnEndDragAction += HandAboutThree;

        bottomPotHead180.transform.GetComponent<SpriteDrag>().OnDragAction += HandAboutOne;
        bottomPotHead180.transform.GetComponent<SpriteDrag>().OnEndDragAction += HandAboutFour;

        topPotHead180.transform.GetComponent<SpriteDrag>().OnDragAction += HandAboutOne;
        topPotHead180.transform.GetComponent<SpriteDrag>().OnEndDragAction += HandAboutFour; 
    }

    /// <summary>
    /// Ends every running coroutine, including a looping HandMoveByTwoPos, hides the hand and parks
    /// it at (0, 1, 0).
    /// </summary>
    private void HandAboutOne(SpriteDrag drag)
    {
        StopAllCoroutines();
        HandMove(Vector3.zero, Vector3.zero, false);
        handTrans.localPosition = new Vector3(0,1,0);
    }
    /// <summary>
    /// Shovel drag end: for each load container that is active and has children, restarts the guide
    /// after 0.5 s. An active load means sand is carried, so the guide points at the pour range;
    /// otherwise it shows the scoop-and-pour path.
    /// </summary>
    private void HandAboutTwo(SpriteDrag drag)
    {
        Transform dragTrans = drag.transform;
        Transform bsandTrans = dragTrans.Find("ShovelBSand");
        if (null != bsandTrans && bsandTrans.gameObject.activeSelf)
        {
            int childCount = bsandTrans.childCount;
            if (childCount > 0)
            {
                bool containFlag = false;
                for (int i = 0; i < childCount; i++)
                {
                    GameObject childObj = bsandTrans.GetChild(i).gameObject;
                    if (childObj.activeSelf)
                    {
                        containFlag = true;
                        break;
                    }
                }

                StartCoroutine(HandMovePosBig(containFlag));
            }
        }

        Transform ssandTrans = dragTrans.Find("ShovelSSand");
        if (null != ssandTrans && ssandTrans.gameObject.activeSelf)
        {
            int childCount = ssandTrans.childCount;
            if (childCount > 0)
            {
                bool containFlag = false;
                for (int i = 0; i < childCount; i++)
                {
                    GameObject childObj = ssandTrans.GetChild(i).gameObject;
                    if (childObj.activeSelf)
                    {
                        containFlag = true;
                        break;
                    }
                }

                StartCoroutine(HandMovePosSmall(containFlag));
            }
        }
    }
    /// <summary>
    /// Kettle drag end: after 0.5 s the guide loops from the kettle's rest position to the range
    /// for the current state.
    /// </summary>
    private void HandAboutThree(SpriteDrag drag)
    {
        StopAllCoroutines();
        if (SandCastaleController.Instance.m_curState == SandCastaleState.pileBottomSand)
        {
            StartCoroutine(HandMoveByKattle(bigRangeObj.transform.localPosition));
        }
        else
        {
            StartCoroutine(HandMoveByKattle(smallRangeObj.transform.localPosition));
        }
    }
    /// <summary>
    /// Upturned-bucket drag end: after 0.5 s the guide loops from the current sand shape up to (0,
    /// 3).
    /// </summary>
    private void HandAboutFour(SpriteDrag drag)
    {
        StopAllCoroutines();
        if (SandCastaleController.Instance.m_curState == SandCastaleState.pileBottomSand)
        {
            StartCoroutine(HandMoveBy180(bottomPotBack180.transform.localPosition));
        }
        else
        {
            StartCoroutine(HandMoveBy180(topPotBack180.transform.localPosition));
        }
    }
    IEnumerator HandMoveBy180(Vector3 from)
    {
        yield return new WaitForSeconds(0.5f);
        HandMove(from, new Vector3(0f, 3, 0));
    }
    IEnumerator HandMoveByKattle(Vector3 to)
    {
        yield return new WaitForSeconds(0.5f);
        HandMove(m_oldShovelV3, to);
    }
    IEnumerator HandMovePosBig(bool bigFlag)
    {
        yield return new WaitForSeconds(0.5f);
        if (bigFlag)
        {
            HandMove(m_oldShovelV3, bigRangeObj.transform.localPosition);
        }
        else
        {
            Vector3 from = m_oldShovelV3;
            Vector3 middle = bigMiddleSand01.transform.parent.localPosition + new Vector3(0, -2.5f, 0);
            Vector3 to = bigRangeObj.transform.localPosition;
            StartCoroutine(HandMoveByTwoPos(from, middle, to));
        }
    }
    IEnumerator HandMovePosSmall(bool smallFlag)
    {
        yield return new WaitForSeconds(0.5f);
        if (smallFlag)
        {
            HandMove(m_oldShovelV3, smallRangeObj.transform.localPosition);
        }
        else
        {
            Vector3 from = m_oldShovelV3;
            Vector3 middle = smallMiddleSand01.transform.parent.localPosition + new Vector3(0, -3, 0);
            Vector3 to = smallRangeObj.transform.localPosition;
            StartCoroutine(HandMoveByTwoPos(from, middle, to));
        }
    }

    /// <summary>
    /// Kills any hand tween, then either loops a 2 s move from fromPos to toPos without end, or
    /// just hides the hand when isMove is false.
    /// </summary>
    private void HandMove(Vector3 fromPos,Vector3 toPos,bool isMove = true)
    {
        handTrans.DOKill();
        if (isMove)
        {
            handTrans.localPosition = fromPos;
            handTrans.gameObject.SetActive(true);
            handTrans.DOLocalMove(toPos, 2).SetLoops(-1);
        }
        else
        {
            handTrans.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// One 3 s cycle (1.5 s to middle, 1.5 s to the end), after which it starts itself again. It
    /// therefore runs until StopAllCoroutines, which HandAboutOne, the other drag-end handlers and
    /// Update's spin step call.
    /// </summary>
    IEnumerator HandMoveByTwoPos(Vector3 from, Vector3 middle, Vector3 to) //只用在拿铁锹间使用
    {
        handTrans.DOKill();
        handTrans.gameObject.SetActive(true);
        handTrans.localPosition = from;
        handTrans.DOLocalMove(middle, 1.5f);
        yield return new WaitForSeconds(1.5f);
        handTrans.DOLocalMove(to, 1.5f);
        yield return new WaitForSeconds(1.5f);
        StartCoroutine(HandMoveByTwoPos(from, middle, to));
    }

    /// <summary>
    /// The text after the first '_' of go's name becomes the index; without a '_', IndexOf gives -1
    /// and the whole name is used. A copy of the "Icon" child is moved under the UI as its first
    /// sibling and flown in world space for 0.6 s. It is then destroyed, and the callbacks and
    /// particle run.
    /// </summary>
    private void FlyIcon(GameObject go, Vector3 target, Action<string> call = null, Action<string, bool> call2 = null, ParticleSystem particle = null)
    {
        string index = go.name.Substring(go.name.IndexOf("_") + 1);
        var icon = Instantiate(go.transform.Find("Icon"));
        icon.SetParent(SandCastaleController.Instance.ui.transform);
        icon.localScale = Vector3.one;
        icon.position = go.transform.position;
        icon.SetAsFirstSibling();

        icon.DOMove(target, 0.6f).OnComplete(() =>
        {
            Destroy(icon.gameObject);
            if (call != null)
            {
                call(index);
            }
            if (call2 != null)
            {
                call2(index, true);
            }
            if (particle)
            {
                particle.Play();
            }
        });
    }

    /// <summary>
    /// Loads an image from ResManager.streamingAssetPath + url and puts it on sr. The old sprite
    /// and its texture are destroyed only when not packed; a packed sprite is just detached. On
    /// success the new sprite has a centred pivot, 100 pixels per unit and a tight mesh. The
    /// callback gets the texture, or null when loading failed.
    /// </summary>
    private IEnumerator LoadTextureAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
    {
        var www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (sr)
            {
                //释放原图的资源
                if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
                {
                    DestroyImmediate(sr.sprite.texture, false);
                    DestroyImmediate(sr.sprite, false);
                }
                else
                {
                    // The renderer is emptied before the result is known, so a failed load leaves
                    // it blank. For the tools and upturned heads, Update's null checks put a
                    // ResManager sprite back.
                    sr.sprite = null;
                }
            }

            if (www.error == null || www.error.Length == 0)
            {
                var texture = www.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;
                if (sr)
                {
                    sr.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.one * 0.5f, 100f, 0, SpriteMeshType.Tight);
                }
                texture.name = url;
                if (callBack != null)
                    callBack(texture);
            }
            else if (callBack != null)
            {
                callBack(null);
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// Each frame it restores tool and upturned-head sprites that are null, runs finger rotation
    /// for the current bucket, spins the guide during the rotation step, and lets decorations be
    /// dragged in decorate or finish.
    /// </summary>
    void Update()
    {
        if (shovel.sprite == null && m_isPerLoadCompelete)
        {
            shovel.sprite = ResManager.Instance.GetAsset("SandCastale/tools/shovel.png").sprite;
        }
        if (kettle.sprite == null && m_isPerLoadCompelete)
        {
            kettle.sprite = ResManager.Instance.GetAsset("SandCastale/tools/kettle.png").sprite;
        }
        if (bottomPotHead180.sprite == null && m_isPerLoadCompelete)
        {
            bottomPotHead180.sprite = ResManager.Instance.GetAsset("SandCastale/dao/dao_" + m_bottomIndex + ".png").sprite;
        }
        if (topPotHead180.sprite == null && m_isPerLoadCompelete)
        {
            topPotHead180.sprite = ResManager.Instance.GetAsset("SandCastale/miniDao/mini_dao_" + m_topIndex + ".png").sprite;
        }
        if (m_isPerLoadCompelete && m_bottomPotRotate)
        {
            if (m_isRotateBig)
            {
                RotatePotObj(bottomPotHead.transform.parent.transform.gameObject);
            }
            else
            {
                RotatePotObj(topPotHead.transform.parent.transform.gameObject);
            }

        }

        // Kills hand tweens and all coroutines every frame while active, so no other guide can
        // run. The hand turns 2 degrees on itself and 2 degrees around (0.5, 1.5, 0) per frame,
        // about 120 degrees a second at 60 fps.
        if (m_isHandRotate)
        {
            //手部旋转  
            handTrans.DOKill();
            StopAllCoroutines();
            handTrans.gameObject.SetActive(true);
            handTrans.Rotate(new Vector3(0, 0, -1) * 2, Space.Self);
            handTrans.RotateAround(new Vector3(0.5f, 1.5f, 0), new Vector3(0, 0, 1), 2);

            rotate.gameObject.SetActive(true);
            rotate.Rotate(new Vector3(0, 0, 1) * 2, Space.Self);

        }
        if (SandCastaleController.Instance.m_curState == SandCastaleState.decorate ||
            SandCastaleController.Instance.m_curState == SandCastaleState.finish)
            AnctionByDec();
    }

    #region 装饰部分

    /// <summary>
    /// Keeps the pressed object as the current selection for AnctionByDec.
    /// </summary>
    private void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pressObject != null)
        {
            m_Selected = evt.pressObject;
        }
    }

    /// <summary>
    /// Clears the selection only when the release event carries a pressed object.
    /// </summary>
    private void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pressObject != null)
        {
            m_Selected = null;
        }
    }

    /// <summary>
    /// Fills 64 landing offsets, one for each pair of choices 1 to 8. The first digit is the large
    /// bucket, the second the small one.
    /// </summary>
    private void InitSandPotPos()
    {
        m_nVDic = new Dictionary<string, Vector3>();
        m_nVDic.Clear();
        m_nVDic.Add("11", new Vector3(0, -0.18f, 0));

        m_nVDic.Add("12", new Vector3(-0.05f, -0.13f, 0));
        
        m_nVDic.Add("13", new Vector3(-0.05f, -0.16f, 0));

        m_nVDic.Add("14", new Vector3(-0.03f, -0.15f, 0));

        m_nVDic.Add("15", new Vector3(-0.04f, -0.17f, 0));

        m_nVDic.Add("16", new Vector3(-0.04f, -0.22f, 0));

        m_nVDic.Add("17", new Vector3(0.0f, -0.13f, 0));

        m_nVDic.Add("18", new Vector3(-0.05f, -0.16f, 0));
        ////////2
        m_nVDic.Add("21", new Vector3(-0.04f, -0.16f, 0));

        m_nVDic.Add("22", new Vector3(-0.1f, -0.2f, 0));

        m_nVDic.Add("23", new Vector3(-0.05f, -0.22f, 0));

        m_nVDic.Add("24", new Vector3(-0.05f, -0.2f, 0));

        m_nVDic.Add("25", new Vector3(-0.05f, -0.24f, 0));
        
        m_nVDic.Add("26", new Vector3(-0.06f, -0.25f, 0));

        m_nVDic.Add("27", new Vector3(-0.03f, -0.23f, 0));
        
        m_nVDic.Add("28", new Vector3(-0.1f, -0.23f, 0));
        ///////3
        m_nVDic.Add("31", new Vector3(0f, -0.1f, 0));

        m_nVDic.Add("32", new Vector3(-0.05f, -0.15f, 0));

        m_nVDic.Add("33", new Vector3(-0.04f, -0.16f, 0));

        m_nVDic.Add("34", new Vector3(0f, -0.14f, 0));

        m_nVDic.Add("35", new Vector3(-0.03f, -0.16f, 0));
        
        m_nVDic.Add("36", new Vector3(-0.07f, -0.22f, 0));

        m_nVDic.Add("37", new Vector3(0, -0.18f, 0));

        m_nVDic.Add("38", new Vector3(-0.05f, -0.19f, 0));
        ///////4
        m_nVDic.Add("41", new Vector3(0f, -0.12f, 0));

        m_nVDic.Add("42", new Vector3(0f, -0.16f, 0));

        m_nVDic.Add("43", new Vector3(-0.03f, -0.18f, 0));

        m_nVDic.Add("44", new Vector3(-0.04f, -0.18f, 0));

        m_nVDic.Add("45", new Vector3(-0.04f, -0.22f, 0));
        
        m_nVDic.Add("46", new Vector3(-0.06f, -0.26f, 0));

        m_nVDic.Add("47", new Vector3(-0.02f, -0.18f, 0));
        
        m_nVDic.Add("48", new Vector3(-0.06f, -0.22f, 0));
        ///////5
        m_nVDic.Add("51", new Vector3(-0.02f, -0.02f, 0));

        m_nVDic.Add("52", new Vector3(-0.06f, -0.03f, 0));

        m_nVDic.Add("53", new Vector3(-0.05f, -0.07f, 0));
        
        m_nVDic.Add("54", new Vector3(-0.05f, -0.06f, 0));

        m_nVDic.Add("55", new Vector3(-0.05f, -0.1f, 0));

        m_nVDic.Add("56", new Vector3(-0.04f, -0.12f, 0));

        m_nVDic.Add("57", new Vector3(0f, -0.05f, 0));

        m_nVDic.Add("58", new Vector3(-0.06f, -0.1f, 0));
        ///////6
        m_nVDic.Add("61", new Vector3(-0.02f, -0.1f, 0));
        m_nVDic.Add("62", new Vector3(-0.04f, -0.14f, 0));
        m_nVDic.Add("63", new Vector3(-0.06f, -0.1f, 0));
        m_nVDic.Add("64", new Vector3(-0.02f, -0.1f, 0));
        m_nVDic.Add("65", new Vector3(-0.02f, -0.1f, 0));
        m_nVDic.Add("66", new Vector3(-0.06f, -0.18f, 0));
        m_nVDic.Add("67", new Vector3(-0.01f, -0.1f, 0));
        m_nVDic.Add("68", new Vector3(-0.06f, -0.1f, 0));
        ////////7
        m_nVDic.Add("71", new Vector3(-0.02f, -0.18f, 0));
        m_nVDic.Add("72", new Vector3(-0.04f, -0.15f, 0));
        m_nVDic.Add("73", new Vector3(-0.05f, -0.21f, 0));
        m_nVDic.Add("74", new Vector3(-0.02f, -0.18f, 0));
        m_nVDic.Add("75", new Vector3(-0.02f, -0.18f, 0));
        m_nVDic.Add("76", new Vector3(-0.03f, -0.26f, 0));
        m_nVDic.Add("77", new Vector3(0.02f, -0.16f, 0));
        m_nVDic.Add("78", new Vector3(-0.06f, -0.21f, 0));
        ////////8
        m_nVDic.Add("81", new Vector3(-0.02f, -0.22f, 0));
        m_nVDic.Add("82", new Vector3(-0.05f, -0.23f, 0));
        m_nVDic.Add("83", new Vector3(-0.03f, -0.24f, 0));
        m_nVDic.Add("84", new Vector3(-0.02f, -0.26f, 0));
        m_nVDic.Add("85", new Vector3(-0.02f, -0.26f, 0));
        m_nVDic.Add("86", new Vector3(-0.06f, -0.26f, 0));
        m_nVDic.Add("87", new Vector3(0f, -0.24f, 0));
        m_nVDic.Add("88", new Vector3(-0.06f, -0.22f, 0));
    }

    /// <summary>
    /// Eight offsets per bucket size, one per choice; the entry at choice minus one is applied to
    /// that bucket's fill-stage parent.
    /// </summary>
    private void SandPosListInit()
    {
        m_bigSandPosList = new List<Vector3>();
        m_bigSandPosList.Clear();
        m_bigSandPosList.Add(new Vector3(0, 0, 0));
        m_bigSandPosList.Add(new Vector3(0, -0.06f, 0));
        m_bigSandPosList.Add(new Vector3(0, -0.2f, 0));
        m_bigSandPosList.Add(new Vector3(0, 0, 0));
        m_bigSandPosList.Add(new Vector3(0, 0.02f, 0));
        m_bigSandPosList.Add(new Vector3(-0.04f, -0.16f, 0));
        m_bigSandPosList.Add(new Vector3(0, 0, 0));
        m_bigSandPosList.Add(new Vector3(0, 0, 0));

        m_smallSandPosList = new List<Vector3>();
        m_smallSandPosList.Clear();
        m_smallSandPosList.Add(new Vector3(0, 0, 0));
        m_smallSandPosList.Add(new Vector3(0, -0.04f, 0));
        m_smallSandPosList.Add(new Vector3(0, -0.04f, 0));
        m_smallSandPosList.Add(new Vector3(0, -0.02f, 0));
        m_smallSandPosList.Add(new Vector3(0, -0.05f, 0));
        m_smallSandPosList.Add(new Vector3(0.04f, -0.12f, 0));
        m_smallSandPosList.Add(new Vector3(0, -0.05f, 0));
        m_smallSandPosList.Add(new Vector3(0, -0.07f, 0));
    }

    /// <summary>
    /// Ignores missing lists and indexes outside 0 to 7. For example, choice 3 gives index 2 and
    /// moves the large fill stages to (0, -0.2, 0).
    /// </summary>
    public void BigSandPosChange(int index)
    {
        if (m_bigSandPosList == null || m_bigSandPosList.Count <= 0)
        {
            return;
        }
        if (index < 0 || index >= m_bigSandPosList.Count)
        {
            return;
        }
        Transform posTrans = bigMiddleSand01.transform.parent;
        posTrans.localPosition = m_bigSandPosList[index];
    }

    public void SmallSandPosChange(int index)
    {
        if (m_smallSandPosList == null || m_smallSandPosList.Count <= 0)
        {
            return;
        }
        if (index < 0 || index >= m_smallSandPosList.Count)
        {
            return;
        }
        Transform posTrans = smallMiddleSand01.transform.parent;
        posTrans.localPosition = m_smallSandPosList[index];
    }

    /// <summary>
    /// Zooms the background to 1.3 over 1.5 s, then shows the first selection panel.
    /// </summary>
    public void BGScale()
    {
        sandcastaleBg.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 1.5f).OnComplete(() =>
        {
            SandCastaleController.Instance.ui.ShowFirSelect();
        });
    }


    #region
    //装饰部分



    public void ChangeDown(GameObject go)
    {
        // Swaps the existing lower-tower sprite for the chosen one rather than cloning. The pulse
        // runs from the current scale plus 0.2 back to the current scale, and each change counts
        // toward finishing.
        FlyIcon(go, down.transform.position, (string i) =>
        {
            StartCoroutine(LoadTextureAndReplace("SandCastale/sandDownTower/sandcastle_down_" + i + ".png", down));
            down.GetComponent<ParticleSystem>().Play();
            AudioManager.Instance.PlaySoundEffect("Tools/particle");

            Sequence seq = DOTween.Sequence();
            seq.Append(down.transform.DOScale(down.transform.localScale.x + 0.2f, 0.2f));
            seq.Append(down.transform.DOScale(down.transform.localScale.x, 0.2f));
            seq.Play();
            DesGoEnd();
        });
    }

    public void ChangeUp(GameObject go)
    {
        // Same as ChangeDown for the upper tower renderer.
        FlyIcon(go, up.transform.position, (string i) =>
        {
            StartCoroutine(LoadTextureAndReplace("SandCastale/sandTower/sandcastle_up_" + i + ".png", up));
            up.GetComponent<ParticleSystem>().Play();
            AudioManager.Instance.PlaySoundEffect("Tools/particle");

            Sequence seq = DOTween.Sequence();
            seq.Append(up.transform.DOScale(up.transform.localScale.x + 0.2f, 0.2f));
            seq.Append(up.transform.DOScale(up.transform.localScale.x, 0.2f));
            seq.Play();
            DesGoEnd();
        });
    }

    /// <summary>
    /// Each pick adds a new clone beside the template door, with zero rotation, unit scale, and
    /// position (0, -1) at a z 0.001 lower than the previous clone.
    /// </summary>
    public void ChangeDoor(GameObject go)
    {
        FlyIcon(go, door.transform.position, (string i) =>
        {
            var doorObj = Instantiate(door.gameObject);
            doorObj.transform.parent = door.transform.parent;
            doorObj.transform.localEulerAngles = Vector3.zero;
            doorObj.transform.localScale = Vector3.one;
            m_doorBase -= 0.001f;
            doorObj.transform.localPosition = new Vector3(0, -1, m_doorBase);
            
            StartCoroutine(LoadTextureAndReplace("SandCastale/door/door_" + i + ".png", doorObj.GetComponent<SpriteRenderer>(), (Texture2D t) =>
                {
                    // The trigger collider is added in the load callback, which also runs with
                    // null on failure, so the clone always gets one after loading ends. If the
                    // sprite was set, the shape can follow it.
                    var polygon = doorObj.AddComponent<PolygonCollider2D>();
                    polygon.isTrigger = true;
                }));
            doorObj.GetComponent<ParticleSystem>().Play();
            AudioManager.Instance.PlaySoundEffect("Tools/particle");

            Sequence seq = DOTween.Sequence();
            seq.Append(doorObj.transform.DOScale(doorObj.transform.localScale.x + 0.2f, 0.2f));
            seq.Append(doorObj.transform.DOScale(doorObj.transform.localScale.x, 0.2f));
            seq.Play();
            DesGoEnd();
        });
    }

    /// <summary>
    /// Window counterpart of ChangeDoor, with its own depth counter.
    /// </summary>
    public void ChangeWindow(GameObject go)
    {
        FlyIcon(go, window.transform.position, (string i) =>
        {
            var windowObj = Instantiate(window.gameObject);
            windowObj.transform.parent = window.transform.parent;
            windowObj.transform.localEulerAngles = Vector3.zero;
            windowObj.transform.localScale = Vector3.one;
            m_windowBase -= 0.001f;
            windowObj.transform.localPosition = new Vector3(0, -1, m_windowBase);
            
            StartCoroutine(LoadTextureAndReplace("SandCastale/window/window_" + i + ".png", windowObj.GetComponent<SpriteRenderer>(), (Texture2D t) =>
                {
                    var polygon = windowObj.AddComponent<PolygonCollider2D>();
                    polygon.isTrigger = true;
                }));
            windowObj.GetComponent<ParticleSystem>().Play();
            AudioManager.Instance.PlaySoundEffect("Tools/particle");

            Sequence seq = DOTween.Sequence();
            seq.Append(windowObj.transform.DOScale(windowObj.transform.localScale.x + 0.2f, 0.2f));
            seq.Append(windowObj.transform.DOScale(windowObj.transform.localScale.x, 0.2f));
            seq.Play();
            DesGoEnd();
        });
    }

    /// <summary>
    /// Shell counterpart of ChangeDoor; its images come from the HuntShell folder.
    /// </summary>
    public void ChangeShell(GameObject go)
    {
        FlyIcon(go, shell.transform.position, (string i) =>
        {
            var shellObj = Instantiate(shell.gameObject);
            shellObj.transform.parent = shell.transform.parent;
            shellObj.transform.localEulerAngles = Vector3.zero;
            shellObj.transform.localScale = Vector3.one;
            m_shellBase -= 0.001f;
            shellObj.transform.localPosition = new Vector3(0, -1, m_shellBase);
            
            StartCoroutine(LoadTextureAndReplace("HuntShell/Shell/shell_" + i + ".png", shellObj.GetComponent<SpriteRenderer>(), (Texture2D t) =>
            {
                var polygon = shellObj.AddComponent<PolygonCollider2D>();
                polygon.isTrigger = true;
            }));
            shellObj.GetComponent<ParticleSystem>().Play();
            AudioManager.Instance.PlaySoundEffect("Tools/particle");

            Sequence seq = DOTween.Sequence();
            seq.Append(shellObj.transform.DOScale(shellObj.transform.localScale.x + 0.2f, 0.2f));
            seq.Append(shellObj.transform.DOScale(shellObj.transform.localScale.x, 0.2f));
            seq.Play();
            DesGoEnd();
        });
    }

    /// <summary>
    /// While something is selected and fewer than two touches are down, it follows the pointer in
    /// world space. It keeps its own z so decoration depths stay as they were.
    /// </summary>
    void AnctionByDec()
    {
        if (m_Selected && Input.touchCount < 2)
        {
            if (!isTwoFinger)
            {
                var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                position.z = m_Selected.transform.position.z;
                m_Selected.transform.position = position;
            }
        }

        // With no touches the selection is dropped, so a drag lasts only while a finger is down.
        if (Input.touchCount == 0)
        {
            isTwoFinger = false;
            if (m_Selected)
            {
                m_Selected = null;
            }
        }
    }


    /// <summary>
    /// Because DesGoEnd increments first, only the first two decorations get a random reaction.
    /// Range(1, 100) yields 1 to 99, so 49 of 99 values are even and happy, and 50 are odd and
    /// unhappy. From the third decoration on the reaction is always happy. Range(1, 4) picks voice
    /// 1, 2 or 3.
    /// </summary>
    public void PlayHappyOrUnHappy()
    {
        if (m_desCount <= 2)
        {
            int randomHappy = UnityEngine.Random.Range(1, 100);
            if (randomHappy % 2 == 0)
            {
                m_obj.transform.GetComponent<Animator>().Play("dress_up_happy");
                if (m_playSoundCount == 4)
                {
                    SandCastaleController.Instance.PlayAudio("Voices/laughing_" + UnityEngine.Random.Range(1, 4));
                    m_playSoundCount = 0;
                }
                SandCastaleController.Instance.ui.BeHappy();
            }
            else
            {
                if (m_playSoundCount == 4)
                {
                    SandCastaleController.Instance.PlayAudio("Voices/Baby angry " + UnityEngine.Random.Range(1, 4));
                    m_playSoundCount = 0;
                }
                m_obj.transform.GetComponent<Animator>().Play("dress_up_unhappy");
                SandCastaleController.Instance.ui.BeUnHappy();
            }
        }
        else
        {
            m_obj.transform.GetComponent<Animator>().Play("dress_up_happy");
            if (m_playSoundCount == 4)
            {
                SandCastaleController.Instance.PlayAudio("Voices/laughing_" + UnityEngine.Random.Range(1, 4));
                m_playSoundCount = 0;
            }
            SandCastaleController.Instance.ui.GoBeHappy();
        }
        m_playSoundCount++;
    }
    /// <summary>
    /// Counts a decoration, plays the reaction, and from the third one on switches the state to
    /// finish each time.
    /// </summary>
    public void DesGoEnd()
    {
        m_desCount++;
        PlayHappyOrUnHappy();
        if (m_desCount > 2)
        {
            SandCastaleController.Instance.ChangeState(SandCastaleState.finish);
        }
    }
    #endregion
    #endregion
}
