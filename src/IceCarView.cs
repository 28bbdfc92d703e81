/*
 * Runs an ice-cream-building scene. An intro story plays first, then the build scene: taps and
 * drags on tray items add up to three cone layers, then jam, fruit, K items and flags; the
 * character eats the result and a napkin wipes its mouth. Taps on cone items and flags fly an icon
 * copy to a layer. Draggable tools get SpriteDrag handlers whose end-of-drag path raycasts against
 * three trigger ranges, picks the highest existing layer that was hit, and runs a
 * tween-and-coroutine animation on that layer. Every tool type reads and writes the same drag
 * fields (m_beginDrag, m_tempTrans, m_oldPos, m_dragCompelete, m_jamCompelete, m_jamBase), so a
 * drag's setup runs only while no other drag session is open. PerLoad must run before Update does
 * any work and before any jam pour, and IceCarController is read and written throughout for state,
 * collider results and the finish button.
 */
using System.Runtime;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System;
using UnityEngine.UI;
/*
 *   功能说明：雪糕车视图控制器
 * 
*/

public class IceCarView : MonoBehaviour
{

    public SpriteRenderer cloud1;
    public SpriteRenderer cloud2;
    public SpriteRenderer cloud3;
    public SpriteRenderer sky;
    public SpriteRenderer beach;

    /// <summary>
    /// Cloud wrap bounds. Once a cloud's local x drops to BgFromV3.x or below, BgUniformMotion
    /// moves it to BgToV3.x; the y and z of BgToV3 are not kept.
    /// </summary>
    public Vector3 BgFromV3;
    public Vector3 BgToV3;
    /// <summary>
    /// Distance moved on every frame, not per second: BgUniformMotion passes it to Translate
    /// without scaling it by frame time.
    /// </summary>
    public float mbMoveSpeed = 0.0f;


    public Transform story1Trans;
    public Transform story2Trans;
    public Vector3 scaleToValue;
    public float story1Time;
    public float story2Time;
    /// <summary>
    /// Set at the end of PerLoad. Until then Update does nothing, so cloud scrolling, jam loading
    /// and drag outlines all wait for PerLoad.
    /// </summary>
    private bool m_isLoadCompelete = false;


    public GameObject part1Obj;
    public GameObject part2Obj;
    public GameObject partUiObj;
    public GameObject partUiObj2;
    public GameObject partUiObj3;

    public SpriteRenderer bgHead;
	public SpriteRenderer bgBack;
	public SpriteRenderer whiteBg;

	public SpriteRenderer iceCream1;
	public SpriteRenderer iceCream2;
	public SpriteRenderer iceCream3;
	public SpriteRenderer iceCream4;
	public SpriteRenderer iceCream5;
	public SpriteRenderer iceCream6;
    public SpriteRenderer bottom;
    public SpriteRenderer top;
    /// <summary>
    /// Jam tray items. PerLoad and Update fill any empty sprite from IceCar/jam/jam_b_N.png, where
    /// N is the 1-based list position. Pours read the text after the first 'm' in the jar's name to
    /// pick the tilted jar image and the layer's jam image, so object names decide the art.
    /// </summary>
    public List<SpriteRenderer> jamList;

    public SpriteRenderer fbottom;
    public SpriteRenderer ftop;
    /// <summary>
    /// Grows and shrinks at run time. Each fruit drag adds a clone that takes the dragged fruit's
    /// tray spot. A fruit placed on the cone is removed, and so is a clone discarded after a missed
    /// drop.
    /// </summary>
    public List<SpriteRenderer> furitBgList;
    public List<SpriteRenderer> furitList;


    /// <summary>
    /// K items. Tray sprites load from IceCar/k/k_b_N.png. The piece added to the cone loads from
    /// IceCar/k/k_ plus the text after the first 'K' in the dragged item's name.
    /// </summary>
    public List<SpriteRenderer> kList;

    public SpriteRenderer eggRollD;
    public SpriteRenderer eggRollUp;
    public SpriteRenderer eggRollMiddle;

    /// <summary>
    /// The three stacked cone layers, indexed 1 to 3 by every placement method. Each one is used
    /// with a ParticleSystem, an OutLine and children named jam, k and flag, which pours, K
    /// placement, flag changes and EatIceCream look up by name.
    /// </summary>
    public SpriteRenderer iceCreamFly1;
    public SpriteRenderer iceCreamFly2;
    public SpriteRenderer iceCreamFly3;

    public Transform babyTrans;
    /// <summary>
    /// Character instance made by CreateBabyById; it stays null when the id matches no case there.
    /// </summary>
    private GameObject m_obj;

    /// <summary>
    /// Step panels in order 0 to 4. GoToNextStep slides them in and out, and EatIceCream retires
    /// index 4.
    /// </summary>
    public List<GameObject> allStepList;

    /// <summary>
    /// Count of cone-layer taps; nothing in this class lowers it. It sets how many layers exist (1,
    /// 2, or 3 and above). That decides which trigger ranges accept tools, which layer a drop
    /// selects and where the tutorial hand points.
    /// </summary>
    public int m_iceCreamClickCount = 0;
    public Transform handTrans;
    public List<Vector3> handPosList;
    /// <summary>
    /// Drop zones for layers 1 to 3. Element 0 also anchors the ray direction in both collider
    /// checks, so it must be set even while only one layer exists.
    /// </summary>
    public List<GameObject> triggerRangeList;


    public List<SpriteRenderer> flagList;
    /// <summary>
    /// Latest jam copy made by JamToIceCreamStep; it is stored into m_jamDic when its fade-in ends.
    /// </summary>
    private GameObject m_curJamObj;
    /// <summary>
    /// True once the current step has had a successful placement; while true, a missed drop shows
    /// the finish button again. GoToNextStep clears it when entering steps 2, 3 and 4.
    /// </summary>
    private bool m_jamCompelete = false;

    public GameObject iceCreamObj;
    public GameObject endStepObj;

    public SpriteRenderer tool;

    /// <summary>
    /// While true and m_tempTrans is set, Update highlights the layer under the dragged item;
    /// otherwise it clears all three outlines every frame.
    /// </summary>
    private bool m_beginDrag = false;
    /// <summary>
    /// Start position of the most recent drag, written by each tool's OnPrevBeginDragAction. All
    /// tools share this one field, so every return tween goes to wherever the last drag began.
    /// </summary>
    Vector3 m_oldPos = Vector3.one;

    /// <summary>
    /// True when no drag session is open. The begin handlers do their one-time setup only while it
    /// is true and then clear it: hide the finish button, raise the sorting order and lock the
    /// other items. The return or placement path sets it back.
    /// </summary>
    private bool m_dragCompelete = true;

    private Transform m_tempTrans;

    /// <summary>
    /// Gate for ChangeIceCream: while false, cone taps are ignored and the layer count does not
    /// change.
    /// </summary>
    public bool isClickIce;
    /// <summary>
    /// Running z offset shared by jam, fruit and K placements. Each placement lowers it (by 0.001
    /// for jam, 0.01 for fruit and K) and uses the new value, so every piece gets a smaller z than
    /// those placed before it. It starts at 0, so a first jam pour gets -0.001.
    /// </summary>
    private float m_jamBase;
    /// <summary>
    /// Layer index (1 to 3) mapped to that layer's current jam copy; PerLoad creates all three
    /// keys.
    /// </summary>
    private Dictionary<int, List<GameObject>> m_jamDic;
    /// <summary>
    /// Fruit clone left in the tray by the current drag. A missed drop destroys it, because the
    /// original goes back to that spot; a successful drop clears the field so the clone stays as
    /// the tray item.
    /// </summary>
    private GameObject m_cObj;
    public ParticleSystem psIce;

    /// <summary>
    /// Builds the character at scene start, so ShowNewAnim and EatIceCream find m_obj and the
    /// napkin's painter link already in place.
    /// </summary>
    private void Start()
    {
        CreateBabyById();
    }

    /// <summary>
    /// Assigns every fixed sprite synchronously through ResManager, fills the numbered lists, then
    /// sets m_isLoadCompelete so Update starts working. The three clouds share one image, and
    /// bottom/top and fbottom/ftop share the same two images. It must run before any jam pour,
    /// because JamToIceCreamStep indexes m_jamDic, which is created here.
    /// </summary>
    public void PerLoad()
    {
        sky.sprite = ResManager.Instance.GetAsset("Bg/home_3.png").sprite;
        beach.sprite = ResManager.Instance.GetAsset("Bg/storyBg.png").sprite;
        cloud1.sprite = ResManager.Instance.GetAsset("Bg/home_2.png").sprite;
        cloud2.sprite = ResManager.Instance.GetAsset("Bg/home_2.png").sprite;
        cloud3.sprite = ResManager.Instance.GetAsset("Bg/home_2.png").sprite;

        bgHead.sprite = ResManager.Instance.GetAsset("Bg/iceCarbg_u.png").sprite;
        bgBack.sprite = ResManager.Instance.GetAsset("Bg/iceCarbg.png").sprite;

		iceCream1.sprite = ResManager.Instance.GetAsset("IceCar/box/s.png").sprite;
		iceCream2.sprite = ResManager.Instance.GetAsset("IceCar/box/sz.png").sprite;
		iceCream3.sprite = ResManager.Instance.GetAsset("IceCar/box/sy.png").sprite;
		iceCream4.sprite = ResManager.Instance.GetAsset("IceCar/box/x.png").sprite;
		iceCream5.sprite = ResManager.Instance.GetAsset("IceCar/box/xz.png").sprite;
		iceCream6.sprite = ResManager.Instance.GetAsset("IceCar/box/xy.png").sprite;

        bottom.sprite = ResManager.Instance.GetAsset("IceCar/other/d.png").sprite;
        top.sprite = ResManager.Instance.GetAsset("IceCar/other/up.png").sprite;


        fbottom.sprite = ResManager.Instance.GetAsset("IceCar/other/d.png").sprite;
        ftop.sprite = ResManager.Instance.GetAsset("IceCar/other/up.png").sprite;

        eggRollD.sprite = ResManager.Instance.GetAsset("IceCar/other/icecream_t_d.png").sprite;
        eggRollUp.sprite = ResManager.Instance.GetAsset("IceCar/other/icecream_t_up.png").sprite;
        eggRollMiddle.sprite = ResManager.Instance.GetAsset("IceCar/other/icecream_t_up1.png").sprite;


        tool.sprite = ResManager.Instance.GetAsset("IceCar/other/napkin_b.png").sprite;

        LoadFromList(jamList, "IceCar/jam/jam_b_");
        LoadFromList(furitBgList, "IceCar/box/f");
        LoadFromList(furitList, "IceCar/fruit/fruit");
        LoadFromList(kList, "IceCar/k/k_b_");
        LoadFromList(flagList, "IceCar/flag/");
        m_isLoadCompelete = true;

        // Keys 1 to 3 match the layer index passed to JamToIceCreamStep; each list ends up holding
        // the latest jam copy for its layer.
        m_jamDic = new Dictionary<int, List<GameObject>>();
        m_jamDic.Clear();

        List<GameObject> tempList1 = new List<GameObject>();
        tempList1.Clear();
        m_jamDic.Add(1, tempList1);

        List<GameObject> tempList2 = new List<GameObject>();
        tempList2.Clear();
        m_jamDic.Add(2, tempList2);

        List<GameObject> tempList3 = new List<GameObject>();
        tempList3.Clear();
        m_jamDic.Add(3, tempList3);
    }

