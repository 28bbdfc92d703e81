/*
 * Runs a beach play scene: it spawns the chosen baby, fills the scene's sprites from ResManager,
 * and zooms a background group into one of three activity parts. The parts are pumping a buoy and
 * moving it into the water, pumping and wiping a ball, and sunbathing with a swappable chair,
 * umbrella and blanket. Taps reach OnClick, while drag and collision results come in through the
 * public pumpToAport, pumpToBall, buyoToPool, BabyCheak and DealCompelete; each step is a DOTween
 * chain whose OnComplete enables the next interaction. Update, gated by PerLoad, drifts the clouds
 * and counts pump strokes from the handle's height. The PlayState on playController,
 * m_overClickCount and the single hint hand gameHandTrans are shared by all steps, so each hint
 * call first kills the hand's earlier tweens.
 */
using UnityEngine;
using System.Collections;
using Bone2D;
using DG.Tweening;
using System;

public class playView : MonoBehaviour
{
    /// <summary>
    /// Set at the end of PerLoad; until then Update does nothing, so cloud drift and stroke
    /// counting wait for the sprites to be assigned.
    /// </summary>
    public bool m_isLoadCompelete = false;
    /// <summary>
    /// The m_camera* pairs are local position and scale targets for bgObj: the view is zoomed by
    /// moving and scaling that background group, not the camera. Old is the overview, Part1 to
    /// Part3 are the close-ups used by PushCamera, and PopCamera returns to Old.
    /// </summary>
    private Vector3 m_cameraOldPos = Vector3.zero;
    private Vector3 m_cameraOldScale = Vector3.one * 0.5f;
    private Vector3 m_cameraPart1Pos = new Vector3(-4.0f,0.25f,0);
    private Vector3 m_cameraPart1Scale = Vector3.one;
    private Vector3 m_cameraPart2Pos = new Vector3(-4.4f,5.6f,0);
    private Vector3 m_cameraPart2Scale = Vector3.one;
    private Vector3 m_cameraPart3Pos = new Vector3(0.66f,-0.15f,0);
    private Vector3 m_cameraPart3Scale = Vector3.one * 0.6f;
    public SpriteRenderer bgSr;    
    public SpriteRenderer ball;
    public SpriteRenderer ballShadow;
    public SpriteRenderer umbrella;
    public SpriteRenderer umbrellaShadow;
    public SpriteRenderer chair;
    public SpriteRenderer chairShadow;
    public SpriteRenderer blanket;
    public SpriteRenderer blanketShadow;
    public SpriteRenderer buoy;
    public SpriteRenderer buoyShadow;
    public GameObject part1Obj;
    public GameObject part2Obj;
    public GameObject part3Obj;
    public GameObject bgObj;

    public SpriteRenderer sPart1;
    public SpriteRenderer sPart2;
    public Transform gameHandTrans;

    public SpriteRenderer upPart;
    public SpriteRenderer downPart;

    public SpriteRenderer ballupPart;
    public SpriteRenderer balldownPart;

    public Transform babyTrans;
    private GameObject m_obj;
    /// <summary>
    /// Chooses which branch a click on sPart1 takes: false sends sPart1 aside and brings the pump
    /// in, true sends it back and makes the buoy draggable. Set true after six buoy strokes in
    /// Update, reset in buyoToPool.
    /// </summary>
    private bool isPartTwo = false;

    public bool isStartClick = false;//是否开始可点击

    /// <summary>
    /// isdq is the up/down latch for one buoy stroke, isStartdq turns counting on (pumpToAport) and
    /// off (DestoryDq), and m_swimCount holds completed strokes.
    /// </summary>
    private bool isdq = false;
    private bool isStartdq = false;
    private int m_swimCount = 0;

    /// <summary>
    /// m_ballCount, isBalldq and isStartBalldq play the same roles for the ball pump; isStartBalldq
    /// is set in pumpToBall and cleared in DestoryBallDq.
    /// </summary>
    private int m_ballCount = 0;
    private bool isBalldq = false;
    public Transform ToolTower;

    private bool isStartBalldq = false;

    /// <summary>
    /// Hysteresis band for a pump handle's local y: a stroke counts on reaching 0.6 and is only
    /// rearmed after dropping to 0.4, so jitter around one height cannot add counts.
    /// </summary>
    private float MINSWIM = 0.4f;
    private float MAXSWIM = 0.6f;
    /// <summary>
    /// Counts parts finished by the baby in BabyCheak; from 3 on, reactions are always happy and
    /// PopCamera shows the finish button.
    /// </summary>
    private int m_overClickCount = 0;
    public GameObject allObj;
    public GameObject aniObj;
    public SpriteRenderer whiteBg;
    public GameObject g1;
    public GameObject g2;
    public GameObject g3;
    public GameObject g4;

    /// <summary>
    /// BgUniformMotion wraps a cloud when its local x reaches BgFromV3.x, placing it at BgToV3.x;
    /// mbMoveSpeed is the distance moved per frame.
    /// </summary>
    public Vector3 BgFromV3 = new Vector3();
    public Vector3 BgToV3 = new Vector3();
    public float mbMoveSpeed;
    public SpriteRenderer cloud1;
    public SpriteRenderer cloud2;
    public SpriteRenderer cloud3;
    public SpriteRenderer beach;
    public SpriteRenderer sky;

	void Start()
	{
		CreateBabyById();
	}

	void CreateBabyById()
	{
		// Id 0 is treated as unset and 3 is written back into GameManager, so later readers see
		// the same choice. Ids 1 to 4 pick one of four prefabs; any other id leaves m_obj null and
		// the setup below is skipped.
		if(GameManager.Instance.curBabyId == 0)
		{
			GameManager.Instance.curBabyId = 3;
		}
		
		switch(GameManager.Instance.curBabyId)
		{
			case 1:
				m_obj = GameObject.Instantiate(Resources.Load<GameObject>("blackboy_selectpage"));
				break;
			case 2:
				m_obj = GameObject.Instantiate(Resources.Load<GameObject>("blackgirl_selectpage"));
				break;
			case 3:
				m_obj = GameObject.Instantiate(Resources.Load<GameObject>("whiteboy_selectpage"));
				break;
			case 4:
				m_obj = GameObject.Instantiate(Resources.Load<GameObject>("whitegirl_selectpage"));
				break;
		}
	
		if(null != m_obj)
		{
			// Parenting under babyTrans matters: Part1MoveByBaby, Part2MoveByBaby,
			// Part3MoveByBaby, BabyCanDrag and BabyCheak move and toggle m_obj.transform.parent,
			// not the baby itself.
			m_obj.transform.parent = babyTrans;
			m_obj.transform.localScale = Vector3.one;
			m_obj.transform.localPosition = Vector3.zero;
			m_obj.transform.GetComponent<Armature>().sortingOrder = 15;
			m_obj.transform.GetComponentInChildren<Animator>().Play("play_breath");			
		}
	}


