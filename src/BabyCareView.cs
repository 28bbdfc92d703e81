/*
 * Runs a baby-care scene in Unity: it builds the chosen baby's armature, hands its sand, oil, dirt
 * and kelp sprites to four cleaning tools, scrolls three cloud sprites each frame, and runs two
 * mini-games, pumping up a swim ring and changing a diaper. A tap on a tool button goes to
 * CleanToolMoveToScreen, which flies that tool in and sends the rest away; the tools then report
 * back through CleanCompelete and CleanKelp. BeginSwimGame and BeginCareGame open the mini-games
 * and OpenSamllGame(index, false) closes them, with the pump strokes counted in Update and the
 * diaper steps driven by OnClick and coroutines. Each mini-game reports its finish to
 * DoneCountEvent, whose count unlocks the next selection bar and, at six, the finish button.
 * Update does nothing until PerLoad has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Owns the scene objects by inspector reference and keeps all game progress in private fields, so
/// the mini-games share state such as babycarClick, m_doneTrans and m_selectIndex.
/// </summary>
public class BabyCareView : MonoBehaviour 
{
	public SpriteRenderer skyBg;
	public SpriteRenderer beachBg;

	public SpriteRenderer cloud1Bg;
	public SpriteRenderer cloud2Bg;
	public SpriteRenderer cloud3Bg;

	/// <summary>
	/// Only the x value is read: a cloud whose local x drops to this value or below is sent back to
	/// BgToV3.
	/// </summary>
	public Vector3 BgFromV3; //背景图出现的位置
	/// <summary>
	/// Its y and z are not kept, because BgUniformMotion zeroes them after the jump.
	/// </summary>
	public Vector3 BgToV3;//背景图最终移动到的位置
	/// <summary>
	/// Distance moved left on each Update call. It is not multiplied by Time.deltaTime, so the
	/// on-screen speed follows the frame rate.
	/// </summary>
	public float mbMoveSpeed;//背景图移动速度

	/// <summary>
	/// Set only by PerLoad. Until then Update skips the cloud scrolling, the sprite refills and the
	/// pump counting.
	/// </summary>
	bool m_isLoadCompelete;

	public Transform babyTrans;

	//baby
	GameObject m_obj;
	/// <summary>
	/// The diaper-game armature, parented under careBabyTrans, while m_obj is the standing baby
	/// under babyTrans. CreateBabyById builds both from the same baby id.
	/// </summary>
	GameObject m_careObj;

	//油污
	List<GameObject> m_oilList;

	//泥土
	List<GameObject> m_sandList;

	//海藻
	List<GameObject> m_kelpList; 

	//脏物
	List<GameObject> m_dirtList; 

	//dirty sand kelp oil
	public SpriteRenderer towerTool;
	public SpriteRenderer spongeTool;
	public SpriteRenderer pliersTool;
	public SpriteRenderer screenTool;

	/// <summary>
	/// The tool whose fly-in tween has finished. CleanCompelete reads it, and opening a mini-game
	/// clears it to null.
	/// </summary>
	GameObject m_selectObj;

	//已监听拖拽的清洗工具
	List<SpriteDrag> m_listenToolList = new List<SpriteDrag>();

	//清洗baby列表
	public List<Transform> m_toolTransList; 

	//是否撒海藻
	bool m_dropKelp;

	//撒海藻是否完成
	bool m_dropKelpCompelete;

	//海藻对象
	GameObject m_kelpObj;

	//垃圾桶
	public Transform TrashTrans;

	//清洗一组完成后的复位参数
	Vector3 m_oldPos;

	//捞去海藻数量
	int m_kelpCurCount;

	//游泳工具
	public SpriteRenderer pumpPart1;
	public SpriteRenderer pumpPart2;
	public SpriteRenderer buoy;
	public SpriteRenderer aport1;
	public SpriteRenderer aport2;

	public Transform careBabyTrans;

	GameObject l2obj;
	GameObject r2obj;

	public SpriteRenderer bottomCare;//尿不湿

	//游戏手指
	public Transform gameHandTrans;

	//小游戏
	public Transform smallGameTrans; //小游戏父对象
	public Transform smallGameMaskTrans; //小游戏父对象
	public GameObject babyCareObj;

	//baby换尿不湿进行中参数
	bool m_step1Compelete;
	/// <summary>
	/// The step flags gate the ClickStep buttons in OnClick. Step 1 is set when the towel wipe
	/// ends, step 2 when the diapers_on animation has played, and all of them are cleared when the
	/// care game closes.
	/// </summary>
	bool m_step2Compelete;
	bool m_step3Compelete;
	bool m_step4Compelete;

	/// <summary>
	/// Counted in Update, one per full up-and-down stroke of pumpPart2, and set back to 0 by
	/// DestoryDq.
	/// </summary>
	int m_swimCount; //游泳次数
	/// <summary>
	/// Latch for stroke counting. It goes true when the handle reaches MAXSWIM and false again at
	/// MINSWIM, so the handle must travel the whole range before the next stroke can count.
	/// </summary>
	bool isdq; //当前是否在动
	bool isStartdq; //是否开始打气

	/// <summary>
	/// True once the ring is full. A tap on Aport1 then finishes the swim game instead of starting
	/// the pump.
	/// </summary>
	bool isPartTwo; //是否游泳第二阶段

	/// <summary>
	/// 1 means the swim game is open, 2 the care game and 0 neither. The close button passes it to
	/// OpenSamllGame.
	/// </summary>
	int m_selectIndex;//当前选择小游戏参数

	//当前完成的操作
	Transform m_doneTrans;

	//尿不湿工具
	public GameObject towel; //毛巾
	public GameObject shit; //粑粑
	/// <summary>
	/// The copy of shit that ResetCareGame makes. The towel's WipeTool erases its painter, and
	/// ExitByNoCompelete destroys it.
	/// </summary>
	GameObject m_cloneShit;

	GameObject m_rObj;
	/// <summary>
	/// The pants_05 and pants_04 slots of m_careObj, looked up in CreateBabyById. OnClick moves
	/// them in steps 2 and 3.
	/// </summary>
	GameObject m_lObj;

	public GameObject step1;
	public GameObject step2;
	public GameObject step3;

	/// <summary>
	/// CurToOld saves these when the care game opens, and OldToCur puts them back when it closes.
	/// </summary>
	Vector3 m_oldLpos;
	Vector3 m_oldRpos;
	Vector3 m_oldLrot;
	Vector3 m_oldRrot;

	//完成计数器
	int m_doneCount;

	/// <summary>
	/// Starts at 4 so the first happy reaction laughs. After that the counter runs 1, 2, 3, 4, so
	/// the laugh comes on calls 1, 5, 9 and so on.
	/// </summary>
	int m_playSound = 4;
	/// <summary>
	/// False while a mini-game is open. CleanToolMoveToScreen ignores taps then, and the care
	/// coroutines stop if it turns true again, which shows the game was closed.
	/// </summary>
	bool babycarClick = true;

	/// <summary>
	/// The thresholds are compared with pumpPart2's local y in Update. The gap between 0.5 and 1.0
	/// keeps small jitters at one height from counting as strokes.
	/// </summary>
	float MINSWIM = 0.5f; //打气下线
	float MAXSWIM = 1.0f; //打气上线

	/// <summary>
	/// CreateBabyById must come first, because LoadAllToClean looks up children of m_obj, and only
	/// baby ids 1 to 4 create it.
	/// </summary>
	void Awake()
	{
		CreateBabyById(); 

		LoadAllToClean();
	}

	public void PerLoad()
	{
		// Assigns every sprite from ResManager. After that it sets m_isLoadCompelete, which starts
		// Update's work.
		skyBg.sprite = ResManager.Instance.GetAsset("Bg/home_3.png").sprite;
		beachBg.sprite = ResManager.Instance.GetAsset("Bg/careBg.png").sprite;

		cloud1Bg.sprite = ResManager.Instance.GetAsset("Bg/home_2.png").sprite;
		cloud2Bg.sprite = ResManager.Instance.GetAsset("Bg/home_2.png").sprite;
		cloud3Bg.sprite = ResManager.Instance.GetAsset("Bg/home_2.png").sprite;

		towerTool.sprite = ResManager.Instance.GetAsset("BabyCare/tools/towel.png").sprite;
		towel.GetComponent<SpriteRenderer>().sprite = ResManager.Instance.GetAsset("BabyCare/tools/towel.png").sprite;

		spongeTool.sprite = ResManager.Instance.GetAsset("BabyCare/tools/sponge.png").sprite;

		pliersTool.sprite = ResManager.Instance.GetAsset("BabyCare/tools/pliers.png").sprite;

		screenTool.sprite = ResManager.Instance.GetAsset("BabyCare/tools/screen.png").sprite;

		pumpPart1.sprite = ResManager.Instance.GetAsset("BabyCare/tools/pump1.png").sprite;
		pumpPart2.sprite = ResManager.Instance.GetAsset("BabyCare/tools/pump2.png").sprite;

		buoy.sprite = ResManager.Instance.GetAsset("BabyCare/tools/buoy_1.png").sprite;

		aport1.sprite = ResManager.Instance.GetAsset("BabyCare/tools/Aport_1.png").sprite;
		aport2.sprite = ResManager.Instance.GetAsset("BabyCare/tools/Aport_2.png").sprite;

		bottomCare.sprite = ResManager.Instance.GetAsset("BabyCare/tools/d.png").sprite;

		// Pump listeners are attached here, not in Awake. The pump holder is the parent of
		// pumpPart1.
		m_isLoadCompelete = true;

		//游泳监听
		GameObject dd = pumpPart1.transform.parent.gameObject;
		ListenEventBySwimTool(dd.GetComponent<SpriteDrag>());
		ListenEventBySwimToolpart(pumpPart2.GetComponent<SpriteDrag>());
	}

	private void CreateBabyById()
	{
		// Each id from 1 to 4 loads a pair of prefabs, a diaper-game body and a standing body. Any
		// other id leaves both null, and the null checks below then skip all setup.
		switch (GameManager.Instance.curBabyId)
		{
		case 1:
			m_careObj = Instantiate(Resources.Load<GameObject>("bcg002_blackboy"));
			m_obj = Instantiate(Resources.Load<GameObject>("blackboy_stand"));
			break;
		case 2:
			m_careObj = Instantiate(Resources.Load<GameObject>("bcg002_blackgirl"));
			m_obj = Instantiate(Resources.Load<GameObject>("blackgirl_stand"));
			break;
		case 3:
			m_careObj = Instantiate(Resources.Load<GameObject>("bcg002_whiteboy"));
			m_obj = Instantiate(Resources.Load<GameObject>("whiteboy_stand"));
			break;
		case 4:
			m_careObj = Instantiate(Resources.Load<GameObject>("bcg002_whitegirl"));
			m_obj = Instantiate(Resources.Load<GameObject>("whitegirl_stand"));
			break;
		default:
			break;

		}

		if(null != m_obj)
		{
			m_obj.transform.parent = babyTrans;
			m_obj.transform.localScale = Vector3.one;
			m_obj.transform.localPosition = Vector3.zero;

			m_obj.transform.GetComponent<Bone2D.Armature>().sortingOrder = 0;
			// The baby starts unhappy with the dirty hip visible. BabyClean hides that hip, and
			// DoneCountEvent switches the animation.
			m_obj.transform.GetComponent<Animator>().Play("care_unhappy");

			m_obj.transform.Find("root/hip/hip/dirtyHip").gameObject.SetActive(true);
		}

		if(null != m_careObj)
		{
			m_careObj.transform.parent = careBabyTrans;
			m_careObj.transform.localScale = Vector3.one;
			m_careObj.transform.localPosition = Vector3.zero;
			m_careObj.transform.GetComponent<Animator>().Play("diapers_crying");

			// Kept so the care game can move these slots in OnClick and then reset them with
			// OldToCur.
			m_lObj = m_careObj.transform.Find("slots/pants_05/pants_05").gameObject;
			m_rObj = m_careObj.transform.Find("slots/pants_04/pants_04").gameObject;
		}

	}

	//加载可擦除部分
	void LoadAllToClean()
	{
		// Entry i of each list becomes painters[i] and particles[i] (or cols[i]) on its tool. So
		// the tool arrays must already be long enough: 3 for the sponge and pliers, and 9 each for
		// the screen and towel tools.
		m_sandList = new List<GameObject>();
		m_sandList.Clear();

		//side1
		m_sandList.Add(m_obj.transform.Find("root/hip/body/arm_r/forearm_r/forearm_r/sand_arm").gameObject); 
		m_sandList.Add(m_obj.transform.Find("root/hip/body/body/sand_body").gameObject); 
		m_sandList.Add(m_obj.transform.Find("root/leg_l/foreleg_l/foreleg_l/sand_leg").gameObject); 

		int ddc = 0;
		foreach(GameObject dd in m_sandList)
		{
			// Init runs on each painter before it is handed to the sponge's WipeTool.
			dd.GetComponent<RenderTexturePainter>().Init();

			//设置可擦除对象
			spongeTool.GetComponent<WipeTool>().painters[ddc] = dd.GetComponent<RenderTexturePainter>();

			spongeTool.GetComponent<WipeTool>().particles[ddc] = dd.GetComponent<ParticleSystem>();

			ddc++;
		}


		//海藻监听
		m_kelpList = new List<GameObject>();
		m_kelpList.Clear();

		//side2
		m_kelpList.Add(m_obj.transform.Find("root/hip/body/arm_r/arm_r/kelp_arm").gameObject); 
		m_kelpList.Add(m_obj.transform.Find("root/hip/body/body/kelp_body").gameObject);
		m_kelpList.Add(m_obj.transform.Find("root/leg_r/leg_r/kelp_leg").gameObject);

		int kfc = 0;
		foreach(GameObject dd in m_kelpList)
		{
			// The kelp pieces are switched on, and their colliders become the pliers' targets that
			// CleanKelp reacts to.
			dd.SetActive(true);

			pliersTool.GetComponent<SpriteCollisionTriggerTool>().cols[kfc++] = dd.GetComponent<PolygonCollider2D>();
		}


		//hand clean
		m_oilList = new List<GameObject>();
		m_oilList.Clear();

		//side1
		m_oilList.Add(m_obj.transform.Find("root/hip/body/arm_r/forearm_r/forearm_r/oil_fore_arm_r").gameObject);
		m_oilList.Add(m_obj.transform.Find("root/hip/body/arm_r/arm_r/oil_arm_r").gameObject);

		m_oilList.Add(m_obj.transform.Find("root/hip/body/arm_l/forearm_l/forearm_l/oil_fore_arm_l").gameObject);
		m_oilList.Add(m_obj.transform.Find("root/hip/body/arm_l/arm_l/oil_arm_l").gameObject);

		m_oilList.Add(m_obj.transform.Find("root/hip/body/body/oil_body").gameObject); 

		m_oilList.Add(m_obj.transform.Find("root/leg_l/foreleg_l/foreleg_l/oil_fore_leg_l").gameObject);
		m_oilList.Add(m_obj.transform.Find("root/leg_l/leg_l/oil_leg_l").gameObject);

		m_oilList.Add(m_obj.transform.Find("root/leg_r/foreleg_r/foreleg_r/oil_fore_leg_r").gameObject);
		m_oilList.Add(m_obj.transform.Find("root/leg_r/leg_r/oil_leg_r").gameObject);

		int dc = 0;

		foreach(GameObject dd in m_oilList)
		{
			// The nine oil painters go to the screen tool. CleanCompelete later fades these same
			// objects with HideOil.
			dd.GetComponent<RenderTexturePainter>().Init();

			//设置可擦除对象
			screenTool.GetComponent<WipeTool>().painters[dc] = dd.GetComponent<RenderTexturePainter>();
			screenTool.GetComponent<WipeTool>().particles[dc] = dd.GetComponent<ParticleSystem>();
			dc++;
		}

		//所有部分
		m_dirtList = new List<GameObject>();
		m_dirtList.Clear();

		//side1
		m_dirtList.Add(m_obj.transform.Find("root/hip/body/arm_r/forearm_r/forearm_r/dirt_fore_arm_r").gameObject);
		m_dirtList.Add(m_obj.transform.Find("root/hip/body/arm_r/arm_r/dirt_arm_r").gameObject);

		m_dirtList.Add(m_obj.transform.Find("root/hip/body/arm_l/forearm_l/forearm_l/dirt_fore_arm_l").gameObject);
		m_dirtList.Add(m_obj.transform.Find("root/hip/body/arm_l/arm_l/dirt_arm_l").gameObject);

		m_dirtList.Add(m_obj.transform.Find("root/hip/body/body/dirt_body").gameObject);

		m_dirtList.Add(m_obj.transform.Find("root/leg_r/leg_r/dirt_leg_r").gameObject);
		m_dirtList.Add(m_obj.transform.Find("root/leg_l/leg_l/dirt_leg_l").gameObject);

		//side2
		m_dirtList.Add(m_obj.transform.Find("root/leg_r/foreleg_r/foreleg_r/dirt_fore_leg_r").gameObject);
		m_dirtList.Add(m_obj.transform.Find("root/leg_l/foreleg_l/foreleg_l/dirt_fore_leg_l").gameObject);

		int dc2 = 0;
		foreach(GameObject dd in m_dirtList)
		{
			// The nine dirt painters go to the towel tool, in list order.
			dd.GetComponent<RenderTexturePainter>().Init();

			//设置可擦除对象
			towerTool.GetComponent<WipeTool>().painters[dc2] = dd.GetComponent<RenderTexturePainter>();

			towerTool.GetComponent<WipeTool>().particles[dc2] = dd.GetComponent<ParticleSystem>();

			dc2++;
		}

	}

	//背景图匀速移动
	void BgUniformMotion(GameObject obj)
	{
		//往左边移动
		obj.transform.Translate(new Vector3(-1, 0, 0) * mbMoveSpeed); 

		//超出最左边位置后回到起始位置
		if (obj.transform.localPosition.x <= BgFromV3.x)
		{
			// This jumps x to BgToV3.x. The next line then forces y and z to 0, so each cloud
			// scrolls on the y = 0 line.
			obj.transform.localPosition = BgToV3;
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, 0, 0);
		}
	}

	//设置清洗工具出现
	public void CleanToolMoveToScreen(SpriteDrag sd)
	{
		// A tap on a tool button gets through only if the tool exists, the UI bar reports it as
		// selectable and no mini-game is open.
		if(null == sd)
		{
			return;
		}

		if(!BabyCareController.Instance.ui.IsSelect(sd.transform))
		{
			return;
		}

		if(!babycarClick)
		{
			return;
		}

		// The voice line is chosen by the GameObject name, so a renamed tool gets no voice.
		switch (sd.name)
		{
		case "PliersTool":
			AudioManager.Instance.PlaySoundEffect("VO/cur1_care/3 - Haha, remove the kelp",1,0);
			break;
		case "ScreenTool":
			AudioManager.Instance.PlaySoundEffect("VO/cur1_care/5 - Build it up",1,0);
			break;
		case "TowerTool":		
			AudioManager.Instance.PlaySoundEffect("VO/cur1_care/2 - Wash off the dirt", 1, 0);
			break;
		case "SpongeTool":
			AudioManager.Instance.PlaySoundEffect("VO/cur1_care/1 - Clean up the messy baby", 1, 0);
			break;
		default:
			break;
		}

		Transform targetTrans = sd.transform;

		// A tool already marked done still plays its voice line but is not flown in again.
		if(BabyCareController.Instance.ui.BtnDoneIs(targetTrans))
		{
			return;
		}

		// Sends every other tool off to x = 12 before this one arrives.
		GoBackTool(sd.transform);

		BabyCareController.Instance.ui.OnBarSelect(targetTrans);

		// Handlers are attached once per tool and tracked in m_listenToolList, so repeated taps do
		// not stack duplicate drag handlers.
		if(null != sd && !m_listenToolList.Contains(sd))
		{
			m_listenToolList.Add(sd);

			sd.OnBeginDragAction += (obj) => {
				// Only the first drag after the UI clears doneMoveProcess saves m_oldPos.
				// CleanKelp returns the pliers to that spot between kelp pieces.
				if(!BabyCareController.Instance.ui.doneMoveProcess)
				{
					BabyCareController.Instance.ui.doneMoveProcess = true;

					if(!obj.transform.name.Equals("PliersTool"))
					{
						BabyCareController.Instance.ui.ShowProgress(true);
					}				
					m_oldPos = obj.transform.localPosition;

				}

				targetTrans.localScale = Vector3.one * 0.25f;

				// While dragged, the screen tool shows the brush sprite. Its PolygonCollider2D is
				// rebuilt after the load so the shape matches the new sprite.
				if(sd.transform.name.Equals("ScreenTool"))
				{
					StartCoroutine(LoadTextureAndReplace("BabyCare/tools/brush.png", sd.GetComponent<SpriteRenderer>(), delegate(Texture2D t) {
						DestroyImmediate(sd.GetComponent<PolygonCollider2D>());
						sd.transform.localScale = Vector3.one;

						sd.gameObject.AddComponent<PolygonCollider2D>();

					}));
				}



			};

			sd.OnEndDragAction += (obj) => {

				// When the drag ends, the scale and screen sprite come back, and the collider is
				// rebuilt again after the load.
				if(sd.transform.name.Equals("ScreenTool"))
				{
					sd.transform.localScale = Vector3.one * 0.25f; 

					DestroyImmediate(sd.GetComponent<PolygonCollider2D>());

					StartCoroutine(LoadTextureAndReplace("BabyCare/tools/screen.png", sd.GetComponent<SpriteRenderer>(), delegate(Texture2D t) {

						sd.gameObject.AddComponent<PolygonCollider2D>();

					}));
				}

			};

			sd.OnPrevBeginDragAction += (obj) => {

				sd.transform.localScale = Vector3.one * 0.25f; 

			};
		}


		//Tools/fly
		AudioManager.Instance.PlaySoundEffect("Tools/fly",1,0);


		// Stops any earlier move or pulse tween on the tool so it does not fight the new flight.
		sd.transform.DOKill();
		sd.transform.DOLocalMove(new Vector3(1.95f,-2,0), 0.5f).OnComplete(delegate {
			sd.enabled = true;



			targetTrans.localScale = Vector3.one * 0.25f;	 
			// The pulse runs from 0.25 to 0.35 scale and back, one second each way, until the tool
			// is next killed.
			targetTrans.DOScale(Vector3.one * (targetTrans.localScale.x + 0.1f), 1).SetLoops(-1 , LoopType.Yoyo);

			if (!sd.transform.name.Equals("PliersTool")) {
				//Tools/fly
				AudioManager.Instance.PlaySoundEffect("Tools/fly",1,0);

				// For wipe tools the trash goes to x = -8. For the pliers it stops at x = -2.3,
				// and their existing collider is switched back on.
				TrashTrans.DOLocalMove(new Vector3(-7 - 1f, -1.4f, 0), 0.5f);

				if(null == sd.gameObject.GetComponent<PolygonCollider2D>())
				{
					sd.gameObject.AddComponent<PolygonCollider2D>();
				}
			} else {
				////Tools/fly
				AudioManager.Instance.PlaySoundEffect("Tools/fly",1,0);

				TrashTrans.DOLocalMove(new Vector3(-2.3f, -1.4f, 0), 0.5f);

				if(null != sd.gameObject.GetComponent<PolygonCollider2D>())
				{
					sd.gameObject.GetComponent<PolygonCollider2D>().enabled = true;
				}
			}

			// Set only after the tool arrives, so CleanCompelete used before then still sees the
			// previous tool or null.
			m_selectObj = sd.gameObject;

		});
	}

	private IEnumerator LoadTextureAndReplace(string url,SpriteRenderer sr,System.Action<Texture2D> callBack = null)
	{
		WWW www;
		www = new WWW(ResManager.streamingAssetPath + url);

		yield return www;

		if(www.isDone)
		{
			if (sr)
			{

				// Only an unpacked sprite has its texture destroyed, because a packed sprite
				// shares an atlas texture. Other sprites are just cleared.
				if ((sr.sprite ) && ! sr.sprite.packed && sr.sprite.texture)
				{
					DestroyImmediate(sr.sprite.texture,false);
					DestroyImmediate(sr.sprite,false);
				}
				else
				{
					sr.sprite = null;
				}

			}

			// The old sprite is gone by this point even on error, so the renderer stays empty when
			// the load fails.
			if (www.error == null || www.error.Length == 0)
			{
				Texture2D texture = www.textureNonReadable;

				texture.wrapMode = TextureWrapMode.Repeat;

				if (sr)
				{
					sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
				}		

				// The texture is named after the url it came from.
				texture.name =  url; 


				if(null != callBack)
				{
					callBack(texture);
				}	
			}
			else
			{
				if(null != callBack)
				{
					callBack(null);
				}
			}

		}

		// Releases the WWW whether or not the load worked.
		www.Dispose();
	}

	//设置清洗结束
	public void CleanCompelete()
	{ 
		// Needs m_selectObj set by a finished fly-in, otherwise this throws. The tool is marked
		// done in the UI, slides to x = -12, and hides.
		Transform targetTrans = m_selectObj.transform;
		
		var disX = -12f;
		var disY = targetTrans.localPosition.y;
		var disZ = 0f;

		BabyCareController.Instance.ui.OnBtnDone(targetTrans);
		
		targetTrans.DOLocalMove(new Vector3(disX, disY, disZ), 1.0f).OnComplete(delegate {
			targetTrans.gameObject.SetActive(false);
		});
		
		// For the screen tool, every oil painter's canvas is set fully opaque and then faded out
		// by HideOil.
		if (m_selectObj.name.Equals("ScreenTool")) {
			
			//屏幕清洗
			foreach (GameObject g in m_oilList) {

				g.GetComponent<RenderTexturePainter>().canvasAlpha = 1;
				
				StartCoroutine(HideOil(g.GetComponent<RenderTexturePainter>()));
			}
		}
	}

	//隐藏污渍
	private IEnumerator HideOil(RenderTexturePainter rtp)
	{
		// Lowers canvasAlpha by 0.1 each second and starts itself again while the value stays
		// above 0. From 1, it takes about ten steps, or about ten seconds.
		var value = rtp.canvasAlpha;
		var subValue = 0.1f;

		yield return new WaitForSeconds(1f);
		var newValue = value - subValue;
		rtp.canvasAlpha = newValue;
		if (newValue > 0)
			StartCoroutine(HideOil(rtp));
	}

	//回收当前清洗的工具
	public void GoBackTool(Transform targetTrans)
	{
		// With no tool list nothing happens. Otherwise the progress bar is hidden and every tool
		// except targetTrans has its tweens killed and slides to x = 12, keeping its y. A null
		// target sends all of them.
		if(null == m_toolTransList || m_toolTransList.Count <= 0)
		{
			return;
		}

		BabyCareController.Instance.ui.ShowProgress(false);

		foreach(Transform dd in m_toolTransList)
		{
			if(dd != targetTrans)
			{
				dd.DOKill(false);

				var disX = 12f;
				var disY = dd.localPosition.y;
				var disZ = 0f;

				dd.DOLocalMove(new Vector3(disX, disY, disZ), 1f);
			}
		}
	}

	//清洗海藻
	public void CleanKelp(SpriteCollisionTriggerTool tool)
	{
		// Acts on whatever collider the pliers hover. A kelp piece is picked up, and the DishTool
		// drops the held kelp. m_dropKelpCompelete stays true from pickup until the pliers are
		// back, so a second piece cannot be grabbed in between.
		if(null == tool || null == tool.hoverCollider2D)
		{
			return;
		}

		string curKelpName = tool.hoverCollider2D.transform.name;

		if(curKelpName.Contains("kelp"))
		{
			GameObject targetObj = tool.hoverCollider2D.transform.gameObject; //移动对象 

			if(!m_dropKelp)
			{
				if(!m_dropKelpCompelete)
				{
					m_dropKelp = true;

					// Closes the jaw while holding kelp. It reopens to 25 degrees after the drop.
					tool.transform.Find("PliersTwo").localEulerAngles = Vector3.zero; 

					// Parenting makes the kelp follow the pliers. The offsets below put each body
					// part's piece at the jaw.
					targetObj.transform.parent = tool.transform;

					AudioManager.Instance.PlaySoundEffect("Tools/kelp",1,0);

					// Sorting order 6 draws the kelp above the baby, and its collider is switched
					// off so it is not hovered again.
					targetObj.GetComponent<SpriteRenderer>().sortingOrder = 6;
					targetObj.GetComponent<PolygonCollider2D>().enabled = false;

					if(targetObj.name.Contains("leg"))
					{
						targetObj.transform.localPosition = new Vector3(3f, -2f, 0);

					}

					if(targetObj.name.Contains("body"))
					{
						targetObj.transform.localPosition = new Vector3(2.8f, 0, 0);
					}

					if(targetObj.name.Contains("arm"))
					{
						targetObj.transform.localPosition = new Vector3(3f, -2f, 0);
					}

					m_kelpObj = targetObj;

					m_dropKelpCompelete = true;
				}


			}		
		}

		GameObject dishObj = tool.hoverCollider2D.transform.gameObject;
		if(dishObj.name.Contains("DishTool"))
		{
			if(m_dropKelp) 
			{
				if(m_dropKelpCompelete)
				{
					m_dropKelp = false;

					// The pliers cannot be dragged or hit again until the drop animation and the
					// return trip finish.
					tool.GetComponent<SpriteCollisionTriggerTool>().enabled = false;
					tool.GetComponent<SpriteDrag>().enabled = false;
					tool.GetComponent<PolygonCollider2D>().enabled = false;

					////Tools/fly
					AudioManager.Instance.PlaySoundEffect("Tools/fly",1,0);

					tool.transform.DOLocalMove(new Vector3(-1.5f, -0.55f, 0), 1).OnComplete(delegate {
						//海藻复位

						tool.transform.Find("PliersTwo").localEulerAngles = new Vector3(0, 0, 25);

						if(null != m_kelpObj)
						{
							m_kelpObj.transform.DOLocalMove(new Vector3(2f, 3f, 0), 1);
							m_kelpObj.transform.DOScale(Vector3.zero, 1).OnComplete(delegate {
								// After pieces 1 and 2 the pliers go back to m_oldPos and work
								// again. The third piece moves the trash and calls CleanCompelete,
								// with m_selectObj still pointing at the pliers.
								m_kelpCurCount += 1;
								if(m_kelpCurCount < 3)
								{
									
									pliersTool.transform.DOLocalMove(m_oldPos, 0.5f).OnComplete(delegate {
										tool.GetComponent<SpriteCollisionTriggerTool>().enabled = true;
										tool.GetComponent<SpriteDrag>().enabled = true;
										tool.GetComponent<PolygonCollider2D>().enabled = true;

										m_dropKelpCompelete = false;
									});

								}
								else
								{
									TrashTrans.DOLocalMove(new Vector3(-7 - 1f, -1.4f, 0), 0.5f);
									CleanCompelete();
								}

							});
						}

					});	
				}
			}
		}
	}

	//游戏手指显示。缩放
	void GameHandChangeOne(Vector3 pos, bool isHand = true)
	{
		// Shows the hand at pos and pulses it from 0.6 to 0.65 scale every half second. With
		// isHand false, pos is ignored and the hand is hidden.
		if(isHand)
		{
			gameHandTrans.DOKill(false);
			gameHandTrans.localPosition = pos;
			gameHandTrans.gameObject.SetActive(true);

			gameHandTrans.localScale = Vector3.one * 0.6f;

			float endScale = gameHandTrans.localScale.x + 0.05f;
			gameHandTrans.DOScale(endScale, 0.5f).SetLoops(-1 , LoopType.Yoyo);
		}
		else
		{
			gameHandTrans.DOKill(false);
			gameHandTrans.gameObject.SetActive(false);
		}
	}

	 //游戏中游泳工具移动到指定位置
	void Aport1Move(bool isEnd = false)
	{
		// Runs in two stages. The first raises aport1 and then brings in the pump. The finishing
		// call hides the pump holder, puts aport1 back at rest, marks the bar done, counts the
		// finish, closes the swim game and shows the ring on the baby.
		Vector3 endPosition = isEnd ? new Vector3(-1.1f, 0.28f,0) : new Vector3(0f, 1f, 0);

		aport1.transform.DOKill(false);

		if(isEnd)
		{ 
			Transform targetTrans = pumpPart1.transform.parent;
			targetTrans.gameObject.SetActive(false);
		}
		else
		{
			GameHandChangeOne(new Vector3(-0.5f, -0.16f, 0), false);
		}

		////Tools/fly
		AudioManager.Instance.PlaySoundEffect("Tools/fly",1,0);

		aport1.transform.DOLocalMove(endPosition, 1).OnComplete(delegate {
			if(!isEnd)
			{
				SwimToolMove(true);	 			
			}
			else
			{
				if(null != m_doneTrans)
				{
					m_doneTrans.Find("done").gameObject.SetActive(true);

					DoneCountEvent();
				}

				OpenSamllGame(1, false);
				m_obj.transform.Find("root/hip/body/body/readSwimRing").gameObject.SetActive(true);
			}
		});
	}

	/// <summary>
	/// With isEnd the pump holder flies to (-2, -2), then pulses and shows the hand. Without it,
	/// the holder flies off to (-8, -2).
	/// </summary>
	void SwimToolMove(bool isEnd = false)
	{
		Vector3 endPosition =  isEnd ? new Vector3(-2, -2f, 0) : new Vector3(-8f, -2f, 0);	

		Transform targetTrans = pumpPart1.transform.parent;

		////Tools/fly
		AudioManager.Instance.PlaySoundEffect("Tools/fly",1,0);

		targetTrans.DOLocalMove(endPosition, 1).OnComplete(delegate {

			if(isEnd)
			{
				targetTrans.localScale = Vector3.one;	 
				targetTrans.DOScale(Vector3.one * (targetTrans.localScale.x + 0.1f), 1).SetLoops(-1 , LoopType.Yoyo);

				GameHandChangeTwo(true);
			}

		});
	}

	/// <summary>
	/// The hand slides from (-1.65, -2.25) to aport2's position every two seconds. It jumps back
	/// each time, because the loop uses DOTween's default restart type.
	/// </summary>
	void GameHandChangeTwo(bool isHand = true)
	{
		if(isHand)
		{
			gameHandTrans.DOKill(false);
			gameHandTrans.localScale = Vector3.one * 0.6f;
			gameHandTrans.localPosition = new Vector3(-1.65f, -2.25f , 0);
			gameHandTrans.gameObject.SetActive(true);

			//is hand animation
			gameHandTrans.DOLocalMove(aport2.transform.localPosition, 2f).SetLoops(-1);

		}
		else
		{
			gameHandTrans.DOKill(false);
			gameHandTrans.gameObject.SetActive(false);
		}
	}

	//打开小游戏				
	void OpenSamllGame(int chooseIndex, bool isOpen = false)
	{
		// Opening blocks global clicks and shows the mask and the care arms. Closing turns tool
		// taps back on and clears the game's own pieces, then smallGameTrans scales to 1 or 0 over
		// half a second. The rest of the work happens when that scale ends.
		if(isOpen)
		{
			GameManager.Instance.canClick = false;
			smallGameMaskTrans.gameObject.SetActive(true);

			BabyCareController.Instance.ui.HideSecSelect();

			m_careObj.transform.Find("slots/arm_01").gameObject.SetActive(true);
			m_careObj.transform.Find("slots/arm_02").gameObject.SetActive(true);
			m_careObj.transform.Find("slots/arm_03").gameObject.SetActive(true);

		}
		else
		{
			babycarClick = true;

			//游泳关闭
			if(chooseIndex == 1)
			{
				Transform targetTrans = pumpPart1.transform.parent;
				targetTrans.gameObject.SetActive(false);
			}
			else
			{
				m_careObj.transform.Find("slots/arm_01").gameObject.SetActive(false);
				m_careObj.transform.Find("slots/arm_02").gameObject.SetActive(false);
				m_careObj.transform.Find("slots/arm_03").gameObject.SetActive(false);
				// Also runs after a finished care game, because BabyClean closes through this
				// path. So the towel and the copy are cleared either way.
				ExitByNoCompelete();;
			}
		}

		smallGameTrans.DOScale(isOpen ? Vector3.one : Vector3.zero , 0.5f).OnComplete(delegate {

			if(isOpen)
			{
				if(chooseIndex == 1)
				{
					Transform targetTrans = pumpPart1.transform.parent; 
					targetTrans.gameObject.SetActive(true);

					GameHandChangeOne(new Vector3(-0.5f, -0.16f, 0), true);

				}
 
			}
			else
			{
				if(chooseIndex == 1)
				{
					aport1.transform.DOKill(false);
					aport1.transform.localPosition = new Vector3(-1.1f, 0.28f,0);

					ResetSwimGame();

					BabyCareController.Instance.ui.SetPumpTrue();

					aport1.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					// The flags are cleared and the pants restored, so a reopened care game starts
					// again at step 1.
					m_step1Compelete = false;
					m_step2Compelete = false;
					m_step3Compelete = false;
					m_step4Compelete = false;

					OldToCur();
					babyCareObj.SetActive(false);

					BabyCareController.Instance.ui.SetPantsTrue();
				}

				BabyCareController.Instance.ui.ShowFirSelect();
				// Clears the mini-game index and hands clicks back to the scene. Only then can
				// BeginSwimGame or BeginCareGame be used again.
				m_selectIndex = 0; 
				smallGameMaskTrans.gameObject.SetActive(false);
				GameManager.Instance.canClick = true;

				gameHandTrans.DOKill(false);

			}

		});
	}

	//重置游泳game
	void ResetSwimGame()
	{
		// Puts back the empty-ring sprite. The pump holder goes off-screen with its drag, trigger
		// and collider on again, and the pump line is removed.
		StartCoroutine(LoadTextureAndReplace("BabyCare/tools/buoy_1.png", buoy , delegate(Texture2D t) {
			buoy.transform.localPosition = new Vector3(0.12f, 0, 0);
		}));

		pumpPart2.GetComponent<SpriteDrag>().enabled = false;

		Transform targetTrans = pumpPart1.transform.parent;
		targetTrans.DOKill(false);

		targetTrans.localPosition = new Vector3(-8f, -2f, 0);
		targetTrans.GetComponent<SpriteCollisionTriggerTool>().enabled = true;
		targetTrans.GetComponent<SpriteDrag>().enabled = true;
		targetTrans.GetComponent<BoxCollider2D>().enabled = true;

		DestoryDq();

		pumpPart2.transform.localPosition = new Vector3(-0.31f, 0.35f, 0);

		gameHandTrans.DOKill(false);
		gameHandTrans.gameObject.SetActive(false);

		isPartTwo = false;

		//开启
		pumpPart2.GetComponent<SpriteDrag>().enabled = true;

		BabyCareController.Instance.ui.SetPumpTrue();

		aport1.GetComponent<BoxCollider2D>().enabled = true;

	}

	//监听游泳工具
	void ListenEventBySwimTool(SpriteDrag sd)
	{
		// Of these handlers, only the pre-drag one does work: it stops the holder's pulse and sets
		// scale 1 so the drag starts at full size.
		sd.OnBeginDragAction += (obj) => {
		};

		sd.OnEndDragAction += (obj) => {
		};

		sd.OnPrevBeginDragAction += (obj) => {
			obj.transform.DOKill(false);
			obj.transform.localScale = Vector3.one;
		};
	}

	//监听游泳工具part
	void ListenEventBySwimToolpart(SpriteDrag sd)
	{
		sd.OnBeginDragAction += (obj) => {
		};

		sd.OnEndDragAction += (obj) => {
		};

		sd.OnPrevBeginDragAction += (obj) => {
		};
	}

	//游泳触发
	public void BeginSwimGame(Transform bar)
	{
		//未激活
		if(!bar.Find("bg").gameObject.activeSelf)
		{
			return;
		}
		
		//已经完成
		if(bar.Find("done").gameObject.activeSelf)
		{
			return;
		}
		
		AudioManager.Instance.PlaySoundEffect("VO/cur1_care/4 - Baby needs a swimming ring",1,0);
		
		babycarClick = false;
		
		BabyCareController.Instance.ui.AllLight();
		
		////Tools/fly
		AudioManager.Instance.PlaySoundEffect("Tools/fly",1,0);
		
		TrashTrans.DOLocalMove(new Vector3(-8, -1.4f, 0), 0.5f);


		// The bar is remembered so Aport1Move can mark it done later.
		m_doneTrans = bar;
		m_selectIndex = 1;

		// A null target sends every cleaning tool off-screen.
		GoBackTool(null);

		m_selectObj = null;

		aport1.transform.parent.gameObject.SetActive(true);

		OpenSamllGame(1 , true);
	}

	//按钮点击
	void OnClick(SpriteLayerInputManager.TouchEvent evt)
	{  
		// Every branch is a separate if, so the handler checks each name in turn. The Aport1 and
		// CloseBtn tests use Contains, and the step buttons need exact names.
		AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);

		string pointName = evt.pointerOnObject.name;

		//点击游泳
		if(pointName.Contains("Aport1"))
		{
			// Switching the collider off stops double taps. ResetSwimGame and the full-ring
			// callback turn it back on.
			evt.pointerOnObject.GetComponent<BoxCollider2D>().enabled = false;

			if(!isPartTwo)
			{
				Aport1Move();
			}
			else
			{
				GameHandChangeOne(new Vector3(0.55f, 0.55f, 0), false);
				Aport1Move(true);
			}
		}

		//点击关闭
		if(pointName.Contains("CloseBtn"))
		{ 
			float oldScale = 1;
			
			Sequence dSequence = DOTween.Sequence(); 
			
			// A squash of 1.05 by 0.95, then a stretch of 0.95 by 1.05, then back to 1, for 0.5
			// seconds in all. After that the current game closes.
			dSequence.Append(evt.pointerOnObject.transform.DOScale(new Vector3(oldScale + 0.05f, oldScale - 0.05f, 1), 0.15f));
			
			dSequence.Append(evt.pointerOnObject.transform.DOScale(new Vector3(oldScale - 0.05f, oldScale + 0.05f, 1), 0.2f));
			
			dSequence.Append(evt.pointerOnObject.transform.DOScale(new Vector3(oldScale, oldScale, 1), 0.15f));
			
			dSequence.Play();
			
			dSequence.OnComplete(delegate {
				OpenSamllGame(m_selectIndex, false);
			});
			
		}

		//第一步动画
		if(pointName.Equals("ClickStep1") && !m_step1Compelete) 
		{
			AudioManager.Instance.PlaySoundEffect("VO/cur1_care/1Change",1,0);

			StartCoroutine(BabyChangeShitStep1());

			evt.pressObject.SetActive(false);
		}

		//第二步动画
		if(pointName.Equals("ClickStep2") && m_step1Compelete && m_step2Compelete && !m_step3Compelete)
		{
			evt.pressObject.SetActive(false);

			m_lObj.transform.localPosition = new Vector3(0.88f, -0.75f, -1);
			m_lObj.transform.localEulerAngles = new Vector3(54, 153, 58);
			m_lObj.transform.localScale = Vector3.one * 0.8f;

			step3.SetActive(true);

			GameHandChangeOne(new Vector3(1.4f, -0.75f, 0), false);

			GameHandChangeOne(new Vector3(-0.45f, -0.8f, 0), true);
		}

		//第三步动画
		if(pointName.Equals("ClickStep3") && m_step1Compelete && m_step2Compelete && !m_step3Compelete)
		{
			m_rObj.transform.localPosition = new Vector3(0.89f, 0.41f, -2);
			m_rObj.transform.localEulerAngles = new Vector3(5.8f, 181f, 101f);
			m_rObj.transform.localScale = Vector3.one * 0.7f;

			evt.pressObject.SetActive(false);

			StartCoroutine(BabyClean()); 

			GameHandChangeOne(new Vector3(-0.12f, -0.8f, 0), false);
		}
	}

	//游泳触发
	public void pumpToAport(SpriteCollisionTriggerTool tool)
	{
		// Reacts only when the pump holder hovers the object named toolCollider. The holder then
		// docks at (-1.66, 0.52), and its handle gets a drag line to endTrans.
		if(null == tool || null == tool.hoverCollider2D)
		{
			return;
		}

		string hitName = tool.hoverCollider2D.transform.name;
		
		if(hitName.Equals("toolCollider")) 
		{ 
			tool.GetComponent<SpriteCollisionTriggerTool>().enabled = false;
			tool.GetComponent<SpriteDrag>().enabled = false;
			tool.GetComponent<BoxCollider2D>().enabled = false; 

			////Tools/fly
			AudioManager.Instance.PlaySoundEffect("Tools/fly",1,0);

			tool.transform.DOLocalMove(new Vector3(-1.66f, 0.52f, 0), 1).OnComplete(delegate {

				//激活拖拽打气
				pumpPart2.gameObject.GetComponent<SpriteDrag>().enabled = true;

				SpriteDragLine dsl = pumpPart2.gameObject.AddComponent<SpriteDragLine>();
				dsl.dragStartPos = pumpPart2.transform;
				dsl.dragEndPos = tool.transform.Find("endTrans");

				pumpPart2.gameObject.AddComponent<PolygonCollider2D>();

				// From here on, Update counts the handle strokes.
				isStartdq = true;

				GameHandChangeThree(true);
			});
		}

	}

	void Update()
	{
		if(m_isLoadCompelete)
		{
			//背景图匀速移动
			BgUniformMotion(cloud1Bg.gameObject);
			BgUniformMotion(cloud2Bg.gameObject);
			BgUniformMotion(cloud3Bg.gameObject);

			// Refills the tool sprites whenever they are cleared, for example by
			// LoadTextureAndReplace before its download finishes.
			if(null == towerTool.sprite)
			{
				towerTool.sprite = ResManager.Instance.GetAsset("BabyCare/tools/towel.png").sprite;
			} 

			if(null == spongeTool.sprite)
			{
				spongeTool.sprite = ResManager.Instance.GetAsset("BabyCare/tools/sponge.png").sprite;
			}

			if(null == pliersTool.sprite)
			{	
				pliersTool.sprite = ResManager.Instance.GetAsset("BabyCare/tools/pliers.png").sprite;
			}

			////游戏打气监听
			if(isStartdq)
			{
				// For example, the handle rises to y = 1.0, which counts 1 and sets the latch.
				// When it falls to 0.5 the swab sound plays and the latch clears, ready for the
				// next stroke.
				float curY = pumpPart2.transform.localPosition.y;

				if(!isdq && curY >= MAXSWIM) 
				{
					m_swimCount += 1;	
					isdq = true;	
				}

				if(isdq && curY <= MINSWIM)
				{
					////Tools/swab
					AudioManager.Instance.PlaySoundEffect("Tools/swab",1,0);
					isdq = false;
				}

				// At three strokes the ring shows its half-full sprite. At six it shows the full
				// sprite, and that callback resets the count, sends the pump off, reopens aport1
				// and switches on the finishing stage.
				if(m_swimCount == 3)
				{
					StartCoroutine(LoadTextureAndReplace("BabyCare/tools/buoy_2.png", buoy , delegate(Texture2D t) {
						buoy.transform.localPosition = new Vector3(-0.11f, -0.03f, 0);
					}));
				}

				if(m_swimCount == 6)
				{ 
					StartCoroutine(LoadTextureAndReplace("BabyCare/tools/buoy_3.png", buoy , delegate(Texture2D t) {

						DestoryDq();

						pumpPart2.GetComponent<SpriteDrag>().enabled = false;

						buoy.transform.localPosition = new Vector3(0.12f, -0.15f, 0);

						var targetTrans = pumpPart2.transform.parent;

						GameHandChangeThree(false);

						targetTrans.DOLocalMove(new Vector3(-8f, -2f ,0), 1).OnComplete(delegate {

							pumpPart2.transform.localPosition = new Vector3(-0.31f, 0.35f, 0);

							aport1.GetComponent<BoxCollider2D>().enabled = true;

							isPartTwo = true;

							GameHandChangeOne(new Vector3(0.55f, 0.55f, 0), true);

							targetTrans.gameObject.SetActive(false);
						});

					}));



				}
			}
		}
	}

	//销毁游泳
	void DestoryDq()
	{
		// Undoes pumpToAport: counting stops, the latch and count go to 0, and the added collider
		// and drag line are removed. DestroyImmediate removes them at once, so a later
		// AddComponent cannot find an old one.
		isStartdq = false;
		isdq = false;
		m_swimCount = 0;

		PolygonCollider2D dqc = pumpPart2.gameObject.GetComponent<PolygonCollider2D>();
		if(null != dqc)
		{
			DestroyImmediate(dqc);
		}

		SpriteDragLine sd = pumpPart2.gameObject.GetComponent<SpriteDragLine>();
		if(null != sd)
		{
			DestroyImmediate(sd);
		}
	}

	//游戏手指显示。移动3
	void GameHandChangeThree(bool isHand = true)
	{
		// Moves the hand between y = 0.8 and y = 2 at x = -1.25 and back, one second each way,
		// tracing a pump stroke.
		if(isHand)
		{
			gameHandTrans.DOKill(false);

			gameHandTrans.localScale = Vector3.one * 0.6f;

			gameHandTrans.localPosition = new Vector3(-1.25f, 0.8f , 0);
			gameHandTrans.gameObject.SetActive(true);

			//is hand animation
			gameHandTrans.DOLocalMove(new Vector3(-1.25f, 2 , 0), 1).SetLoops(-1 , LoopType.Yoyo);

		}
		else
		{
			gameHandTrans.DOKill(false);
			gameHandTrans.gameObject.SetActive(false);
		}
	}

	//触发换尿不湿小游戏
	public void BeginCareGame(Transform bar)
	{
		//未激活
		if(!bar.Find("bg").gameObject.activeSelf)
		{
			return;
		}
		
		//已经完成
		if(bar.Find("done").gameObject.activeSelf)
		{
			return;
		}
		
		babycarClick = false;
		
		BabyCareController.Instance.ui.AllLight();

		// The pants are saved before ResetCareGame and the first steps move them, so OldToCur can
		// restore them on close.
		CurToOld();
		ResetCareGame();

		var disX = -8f;
		var disY = -1.4f;
		var disZ = 0f;

		////Tools/fly
		AudioManager.Instance.PlaySoundEffect("Tools/fly",1,0);

		TrashTrans.DOLocalMove(new Vector3(disX, disY, disZ), 0.5f);

		m_doneTrans = bar;
		m_selectIndex = 2;

		GoBackTool(null);

		m_selectObj = null;

		babyCareObj.SetActive(true);

		m_careObj.transform.GetComponent<Animator>().Play("diapers_crying");

		// The hand points at the step 1 button until BabyChangeShitStep1 hides it.
		GameHandChangeOne(new Vector3(0.57f, -0.86f, 0), true);
		 
		OpenSamllGame(2 , true);
	}

	//重置換尿布game
	public void ResetCareGame()
	{ 
		// The setup runs only while smallGameTrans has no child named shitClone. ExitByNoCompelete
		// destroys the copy, so the next game builds it again.
		if(null == smallGameTrans.Find("shitClone"))
		{
			GameObject cs = Instantiate(shit);
			m_cloneShit = cs;
			cs.name = "shitClone";
			cs.transform.parent = shit.transform.parent;
			
			RenderTexturePainter rp = cs.GetComponent<RenderTexturePainter>();
			
			if(null == towel.GetComponent<SpriteDrag>())
			{
				//添加可拖拽对象
				SpriteDrag sd = towel.AddComponent<SpriteDrag>();
				// The towel springs back to where it started over 0.5 seconds, linearly, when
				// released.
				sd.dragCheckUGUI = false; 
				
				sd.releaseAutoBack = true; 
				
				sd.backEffect = SpriteDrag.DragBackEffect.TweenPosition;
				
				sd.backDuring = 0.5f;
				
				sd.tweenEase = Ease.Linear;
			}
			
			WipeTool wt = towel.GetComponent<WipeTool>();
			if(null == wt)
			{
				wt = towel.AddComponent<WipeTool>();
			}
			
			//擦除模式
			wt.painters = new RenderTexturePainter[1];
			wt.painters[0] = rp;	
			
			//设置清除对象 
			wt.isDeletePainters = true;
			
			
			//设置声音
			wt.startDragSound = Resources.Load<AudioClip>("Tools/comm_pick");
			wt.dragingToolSound = Resources.Load<AudioClip>("Tools/swab");
			wt.endDragSound = Resources.Load<AudioClip>("Tools/comm_place");
			
			wt.onComplete += DealTowelCompelete;
		}

		// Only the step 1 button is shown at first. The later buttons appear as the steps finish.
		step1.SetActive(true);
		step2.SetActive(false);
		step3.SetActive(false);
	}

	//游戏步骤1
	public IEnumerator BabyChangeShitStep1()
	{
		GameHandChangeOne(Vector3.zero, false);

		m_careObj.transform.GetComponent<Animator>().Play("diapers_off");

		// The waits follow the diapers_off animation. The copy appears after 2.46 seconds and the
		// towel after another 2.88.
		yield return new WaitForSeconds(2.46f);

		if(null != m_cloneShit)
		{
			m_cloneShit.transform.localScale = Vector3.one;
			m_cloneShit.transform.localPosition = new Vector3(0.07f, -0.95f, 0);

			m_cloneShit.SetActive(true);
			// The copy's painter is set up fresh each game before the towel can wipe it.
			m_cloneShit.GetComponent<RenderTexturePainter>().Init();
		}

		yield return new WaitForSeconds(2.88f);

		// babycarClick is set back to true when the game is closed, so a closed game goes no further.
		if(babycarClick)
		{
			yield break;
		}

		towel.SetActive(true);

		AudioManager.Instance.PlaySoundEffect("VO/cur1_care/2Clean",1,0);

		////Tools/fly
		AudioManager.Instance.PlaySoundEffect("Tools/fly",1,0);

		if(towel.GetComponent<SpriteDrag>() != null)
		{
			ListenEventByTowel(towel.GetComponent<SpriteDrag>());
		}

		////Tools/fly
		AudioManager.Instance.PlaySoundEffect("Tools/fly",1,0);

		// The towel lands at (2, -2), then pulses between 0.25 and 0.30 scale and gets a collider
		// for dragging.
		towel.transform.DOLocalMove(new Vector3(2, -2f, 0), 1).OnComplete(delegate {
			towel.transform.localScale = Vector3.one * 0.25f;
			towel.transform.DOScale(Vector3.one * (towel.transform.localScale.x + 0.05f), 0.5f).SetLoops(-1 , LoopType.Yoyo);

			if(towel.GetComponent<PolygonCollider2D>() == null)
			{
				towel.AddComponent<PolygonCollider2D>();
			}
		});
	}

	//毛巾清理切换
	private void DealTowelCompelete()
	{
		// The WipeTool is removed so more drags cannot trigger this again. The towel then leaves,
		// and step 2 starts once it is gone.
		if(null != towel.GetComponent<WipeTool>())
		{
			DestroyImmediate(towel.GetComponent<WipeTool>());
		}

		AudioManager.Instance.PlaySoundEffect("Tools/particle",1,0);

		towel.transform.DOLocalMove(new Vector3(-8, -2f, 0), 1).OnComplete(delegate {
			towel.SetActive(false);

			m_step1Compelete = true;

			StartCoroutine(BabyChangeShitStep2());
		});
	}

	//监听
	void ListenEventByTowel(SpriteDrag sd)
	{
		sd.OnBeginDragAction += (obj) => {

		};
		
		sd.OnEndDragAction += (obj) => {
			
		};
		
		// A drag stops the towel's pulse and pins it at 0.25 scale.
		sd.OnPrevBeginDragAction += (obj) => {
			obj.transform.DOKill(false);
			
			obj.transform.localScale = Vector3.one * 0.25f;
		};
	}

	//游戏步骤2
	public IEnumerator BabyChangeShitStep2()
	{
		m_careObj.transform.GetComponent<Animator>().Play("diapers_on");

		// Waits for the diapers_on animation and stops if the game was closed in the meantime.
		yield return new WaitForSeconds(5.34f);

		if(babycarClick)
		{
			yield break;
		}

		AudioManager.Instance.PlaySoundEffect("Voices/laughing_3",1,0);

		m_step2Compelete = true;

		step2.SetActive(true);

		GameHandChangeOne(new Vector3(1.4f, -0.75f, 0), true);
	}

	//游戏步骤3
	public IEnumerator BabyClean()
	{
		// The bar is marked done and counted before the waits. The arms are hidden after half a
		// second, and the dirty hip is hidden and the game closed after another half.
		if(null != m_doneTrans)
		{
			m_doneTrans.Find("done").gameObject.SetActive(true);
			
			DoneCountEvent();
		}

		yield return new WaitForSeconds(0.5f);

		m_careObj.transform.Find("slots/arm_01").gameObject.SetActive(false);
		m_careObj.transform.Find("slots/arm_02").gameObject.SetActive(false);
		m_careObj.transform.Find("slots/arm_03").gameObject.SetActive(false);

		yield return new WaitForSeconds(0.5f);
		m_obj.transform.Find("root/hip/hip/dirtyHip").gameObject.SetActive(false);
		OpenSamllGame(2, false);
	}

	/// <summary>
	/// CurToOld saves the pants' position and rotation. OldToCur restores them and sets scale to 1,
	/// because OnClick shrinks both slots.
	/// </summary>
	void CurToOld()
	{
		m_oldLpos = m_lObj.transform.localPosition;
		m_oldLrot = m_lObj.transform.localEulerAngles;

		m_oldRpos = m_rObj.transform.localPosition;
		m_oldRrot = m_rObj.transform.localEulerAngles;
	}

	void OldToCur()
	{
		m_lObj.transform.localPosition = m_oldLpos;
		m_lObj.transform.localEulerAngles = m_oldLrot;

		m_rObj.transform.localPosition = m_oldRpos;
		m_rObj.transform.localEulerAngles = m_oldRrot;

		m_lObj.transform.localScale = Vector3.one;
		m_rObj.transform.localScale = Vector3.one;
	}

	//图标没有点击成功退出游戏
	void ExitByNoCompelete()
	{
		// Puts the towel back at (6, -2) without its WipeTool, SpriteDrag or collider. The copy is
		// destroyed and the towel hidden, so ResetCareGame rebuilds all of it next time.
		if(towel.GetComponent<SpriteDrag>() != null)
		{
			ListenEventByTowel(towel.GetComponent<SpriteDrag>());
		}

		towel.transform.localPosition = new Vector3(6, -2f, 0);

		WipeTool wt = towel.GetComponent<WipeTool>();

		if(null != wt)
		{
			DestroyImmediate(wt);
		}

		SpriteDrag sd = towel.GetComponent<SpriteDrag>();
		if(null != sd)
		{
			DestroyImmediate(sd);
		}

		PolygonCollider2D pd = towel.GetComponent<PolygonCollider2D>();
		if(null != pd)
		{
			DestroyImmediate(pd);
		}

		if(null != m_cloneShit)
		{
			DestroyImmediate(m_cloneShit);
		}

		towel.SetActive(false);
	}
 
	//完成的次数
	public void DoneCountEvent()
	{
		// Three finishes change the selection bar. Six show the finish button with the final happy
		// animation, and counts below six play the plain happy reaction. From seven on, only the
		// count changes.
		m_doneCount += 1;
		if(m_doneCount == 3)
		{
			BabyCareController.Instance.ui.ChangeSelect();
		}

		if(m_doneCount == 6)
		{
			BabyCareController.Instance.ui.ShowFinishBtn();
			PlayHappy();
		}

		if(m_doneCount < 6)
		{
			PlayHappyOrUnHappy();
		}

	}

	public void PlayHappyOrUnHappy()
	{
		// The happy animation plays on every call, but the laugh comes only when m_playSound has
		// reached 4. Random.Range with ints excludes the upper bound, so it picks laughing_1 to
		// laughing_3.
		m_obj.transform.GetComponent<Animator>().Play("care_happy");

		BabyCareController.Instance.ui.BeHappy();

		if(m_playSound == 4)
		{
			BabyCareController.Instance.PlayAudio("Voices/laughing_"+Random.Range(1, 4), true);

			m_playSound = 0;
		}
		m_playSound++;
	}

	public void PlayHappy()
	{
		// The last reaction always laughs, whatever m_playSound holds.
		m_obj.transform.GetComponent<Animator>().Play("care_happy_over");

		BabyCareController.Instance.ui.BeHappy();

		BabyCareController.Instance.PlayAudio("Voices/laughing_"+Random.Range(1, 4), true);
	}
}