    /// <summary>
    /// Fills only renderers whose sprite is still empty, so sprites already set in the scene are
    /// kept. File numbers are 1-based: for pathName "IceCar/flag/", element 0 loads
    /// IceCar/flag/1.png and element 2 loads IceCar/flag/3.png. A null or empty list does nothing.
    /// </summary>
    private void LoadFromList(List<SpriteRenderer> loadSpriteList, string pathName)
    {
        if (loadSpriteList == null || loadSpriteList.Count <= 0) return;
        for (int i = 0; i < loadSpriteList.Count; i++)
        {
            if (null == loadSpriteList[i].sprite)
            {
                loadSpriteList[i].sprite = ResManager.Instance.GetAsset(pathName + (i + 1) + ".png").sprite;
            }
        }
    }

    /// <summary>
    /// Same file naming as LoadFromList, but each empty renderer is filled by a
    /// LoadTextureAndReplace coroutine from streaming assets instead of ResManager. The empty
    /// callback means nothing else happens once the image arrives.
    /// </summary>
    private void LoadFromListByActive(List<SpriteRenderer> loadSpriteList, string pathName)
    {
        if (loadSpriteList == null || loadSpriteList.Count <= 0) return;
        for (int i = 0; i < loadSpriteList.Count; i++)
        {
            if (null == loadSpriteList[i].sprite)
            {
                StartCoroutine(LoadTextureAndReplace(pathName + (i + 1) + ".png", loadSpriteList[i],
                    t =>
                    {

                    }
                ));
            }
        }
    }

    /// <summary>
    /// Intro coroutine. Two voice lines play 2.5 s apart, then story2 replaces story1 and scales to
    /// scaleToValue over story2Time. It then waits story2Time minus 1.45 s (for story2Time 3, that
    /// is 1.55 s) and fades whiteBg to opaque over 1 s, which covers the swap from part1 to part2.
    /// After that it shows the UI roots and step 0 only, starts the breathing animation and fades
    /// back; IceCarController.LockAbout runs when that last fade ends.
    /// </summary>
    public IEnumerator ShowNewAnim()
	{
		AudioManager.Instance.PlaySoundEffect("VO/cur4_icecar/ice cream story1");
		yield return new WaitForSeconds (2.5f);
		AudioManager.Instance.PlaySoundEffect("VO/cur4_icecar/ice cream story 2");
		yield return new WaitForSeconds (2.5f);
		story1Trans.gameObject.SetActive (false);
		story2Trans.gameObject.SetActive (true);
		AudioManager.Instance.PlaySoundEffect("VO/cur4_icecar/ice cream story 3");
		story2Trans.DOScale (scaleToValue, story2Time);
		yield return new WaitForSeconds (story2Time-1.45f);
		// Alpha is forced to 0 first, so the fade always starts from fully transparent whatever
		// state whiteBg was left in.
		whiteBg.color = new Color (1f, 1f, 1f, 0f);
		yield return whiteBg.DOFade (1f, 1f).WaitForCompletion();
		part1Obj.SetActive (false);
		part2Obj.SetActive (true);
        partUiObj.SetActive(true);
        partUiObj2.SetActive(true);
        partUiObj3.SetActive(true);
        // Every panel is hidden before step 0 is shown, so exactly one step panel is visible after
        // the swap.
        SetAllStepHide();
		ShowOneStep (0);
		m_obj.transform.GetComponent<Animator> ().Play ("ice_car_breath");
		whiteBg.DOFade (0f, 1f).OnComplete(()=>
		{
			IceCarController.Instance.LockAbout();
		});
	}


    /// <summary>
    /// An id of 0 is replaced by 3 and written back to GameManager, so later id checks (EatIceCream
    /// tests ids 2 and 4) see 3. Ids 1 to 4 pick a stand prefab from Resources. Any other id leaves
    /// m_obj null and skips the setup block.
    /// </summary>
    private void CreateBabyById()
    {
        if (GameManager.Instance.curBabyId == 0)
        {
            GameManager.Instance.curBabyId = 3;
        }
        switch (GameManager.Instance.curBabyId)
        {
            case 1:
                m_obj = GameObject.Instantiate(Resources.Load<GameObject>("blackboy_stand"));
                break;
            case 2:
                m_obj = GameObject.Instantiate(Resources.Load<GameObject>("blackgirl_stand"));
                break;
			case 3:
				m_obj = GameObject.Instantiate(Resources.Load<GameObject>("whiteboy_stand"));
                break;
			case 4:
				m_obj = GameObject.Instantiate(Resources.Load<GameObject>("whitegirl_stand"));
                break;
            default: break;
        }
        if (null != m_obj)
        {
            // Placed under babyTrans with unit scale and zero offset, so the prefab takes the
            // anchor's position and size.
            m_obj.transform.parent = babyTrans;
            m_obj.transform.localScale = Vector3.one;
            m_obj.transform.localPosition = Vector3.zero;

            m_obj.transform.GetComponent<Bone2D.Armature>().sortingOrder = 0;

            // The mouth's ice_dirty painter becomes the napkin WipeTool's first painter, which
            // ties the end-stage wipe to this character. EatIceCream calls Init on the same
            // painter before the last layer is eaten.
            var go = m_obj.transform.Find("root/hip/body/face/mouth_1/mouth_1/ice_dirty");
            var p = go.GetComponent<RenderTexturePainter>();
            tool.GetComponent<WipeTool>().painters[0] = p;
        }
    }


    void Update()
    {
        // Does nothing until PerLoad has finished.
        if (m_isLoadCompelete)
        {
            BgUniformMotion(cloud1.gameObject);
            BgUniformMotion(cloud2.gameObject);
            BgUniformMotion(cloud3.gameObject);


            // Starts a load for any jam renderer whose sprite is still empty.
            LoadFromListByActive(jamList, "IceCar/jam/jam_b_");

            // Outline feedback. During a drag, CheakCollidersUpdate outlines the layer that would
            // receive the item; otherwise all three outlines are reset to 0.
            if (m_beginDrag && m_tempTrans != null)
            {
                CheakCollidersUpdate(m_tempTrans);
            }
            else
            {
                iceCreamFly1.GetComponent<OutLine>().OnChangeByValue(0f);
                iceCreamFly2.GetComponent<OutLine>().OnChangeByValue(0f);
                iceCreamFly3.GetComponent<OutLine>().OnChangeByValue(0f);
            }

        }
    }

    /// <summary>
    /// Moves a cloud left by mbMoveSpeed each frame; Translate uses the object's own axes. Example:
    /// with BgFromV3.x = -10 and BgToV3 = (10, 2, 5), a cloud reaching x = -10.1 is placed at (10,
    /// 0, 0), because only BgToV3.x is kept.
    /// </summary>
    private void BgUniformMotion(GameObject obj)
    {
        obj.transform.Translate(new Vector3(-1, 0, 0) * mbMoveSpeed);
        if (obj.transform.localPosition.x <= BgFromV3.x)
        {
            obj.transform.localPosition = BgToV3;
            float x = obj.transform.localPosition.x;
            float y = 0f;
            float z = 0f;
            obj.transform.localPosition = new Vector3(x, y, z);
        }
    }