    /// <summary>
    /// Must be called before the scene is used: it fills the renderers from ResManager, then raises
    /// m_isLoadCompelete, hooks the pump and buoy drag events and restarts the Tip hint loop. Each
    /// call subscribes the drag handlers again, so repeated calls stack them.
    /// </summary>
    public void PerLoad()
    {
        beach.sprite = ResManager.Instance.GetAsset("Bg/palyBeach.png").sprite;
        sky.sprite = ResManager.Instance.GetAsset("Bg/map_1.png").sprite;
        cloud1.sprite = ResManager.Instance.GetAsset("Bg/map_2.png").sprite;
        cloud2.sprite = ResManager.Instance.GetAsset("Bg/map_2.png").sprite;
        cloud3.sprite = ResManager.Instance.GetAsset("Bg/map_2.png").sprite;
        bgSr.sprite = ResManager.Instance.GetAsset("Bg/beach_bg.png").sprite;
        ball.sprite = ResManager.Instance.GetAsset("Play/other/ball_3.png").sprite;
        ballShadow.sprite = ResManager.Instance.GetAsset("Play/other/ball_yy.png").sprite;
        umbrella.sprite = ResManager.Instance.GetAsset("Play/umbrella/beach_umbrella_1.png").sprite;
        umbrellaShadow.sprite = ResManager.Instance.GetAsset("Play/umbrella/beach_umbrella_y.png").sprite;
        chair.sprite = ResManager.Instance.GetAsset("Play/chair/chair_1.png").sprite;
        chairShadow.sprite = ResManager.Instance.GetAsset("Play/chair/chair_y.png").sprite;
        blanket.sprite = ResManager.Instance.GetAsset("Play/blanket/blanket_1.png").sprite;
        blanketShadow.sprite = ResManager.Instance.GetAsset("Play/blanket/blanket_y.png").sprite;
        buoy.sprite = ResManager.Instance.GetAsset("Play/other/buoy_3.png").sprite;
        buoyShadow.sprite = ResManager.Instance.GetAsset("Play/other/buoy_yy_top.png").sprite;

        sPart1.sprite = ResManager.Instance.GetAsset("Play/other/Aport_1.png").sprite;
        sPart2.sprite = ResManager.Instance.GetAsset("Play/other/Aport_2.png").sprite;

        upPart.sprite = ResManager.Instance.GetAsset("Play/other/up.png").sprite;
        downPart.sprite = ResManager.Instance.GetAsset("Play/other/down.png").sprite;

        ballupPart.sprite = ResManager.Instance.GetAsset("Play/other/up.png").sprite;
        balldownPart.sprite = ResManager.Instance.GetAsset("Play/other/down.png").sprite;

        ToolTower.GetComponent<SpriteRenderer>().sprite = ResManager.Instance.GetAsset("BabyCare/tools/towel.png").sprite;

        m_isLoadCompelete = true;

        // upPart's parent is the whole pump tool the player drags; its handle upPart is only made
        // draggable later, in pumpToAport.
        ListenEventBySwimTool(upPart.transform.parent.GetComponent<SpriteDrag>());
        ListenEventBySwimPic(buoy.GetComponent<SpriteDrag>());
        // Ends any running Tip loop first so only one hint cycle runs.
        StopAllCoroutines();
        StartCoroutine(Tip());
    }

    /// <summary>
    /// 背景水平匀速运动
    /// </summary>
    /// <param name="obj"></param>
    private void BgUniformMotion(GameObject obj)
    {
        // Translate uses the object's local axes and a fixed step per frame, not scaled by time;
        // with mbMoveSpeed 0.01 a cloud moves 0.6 units per second at 60 frames per second.
        obj.transform.Translate(new Vector3(-1, 0, 0) * mbMoveSpeed);

        if (obj.transform.localPosition.x <= BgFromV3.x)
        {
            // On wrap the cloud takes BgToV3's x while y and z are forced to 0, so any y or z
            // stored in BgToV3 is discarded.
            obj.transform.localPosition = BgToV3;
            float x = obj.transform.localPosition.x;
            float y = 0;
            float z = 0;
            obj.transform.localPosition = new Vector3(x,y,z);
        }
    }

    /// <summary>
    /// 隐藏或显示某一部分
    /// </summary>
    /// <param name="partObj"></param>
    /// <param name="isShow"></param>
    private void HideOrShowPart(GameObject partObj,bool isShow = true)
    {
        // Fades every child renderer over 3 seconds, matching the 3-second bgObj zoom; only alpha
        // changes, colliders stay as they are.
        SpriteRenderer[] srs = partObj.GetComponentsInChildren<SpriteRenderer>();
        for(int i = 0;i < srs.Length;i++)
        {
            if(isShow)
            {
                srs[i].DOFade(1,3);
			}
            else
            {
                srs[i].DOFade(0, 3);
            }
        }
    }