    /// <summary>
    /// Deactivates every active step panel; a null or empty list does nothing.
    /// </summary>
    private void SetAllStepHide()
    {
        if (allStepList == null || allStepList.Count <= 0) return;
        for (int i = 0; i < allStepList.Count; i++)
        {
            if (allStepList[i].activeSelf)
            {
                allStepList[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Activates one panel and leaves the others as they are; an out-of-range index or a null list
    /// is ignored.
    /// </summary>
    public void ShowOneStep(int index)
    {
        if (allStepList == null || index < 0 || index >= allStepList.Count) return;

        if (!allStepList[index].activeSelf)
        {
            allStepList[index].SetActive(true);
        }
    }

    #region 冰淇淋相关
    /// <summary>
    /// Adds or repaints a cone layer for each tap. The text after the tapped item's first '_' picks
    /// the image: a name of IceCream_4 gives icecream_4.png, and a name with no '_' uses the whole
    /// name. The item's Icon loads that image and a copy flies to the layer. On arrival the layer
    /// sprite takes the same image, pulses, then moves to its rest point over 1 s.
    /// </summary>
    public void ChangeIceCream(GameObject go)
    {
        if (!isClickIce) return;
        m_iceCreamClickCount++;

        //飞到相应冰淇淋体上的坐标点
        Vector3 flyPos = Vector3.one;
        //掉落后的坐标点
        Vector3 fallPos = Vector3.one;
        //飞行图
        SpriteRenderer flySpr = iceCreamFly1;
        // After the third tap the layer slot cycles: count 4 gives 4 % 3 = 1, count 5 gives 2, and
        // count 6 gives 0, which the next line turns into 3. Taps beyond three repaint an existing
        // layer rather than adding a fourth.
        int realIndex = m_iceCreamClickCount <= 3 ? m_iceCreamClickCount : m_iceCreamClickCount % 3;
        if (realIndex == 0) realIndex = 3;// 进来了说明 放置跌落的数量大于3
        switch (realIndex)
        {
            case 1:
                fallPos = new Vector3(-0.25f, 0.85f, 1f);
                flySpr = iceCreamFly1;
                break;
            case 2:
                fallPos = new Vector3(0.7f, 1.4f, 1f);
                flySpr = iceCreamFly2;
                break;
            case 3:
                fallPos = new Vector3(-0.35f, 2.5f, 1f);
                flySpr = iceCreamFly3;
                break;
            default: break;
        }
        // For the first three taps the icon lands 0.3 above the rest point and the layer then
        // drops into place; later taps land on the rest point itself. Example: second tap, fallPos
        // (0.7, 1.4, 1) and flyPos (0.7, 1.7, 1).
        flyPos = m_iceCreamClickCount <= 3 ? fallPos + new Vector3(0, 0.3f, 0) : fallPos;
        string index = go.name.Substring(go.name.IndexOf("_") + 1);
        //调用外部方法切换父体资源
        string path = "IceCar/icecream/icecream_" + index + ".png";
        //当前飞行的物体
        Transform ice1SprTrans = go.transform.Find("Icon");
        StartCoroutine(LoadTextureAndReplace(path, ice1SprTrans.GetComponent<SpriteRenderer>(),
            t =>
            {
                FlyIcon(go, flyPos,
                    i =>
                    {
                        flySpr.transform.localPosition = flyPos;
                        StartCoroutine(LoadTextureAndReplace("IceCar/icecream/icecream_" + i + ".png", flySpr));

                        // Pulse: the uniform scale goes to the current x plus 0.05 and back, 0.2 s
                        // each way, and only then does the drop to fallPos start.
                        Sequence seq = DOTween.Sequence();
                        Transform fallTrans = flySpr.transform;
                        seq.Append(fallTrans.DOScale(fallTrans.localScale.x + 0.05f, 0.2f));
                        seq.Append(fallTrans.DOScale(fallTrans.localScale.x, 0.2f));
                        seq.Play().OnComplete(() =>
                        {
                            fallTrans.DOLocalMove(fallPos, 1f);
                        });
                    },
                    flySpr.GetComponent<ParticleSystem>()
                );
            }
        ));
    }
    /// <summary>
    /// Flies a copy of go's Icon child from go's local position to target, in this transform's
    /// space, over 0.6 s; the tray item itself does not move. The copy is scaled to 0.35 and placed
    /// first among its siblings. On arrival, call receives the text after go's first '_', the copy
    /// is destroyed, and the optional particle plays with its sound.
    /// </summary>
    private void FlyIcon(GameObject go, Vector3 target, Action<string> call = null, ParticleSystem particle = null)
    {
        string index = go.name.Substring(go.name.IndexOf("_") + 1);
        //生成飞行物体
        Transform icon = GameObject.Instantiate(go.transform.Find("Icon"));
        icon.gameObject.SetActive(true);
        icon.SetParent(transform);
        icon.localScale = Vector3.one * 0.35f;
        icon.localPosition = go.transform.localPosition;
        icon.SetAsFirstSibling();
        icon.transform.DOLocalMove(target, 0.6f).OnComplete(() =>
        {
            if (call != null) call(index);
            Destroy(icon.gameObject);
            if (particle)
            {
                particle.Play();
                AudioManager.Instance.PlaySoundEffect("Tools/particle");
            }
        });
    }
    /// <summary>
    /// Loads url from the streaming-assets folder with WWW and, when sr is given, swaps its sprite.
    /// The old sprite is destroyed together with its texture only when it is not atlas-packed,
    /// since a packed sprite shares its texture; otherwise the reference is just cleared. The old
    /// sprite goes before the download result is checked. On success a full-texture sprite is
    /// assigned and callBack gets the texture; on error sr is left without a sprite and callBack
    /// gets null.
    /// </summary>
    private IEnumerator LoadTextureAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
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
                var texture = www.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;
                // The (0.5, 0.5) pivot keeps the image centred on the renderer's position whatever
                // the image size.
                if (sr) sr.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.one * 0.5f);
                texture.name = url;
                if (callBack != null) callBack(texture);
            }
            else
            {
                if (callBack != null) callBack(null);
            }
        }
        // Reached on both the success and the error path, so the request is always released.
        www.Dispose();
    }
    #endregion

    /// <summary>
    /// Routes a tap by case-sensitive substrings of the object's name. The checks are separate ifs,
    /// so a name that matches several keys (one containing both 'Jam' and 'K', for instance) runs
    /// several handlers. An object carrying a UIToolIconButton is passed to that button instead of
    /// being handled here.
    /// </summary>
    private void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        string strName = evt.pointerOnObject.name;
        if (strName.Contains("IceCream"))
        {
            UIToolIconButton uiB = evt.pointerOnObject.GetComponent<UIToolIconButton>();
            if (uiB == null)
                OnClickIceCream(evt.pointerOnObject);
            else
                uiB.OnPointerClickByOther();
        }
        if (strName.Contains("Jam"))
        {
            UIToolIconButton uiB = evt.pointerOnObject.GetComponent<UIToolIconButton>();
            if (uiB == null)
                OnClickJam(evt.pointerOnObject);
            else
                uiB.OnPointerClickByOther();
        }
        if (strName.Contains("furit"))
        {
            UIToolIconButton uiB = evt.pointerOnObject.GetComponent<UIToolIconButton>();
            if (uiB == null)
                OnClickFurit(evt.pointerOnObject);
            else
                uiB.OnPointerClickByOther();
        }
        if (strName.Contains("K"))
        {
            UIToolIconButton uiB = evt.pointerOnObject.GetComponent<UIToolIconButton>();
            if (uiB == null)
                OnClickK(evt.pointerOnObject);
            else
                uiB.OnPointerClickByOther();
        }
        if (strName.Contains("flag"))
        {
            UIToolIconButton uiB = evt.pointerOnObject.GetComponent<UIToolIconButton>();
            if (uiB == null)
                OnClickFlag(evt.pointerOnObject);
            else
                uiB.OnPointerClickByOther();
        }      
    }

    /// <summary>
    /// A flag tap made while the tutorial hand is showing hides the hand and shows the finish
    /// button; every tap then applies the flag.
    /// </summary>
    public void OnClickFlag(GameObject ob)
    {
        if (handTrans.gameObject.activeSelf)
        {
            handChangeOne(false);
            IceCarController.Instance.ui.ShowFinishBtn();
        }
        ChangeFlag(ob);
    }

    #region K相关
    /// <summary>
    /// Makes a K item draggable on its first tap by adding SpriteDrag and three handlers. A drop
    /// that CheakColliders accepts goes to KToIceCream, whose coroutine brings the item back
    /// itself. A missed drop tweens the item to m_oldPos over 1 s and reopens the tray.
    /// </summary>
    public void OnClickK(GameObject ob)
    {
        // Handlers are attached once, with the SpriteDrag; later taps find it and add nothing.
        if (ob.GetComponent<SpriteDrag>() != null) return;
        var sd = ob.AddComponent<SpriteDrag>();
        // Any drag hides a visible tutorial hand. Hiding goes through handChangeTwo(false), whose
        // StopAllCoroutines ends every coroutine on this component, not only the hand loop.
        sd.OnBeginDragAction += delegate(SpriteDrag obj)
        {
            m_beginDrag = true;
            m_tempTrans = obj.transform;
            if (handTrans.gameObject.activeSelf)
            {
                handChangeTwo(jamList, false);
            }
            if (m_dragCompelete)
            {
                IceCarController.Instance.ui.HideFinishBtn();
                // Order 31 draws the dragged item above the scene; after a missed drop it goes
                // back to 10.
                obj.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 31;
                TurnOffDragToList(kList, obj.gameObject.GetComponent<SpriteRenderer>());
                m_dragCompelete = false;
            }
        };
        sd.OnEndDragAction += delegate(SpriteDrag obj)
        {
            // Dragging stays off until the item is back in place; the return callback or
            // KToIceCreamStep turns it on again.
            obj.enabled = false;
            m_tempTrans = null;
            m_beginDrag = false;


            // Leaves IceCarController.iceColliderName set to the chosen layer's range name, or
            // empty when no existing layer was hit.
            CheakColliders(obj.transform);
            //有收到碰撞回调，则进入此逻辑
            if (!string.IsNullOrEmpty(IceCarController.Instance.iceColliderName))
            {
                KToIceCream(IceCarController.Instance.iceColliderName, obj.transform.gameObject);
            }
            else
            {
                obj.transform.DOLocalMove(m_oldPos, 1f).OnComplete(() =>
                {
                    obj.enabled = true;
                    if (!m_dragCompelete)
                    {
                        TurnOnDragToList(kList);
                        m_dragCompelete = true;
                        obj.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10;
                        // After a miss, the finish button reappears only if this step already has
                        // a placement.
                        if (m_jamCompelete)
                        {
                            IceCarController.Instance.ui.ShowFinishBtn();
                        }
                    }
                });
            }
        };
        // Runs before the drag moves anything, so m_oldPos holds the tray position used by the
        // return tween.
        sd.OnPrevBeginDragAction += delegate(SpriteDrag obj)
        {
            m_oldPos = sd.transform.localPosition;

        };
    }
    #endregion
    #region 做出相应反应
    /// <summary>
    /// Fruit counterpart of OnClickK. ListenEventByFurit wires the handlers, and each drag also
    /// leaves a clone in the tray.
    /// </summary>
    public void OnClickFurit(GameObject ob)
    {
        // Handlers are attached once, with the SpriteDrag; later taps find it and add nothing.
        if (ob.GetComponent<SpriteDrag>() != null) return;
        var sd = ob.AddComponent<SpriteDrag>();
        ListenEventByFurit(sd);
    }
    #endregion

    #region 酱汁相关
    /// <summary>
    /// Jam counterpart of OnClickK, with the same session rules; accepted drops go to
    /// JamToIceCream, whose pour coroutine brings the jar back.
    /// </summary>
    public void OnClickJam(GameObject ob)
    {
        // Handlers are attached once, with the SpriteDrag; later taps find it and add nothing.
        if (ob.GetComponent<SpriteDrag>() != null) return;
        var sd = ob.AddComponent<SpriteDrag>();
        sd.OnBeginDragAction += delegate(SpriteDrag obj)
        {
            m_beginDrag = true;
            m_tempTrans = obj.transform;
            if (handTrans.gameObject.activeSelf)
            {
                handChangeTwo(jamList, false);
            }
            if (m_dragCompelete)
            {
                IceCarController.Instance.ui.HideFinishBtn();
                obj.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 31;
                TurnOffDragToList(jamList, obj.gameObject.GetComponent<SpriteRenderer>());
                m_dragCompelete = false;
            }
        };
        sd.OnEndDragAction += delegate(SpriteDrag obj)
        {
            obj.enabled = false;
            m_tempTrans = null;
            m_beginDrag = false;
            CheakColliders(obj.transform);
            //有收到碰撞回调，则进入此逻辑
            if (!string.IsNullOrEmpty(IceCarController.Instance.iceColliderName))
            {
                JamToIceCream(IceCarController.Instance.iceColliderName, obj.transform.gameObject);
            }
            else
            {
                obj.transform.DOLocalMove(m_oldPos, 1f).OnComplete(() =>
                {
                    obj.enabled = true;
                    if (!m_dragCompelete)
                    {
                        TurnOnDragToList(jamList);
                        m_dragCompelete = true;
                        obj.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10;
                        if (m_jamCompelete)
                        {
                            IceCarController.Instance.ui.ShowFinishBtn();
                        }
                    }
                });
            }
        };
        sd.OnPrevBeginDragAction += delegate(SpriteDrag obj)
        {
            m_oldPos = sd.transform.localPosition;

        };
    }
    #endregion

    #region 冰激凌盒子相关
    /// <summary>
    /// The first cone tap made while the tutorial hand is showing hides the hand and shows the
    /// finish button; every accepted tap adds or repaints a layer.
    /// </summary>
    public void OnClickIceCream(GameObject obj)
    {
        if (handTrans.gameObject.activeSelf)
        {
            handChangeOne(false);
            IceCarController.Instance.ui.ShowFinishBtn();
        }
        ChangeIceCream(obj);
    }
    #endregion

    #region 教学小手板块
    /// <summary>
    /// Passing true restarts the cone-step hand loop. Passing false hides the hand and calls
    /// StopAllCoroutines, which also ends any other coroutine running on this component, such as
    /// pending texture loads.
    /// </summary>
    public void handChangeOne(bool step1Hand = true)
    {
        if (step1Hand)
        {
            handTrans.gameObject.SetActive(true);
            handTrans.DOKill();
            StartCoroutine(handChangeByOne());
        }
        else
        {
            StopAllCoroutines();
            handTrans.DOKill();
            handTrans.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// One cycle takes about 3 s. The hand jumps to a random spot and fades in over 1 s while its
    /// scale pulses between 0.6 and 0.65. It fades out after 2 s, and 1 s later the next cycle
    /// starts as a new coroutine.
    /// </summary>
    private IEnumerator handChangeByOne()
    {
        // Integer Random.Range excludes 6, so the draw is 0 to 5; a draw past the list's last
        // index ends the loop here.
        int random = UnityEngine.Random.Range(0, 6);
        if (handPosList == null || handPosList.Count <= 0 || random < 0 || random >= handPosList.Count)
        {
            yield break;
        }
        handTrans.localPosition = handPosList[random];
        handTrans.GetComponent<SpriteRenderer>().DOFade(1f, 1f);
        // Old tweens are killed before the scale is reset, so pulses from earlier cycles do not
        // stack.
        handTrans.transform.DOKill();
        handTrans.localScale = Vector3.one * 0.6f;
        float scaleSize = handTrans.localScale.x + 0.05f;
        handTrans.DOScale(scaleSize, 0.5f).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(2f);
        handTrans.GetComponent<SpriteRenderer>().DOFade(0f, 1f);
        yield return new WaitForSeconds(1f);
        StartCoroutine(handChangeByOne());
    }

    /// <summary>
    /// Drag-step version of handChangeOne: passing true shows the hand looping over fingerList;
    /// passing false hides it, with the same component-wide StopAllCoroutines.
    /// </summary>
    public void handChangeTwo(List<SpriteRenderer> fingerList, bool step2Hand = true)
    {
        if (step2Hand)
        {
            handTrans.gameObject.SetActive(true);
            handTrans.DOKill();
            StartCoroutine(handChangeByTwo(fingerList));
        }
        else
        {
            StopAllCoroutines();
            handTrans.DOKill();
            handTrans.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Each cycle starts the hand on a random item of fingerList and sends it to the drop zone of
    /// the top existing layer over 3 s, restarting the move endlessly. Example: after two cone taps
    /// it heads for triggerRangeList[1]; with no taps, targetPos stays at zero.
    /// </summary>
    private IEnumerator handChangeByTwo(List<SpriteRenderer> fingerList)
    {
        int random = UnityEngine.Random.Range(0, 6);
        if (fingerList == null || fingerList.Count <= 0 || random < 0 || random >= fingerList.Count)
        {
            yield break;
        }
        handTrans.DOKill();
        handTrans.localPosition = fingerList[random].transform.localPosition;
        handTrans.GetComponent<SpriteRenderer>().DOFade(1f, 1f);
        Vector3 targetPos = Vector3.zero;
        if (m_iceCreamClickCount == 1 && triggerRangeList != null && (triggerRangeList[0] != null))
        {
            targetPos = triggerRangeList[0].transform.localPosition;
        }
        if (m_iceCreamClickCount == 2 && triggerRangeList != null && (triggerRangeList[1] != null))
        {
            targetPos = triggerRangeList[1].transform.localPosition;
        }
        if (m_iceCreamClickCount >= 3 && triggerRangeList != null && (triggerRangeList[2] != null))
        {
            targetPos = triggerRangeList[2].transform.localPosition;
        }
        handTrans.DOLocalMove(targetPos, 3f).SetLoops(-1);

        yield return new WaitForSeconds(2f);

        handTrans.GetComponent<SpriteRenderer>().DOFade(0f, 1f);
        yield return new WaitForSeconds(1f);
        StartCoroutine(handChangeByTwo(fingerList));
    }
    #endregion

    /// <summary>
    /// Slides the current panel to x = -12 over 1 s, then deactivates it; at the same time the next
    /// panel is activated and slides to x = 0. When the next panel arrives, its items get trigger
    /// colliders and the controller state changes: 1 jam, 2 fruit, 3 K, 4 flag. Steps 2 to 4 clear
    /// m_jamCompelete so the finish button waits for a new placement; entering step 1 leaves it
    /// unchanged.
    /// </summary>
    public void GoToNextStep(int curStep)
    {
        int nextStep = curStep + 1;
        if (allStepList == null || allStepList.Count <= 0 || curStep < 0 || curStep >= handPosList.Count) return;
        AudioManager.Instance.PlaySoundEffect("Tools/fly");
        allStepList[curStep].transform.DOLocalMove(new Vector3(-12, 0, 0), 1f).OnComplete(() =>
        {
            allStepList[curStep].SetActive(false);
        });
        if (nextStep < 0 || nextStep >= handPosList.Count) return;

        allStepList[nextStep].SetActive(true);
        allStepList[nextStep].transform.DOLocalMove(Vector3.zero, 1f).OnComplete(() =>
        {
            switch (nextStep)
            {
                case 1:
                    AddListConllider2D(jamList);
                    IceCarController.Instance.ChangeState(IceCarState.step2Jam);
                    break;
                case 2:
                    // Fruit gets box colliders, toggled by the BY helpers; jam, K and flags get
                    // polygon colliders, toggled by SetDragAboutComEnable.
                    AddListConllider2DByFruit(furitList);
                    IceCarController.Instance.ChangeState(IceCarState.step3Fruit);
                    m_jamCompelete = false;
                    break;
                case 3:
                    AddListConllider2D(kList);
                    IceCarController.Instance.ChangeState(IceCarState.step4K);
                    m_jamCompelete = false;
                    break;
                case 4:
                    AddListConllider2D(flagList);
                    IceCarController.Instance.ChangeState(IceCarState.step5Flag);
                    m_jamCompelete = false;
                    break;
            }            
        });
    }

    #region 酱汁
    /// <summary>
    /// Starts a pour onto the layer named by colliderName when that layer exists. The six
    /// conditions are mutually exclusive, so at most one pour starts. The range number becomes the
    /// layer index whenever the click count covers it: count 3 with TriggerRange2 gives layer 2.
    /// The method returns at once while IceCarController.isCurCollider is set, and an accepted pour
    /// locks the jar and puts it at sorting order 18.
    /// </summary>
    public void JamToIceCream(string colliderName, GameObject toolObj)
    {
        if (IceCarController.Instance.isCurCollider) return;
        if (colliderName.Equals("TriggerRange1") && m_iceCreamClickCount==1)
        {            
            SetDragAboutComEnable(toolObj,false);
            toolObj.GetComponent<SpriteRenderer>().sortingOrder = 18;
            StartCoroutine(JamToIceCreamStep(toolObj.transform,1));
        }
        if (colliderName.Equals("TriggerRange2") && m_iceCreamClickCount == 2)
        {
            SetDragAboutComEnable(toolObj, false);
            toolObj.GetComponent<SpriteRenderer>().sortingOrder = 18;
            StartCoroutine(JamToIceCreamStep(toolObj.transform, 2));
        }
        if (colliderName.Equals("TriggerRange3") && m_iceCreamClickCount >= 3)
        {
            SetDragAboutComEnable(toolObj, false);
            toolObj.GetComponent<SpriteRenderer>().sortingOrder = 18;
            StartCoroutine(JamToIceCreamStep(toolObj.transform, 3));
        }
        //==========================================
        //2,1
        if (colliderName.Equals("TriggerRange1") && m_iceCreamClickCount == 2)
        {
            SetDragAboutComEnable(toolObj, false);
            toolObj.GetComponent<SpriteRenderer>().sortingOrder = 18;
            StartCoroutine(JamToIceCreamStep(toolObj.transform, 1));
        }

        //3,1
        if (colliderName.Equals("TriggerRange1") && m_iceCreamClickCount >= 3)
        {
            SetDragAboutComEnable(toolObj, false);
            toolObj.GetComponent<SpriteRenderer>().sortingOrder = 18;
            StartCoroutine(JamToIceCreamStep(toolObj.transform, 1));
        }

        if (colliderName.Equals("TriggerRange2") && m_iceCreamClickCount >= 3)
        {
            SetDragAboutComEnable(toolObj, false);
            toolObj.GetComponent<SpriteRenderer>().sortingOrder = 18;
            StartCoroutine(JamToIceCreamStep(toolObj.transform, 2));
        }        
    }

    /// <summary>
    /// Pours jam from the jar onto layer index. subIndex is the text after the first 'm' of the
    /// jar's name ('Jam2' gives '2'), which picks jam_b_2_2.png for the tilted jar, jam_b_2.png for
    /// the upright jar and jam_2.png for the layer. The jar moves to the pour point (1 s), tilts
    /// 135 degrees (1 s) and switches to its tilted image; then a copy of the layer's jam child
    /// fades in over 3 s.
    /// </summary>
    private IEnumerator JamToIceCreamStep(Transform targetTrans,int index)
    {     
        Vector3 pourPos = Vector3.zero;
        SpriteRenderer jamSpr = iceCreamFly1;
        switch (index)
        {
            // Pour points sit above each layer so the tilted jar's spout lines up with it; they
            // match the K pour points.
            case 1: pourPos = new Vector3(0.5f, 3.35f, 0f);
                jamSpr = iceCreamFly1;
                break;
            case 2:
                pourPos = new Vector3(1.5f, 3.88f, 0f);
                jamSpr = iceCreamFly2;
                break;
            case 3:
                pourPos = new Vector3(0.4f, 4.7f, 0f);
                jamSpr = iceCreamFly3;
                break;
            default: break;
        }
        string subIndex = targetTrans.name.Substring(targetTrans.name.IndexOf("m") + 1);
        //图标出现在冰淇淋饼上      
        targetTrans.DOLocalMove(pourPos, 1f).OnComplete(() =>
        {
            targetTrans.DOLocalRotate(new Vector3(0, 0, 135), 1).OnComplete(() =>
            {
                string p1 = "IceCar/jam/jam_b_" + subIndex + "_2.png";
                StartCoroutine(LoadTextureAndReplace(p1, targetTrans.GetComponent<SpriteRenderer>(),
                    t =>
                    {
                        targetTrans.GetComponentInChildren<ParticleSystem>().Play();
                        AudioManager.Instance.PlaySoundEffect("Tools/Jam");
                        //图标需要替换成相应的酱汁图片
                        string p = "IceCar/jam/jam_" + subIndex + ".png";
                        //需要克隆的原目标
                        GameObject oriObj = jamSpr.transform.Find("jam").gameObject;

                        //克隆体
                        GameObject cloneObj = GameObject.Instantiate(oriObj);
                        m_curJamObj = cloneObj;
                        cloneObj.transform.parent = oriObj.transform.parent;
                        cloneObj.transform.localEulerAngles = Vector3.zero;
                        cloneObj.transform.localScale = Vector3.one;                       
                        // Each pour uses a new, smaller z than every earlier piece, so copies on
                        // the same layer never share a depth.
                        m_jamBase -= 0.001f;
                        cloneObj.transform.localPosition = new Vector3(-0.05f, 0.24f, m_jamBase);
                        StartCoroutine(LoadTextureAndReplace(p, cloneObj.GetComponent<SpriteRenderer>(), t2 =>
                        {
                            var fadeTween01 = cloneObj.GetComponent<SpriteRenderer>().DOFade(1f, 3f);
                            fadeTween01.OnComplete(() =>
                            {
                                jamSpr.GetComponent<ParticleSystem>().Play();
                                AudioManager.Instance.PlaySoundEffect("Tools/particle");
                                // The layer's earlier jam copy is destroyed and the new one
                                // recorded, so each layer shows one jam image at a time.
                                var dicList = m_jamDic[index];
                                for (int i = 0; i < dicList.Count; i++)
                                {
                                    var subObj = dicList[i];
                                    dicList.Remove(dicList[i]);
                                    DestroyImmediate(subObj);
                                    subObj = null;
                                }
                                m_jamDic[index].Add(m_curJamObj);
                            });
                        })); 
                    }));                
            });
        });

        // The return runs on fixed waits, not on the pour chain. Five seconds after the start the
        // stream particle stops, and 0.2 s later the jar tilts back, reloads its upright image and
        // returns to m_oldPos. It then reopens the jam tray and marks the step complete.
        yield return new WaitForSeconds(5f);
        //图标需要归位并恢复原图
        targetTrans.GetComponentInChildren<ParticleSystem>().Stop();
        yield return new WaitForSeconds(0.2f);
        targetTrans.DOLocalRotate(Vector3.zero, 1).OnComplete(() =>
        {
            string p2 = "IceCar/jam/jam_b_" + subIndex + ".png";
            StartCoroutine(LoadTextureAndReplace(p2, targetTrans.GetComponent<SpriteRenderer>(),
                t =>
                {
                    targetTrans.DOLocalMove(m_oldPos, 1f).OnComplete(() =>
                    {
                        targetTrans.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10;
                        m_dragCompelete = true;
                        TurnOnDragToList(jamList);
                        IceCarController.Instance.ui.ShowFinishBtn();
                        m_jamCompelete = true;
                        targetTrans.GetComponent<SpriteDrag>().enabled = true;
                    });
                }));
        });        

    }

    /// <summary>
    /// Adds a trigger PolygonCollider2D to each item that has none and leaves existing colliders
    /// untouched. Added to an object with a sprite, the collider takes its outline from that
    /// sprite.
    /// </summary>
    private void AddListConllider2D(List<SpriteRenderer> loadSpriteList)
    {
        if (loadSpriteList == null || loadSpriteList.Count <= 0) return;
        for (int i = 0; i < loadSpriteList.Count; i++)
        {
            var pol = loadSpriteList[i].gameObject.GetComponent<PolygonCollider2D>();
            if (null == pol)
            {
                var tempPol = loadSpriteList[i].gameObject.AddComponent<PolygonCollider2D>();
                tempPol.isTrigger = true;
            }
        }
    }

    /// <summary>
    /// Makes sure each fruit has a trigger BoxCollider2D, then resets it to a centred 1.8 by 0.8
    /// box, whether the collider was just added or already there.
    /// </summary>
    private void AddListConllider2DByFruit(List<SpriteRenderer> loadSpriteList)
    {
        if (loadSpriteList == null || loadSpriteList.Count <= 0) return;
        for (int i = 0; i < loadSpriteList.Count; i++)
        {
            var pol = loadSpriteList[i].gameObject.GetComponent<BoxCollider2D>();
            if (null == pol)
            {
                pol = loadSpriteList[i].gameObject.AddComponent<BoxCollider2D>();
            }
            pol.isTrigger = true;
            pol.size = new Vector2(1.8f, 0.8f);
            pol.offset = Vector2.zero;
        }
    }

    /// <summary>
    /// Re-enables the polygon collider and SpriteDrag of every item in the list; a missing
    /// component is skipped.
    /// </summary>
    private void TurnOnDragToList(List<SpriteRenderer> loadSpriteList)
    {
        if (loadSpriteList == null || loadSpriteList.Count <= 0) return;
        for (int i = 0; i < loadSpriteList.Count; i++)
        {
            SetDragAboutComEnable(loadSpriteList[i].gameObject);
        }
    }
    /// <summary>
    /// Disables every item except spr, so only the dragged one responds during a session.
    /// </summary>
    private void TurnOffDragToList(List<SpriteRenderer> loadSpriteList, SpriteRenderer spr)
    {
        if (loadSpriteList == null || loadSpriteList.Count <= 0) return;
        for (int i = 0; i < loadSpriteList.Count; i++)
        {
            if (loadSpriteList[i] != spr)
            {
                SetDragAboutComEnable(loadSpriteList[i].gameObject, false);
            }
        }
    }
    /// <summary>
    /// Toggles the two components a jam, K or flag item needs to be picked and dragged; fruit uses
    /// SetDragAboutComEnableBY because its collider is a BoxCollider2D.
    /// </summary>
    private void SetDragAboutComEnable(GameObject obj, bool isEnable = true)
    {
        var ip = obj.GetComponent<PolygonCollider2D>();
        if (null != ip)
        {
            ip.enabled = isEnable;
        }
        var sp = obj.GetComponent<SpriteDrag>();
        if (null != sp)
        {
            sp.enabled = isEnable;
        }
    }
    private void LoadListListen(List<SpriteRenderer> loadSpriteList)
    {
        if (loadSpriteList == null || loadSpriteList.Count <= 0) return;
        for (int i = 0; i < loadSpriteList.Count; i++)
        {
            SpriteDrag sd = loadSpriteList[i].gameObject.GetComponent<SpriteDrag>();
            if (null != sd)
            {
                sd.OnBeginDragAction += delegate(SpriteDrag obj)
                {
                    m_beginDrag = true;
                    m_tempTrans = obj.transform;
                    if (handTrans.gameObject.activeSelf)
                    {
                        handChangeTwo(loadSpriteList, false);
                    }
                    if (m_dragCompelete)
                    {
                        IceCarController.Instance.ui.HideFinishBtn();
                        obj.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 31;
                        TurnOffDragToList(loadSpriteList, obj.gameObject.GetComponent<SpriteRenderer>());
                        m_dragCompelete = false;
                    }
                };
                sd.OnEndDragAction += delegate(SpriteDrag obj)
                {
                    obj.enabled = false;
                    m_tempTrans = null;
                    m_beginDrag = false;
                    CheakColliders(obj.transform);
                    //有收到碰撞回调，则进入此逻辑
                    if (!string.IsNullOrEmpty(IceCarController.Instance.iceColliderName))
                    {
                        if (obj.name.Contains("Jam"))
                        {
                            JamToIceCream(IceCarController.Instance.iceColliderName, obj.transform.gameObject);
                        }
                        if (obj.name.Contains("K"))
                        {
                            KToIceCream(IceCarController.Instance.iceColliderName, obj.transform.gameObject);
                        }
                    }
                    else
                    {
                        obj.transform.DOLocalMove(m_oldPos, 1f).OnComplete(() =>
                        {
                            obj.enabled = true;
                            if (!m_dragCompelete)
                            {
                                TurnOnDragToList(loadSpriteList);
                                m_dragCompelete = true;
                                obj.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10;
                                if (m_jamCompelete)
                                {
                                    IceCarController.Instance.ui.ShowFinishBtn();
                                }
                            }
                        });
                    }
                };
                sd.OnPrevBeginDragAction += delegate(SpriteDrag obj)
                {
                    m_oldPos = sd.transform.localPosition;
                };
            }
        }
    }
    private IEnumerator DelayEndDrag(SpriteDrag obj, List<SpriteRenderer> loadSpriteList)
    {
        //等待冰激凌生长动效时间
        yield return new WaitForSeconds(0.52f);
        if (!m_dragCompelete)
        {
            TurnOnDragToList(loadSpriteList);
            m_dragCompelete = true;
            obj.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10;
            if (m_jamCompelete)
            {
                IceCarController.Instance.ui.ShowFinishBtn();
            }
        }
    }
    #endregion
    #region 水果
    private void LoadListListenByFurit(List<SpriteRenderer> loadSpriteList)
    {
        if (loadSpriteList == null || loadSpriteList.Count <= 0) return;
        for (int i = 0; i < loadSpriteList.Count; i++)
        {
            SpriteDrag sd = loadSpriteList[i].gameObject.GetComponent<SpriteDrag>();
            if (null != sd)
            {
                ListenEventByFurit(sd);
            }
        }
    }
    /// <summary>
    /// Wires fruit drags. Unlike jam and K, the dragged fruit leaves a clone at its tray spot, so
    /// the tray never runs out, and the dragged fruit itself is what ends up on the cone.
    /// </summary>
    private void ListenEventByFurit(SpriteDrag sd)
    {
        sd.OnBeginDragAction += delegate(SpriteDrag obj)
        {
            m_tempTrans = obj.transform;
            m_beginDrag = true;
            if (m_dragCompelete)
            {
                IceCarController.Instance.ui.HideFinishBtn();
                handChangeTwo(furitList, false);
                // Instantiate copies the components, SpriteDrag included, but a SpriteDrag's
                // handlers are subscribed here in code, so the clone's SpriteDrag is wired again
                // below.
                GameObject itemObj = GameObject.Instantiate(obj.gameObject);
                itemObj.transform.parent = obj.transform.parent;
                itemObj.transform.localPosition = obj.transform.localPosition;
                itemObj.transform.localEulerAngles = Vector3.zero;
                itemObj.transform.localScale = Vector3.one;
                itemObj.name = obj.name;

                if (null != itemObj.GetComponent<UIToolIconButton> ()) {
                    GameObject.Destroy(itemObj.GetComponent<UIToolIconButton>());
                }
                furitList.Add(itemObj.GetComponent<SpriteRenderer>());
                // Only the first clone of a session is kept here; FuritFallDown clears the field
                // on success, so the next session records its own clone.
                if (null == m_cObj)
                {
                    m_cObj = itemObj;
                }
                SpriteDrag sd1 = itemObj.GetComponent<SpriteDrag>();
                if (sd1 != null)
                {
                    ListenEventByFurit(sd1);
                }
                obj.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 31;
                // Locks every other fruit, the new clone included, through its box collider and
                // SpriteDrag.
                TurnOffDragToListBY(furitList, obj.gameObject.GetComponent<SpriteRenderer>());
                m_dragCompelete = false;
            }
        };
        sd.OnEndDragAction += delegate(SpriteDrag obj)
        {
            obj.enabled = false;
            m_tempTrans = null;
            m_beginDrag = false;
            CheakColliders(obj.transform);
            //有收到碰撞回调，则进入此逻辑
            if (!string.IsNullOrEmpty(IceCarController.Instance.iceColliderName))
            {
                if (obj.name.Contains("furit"))
                {
                    IceCarController.Instance.view.FuritToIceCream(IceCarController.Instance.iceColliderName, obj.transform.gameObject);
                }
            }
            else
            {
                obj.transform.DOLocalMove(m_oldPos, 1f).OnComplete(() =>
                {
                    obj.enabled = true;
                    if (!m_dragCompelete)
                    {
                        // On a missed drop the original returns to its tray spot, so the clone
                        // made at drag start is taken out of furitList and destroyed.
                        if (null != m_cObj)
                        {
                            var sr = m_cObj.GetComponent<SpriteRenderer>();
                            if (null != sr)
                            {
                                furitList.Remove(sr);
                            }
                            GameObject.DestroyImmediate(m_cObj);
                            m_cObj = null;
                        }
                        TurnOnDragToListBY(furitList);
                        m_dragCompelete = true;
                        if (null != obj && (obj.gameObject.GetComponent<SpriteRenderer>() != null))
                        {
                            // A fruit that comes back to the tray rests at sorting order 12.
                            obj.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 12;
                        }
                        if (m_jamCompelete)
                        {
                            IceCarController.Instance.ui.ShowFinishBtn();
                        }
                    }
                });
            }
        };
        sd.OnPrevBeginDragAction += delegate(SpriteDrag obj)
        {
            m_oldPos = obj.transform.localPosition;

        };
    }
    /// <summary>
    /// Same range-to-layer mapping and mutual exclusion as JamToIceCream, but with no isCurCollider
    /// check; FuritFallDown does the placement.
    /// </summary>
    public void FuritToIceCream(string colliderName, GameObject toolObj)
    {
        if (colliderName.Equals("TriggerRange1") && m_iceCreamClickCount == 1)
        {
            FuritFallDown(toolObj,1);
        }
        if (colliderName.Equals("TriggerRange2") && m_iceCreamClickCount == 2)
        {
            FuritFallDown(toolObj, 2);
        }
        if (colliderName.Equals("TriggerRange3") && m_iceCreamClickCount >= 3)
        {
            FuritFallDown(toolObj, 3);
        }
        //==========================================
        //2,1
        if (colliderName.Equals("TriggerRange1") && m_iceCreamClickCount == 2)
        {
            FuritFallDown(toolObj, 1);
        }

        //3,1
        if (colliderName.Equals("TriggerRange2") && m_iceCreamClickCount >= 3)
        {
            FuritFallDown(toolObj, 2);
        }

        if (colliderName.Equals("TriggerRange1") && m_iceCreamClickCount >= 3)
        {
            FuritFallDown(toolObj, 1);
        }
    }
    /// <summary>
    /// Places a dropped fruit on layer index where it was released. The fruit is locked and taken
    /// out of furitList, so later tray locking and unlocking skips it. It is then parented to the
    /// layer, given a new z and a sorting order tied to the layer, and the step is marked complete.
    /// </summary>
    private void FuritFallDown(GameObject obj, int index)
    {
        SpriteRenderer jamSpr = iceCreamFly1;
        switch (index)
        {
            case 1:
                jamSpr = iceCreamFly1;
                break;
            case 2:
                jamSpr = iceCreamFly2;
                break;
            case 3:
                jamSpr = iceCreamFly3;
                break;
            default: break;
        }
        SetDragAboutComEnableBY(obj, false);
        furitList.Remove(obj.GetComponent<SpriteRenderer>());
        Vector3 p = obj.transform.localPosition;
        // A zero-length tween to the fruit's own position; it only makes the rest run in DOTween's
        // completion callback.
        obj.transform.DOLocalMove(p, 0).OnComplete(() =>
              {
                  m_cObj = null;
                  // Sorting orders 3, 4 and 5 for layers 1, 2 and 3, so fruit on a higher layer is
                  // drawn over fruit on a lower one.
                  if (index == 1)
                  {
                      obj.GetComponent<SpriteRenderer>().sortingOrder = 3;
                  }
                  if (index == 2)
                  {
                      obj.GetComponent<SpriteRenderer>().sortingOrder = 4;
                  }
                  if (index == 3)
                  {
                      obj.GetComponent<SpriteRenderer>().sortingOrder = 5;
                  }

                  // Assigning parent keeps the world position, so the fruit stays exactly where it
                  // was dropped; only its z is replaced.
                  obj.transform.parent = jamSpr.transform;
                  float x = obj.transform.localPosition.x;
                  float y = obj.transform.localPosition.y;
                  m_jamBase -= 0.01f;
                  float z = m_jamBase;
                  obj.transform.localPosition = new Vector3(x, y, z);

                  jamSpr.GetComponent<ParticleSystem>().Play();
                  AudioManager.Instance.PlaySoundEffect("Tools/particle");
                  TurnOnDragToListBY(furitList);
                  m_dragCompelete = true;
                  IceCarController.Instance.ui.ShowFinishBtn();
                  m_jamCompelete = true;
              });
    }
    #endregion
    #region K
    /// <summary>
    /// Same mapping as the jam and fruit versions. Layer 1 drops made with count 1 or 2 first call
    /// StopAllCoroutines, ending the hand loop and any other coroutine running here; the other
    /// accepted drops leave them running.
    /// </summary>
    public void KToIceCream(string colliderName, GameObject toolObj)
    {
        if (colliderName.Equals("TriggerRange1") && m_iceCreamClickCount == 1)
        {
            StopAllCoroutines();
            StartCoroutine(KToIceCreamStep(toolObj.transform, 1));
        }
        if (colliderName.Equals("TriggerRange2") && m_iceCreamClickCount == 2)
        {
            StartCoroutine(KToIceCreamStep(toolObj.transform, 2));
        }
        if (colliderName.Equals("TriggerRange3") && m_iceCreamClickCount >= 3)
        {
            StartCoroutine(KToIceCreamStep(toolObj.transform, 3));
        }
        //2,1
        if (colliderName.Equals("TriggerRange1") && m_iceCreamClickCount == 2)
        {
            StopAllCoroutines();
            StartCoroutine(KToIceCreamStep(toolObj.transform, 1));
        }

        //3,1
        if (colliderName.Equals("TriggerRange2") && m_iceCreamClickCount >= 3)
        {
            StartCoroutine(KToIceCreamStep(toolObj.transform, 2));
        }

        if (colliderName.Equals("TriggerRange1") && m_iceCreamClickCount >= 3)
        {
            StartCoroutine(KToIceCreamStep(toolObj.transform, 1));
        }
    }
    /// <summary>
    /// Puts a K piece on layer index. It clones the layer's k child at the original's x and y with
    /// a new z, loads the K image into the clone, and moves the dragged item over the layer (0.5 s)
    /// and tilts it 135 degrees (0.5 s). About 2 s later it shows the clone, tilts back, returns to
    /// m_oldPos and reopens the K tray.
    /// </summary>
    private IEnumerator KToIceCreamStep(Transform targetTrans, int index)
    {
        SetDragAboutComEnable(targetTrans.gameObject, false);
        Vector3 pourPos = Vector3.zero;
        SpriteRenderer jamSpr = iceCreamFly1;
        switch (index)
        {
            case 1:
                pourPos = new Vector3(0.5f , 3.35f, 0);
                jamSpr = iceCreamFly1;
                break;
            case 2:
                pourPos = new Vector3(1.5f , 3.88f, 0f);
                jamSpr = iceCreamFly2;
                break;
            case 3:
                pourPos = new Vector3(0.4f, 4.7f, 0f);
                jamSpr = iceCreamFly3;
                break;
            default: break;
        }
        //需要克隆的原目标
        Transform oriTrans = jamSpr.transform.Find("k");
        //克隆体
        Transform cloneTrans = GameObject.Instantiate(oriTrans);
        cloneTrans.parent = oriTrans.parent;
        cloneTrans.localScale = Vector3.one;
        cloneTrans.localEulerAngles = Vector4.zero;
        m_jamBase -= 0.01f;
        float x = oriTrans.localPosition.x;
        float y = oriTrans.localPosition.y;
        float z = m_jamBase;
        cloneTrans.localPosition = new Vector3(x, y, z);


        // Text after the first 'K' of the item's name picks the image: an item named K3 gives
        // IceCar/k/k_3.png.
        string subIndex = targetTrans.name.Substring(targetTrans.name.IndexOf("K") + 1);
        string kName = "IceCar/k/k_" + subIndex + ".png";
        StartCoroutine(LoadTextureAndReplace(kName, cloneTrans.gameObject.GetComponent<SpriteRenderer>()));
        yield return new WaitForSeconds(0.1f);
        //图标出现在冰淇淋饼上      
        targetTrans.DOLocalMove(pourPos, 0.5f).OnComplete(() =>
        {
            targetTrans.DOLocalRotate(new Vector3(0, 0, 135), 0.5f).OnComplete(() =>
            {
                // After tilting, the item bobs 0.5 up and down until the DOKill two seconds later.
                targetTrans.DOLocalMoveY(targetTrans.localPosition.y + 0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            });

        });

        yield return new WaitForSeconds(2f);
        // Kills every tween on the item, including a move or tilt that has not yet finished,
        // before the return tweens start.
        targetTrans.DOKill();
        AudioManager.Instance.PlaySoundEffect("Tools/suger");
        // The clone becomes visible only now, timed with the sound, although its image began
        // loading about 2 s earlier.
        cloneTrans.gameObject.SetActive(true);
        targetTrans.DOLocalRotate(Vector3.zero, 0.5f).OnComplete(() =>
        {
            targetTrans.DOLocalMove(m_oldPos, 0.5f).OnComplete(() =>
            {
                
                // A returned K item rests at sorting order 14, and its drag is re-enabled both
                // through the list and directly.
                targetTrans.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 14;
                m_dragCompelete = true;
                //关键需要将k设置成相应
                TurnOnDragToList(kList);
                IceCarController.Instance.ui.ShowFinishBtn();
                m_jamCompelete = true;
                jamSpr.GetComponent<ParticleSystem>().Play();
                AudioManager.Instance.PlaySoundEffect("Tools/particle");
                targetTrans.GetComponent<SpriteDrag>().enabled = true;
            });
        });

    }
    #endregion

    #region 旗子
    /// <summary>
    /// Sends a flag to the top existing layer. The slot is the click count capped at 3, and 0 also
    /// maps to 3 (count 0 gives 3, count 2 gives 2, count 7 gives 3). The text after the flag's
    /// first 'g' picks the image: 'flag2' gives IceCar/flag/2.png. The tray Icon loads it, a copy
    /// flies to 1 above the layer, and the layer's flag child takes the image and pulses 0.05 up
    /// and back.
    /// </summary>
    public void ChangeFlag(GameObject go)
    {
        SpriteRenderer flySpr = iceCreamFly1;
        int realIndex = m_iceCreamClickCount < 3 ? m_iceCreamClickCount : 3;
        if (realIndex == 0) realIndex = 3;
        switch (realIndex)
        {
            case 1:
                flySpr = iceCreamFly1;
                break;
            case 2:
                flySpr = iceCreamFly2;
                break;
            case 3:
                flySpr = iceCreamFly3;
                break;
            default: break;
        }
        string index = go.name.Substring(go.name.IndexOf("g") + 1);
        //调用外部方法切换父体资源
        string path = "IceCar/flag/" + index + ".png";
        //当前飞行的物体
        Transform ice1SprTrans = go.transform.Find("Icon");
        StartCoroutine(LoadTextureAndReplace(path, ice1SprTrans.GetComponent<SpriteRenderer>(),
            t =>
            {
                Transform targetTrans = flySpr.transform.Find("flag");
                FlyIcon(go, flySpr.transform.localPosition + new Vector3(0, 1f, 0),
                    i =>
                    {
                        StartCoroutine(LoadTextureAndReplace("IceCar/flag/" + index + ".png", targetTrans.GetComponent<SpriteRenderer>()));
                        //切换成功后播放闪烁
                        Sequence seq = DOTween.Sequence();
                        seq.Append(targetTrans.DOScale(targetTrans.localScale.x + 0.05f, 0.2f));
                        seq.Append(targetTrans.DOScale(targetTrans.localScale.x, 0.2f));
                        seq.Play();
                    },
                    flySpr.GetComponent<ParticleSystem>()
                );
            }
        ));
    }
    #endregion
    #region 吃掉本体
    /// <summary>
    /// Stops every running coroutine (the hand loops, pending loads) before the eating sequence
    /// starts.
    /// </summary>
    public void GotoAni()
    {
        StopAllCoroutines();
        StartCoroutine(EatIceCream());
    }
    /// <summary>
    /// End sequence. Step 4 slides away. The cone is shrunk to 0.3, turned 90 degrees over 1.5 s
    /// and attached to the character's hand bone. Four seconds after the start, the eat animation
    /// plays and the layers fade top first. The end panel with the napkin then slides in, and the
    /// state becomes stepEnd.
    /// </summary>
    public IEnumerator EatIceCream()
    {
        if (allStepList == null || allStepList.Count <= 0 || 4 >= handPosList.Count) yield break;

        allStepList[4].transform.DOLocalMove(new Vector3(-12, 0, 0), 1f).OnComplete(() =>
        {
            allStepList[4].SetActive(false);
            // Layer orders rise from bottom to top (11, 12, 13), each flag one below its own
            // layer, and bgHead at 44 is drawn over the character at 9, so the held cone stacks
            // correctly.
            bgHead.GetComponent<SpriteRenderer>().sortingOrder = 44;
            m_obj.GetComponent<Bone2D.Armature>().sortingOrder = 9;
            eggRollUp.sortingOrder = 14;
            eggRollMiddle.sortingOrder = 14;
            iceCreamFly1.sortingOrder = 11;
            var sers1 = iceCreamFly1.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < sers1.Length; i++)
            {
                sers1[i].sortingOrder = 11;
            }
            iceCreamFly1.transform.Find("flag").GetComponent<SpriteRenderer>().sortingOrder = 10;
            iceCreamFly2.sortingOrder = 12;
            var sers2 = iceCreamFly2.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < sers2.Length; i++)
            {
                sers2[i].sortingOrder = 12;
            }
            iceCreamFly2.transform.Find("flag").GetComponent<SpriteRenderer>().sortingOrder = 11;
            iceCreamFly3.sortingOrder = 13;
            var sers3 = iceCreamFly3.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < sers3.Length; i++)
            {
                sers3[i].sortingOrder = 13;
            }
            iceCreamFly3.transform.Find("flag").GetComponent<SpriteRenderer>().sortingOrder = 12;

            // Hand position for the character; id 2 uses its own point.
            var endPos = new Vector3(1.3f, -0.88f, 0f);
            if (GameManager.Instance.curBabyId == 2)
            {
                endPos = new Vector3(1.63f, -0.58f, 0f);
            }
            iceCreamObj.transform.DOLocalMove(endPos, 1.5f);
            iceCreamObj.transform.DORotate(new Vector3(0f, 0f, 90f), 1.5f);
            iceCreamObj.transform.DOScale(Vector3.one * 0.3f, 1.5f).OnComplete(() =>
            {
                eggRollUp.sortingOrder = 9;
				var showHand = m_obj.transform.Find("root/hip/body/arm_l/forearm_l/hand_l_1/hand_l_1/iceCream");
                // Assigning parent keeps the world position, so the cone stays where the tween
                // left it and then follows the hand bone.
                iceCreamObj.transform.parent = showHand;
            });
        });
        // Four seconds after the start, eating begins: each layer fades over 1 s with an eat
        // sound, layer 3 first and layer 1 last.
        yield return new WaitForSeconds(4);
        m_obj.transform.GetComponent<Animator>().Play("ice_car_eat");
        // Id 4 moves and turns its hand holder so the cone sits in the hand for that character.
        if (GameManager.Instance.curBabyId == 4)
        {
            var showHand = m_obj.transform.Find("root/hip/body/arm_l/forearm_l/hand_l_1/hand_l_1/iceCream");
            showHand.localPosition = new Vector3(0.7f, 0, 0);
            showHand.localEulerAngles = new Vector3(0, 0, 150);
        }
        var ices1 = iceCreamFly3.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < ices1.Length; i++)
        {
            ices1[i].DOFade(0f, 1f);
        }
        AudioManager.Instance.PlaySoundEffect("VO/cur4_icecar/eat");
        iceCreamFly3.DOFade(0f, 1f).OnComplete(() =>
        {
            var ices2 = iceCreamFly2.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < ices2.Length; i++)
            {
                ices2[i].DOFade(0f, 1f);
            }
            AudioManager.Instance.PlaySoundEffect("VO/cur4_icecar/eat");
            iceCreamFly2.DOFade(0f, 1f).OnComplete(() =>
            {
                var ices3 = iceCreamFly1.GetComponentsInChildren<SpriteRenderer>();
                for (int i = 0; i < ices3.Length; i++)
                {
                    ices3[i].DOFade(0f, 1f);
                }

                // The mouth painter is reset just before the last layer is eaten; the napkin's
                // WipeTool is linked to this painter.
                var tempSpr = m_obj.transform.Find("root/hip/body/face/mouth_1/mouth_1/ice_dirty");
                var p = tempSpr.GetComponent<RenderTexturePainter>();
                p.Init();


                AudioManager.Instance.PlaySoundEffect("VO/cur4_icecar/eat");
                iceCreamFly1.DOFade(0f, 1f).OnComplete(() =>
                {
                    AudioManager.Instance.PlaySoundEffect("VO/cur4_icecar/4 - Yummy");
                    eggRollD.gameObject.SetActive(false);
                    eggRollMiddle.gameObject.SetActive(false);
                    eggRollUp.gameObject.SetActive(false);
                    endStepObj.transform.DOLocalMove(new Vector3(1f, -2.8f, 0f), 1f).OnComplete(() =>
                    {
                        // Scale is reset to one first, so the pulse always runs between 1 and 1.1.
                        tool.transform.localScale = Vector3.one;
                        tool.transform.DOScale(Vector3.one * (tool.transform.localScale.x + 0.1f), 1).SetLoops(-1, LoopType.Yoyo);

                        IceCarController.Instance.ChangeState(IceCarState.stepEnd);
                        IceCarController.Instance.ui.ShowProgress(true);
                        // The napkin gets its trigger collider and drag handlers only now, so it
                        // cannot wipe before the ice cream is eaten.
                        var p1 = tool.gameObject.AddComponent<PolygonCollider2D>();
                        p1.isTrigger = true;
                        ListenEventByClean(tool.gameObject.GetComponent<SpriteDrag>());
                    });
                });
            });            
        });
    }

    /// <summary>
    /// Napkin drag. Beginning a drag swaps to napkin.png and rebuilds the polygon collider to fit
    /// it. Ending a drag stops all coroutines, including a begin swap still loading, loads
    /// napkin.png again and, 0.5 s later, switches back to napkin_b.png with a refitted collider.
    /// isCurCollider is cleared at every drag end. The napkin stays draggable, and no return
    /// position is recorded.
    /// </summary>
    private void ListenEventByClean(SpriteDrag sd)
    {
        sd.OnBeginDragAction += delegate(SpriteDrag obj)
        {
            m_tempTrans = obj.transform;
            m_beginDrag = true;
            StartCoroutine(LoadTextureAndReplace("IceCar/other/napkin.png", obj.gameObject.GetComponent<SpriteRenderer>(), t =>
            {
                // A PolygonCollider2D takes its shape from the sprite when it is added, so
                // replacing it makes the outline follow the new image.
                DestroyImmediate(obj.GetComponent<PolygonCollider2D>());
                var p1 = obj.gameObject.AddComponent<PolygonCollider2D>();
                p1.isTrigger = true;
            }));
        };
        sd.OnEndDragAction += delegate(SpriteDrag obj)
        {
            m_tempTrans = null;
            m_beginDrag = false;
            StopAllCoroutines();
            StartCoroutine(LoadTextureAndReplace("IceCar/other/napkin.png", obj.gameObject.GetComponent<SpriteRenderer>()));
            StartCoroutine(DelayCleanToolChange(obj.gameObject));
            IceCarController.Instance.isCurCollider = false;
        };
        sd.OnPrevBeginDragAction += delegate(SpriteDrag obj)
        {
        };
    }

    /// <summary>
    /// Half a second after a wipe ends, the napkin returns to its resting image and its collider is
    /// rebuilt to match.
    /// </summary>
    IEnumerator DelayCleanToolChange(GameObject obj)
    {
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(LoadTextureAndReplace("IceCar/other/napkin_b.png", obj.GetComponent<SpriteRenderer>(), t =>
        {
            DestroyImmediate(obj.GetComponent<PolygonCollider2D>());
            var p1 = obj.gameObject.AddComponent<PolygonCollider2D>();
            p1.isTrigger = true;
        }));
    }

    /// <summary>
    /// Finishes the scene: plays psIce with a sound, moves the napkin off to x = -12 over 0.5 s
    /// keeping its y and z, then shows the finish button.
    /// </summary>
    public void EndStep()
    {
        psIce.Play();
        AudioManager.Instance.PlaySoundEffect("Tools/particle");
        var x = -12;
        var y = tool.transform.localPosition.y;
        var z = tool.transform.localPosition.z;
        tool.transform.DOLocalMove(new Vector3(x, y, z), 0.5f).OnComplete(() =>
        {
            IceCarController.Instance.ui.ShowFinishBtn();
        });
    }
    #endregion
    /// <summary>
    /// Tweens obj over 1 s to the shared m_oldPos, the start point of the most recent drag.
    /// </summary>
    public void MoveToOldPos(GameObject obj)
    {
        obj.transform.DOLocalMove(m_oldPos, 1f).OnComplete(() =>
        {
        });
    }

    /// <summary>
    /// Resolves where a drop lands. It clears the controller's three hit flags and range name,
    /// raycasts, records which trigger ranges were hit, and then names the highest existing layer
    /// among them. Each name it can choose has a matching branch in the jam, fruit and K placement
    /// methods for the current click count.
    /// </summary>
    private void CheakColliders(Transform trans)
    {
        IceCarController.Instance.tr1 = false;
        IceCarController.Instance.tr2 = false;
        IceCarController.Instance.tr3 = false;
        IceCarController.Instance.iceColliderName = string.Empty;


        // The ray starts at the item and points away from the first drop zone. Under Physics2D's
        // default settings a ray starting inside a collider reports it, so a zone under the item
        // counts as hit, as does any zone farther along that line.
        Vector3 direction = trans.position - triggerRangeList[0].transform.position;
        RaycastHit2D[] hits = Physics2D.RaycastAll(trans.position, direction);
        for (int j = 0; j < hits.Length; j++)
        {
            if (hits[j].collider.name.Equals("TriggerRange1"))
            {
                IceCarController.Instance.tr1 = true;
            }
            if (hits[j].collider.name.Equals("TriggerRange2"))
            {
                IceCarController.Instance.tr2 = true;
            }
            if (hits[j].collider.name.Equals("TriggerRange3"))
            {
                IceCarController.Instance.tr3 = true;
            }
        }
        //只加了一个体
        if (m_iceCreamClickCount == 1 && IceCarController.Instance.tr1)
        {
            IceCarController.Instance.iceColliderName = "TriggerRange1";
        }

        if (m_iceCreamClickCount == 2)
        {
            if (IceCarController.Instance.tr2)
            {
                IceCarController.Instance.iceColliderName = "TriggerRange2";
            }
            if (!IceCarController.Instance.tr2 && IceCarController.Instance.tr1)
            {
                IceCarController.Instance.iceColliderName = "TriggerRange1";
            }
        }
        //加了多个体
        if (m_iceCreamClickCount >= 3)
        {
            if (IceCarController.Instance.tr3)
            {
                IceCarController.Instance.iceColliderName = "TriggerRange3";
            }
            if (!IceCarController.Instance.tr3 && IceCarController.Instance.tr2)
            {
                IceCarController.Instance.iceColliderName = "TriggerRange2";
            }
            if (!IceCarController.Instance.tr3 && !IceCarController.Instance.tr2 && IceCarController.Instance.tr1)
            {
                IceCarController.Instance.iceColliderName = "TriggerRange1";
            }

        }
    }

    /// <summary>
    /// Per-frame version of CheakColliders. It applies the same ray and selection rule but writes
    /// nothing to IceCarController and only drives the outlines.
    /// </summary>
    private void CheakCollidersUpdate(Transform trans)
    {
        bool tr11 = false;
        bool tr22 = false;
        bool tr33 = false;
        string iceColliderName = string.Empty;
        Vector3 direction = trans.position - triggerRangeList[0].transform.position;
        RaycastHit2D[] hits = Physics2D.RaycastAll(trans.position, direction);
        for (int j = 0; j < hits.Length; j++)
        {
            if (hits[j].collider.name.Equals("TriggerRange1"))
            {
                tr11 = true;
            }
            if (hits[j].collider.name.Equals("TriggerRange2"))
            {
                tr22 = true;
            }
            if (hits[j].collider.name.Equals("TriggerRange3"))
            {
                tr33 = true;
            }
        }
        //只加了一个体
        if (m_iceCreamClickCount == 1 && tr11)
        {
            iceColliderName = "TriggerRange1";
        }

        if (m_iceCreamClickCount == 2)
        {
            if (tr22)
            {
                iceColliderName = "TriggerRange2";
            }
            if (!tr22 && tr11)
            {
                iceColliderName = "TriggerRange1";
            }
        }
        //加了多个体
        if (m_iceCreamClickCount >= 3)
        {
            if (tr33)
            {
                iceColliderName = "TriggerRange3";
            }
            if (!tr33 && tr22)
            {
                iceColliderName = "TriggerRange2";
            }
            if (!tr33 && !tr22 && tr11)
            {
                iceColliderName = "TriggerRange1";
            }
        }

        // The chosen layer gets an outline value of 0.02 and the other two get 0; with no choice,
        // all three get 0.
        if (iceColliderName.Equals("TriggerRange1"))
        {
            iceCreamFly1.GetComponent<OutLine>().OnChangeByValue(0.02f);
            iceCreamFly2.GetComponent<OutLine>().OnChangeByValue(0f);
            iceCreamFly3.GetComponent<OutLine>().OnChangeByValue(0f);
        }
        if (iceColliderName.Equals("TriggerRange2"))
        {
            iceCreamFly1.GetComponent<OutLine>().OnChangeByValue(0f);
            iceCreamFly2.GetComponent<OutLine>().OnChangeByValue(0.02f);
            iceCreamFly3.GetComponent<OutLine>().OnChangeByValue(0f);
        }

        if (iceColliderName.Equals("TriggerRange3"))
        {
            iceCreamFly1.GetComponent<OutLine>().OnChangeByValue(0f);
            iceCreamFly2.GetComponent<OutLine>().OnChangeByValue(0f);
            iceCreamFly3.GetComponent<OutLine>().OnChangeByValue(0.02f);
        }
        if (iceColliderName.Equals(string.Empty))
        {
            iceCreamFly1.GetComponent<OutLine>().OnChangeByValue(0f);
            iceCreamFly2.GetComponent<OutLine>().OnChangeByValue(0f);
            iceCreamFly3.GetComponent<OutLine>().OnChangeByValue(0f);
        }
    }

    #region 
    /// <summary>
    /// Box-collider versions of the toggle helpers, used for fruit. They act on whatever furitList
    /// holds at call time, so clones added during a drag are included.
    /// </summary>
    private void TurnOnDragToListBY(List<SpriteRenderer> loadSpriteList)
    {
        if (loadSpriteList == null || loadSpriteList.Count <= 0) return;
        for (int i = 0; i < loadSpriteList.Count; i++)
        {
            SetDragAboutComEnableBY(loadSpriteList[i].gameObject);
        }
    }
    private void TurnOffDragToListBY(List<SpriteRenderer> loadSpriteList, SpriteRenderer spr)
    {
        if (loadSpriteList == null || loadSpriteList.Count <= 0) return;
        for (int i = 0; i < loadSpriteList.Count; i++)
        {
            if (loadSpriteList[i] != spr)
            {
                SetDragAboutComEnableBY(loadSpriteList[i].gameObject, false);
            }
        }
    }
    private void SetDragAboutComEnableBY(GameObject obj, bool isEnable = true)
    {
        var ip = obj.GetComponent<BoxCollider2D>();
        if (null != ip)
        {
            ip.enabled = isEnable;
        }
        var sp = obj.GetComponent<SpriteDrag>();
        if (null != sp)
        {
            sp.enabled = isEnable;
        }
    }
    #endregion

    #region 皮肤解锁
    public void UnlockIcons()
    {
        
    }

    #region 关卡解锁
    /// <summary>
    /// Unlocks every UIToolIconButton under part2Obj, including those on inactive objects.
    /// </summary>
    public void UnlockLevels()
    {
        foreach (UIToolIconButton item in part2Obj.GetComponentsInChildren<UIToolIconButton>(true))
        {
            item.Unlock();
        }
    }
    #endregion
    #endregion
}