    /// <summary>
    /// 推进相机展示每个部分
    /// </summary>
    /// <param name="partObj"></param>
    /// <param name="partIndex"></param>
    private void PushCamera(GameObject partObj,int partIndex)
    {
        // Each case fades the two other parts, tweens bgObj to that part's stored position and
        // scale, and writes the PlayState only when the scale tween ends, so BabyCheak ignores the
        // part until the zoom is done. An index other than 1 to 3 only hides the finish button.
        playController.Instance.ui.HideFinishBtn();
        switch (partIndex)
        {
            case 1:
                
                HideOrShowPart(part2Obj, false);
                HideOrShowPart(part3Obj, false);

                sPart1.DOFade(0,1.5f);
                sPart2.DOFade(0, 1.5f);
                buoyShadow.DOFade(0, 1.5f);
                // Part 1: the buoy group fades out over 1.5 seconds, is moved and reskinned with
                // buoy_1 while invisible, then fades back in; sPart1's collider is enabled only
                // now, so OnClick can start the pumping chain.
                buoy.DOFade(0, 1.5f).OnComplete(() =>
                {
                    buoy.transform.localPosition = new Vector3(2.3f,-1,0);
                    sPart1.transform.localPosition = new Vector3(1.47f,-0.86f,0);
                    sPart2.transform.localPosition = new Vector3(1.5f, -0.88f, 0);
                    StartCoroutine(LoadTextureAndReplace("Play/other/buoy_1.png", buoy));
                    buoy.DOFade(1,1.5f);
                    sPart1.DOFade(1, 1.5f);
                    sPart2.DOFade(1, 1.5f);
                    sPart1.GetComponent<BoxCollider2D>().enabled = true;
                    GameHandChangeOne(new Vector3(-0.48f,-1.95f,0));
                });

                bgObj.transform.DOLocalMove(m_cameraPart1Pos, 3.0f);
                bgObj.transform.DOScale(m_cameraPart1Scale, 3.0f).OnComplete(() => {
                    playController.Instance.m_curState = PlayState.part1;
                });

                break;
            case 2:
                
                HideOrShowPart(part1Obj, false);
                HideOrShowPart(part3Obj, false);

                ballShadow.DOFade(0, 1.5f);
                // Part 2: the ball is resized and reskinned while faded out; after the shadow
                // fades back in, the pump tool (ballupPart's parent) slides in and the hand traces
                // a drag path towards the ball.
                ball.DOFade(0, 1.5f).OnComplete(() =>
                {
                    ball.transform.localScale = Vector3.one*0.7f;
                    ball.transform.localPosition = new Vector3(2,-2.5f,0);
                    StartCoroutine(LoadTextureAndReplace("Play/other/ball_1.png", ball));
                    ball.DOFade(1, 1.5f);
                    ballShadow.DOFade(1, 1.5f).OnComplete(() =>
                    {
                        Transform targetTrans = ballupPart.transform.parent;

                        targetTrans.DOLocalMove(new Vector3(0.85f, -3.5f, 0), 1.0f).OnComplete(() =>
                        {
                            GameHandChangeByAll(new Vector3(-1.6f, -2.8f, 0),new Vector3(-0.57f,0.24f,0));
                        });
                    });
                });

                bgObj.transform.DOLocalMove(m_cameraPart2Pos, 3.0f);
                bgObj.transform.DOScale(m_cameraPart2Scale, 3.0f).OnComplete(() => {
                    playController.Instance.m_curState = PlayState.part2;
                });

                break;
            case 3:

                HideOrShowPart(part2Obj, false);
                HideOrShowPart(part1Obj, false);

                bgObj.transform.DOLocalMove(m_cameraPart3Pos, 3.0f);
                bgObj.transform.DOScale(m_cameraPart3Scale, 3.0f).OnComplete(() => {
                    playController.Instance.m_curState = PlayState.part3;
                    // Part 3 needs no setup beyond the zoom; DoPart3 shows the item selection and
                    // the finish button.
                    DoPart3();
                });

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 返回相机全局
    /// </summary>
    public void PopCamera()
    {
        // Reverses PushCamera: all parts fade in and bgObj tweens back over 3 seconds. After that,
        // part3Obj's collider and the three toy colliders from AllClickBegin are re-enabled, the
        // state returns to partOld, finish is offered once three parts are done, and the Tip loop
        // restarts.
        HideOrShowPart(part1Obj,true);
        HideOrShowPart(part2Obj, true);
        HideOrShowPart(part3Obj, true);

        bgObj.transform.DOLocalMove(m_cameraOldPos, 3.0f);
        bgObj.transform.DOScale(m_cameraOldScale, 3.0f).OnComplete(()=>
        {
            part3Obj.GetComponent<PolygonCollider2D>().enabled = true;
            playController.Instance.m_curState = PlayState.partOld;
            if(m_overClickCount >= 3)
            {
                playController.Instance.ui.ShowFinishBtn();
            }
            AllClickBegin();
            StopAllCoroutines();
            StartCoroutine(Tip());
        });
    }

    /// <summary>
    /// 第三环节：显示选择和完成按钮
    /// </summary>
    private void DoPart3()
    {
        playController.Instance.ui.ShowFirSelect();
        playController.Instance.ui.ShowFinishBtn();
    }

    #region 相机视野点击响应

    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="evt"></param>
    private void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        // Clicks are ignored until isStartClick is set from outside; past this guard the click
        // sound plays even when the name matches nothing below.
        if (!isStartClick)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        string objName = evt.pointerOnObject.name;
        // part1 to part3 need exact names; if the hit object carries a UIToolIconButton, the click
        // is handed to it instead of opening the part.
        if (objName.Equals("part1"))
        {
            var toolIconButton = evt.pointerOnObject.GetComponent<UIToolIconButton>();
            if(toolIconButton == null)
            {
                OnClickPart1(evt.pointerOnObject);
            }
            else
            {
                toolIconButton.OnPointerClickByOther();
            }
        }
        if(objName.Equals("part2"))
        {
			var toolIconButton = evt.pointerOnObject.GetComponent<UIToolIconButton>();
			if(toolIconButton == null)
			{
				OnClickPart2(evt.pointerOnObject);
			}
			else
			{
				toolIconButton.OnPointerClickByOther();
			}
		}
        if(objName.Equals("part3"))
        {
			var toolIconButton = evt.pointerOnObject.GetComponent<UIToolIconButton>();
			if(toolIconButton == null)
			{
				OnClickPart3(evt.pointerOnObject);
			}
			else
			{
				toolIconButton.OnPointerClickByOther();
			}
		}
        // sPart1 is matched by substring. Its collider goes off at once so a second tap cannot
        // restart the tween chain; PushCamera and Update turn it back on for the next step.
        if(objName.Contains("sPart1"))
        {
            evt.pointerOnObject.GetComponent<BoxCollider2D>().enabled = false;

            if (!isPartTwo)
            {
                Aport1Move(false);
            }
            else
            {
                GameHandChangeOne(new Vector3(0.55f, 0.55f, 0), false);
                Aport1Move(true);
            }
        }
    }

    public void OnClickPart1(GameObject obj)
    {
        // Ending the Tip loop keeps its hand from reappearing over the part being opened.
        StopAllCoroutines();
        GameHandChangeOne(Vector3.one,false);
        AudioManager.Instance.PlaySoundEffect("VO/cur6_play/4 - swimming time", 1.0f);
        Sequence sequence = DOTween.Sequence();
        float scale = 2;
        // Squash and stretch: (2.2,1.8), then (1.8,2.2), then (2,2), 0.5 seconds in total, always
        // settling at scale 2 whatever the scale was before.
        sequence.Append(obj.transform.DOScale(new Vector3(scale + 0.2f, scale - 0.2f, 1), 0.15f));
        sequence.Append(obj.transform.DOScale(new Vector3(scale - 0.2f, scale + 0.2f, 1), 0.2f));
        sequence.Append(obj.transform.DOScale(new Vector3(scale, scale, 1), 0.15f));
        sequence.Play();
        // The clicked part and the other two toy groups lose their colliders so only one part can
        // open at a time; PopCamera and AllClickBegin restore them.
        obj.GetComponent<PolygonCollider2D>().enabled = false;
        chair.transform.parent.GetComponent<PolygonCollider2D>().enabled = false;
        ball.transform.parent.GetComponent<PolygonCollider2D>().enabled = false;
        PushCamera(part1Obj, 1);
    }

    /// <summary>
    /// Same flow as OnClickPart1 for the ball part; here the buoy and chair groups are locked.
    /// </summary>
    public void OnClickPart2(GameObject obj)
    {
        StopAllCoroutines();
        GameHandChangeOne(Vector3.one, false);
        AudioManager.Instance.PlaySoundEffect("VO/cur6_play/2 - Let's play ball", 1.0f);
        Sequence sequence = DOTween.Sequence();
        float scale = 2;
        sequence.Append(obj.transform.DOScale(new Vector3(scale + 0.2f, scale - 0.2f, 1), 0.15f));
        sequence.Append(obj.transform.DOScale(new Vector3(scale - 0.2f, scale + 0.2f, 1), 0.2f));
        sequence.Append(obj.transform.DOScale(new Vector3(scale, scale, 1), 0.15f));
        sequence.Play();
        obj.GetComponent<PolygonCollider2D>().enabled = false;
        buoy.transform.parent.GetComponent<PolygonCollider2D>().enabled = false;
        chair.transform.parent.GetComponent<PolygonCollider2D>().enabled = false;
        PushCamera(part2Obj, 2);
    }

    /// <summary>
    /// Same flow as OnClickPart1 for the sunbathing part; here the ball and buoy groups are locked.
    /// </summary>
    public void OnClickPart3(GameObject obj)
    {
        StopAllCoroutines();
        GameHandChangeOne(Vector3.one, false);
        AudioManager.Instance.PlaySoundEffect("VO/cur6_play/3 - Great,summer sun bathing", 1.0f);
        Sequence sequence = DOTween.Sequence();
        float scale = 2;
        sequence.Append(obj.transform.DOScale(new Vector3(scale + 0.2f, scale - 0.2f, 1), 0.15f));
        sequence.Append(obj.transform.DOScale(new Vector3(scale - 0.2f, scale + 0.2f, 1), 0.2f));
        sequence.Append(obj.transform.DOScale(new Vector3(scale, scale, 1), 0.15f));
        sequence.Play();
        obj.GetComponent<PolygonCollider2D>().enabled = false;
        ball.transform.parent.GetComponent<PolygonCollider2D>().enabled = false;
        buoy.transform.parent.GetComponent<PolygonCollider2D>().enabled = false;
        PushCamera(part3Obj, 3);
    }

    /// <summary>
    /// 释放所有玩具可点击属性
    /// </summary>
    public void AllClickBegin()
    {
        // Only the three toy parents are touched; part3Obj's collider is restored separately in
        // PopCamera.
        ball.transform.parent.GetComponent<PolygonCollider2D>().enabled = true;
        buoy.transform.parent.GetComponent<PolygonCollider2D>().enabled = true;
        chair.transform.parent.GetComponent<PolygonCollider2D>().enabled = true;
    }

    #endregion

    #region 新手引导
    /// <summary>
    /// 第一个引导
    /// </summary>
    /// <param name="pos"></param>
    private void GameHandChangeOne(Vector3 pos,bool isHand = true)
    {       
        // DOKill first so a loop left by another hint, move or scale, stops on the shared hand.
        // The shown hint stays in place and pulses between scale 0.6 and 0.65 every half second;
        // isHand false just hides it.
        if (isHand)
        {
            gameHandTrans.DOKill();
            gameHandTrans.localPosition = pos;
            gameHandTrans.gameObject.SetActive(true);
            gameHandTrans.localScale = Vector3.one * 0.6f;
            float endVal = gameHandTrans.localScale.x + 0.05f;
            gameHandTrans.DOScale(endVal, 0.5f).SetLoops(-1,LoopType.Yoyo);
        }
        else
        {
            gameHandTrans.DOKill();
            gameHandTrans.gameObject.SetActive(false); 
        }
    }

    #endregion

    #region 游泳圈游泳的第一节
    /// <summary>
    /// 移动Aport1函数
    /// </summary>
    /// <param name="isEnd">是否是最后一个点，即第一个环节完成的时候</param>
    private void Aport1Move(bool isEnd = false)
    {
        // false sends sPart1 to (2.2,-0.317) and then brings the pump in; true returns it to
        // (1.47,-0.86), where PushCamera placed it. DOKill stops any earlier move on sPart1 first.
        var positionToMove = isEnd ? new Vector3(1.47f, -0.86f, 0) : new Vector3(2.2f,-0.317f,0);
        sPart1.transform.DOKill();
        if(!isEnd)
        {
            GameHandChangeOne(new Vector3(-0.5f, -0.16f, 0),false);
        }
        sPart1.transform.DOLocalMove(positionToMove, 1.0f).OnComplete(()=> 
        {
            if(!isEnd)
            {
                SwimToolMove(true);
            }
            else
            {
                // sPart1 and sPart2 are parented to the buoy so they ride along while it is
                // dragged; buyoToPool moves them back under the buoy's parent.
                sPart1.transform.parent = buoy.transform;
                sPart2.transform.parent = buoy.transform;
                buoy.gameObject.GetComponent<SpriteDrag>().enabled = true;

                // A trigger collider is added at runtime and destroyed in buyoToPool once the buoy
                // reaches the water. ListenEventBySwim subscribes again on every pass through this
                // branch.
                BoxCollider2D bc2d = buoy.gameObject.AddComponent<BoxCollider2D>();
                bc2d.isTrigger = true;
                GameHandChangeByAll(new Vector3(0.86f, -2.18f, 0), new Vector3(0.24f, 2.69f, 0));
                ListenEventBySwim(buoy.GetComponent<SpriteDrag>());
            }
        });
    }

    /// <summary>
    /// 移动打气工具
    /// </summary>
    /// <param name="isEnd"></param>
    private void SwimToolMove(bool isEnd = false)
    {
        // Only called with true here, sliding the pump to (1,-1.6); false would park it at x -8.
        // On arrival the scale is reset to 1 before the endless 1 to 1.1 pulse, so the pulse
        // cannot start from a leftover scale.
        var posTion = isEnd ? new Vector3(1f, -1.6f, 0) : new Vector3(-8f, -1.6f, 0);
        Transform targetTrans = upPart.transform.parent;
        targetTrans.DOLocalMove(posTion, 1.0f).OnComplete(() =>
        {
            if(isEnd)
            {
                targetTrans.localScale = Vector3.one;
                targetTrans.DOScale(Vector3.one * (targetTrans.localScale.x + 0.1f), 1.0f).SetLoops(-1, LoopType.Yoyo);
                GameHandChangeTwo();
            }
        });
    }

    /// <summary>
    /// 新手引导2
    /// </summary>
    /// <param name="isHand"></param>
    private void GameHandChangeTwo(bool isHand = true)
    {
        // The hand slides from (-1.7,-3.2) to (-0.85,-0.72) over 2 seconds and restarts, showing
        // the drag of the pump; scale is reset because GameHandChangeOne may have left it
        // mid-pulse.
        if (isHand)
        {
            gameHandTrans.DOKill();
            gameHandTrans.localScale = Vector3.one * 0.6f;
            gameHandTrans.localPosition = new Vector3(-1.7f, -3.2f, 0);
            gameHandTrans.gameObject.SetActive(true);
            gameHandTrans.DOLocalMove(new Vector3(-0.85f, -0.72f), 2.0f).SetLoops(-1);
        }
        else
        {
            gameHandTrans.DOKill();
            gameHandTrans.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 监听事件1 游泳,这里使用工具替换
    /// </summary>
    /// <param name="sd"></param>
    private void ListenEventBySwimTool(SpriteDrag sd)
    {
        sd.OnBeginDragAction += (obj) =>
        {
        };

        sd.OnEndDragAction += (obj) =>
        {
        };

        // When the player grabs the pump, the drag hint goes away and the pulse from SwimToolMove
        // is killed with its scale set back to 1.
        sd.OnPrevBeginDragAction += (obj) =>
        {
            GameHandChangeTwo(false);
            obj.transform.DOKill();
            obj.transform.localScale = Vector3.one;
        };
    }

    /// <summary>
    /// 监听事件2 游泳推进
    /// </summary>
    /// <param name="sd"></param>
    private void ListenEventBySwim(SpriteDrag sd)
    {
        if (null == sd)
        {
            return;
        }

        sd.OnBeginDragAction += (obj) =>
        {
        };

        // Sets the sprite straight from ResManager; the handler from ListenEventBySwimPic, on the
        // same SpriteDrag, starts an async load that replaces this sprite when it finishes.
        sd.OnEndDragAction += (obj) =>
        {
            buoy.sprite = ResManager.Instance.GetAsset("Play/other/buoy_3.png").sprite;
        };

        sd.OnPrevBeginDragAction += (obj) =>
        {
        };
    }
    /// <summary>
    /// 打气工具放到泳圈上
    /// </summary>
    /// <param name="tool"></param>
    public void pumpToAport(SpriteCollisionTriggerTool tool)
    {
        // Acts only when the pump is over an object named toolCollider. The pump's trigger, drag
        // and collider are switched off so it stays docked at (1.15,-0.73); then upPart becomes
        // the draggable handle, tied by a SpriteDragLine to the tool's endTrans child.
        if (null == tool || tool.hoverCollider2D == null )
        {
            return;
        }
        string name = tool.hoverCollider2D.transform.name;
        if (name.Equals("toolCollider"))
        {
            tool.GetComponent<SpriteCollisionTriggerTool>().enabled = false;
            tool.GetComponent<SpriteDrag>().enabled = false;
            tool.GetComponent<BoxCollider2D>().enabled = false;
            tool.transform.DOLocalMove(new Vector3(1.15f, -0.73f, 0), 1.0f).OnComplete(()=> 
            {
                upPart.gameObject.GetComponent<SpriteDrag>().enabled = true;
                SpriteDragLine dragLine = upPart.gameObject.AddComponent<SpriteDragLine>();
                dragLine.dragStartPos = upPart.transform;
                dragLine.dragEndPos = tool.transform.Find("endTrans");
                // The added collider lets upPart be grabbed, and isStartdq starts the stroke
                // counting in Update; DestoryDq removes both added components.
                upPart.gameObject.AddComponent<PolygonCollider2D>();
                isStartdq = true;
                GameHandChangeThree();
            });
        }
    }

    /// <summary>
    /// 泳圈替换
    /// </summary>
    /// <param name="colliderName"></param>
    /// <param name="tool"></param>
    public void buyoToPool(string colliderName,GameObject tool)
    {
        // Acts only for a collider named swimCollder. The buoy loses its drag and trigger collider
        // so it cannot be moved again, and the slide into the water waits for the texture load;
        // the callback runs even if that load fails.
        if(colliderName.Equals("swimCollder"))
        {
            tool.GetComponent<SpriteDrag>().enabled = false;
            Destroy(tool.GetComponent<BoxCollider2D>());
            StartCoroutine(LoadTextureAndReplace("BabyCare/tools/buoy_3.png", buoy, (t) =>
            {
                tool.transform.DOLocalMove(new Vector3(2.1f,1.28f,0), 1.0f).OnComplete(()=> 
                {
                    AudioManager.Instance.PlaySoundEffect("Tools/water_splash");

                    buoyShadow.DOFade(1, 0.5f);
                    // sPart1 and sPart2 go back to the buoy's parent, the pump tool is made
                    // draggable again, the hint is cleared and isPartTwo reset, before the baby
                    // walks in through Part1MoveByBaby.
                    sPart1.transform.parent = buoy.transform.parent;
                    sPart2.transform.parent = buoy.transform.parent;
                    
                    Transform targetTrans = upPart.transform.parent;
                    targetTrans.GetComponent<SpriteCollisionTriggerTool>().enabled = true;
                    targetTrans.GetComponent<SpriteDrag>().enabled = true;
                    targetTrans.GetComponent<BoxCollider2D>().enabled = true;

                    gameHandTrans.DOKill();
                    gameHandTrans.gameObject.SetActive(false);

                    isPartTwo = false;

                    Part1MoveByBaby();
                });
            }));
        }
    }

    private void GameHandChangeThree(bool isHand = true)
    {
        if (isHand)
        {
            gameHandTrans.DOKill();
            gameHandTrans.localScale = Vector3.one * 0.6f;
            gameHandTrans.localPosition = new Vector3(-1.42f, -0.35f, 0);
            gameHandTrans.gameObject.SetActive(true);
            // The hand moves up and down between y -0.35 and 1.1 each second, the same pumping
            // stroke that Update counts.
            gameHandTrans.DOLocalMove(new Vector3(-1.42f, 1.1f, 0), 1.0f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            gameHandTrans.DOKill();
            gameHandTrans.gameObject.SetActive(false);
        }
    }
    #endregion

    void Update()
    {
        // Nothing runs before PerLoad. Clouds drift every frame; the two regions below count pump
        // strokes for the buoy and the ball.
        if (m_isLoadCompelete)
        {
            BgUniformMotion(cloud1.gameObject);
            BgUniformMotion(cloud2.gameObject);
            BgUniformMotion(cloud3.gameObject);
            #region 游泳
            if (isStartdq)
            {
                float y = upPart.transform.localPosition.y;
                // Trace: y rises from 0.3 to 0.62, so the count becomes 1 and the latch sets; y
                // falls to 0.38, so the latch clears and the sound plays; the next rise to 0.6 or
                // more counts 2.
                if(!isdq && y >= MAXSWIM)
                {
                    m_swimCount++;
                    isdq = true;
                }

                if(isdq && y <= MINSWIM)
                {
                    AudioManager.Instance.PlaySoundEffect("Tools/swab");
                    isdq = false;
                }

                // At 3 strokes the buoy shows buoy_2, at 6 buoy_3. DestoryDq, which resets the
                // count and stops counting, runs only inside the load callback.
                if(m_swimCount == 3)
                {
                    StartCoroutine(LoadTextureAndReplace("BabyCare/tools/buoy_2.png", buoy, (t) => 
                    {
                        buoy.transform.localPosition = new Vector3(2.14f, -1.02f, 0);
                    }));
                }

                if(m_swimCount == 6)
                {
                    StartCoroutine(LoadTextureAndReplace("BabyCare/tools/buoy_3.png", buoy, (t) =>
                    {
                        DestoryDq();
                        upPart.GetComponent<SpriteDrag>().enabled = false;
                        buoy.transform.localPosition = new Vector3(2.27f, -1.16f, 0);

                        // After six strokes the pump slides off to x -8, upPart goes back to its
                        // rest position, sPart1 becomes clickable and isPartTwo true, so the next
                        // sPart1 click ends the chain through Aport1Move(true).
                        Transform targetTrans = upPart.transform.parent;
                        GameHandChangeThree(false);
                        targetTrans.DOLocalMove(new Vector3(-8f, -1.6f, 0), 1.0f).OnComplete(()=> 
                        {
                            upPart.transform.localPosition = new Vector3(-0.163f,0.35f,0);
                            sPart1.GetComponent<BoxCollider2D>().enabled = true;
                            isPartTwo = true;
                            GameHandChangeOne(new Vector3(1f,-0.82f,0),true);
                        });
                    }));
                    
                }
            }
            #endregion

            #region 球 划船
            if(isStartBalldq)
            {
                float y = ballupPart.transform.localPosition.y;
                if (!isBalldq && y >= MAXSWIM)
                {
                    m_ballCount++;
                    isBalldq = true;

                }

                if (isBalldq && y <= MINSWIM)
                {
                    AudioManager.Instance.PlaySoundEffect("Tools/swab");
                    isBalldq = false;
                }

                // Ball: 3 strokes swap to ball_2, 6 to ball_3, which then sets up the towel wiping
                // step.
                if (m_ballCount == 3)
                {
                    StartCoroutine(LoadTextureAndReplace("Play/other/ball_2.png", ball, (t) =>
                    {
                        
                    }));
                }

                if (m_ballCount == 6)
                {
                    StartCoroutine(LoadTextureAndReplace("Play/other/ball_3.png", ball, (t) =>
                    {
                        // The dirt overlay is cloned only once: the clone is named dirtyObj, so
                        // this lookup skips creation afterwards. The clone's RenderTexturePainter
                        // is what the WipeTool erases.
                        if(null == ball.transform.Find("dirtyObj"))
                        {
                            var dirty = ball.transform.Find("dirty").gameObject;
                            var dirtyTemp = Instantiate(dirty);
                            dirtyTemp.name = "dirtyObj";
                            dirtyTemp.transform.parent = dirty.transform.parent;
                            dirtyTemp.transform.localPosition = Vector3.zero;
                            dirtyTemp.transform.localEulerAngles = Vector3.zero;
                            dirtyTemp.transform.localScale = Vector3.one;

                            RenderTexturePainter rtp = dirtyTemp.GetComponent<RenderTexturePainter>();


                            // The towel gets a SpriteDrag only if it has none; it ignores UI hits
                            // and, when released, tweens back to its start over 0.5 seconds
                            // linearly.
                            if (null == ToolTower.GetComponent<SpriteDrag>())
                            {
                                var sd = ToolTower.gameObject.AddComponent<SpriteDrag>();
                                sd.dragCheckUGUI = false;
                                sd.releaseAutoBack = true;
                                sd.backEffect = SpriteDrag.DragBackEffect.TweenPosition;
                                sd.backDuring = 0.5f;
                                sd.tweenEase = DG.Tweening.Ease.Linear;
                            }

                            WipeTool wt = ToolTower.GetComponent<WipeTool>();
                            if (null == wt)
                            {
                                wt = ToolTower.gameObject.AddComponent<WipeTool>();
                            }

                            // WipeTool is given the single painter and its pick, drag and place
                            // sounds; rtp.Init is called after this wiring.
                            wt.painters = new RenderTexturePainter[1];
                            wt.painters[0] = rtp;
                            wt.isDeletePainters = true;
                            wt.startDragSound = Resources.Load<AudioClip>("Tools/comm_pick");
                            wt.dragingToolSound = Resources.Load<AudioClip>("Tools/swab");
                            wt.endDragSound = Resources.Load<AudioClip>("Tools/comm_place");
                            rtp.Init();
                        }
                        // Then the ball pump is cleared and slid off, the towel slides in to
                        // (1,-3.5), the progress UI shows and a collider is added once so the
                        // towel can be dragged. DealCompelete ends the towel step.
                        DestoryBallDq();
                        ballupPart.GetComponent<SpriteDrag>().enabled = false;
                        Transform targetTrans = ballupPart.transform.parent;
                        GameHandChangeThree(false);
                        targetTrans.DOLocalMove(new Vector3(-8f, -1.6f, 0), 1.0f).OnComplete(() => 
                        {
                            ballupPart.transform.localPosition = new Vector3(-0.163f,0.35f,0);
                            ToolTower.transform.DOLocalMove(new Vector3(1,-3.5f,0), 1.0f).OnComplete(()=> 
                            {
                                playController.Instance.ui.ShowProgress(true);
                                if (null == ToolTower.GetComponent<PolygonCollider2D>())
                                {
                                    ToolTower.gameObject.AddComponent<PolygonCollider2D>();
                                }
                            });
                        });
                    }));
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// 游泳清理
    /// </summary>
    private void DestoryDq()
    {
        // Resets counting and removes the collider and SpriteDragLine that pumpToAport added;
        // DestroyImmediate removes them at once, so a later pumpToAport can add fresh ones without
        // old ones lingering until the frame ends.
        isStartdq = false;
        isdq = false;
        m_swimCount = 0;
        PolygonCollider2D pc2d = upPart.gameObject.GetComponent<PolygonCollider2D>();
        if(null != pc2d)
        {
            DestroyImmediate(pc2d);
        }

        SpriteDragLine dragLine = upPart.gameObject.GetComponent<SpriteDragLine>();
        if(null != dragLine)
        {
            DestroyImmediate(dragLine);
        }
    }

    #region 互动

    /// <summary>
    /// 飞出icon
    /// </summary>
    /// <param name="go"></param>
    /// <param name="target"></param>
    private void FlyIcon(GameObject go, Vector3 target, System.Action<string> call = null, ParticleSystem particle = null)
    {
        // index is the text after the first underscore of go's name: "chair_2" gives "2"; with no
        // underscore IndexOf gives -1 and the whole name is used.
        string index = go.name.Substring(go.name.IndexOf("_") + 1);
        // The Icon child of go is cloned onto the UI at go's world position and drawn behind its
        // UI siblings; after 0.6 seconds at target, call gets index, the clone is destroyed and
        // the particle and sound play.
        Transform icon = Instantiate(go.transform.Find("Icon"));
        icon.SetParent(playController.Instance.ui.transform);
        icon.localScale = Vector3.one;
        icon.position = go.transform.position;
        icon.SetAsFirstSibling();
        icon.transform.DOMove(target, 0.6f).OnComplete(() =>
        {
            if (call != null)
                call(index);
            Destroy(icon.gameObject);
            if (particle)
            {
                particle.Play();
                AudioManager.Instance.PlaySoundEffect("Tools/particle");
            }
        });
    }

    /// <summary>
    /// 替换椅子
    /// </summary>
    /// <param name="go"></param>
    public void ChangeChair(GameObject go)
    {
        // The flight ends at the chair's world position and the index picks chair_<index>.png.
        // Scale is set to 0.9, then pulses to 0.95 and back in 0.4 seconds, since each DOScale
        // reads the scale at the time it is appended.
        FlyIcon(go, chair.transform.position, (i) =>
        {
            StartCoroutine(LoadTextureAndReplace("Play/chair/chair_" + i + ".png", chair));
            chair.transform.localScale = Vector3.one * 0.9f;
            Sequence sequence = DOTween.Sequence();
            sequence.Append(chair.transform.DOScale(chair.transform.localScale.x + 0.05f, 0.2f));
            sequence.Append(chair.transform.DOScale(chair.transform.localScale.x, 0.2f));
            sequence.Play();
        }, chair.transform.Find("particleSystem").GetComponent<ParticleSystem>());
    }

    /// <summary>
    /// 替换遮阳伞
    /// </summary>
    /// <param name="go"></param>
    public void ChangeUmbrealla(GameObject go)
    {
        // Same as ChangeChair for the umbrella, with base scale 0.6 pulsing to 0.65.
        FlyIcon(go, umbrella.transform.position, (i) =>
        {
            StartCoroutine(LoadTextureAndReplace("Play/umbrella/beach_umbrella_" + i + ".png", umbrella));
            umbrella.transform.localScale = Vector3.one * 0.6f;
            Sequence sequence = DOTween.Sequence();
            sequence.Append(umbrella.transform.DOScale(umbrella.transform.localScale.x + 0.05f, 0.2f));
            sequence.Append(umbrella.transform.DOScale(umbrella.transform.localScale.x, 0.2f));
            sequence.Play();
        }, umbrella.transform.Find("particleSystem").GetComponent<ParticleSystem>());
    }

    /// <summary>
    /// 替换毯子
    /// </summary>
    /// <param name="go"></param>
    public void ChangeBlanket(GameObject go)
    {
        // Same as ChangeChair for the blanket, with base scale 0.8 pulsing to 0.85.
        FlyIcon(go, blanket.transform.position, (i) =>
        {
            StartCoroutine(LoadTextureAndReplace("Play/blanket/blanket_" + i + ".png", blanket));
            blanket.transform.localScale = Vector3.one * 0.8f;
            Sequence sequence = DOTween.Sequence();
            sequence.Append(blanket.transform.DOScale(blanket.transform.localScale.x + 0.05f, 0.2f));
            sequence.Append(blanket.transform.DOScale(blanket.transform.localScale.x, 0.2f));
            sequence.Play();
        }, blanket.transform.Find("particleSystem").GetComponent<ParticleSystem>());
    }

    /// <summary>
    /// 加载贴图显示
    /// </summary>
    /// <param name="url"></param>
    /// <param name="sr"></param>
    /// <param name="callBack"></param>
    /// <returns></returns>
    IEnumerator LoadTextureAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (sr)
            {
                if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
                {
                    DestroyImmediate(sr.sprite.texture, false);
                    DestroyImmediate(sr.sprite, false);
                }
                else
                {
                    sr.sprite = null;
                }
            }

            if (www.error == null || www.error.Length == 0)
            {
                Texture2D texture = www.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;
                if (sr)
                {
                    // The sprite covers the whole texture, with its pivot at the centre, 100
                    // pixels per unit and a full-rect mesh, so world size follows image size: a
                    // 200 by 100 image is 2 by 1 units.
                    sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
                }
                // The texture takes url as its name; callBack gets the texture on success and null
                // on error, so callers such as buyoToPool go on either way. www is disposed in
                // every case.
                texture.name = url;
                if (callBack != null)
                {
                    callBack(texture);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }
        www.Dispose();
    }
    #endregion

    #region 撞击部分
    /// <summary>
    /// 新手引导：从起点到终点循环移动
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="endPos"></param>
    /// <param name="isHand"></param>
    private void GameHandChangeByAll(Vector3 startPos,Vector3 endPos, bool isHand = true)
    {
        // The hand jumps to startPos and slides to endPos each second, then restarts; unlike the
        // other hints its scale is not reset here.
        if (isHand)
        {
            gameHandTrans.DOKill();
            gameHandTrans.localPosition = startPos;
            gameHandTrans.gameObject.SetActive(true);
            gameHandTrans.DOLocalMove(endPos, 1.0f).SetLoops(-1);
        }
        else
        {
            gameHandTrans.DOKill();
            gameHandTrans.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 打气工具放到球上
    /// </summary>
    /// <param name="tool"></param>
    public void pumpToBall(SpriteCollisionTriggerTool tool)
    {
        // Ball counterpart of pumpToAport for a collider named ballToolCollider: the hint is
        // hidden while the pump docks at (1.18,-2.3), then shown between (-1.02,0.79) and
        // (-1,2.5), and ballupPart becomes the handle tied to ballendTrans with isStartBalldq on.
        if (null == tool || tool.hoverCollider2D == null)
        {
            return;
        }
        string name = tool.hoverCollider2D.transform.name;
        if (name.Equals("ballToolCollider"))
        {
            GameHandChangeByAll(new Vector3(-1.02f,0.79f,0),new Vector3(-1f,2.5f,0),false);
            tool.GetComponent<SpriteCollisionTriggerTool>().enabled = false;
            tool.GetComponent<SpriteDrag>().enabled = false;
            tool.GetComponent<BoxCollider2D>().enabled = false;
            tool.transform.DOLocalMove(new Vector3(1.18f, -2.3f, 0), 1.0f).OnComplete(() => 
            {
                GameHandChangeByAll(new Vector3(-1.02f, 0.79f, 0), new Vector3(-1f, 2.5f, 0));
                ballupPart.gameObject.GetComponent<SpriteDrag>().enabled = true;
                SpriteDragLine dragLine = ballupPart.gameObject.AddComponent<SpriteDragLine>();
                dragLine.dragStartPos = ballupPart.transform;
                dragLine.dragEndPos = tool.transform.Find("ballendTrans");
                ballupPart.gameObject.AddComponent<PolygonCollider2D>();
                isStartBalldq = true;
            });
        }
    }

    /// <summary>
    /// 球打气清理
    /// </summary>
    private void DestoryBallDq()
    {
        // Same cleanup as DestoryDq, for the ball handle and its counters.
        isStartBalldq = false;
        isBalldq = false;
        m_ballCount = 0;
        PolygonCollider2D pc2d = ballupPart.gameObject.GetComponent<PolygonCollider2D>();
        if (null != pc2d)
        {
            DestroyImmediate(pc2d);
        }

        SpriteDragLine dragLine = ballupPart.gameObject.GetComponent<SpriteDragLine>();
        if (null != dragLine)
        {
            DestroyImmediate(dragLine);
        }
    }

    public void DealCompelete()
    {
        // Removing WipeTool stops the towel from wiping; the towel then slides off to x -8 and the
        // baby is brought into part 2.
        if(null != ToolTower.GetComponent<WipeTool>())
        {
            DestroyImmediate(ToolTower.GetComponent<WipeTool>());
        }
        ToolTower.DOLocalMove(new Vector3(-8,-3.5f,0), 1.0f).OnComplete(()=> 
        {
            Part2MoveByBaby();
        });
    }
    #endregion

    #region Baby的移动
    /// <summary>
    /// 宝宝移动到第三个环节
    /// </summary>
    public void Part3MoveByBaby()
    {
        // DoFadeSee brings the baby back to full alpha; babyTrans is scaled to 0.5 and moved over
        // 2 seconds, after which the baby can be dragged and the hand shows the path to the part 3
        // spot.
        StartCoroutine(DoFadeSee());
        Transform targetTrans = m_obj.transform.parent;
        var animator = m_obj.transform.GetComponent<Animator>();
        animator.Play("play_breath");
        targetTrans.localScale = Vector3.one * 0.5f;
        targetTrans.DOLocalMove(new Vector3(1.7f,-2.36f,0), 2.0f).OnComplete(() => 
        {
            BabyCanDrag();
            GameHandChangeByAll(new Vector3(2f,-1f,0),new Vector3(-0.77f,-0.11f,0));
        });
    }

    /// <summary>
    /// 宝宝是否可拖拽
    /// </summary>
    /// <param name="canDrag"></param>
    public void BabyCanDrag(bool canDrag = true)
    {
        // Collider and SpriteDrag on babyTrans (m_obj's parent) are toggled together, so a locked
        // baby can neither be dragged nor hit a part collider.
        Transform targetTrans = m_obj.transform.parent;
        targetTrans.GetComponent<BoxCollider2D>().enabled = canDrag;
        targetTrans.GetComponent<SpriteDrag>().enabled = canDrag;
    }

    /// <summary>
    /// 碰撞的时候判定宝宝反应
    /// </summary>
    /// <param name="colliderName"></param>
    public void BabyCheak(string colliderName)
    {
        Transform targetTrans = m_obj.transform.parent;
        // Random.Range with ints excludes 100, so rand is 1 to 99; 49 of those are even, so before
        // the third part a happy reaction is slightly under half as likely. The laugh and angry
        // clips use Range(1, 4), that is 1 to 3.
        int rand = UnityEngine.Random.Range(1, 100);
        // Each branch needs both the collider name and the PlayState that PushCamera set at the
        // end of the zoom, so a hit only counts in its own part. It counts the part, hides the
        // hint, locks the baby, moves it to the part's spot and reacts; the End state and finish
        // button follow the move.
        if (colliderName.Equals("part3Collider") && playController.Instance.m_curState == PlayState.part3)
        {
            m_overClickCount++;
            gameHandTrans.DOKill();
            gameHandTrans.gameObject.SetActive(false);
            BabyCanDrag(false);
            targetTrans.DOLocalMove(new Vector3(-0.63f,-1.47f,0), 1.0f).OnComplete(() => 
            {
                // From the third finished part on, GoBeHappy replaces BeHappy; part 3 always
                // reacts happily.
                if(m_overClickCount < 3)
                {
                    playController.Instance.ui.BeHappy();
                    var animator = m_obj.transform.GetComponent<Animator>();
                    animator.Play("sunglass_happy");
                    playController.Instance.PlayAudio("Voices/laughing_" + UnityEngine.Random.Range(1, 4));
                }
                else
                {
                    playController.Instance.ui.GoBeHappy();
                    var animator = m_obj.transform.GetComponent<Animator>();
                    animator.Play("sunglass_happy");
                    playController.Instance.PlayAudio("Voices/laughing_" + UnityEngine.Random.Range(1, 4));
                }
                
                playController.Instance.m_curState = PlayState.part3End;
                playController.Instance.ui.ShowFinishBtn();
            });
        }

        if(colliderName.Equals("part1Collider") && playController.Instance.m_curState == PlayState.part1)
        {           
            m_overClickCount++;
            gameHandTrans.DOKill();
            gameHandTrans.gameObject.SetActive(false);
            BabyCanDrag(false);
            // The buoy group fades out as the baby takes its place; BuyoBack fades it back in.
            sPart1.DOFade(0, 1.0f);
            sPart2.DOFade(0, 1.0f);
            buoyShadow.DOFade(0, 1.0f);
            buoy.DOFade(0, 1.0f);
            targetTrans.DOLocalMove(new Vector3(0.06f,0,0), 1.0f).OnComplete(()=> 
            {
                if(m_overClickCount < 3)
                {
                    if (rand % 2 == 0)
                    {
                        var animator = m_obj.transform.GetComponent<Animator>();
                        animator.Play("playwater_happy");
                        playController.Instance.ui.BeHappy();
                        playController.Instance.PlayAudio("Voices/laughing_" + UnityEngine.Random.Range(1, 4));
                    }
                    else
                    {
                        playController.Instance.PlayAudio("Voices/Baby angry " + UnityEngine.Random.Range(1, 4));
                        playController.Instance.ui.BeUnHappy();
                        var animator = m_obj.transform.GetComponent<Animator>();
                        animator.Play("playwater_unhappy");
                    }
                }
                else
                {
                    var animator = m_obj.transform.GetComponent<Animator>();
                    animator.Play("playwater_happy");
                    playController.Instance.ui.GoBeHappy();
                    playController.Instance.PlayAudio("Voices/laughing_" + UnityEngine.Random.Range(1, 4));
                }
                playController.Instance.m_curState = PlayState.part1End;
                playController.Instance.ui.ShowFinishBtn();
            });
        }

        if (colliderName.Equals("part2Collider") && playController.Instance.m_curState == PlayState.part2)
        {
            m_overClickCount++;
            gameHandTrans.DOKill();
            gameHandTrans.gameObject.SetActive(false);
            BabyCanDrag(false);
            // Ball and shadow fade out the same way; BallBack restores them and the pump.
            ball.DOFade(0, 1.0f);
            ballShadow.DOFade(0, 1.0f);
            targetTrans.DOLocalMove(new Vector3(0.36f, -1.81f, 0), 1.0f).OnComplete(() =>
            {
                if(m_overClickCount < 3)
                {
                    if (rand % 2 == 0)
                    {
                        playController.Instance.ui.BeHappy();
                        var animator = m_obj.transform.GetComponent<Animator>();
                        animator.Play("playball_happy");
                        playController.Instance.PlayAudio("Voices/laughing_" + UnityEngine.Random.Range(1, 4));
                    }
                    else
                    {
                        playController.Instance.ui.BeUnHappy();
                        playController.Instance.PlayAudio("Voices/Baby angry " + UnityEngine.Random.Range(1, 4));
                        var animator = m_obj.transform.GetComponent<Animator>();
                        animator.Play("playball_unhappy");
                    }
                }
                else
                {
                    playController.Instance.ui.GoBeHappy();
                    var animator = m_obj.transform.GetComponent<Animator>();
                    animator.Play("playball_happy");
                    playController.Instance.PlayAudio("Voices/laughing_" + UnityEngine.Random.Range(1, 4));
                }
                playController.Instance.m_curState = PlayState.part2End;
                playController.Instance.ui.ShowFinishBtn();
            });
        }
    }

    /// <summary>
    /// 宝宝淡出并移出画面
    /// </summary>
    public void BabyGoBack()
    {
        StartCoroutine(DoFadeNoSee());
    }

    /// <summary>
    /// Each pass lowers the armature alpha by 0.5, waits 0.1 seconds, applies it and starts a new
    /// pass. From alpha 1: 0.5, then 0, then the third pass sees 0, parks babyTrans at (4,-12) and
    /// calls StopAllCoroutines, which also ends Tip and any texture load running on this component.
    /// </summary>
    IEnumerator DoFadeNoSee()
    {
        Transform targetTrans = m_obj.transform;
        var r = targetTrans.GetComponent<Armature>().color.r;
        var g = targetTrans.GetComponent<Armature>().color.g;
        var b = targetTrans.GetComponent<Armature>().color.b;
        var a = targetTrans.GetComponent<Armature>().color.a;
        if (a <= 0)
        {
            // StopAllCoroutines runs before this pass's yield, so the pass never resumes and no
            // further pass is started.
            m_obj.transform.parent.localPosition = new Vector3(4,-12,0);
            StopAllCoroutines();
        }
        else
        {
            a -= 0.5f;
            if (a <= 0)
            {
                a = 0;
            }
        }
        yield return new WaitForSeconds(0.1f);
        targetTrans.GetComponent<Armature>().color = new Color(r, g, b, a);
        StartCoroutine(DoFadeNoSee());
    }

    /// <summary>
    /// Mirror of DoFadeNoSee, rising by 0.5 per pass: from alpha 0 it reaches 1 on the second pass
    /// and the third pass stops all coroutines of this component without moving the baby. Started
    /// at alpha 1, it stops on the first pass.
    /// </summary>
    IEnumerator DoFadeSee()
    {
        Transform targetTrans = m_obj.transform;
        var r = targetTrans.GetComponent<Armature>().color.r;
        var g = targetTrans.GetComponent<Armature>().color.g;
        var b = targetTrans.GetComponent<Armature>().color.b;
        var a = targetTrans.GetComponent<Armature>().color.a;
        if (a >= 1.0f)
        {
            StopAllCoroutines();
        }
        else
        {
            a += 0.5f;
            if (a >= 1.0f)
            {
                a = 1.0f;
            }
        }
        yield return new WaitForSeconds(0.1f);
        targetTrans.GetComponent<Armature>().color = new Color(r, g, b, a);
        StartCoroutine(DoFadeSee());
    }
    /// <summary>
    /// 移动宝宝到第一个环节
    /// </summary>
    public void Part1MoveByBaby()
    {
        // Same as Part3MoveByBaby with scale 0.6 and target (0.26,-3.26), followed by a hint
        // running upwards from (0.8,-1.67).
        StartCoroutine(DoFadeSee());
        Transform targetTrans = m_obj.transform.parent;
        var animator = m_obj.transform.GetComponent<Animator>();
        animator.Play("play_breath");
        targetTrans.localScale = Vector3.one * 0.6f;
        targetTrans.DOLocalMove(new Vector3(0.26f, -3.26f, 0), 2.0f).OnComplete(() =>
        {
            BabyCanDrag();
            GameHandChangeByAll(new Vector3(0.8f,-1.67f,0),new Vector3(0.5f,2.7f,0));
        });
    }
    /// <summary>
    /// 泳圈返回
    /// </summary>
    public void BuyoBack()
    {
        // Reverses the fade that BabyCheak's part 1 branch applies to the buoy group.
        sPart1.DOFade(1, 0.5f);
        sPart2.DOFade(1, 0.5f);
        buoyShadow.DOFade(1, 0.5f);
        buoy.DOFade(1, 0.5f);
    }

    /// <summary>
    /// 球返回
    /// </summary>
    public void BallBack()
    {
        // Besides fading the ball back, this re-enables the ball pump's drag, trigger and collider
        // so pumpToBall can dock it again.
        ball.DOFade(1, 0.5f);
        ballShadow.DOFade(1, 0.5f);
        ballupPart.transform.parent.GetComponent<SpriteDrag>().enabled = true;
        ballupPart.transform.parent.GetComponent<SpriteCollisionTriggerTool>().enabled = true;
        ballupPart.transform.parent.GetComponent<BoxCollider2D>().enabled = true;
    }

    /// <summary>
    /// 移动小孩到第二个环节
    /// </summary>
    public void Part2MoveByBaby()
    {
        // Same as Part3MoveByBaby with scale 0.8 and target (0.24,0.2); the hint runs downwards
        // from (0.26,2.79).
        StartCoroutine(DoFadeSee());
        Transform targetTrans = m_obj.transform.parent;
        var animator = m_obj.transform.GetComponent<Animator>();
        animator.Play("play_breath");
        targetTrans.localScale = Vector3.one * 0.8f;
        targetTrans.DOLocalMove(new Vector3(0.24f,0.2f,0), 2.0f).OnComplete(() =>
        {
            BabyCanDrag();
            GameHandChangeByAll(new Vector3(0.26f,2.79f,0),new Vector3(0.26f,-0.58f,0));
        });
    }

    public IEnumerator ShowNewAnim()
    {

        // Must run as a coroutine. whiteBg starts transparent and fades to white in 1 second to
        // cover the swap, with scene objects hidden and aniObj shown, then fades back out.
        whiteBg.color = new Color(1, 1, 1, 0);
        yield return whiteBg.DOFade(1, 1).WaitForCompletion();
        AudioManager.Instance.PlaySoundEffect("VO/pre2_story/story 3 - end");
        allObj.SetActive(false);
        g1.SetActive(false);
        g2.SetActive(false);
        g3.SetActive(false);
        g4.SetActive(false);
        aniObj.SetActive(true);
        yield return whiteBg.DOFade(0, 1).WaitForCompletion();
        // The second argument is true unless PluginManager reports IsAdRemovedByIAP.
        ModuleManager.Instance.EnterModule("dailycare1.0_core_story_animation", !PluginManager.Instance.IsAdRemovedByIAP);

        // aniObj moves linearly to x 13.24 over 10 seconds, and the 10-second wait matches it, so
        // the Map load starts as the move ends.
        aniObj.transform.DOLocalMove(new Vector3(13.24f, 0, 0), 10.0f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(10);
        Loading.Create("Map", 1.0f);
    }
    #endregion

    #region 一开始互动阶段
    public IEnumerator Tip()
    {
        // The hand points at three spots 3.5 seconds apart and the coroutine restarts itself, a
        // 10.5-second cycle with no end of its own; here it is ended through StopAllCoroutines, as
        // in PerLoad, the OnClickPart methods, PopCamera and the fade coroutines.
        GameHandChangeOne(new Vector3(-0.67f,-0.62f,0));
        yield return new WaitForSeconds(3.5f);
        GameHandChangeOne(new Vector3(2.84f, -3.27f,0));
        yield return new WaitForSeconds(3.5f);
        GameHandChangeOne(new Vector3(2.53f,1.04f,0));
        yield return new WaitForSeconds(3.5f);
        StartCoroutine(Tip());
    }
    #endregion
    //解锁物品
    public void UnlockIcons()
    {

    }
    //解锁菜单
    public void UnlockLevels()
    {
        // Passing true includes inactive children, so buttons are unlocked even while hidden.
        var targets = bgObj.GetComponentsInChildren<UIToolIconButton>(true);
        foreach (var tool in targets)
        {
            tool.Unlock();
        }
    }


    /// <summary>
    /// 监听事件2 游泳推进
    /// </summary>
    /// <param name="sd"></param>
    private void ListenEventBySwimPic(SpriteDrag sd)
    {

        sd.OnBeginDragAction += (obj) =>
        {
        };

        // On drag end the buoy texture is reloaded from streaming assets; hooked once per PerLoad
        // call.
        sd.OnEndDragAction += (obj) =>
        {
            StartCoroutine(LoadTextureAndReplace("BabyCare/tools/buoy_3.png", buoy));
        };

        sd.OnPrevBeginDragAction += (obj) =>
        {
        };
    }
}
