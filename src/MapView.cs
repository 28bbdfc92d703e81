/*
 * Runs the beach map: PerLoad assigns the background sprites, after which Update scrolls the three
 * clouds left every frame and wraps them around. MoveMap prepares the hand-hint positions, may
 * show the rate prompt, and either plays the first-visit pan of moveTarget or points the hand at a
 * hint chosen from saved progress. Horizontal swipes pan moveTarget between moveStartPos and
 * moveEndPos, with m_isFigerCompelete blocking swipes while a pan runs. OnDown turns a press on a
 * level object into a GameManager sLv value and a delayed scene load through the Loading prefab,
 * accepting only one press.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MapView : MonoBehaviour
{

    /// <summary>
    /// Cloud wrap bounds: a cloud whose local x reaches BgFromV3.x or less jumps to BgToV3.x.
    /// </summary>
    public Vector3 BgFromV3;
    public Vector3 BgToV3;
    /// <summary>
    /// Distance each cloud moves left on every Update call; the step is not scaled by frame time.
    /// </summary>
    public float mbMoveSpeed;

    public SpriteRenderer cloud1;
    public SpriteRenderer cloud2;
    public SpriteRenderer cloud3;
    public SpriteRenderer beach;
    public SpriteRenderer sky;

    /// <summary>
    /// Set by PerLoad once the sprites are assigned; Update scrolls the clouds only after that.
    /// </summary>
    private bool m_isLoadCompelete = false;

    /// <summary>
    /// The two ends moveTarget pans between: the intro pan and right drags go to moveEndPos, left
    /// drags to moveStartPos.
    /// </summary>
    public Vector3 moveStartPos;
    public Vector3 moveEndPos;

    /// <summary>
    /// Used as the intro pan's duration in seconds, not as a speed.
    /// </summary>
    public float moveSpeed;
    public Transform moveTarget;

    public List<Transform> lvTransList;


    private Vector3 m_startFingerPos;
    private Vector3 m_endFingerPos;
    /// <summary>
    /// Minimum horizontal travel, in screen pixels, for a drag to pan the map.
    /// </summary>
    public float fingerDistance;

    /// <summary>
    /// While true, swipes are ignored; it starts true, is cleared by MoveMap or when a pan
    /// finishes, and is set again when a swipe starts a pan.
    /// </summary>
    private bool m_isFigerCompelete = true;

    public Transform gameHandTrans;

    /// <summary>
    /// Hint positions for the hand, filled by MoveMap and indexed by level progress.
    /// </summary>
    private List<Vector3> m_v3HandPosList;

    /// <summary>
    /// Set by the first press that passes OnDown's check and never cleared in this class, so at
    /// most one level is launched from this map.
    /// </summary>
    private bool isClick = false;

    public IEnumerator PerLoad()
    {
        // After a 0.1 s wait the sprites come from ResManager; all three clouds share one sprite.
        yield return new WaitForSeconds(0.1f);
        beach.sprite = ResManager.Instance.GetAsset("Bg/map_3.png").sprite;
        sky.sprite = ResManager.Instance.GetAsset("Bg/map_1.png").sprite;
        cloud1.sprite = ResManager.Instance.GetAsset("Bg/map_2.png").sprite;
        cloud2.sprite = ResManager.Instance.GetAsset("Bg/map_2.png").sprite;
        cloud3.sprite = ResManager.Instance.GetAsset("Bg/map_2.png").sprite;
        m_isLoadCompelete = true;
    }

    void Update()
    {
        if (m_isLoadCompelete)
        {
            BgUniformMotion(cloud1.gameObject);
            BgUniformMotion(cloud2.gameObject);                       
            BgUniformMotion(cloud3.gameObject);               
        }
        // Swipe handling runs every frame, whether or not the sprites have loaded.
        LeftOrRightByFinger();


    }

    private void GameHandChangeOne(Vector3 pos, bool isHand = true)
    {
        if (isHand)
        {
            // The hand is reset to scale 0.6 and pulses between 0.6 and 0.65 every 0.5 s in an
            // endless yoyo; killing first keeps pulses from stacking.
            gameHandTrans.DOKill();
            gameHandTrans.localPosition = pos;
            gameHandTrans.gameObject.SetActive(true);
            gameHandTrans.localScale = Vector3.one * 0.6f;
            float scaleIndex = (gameHandTrans.localScale.x + 0.05f);
            gameHandTrans.DOScale(scaleIndex, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            // The hide branch ignores pos, which is why callers pass Vector3.one.
            gameHandTrans.DOKill();
            gameHandTrans.gameObject.SetActive(false);
        }
    }

    //背景云彩平滑移动
    private void BgUniformMotion(GameObject obj)
    {
        // Translate moves along the cloud's own local axes, while the wrap test reads
        // localPosition.
        obj.transform.Translate(new Vector3(-1, 0, 0) * mbMoveSpeed);
        if (obj.transform.localPosition.x <= BgFromV3.x)
        {
            // Only BgToV3.x survives the wrap, since y and z are set to 0 right after.
            obj.transform.localPosition = BgToV3;
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, 0, 0);
        }
    }

    //首页移动
    public void MoveMap()
    {
        // Entry 0 is also where the hand appears when the first-visit pan ends.
        m_v3HandPosList = new List<Vector3>();
        m_v3HandPosList.Clear();
        m_v3HandPosList.Add(new Vector3(1.0f, 1.8f, 0));
        m_v3HandPosList.Add(new Vector3(-0.46f, -0.13f, 0));
        m_v3HandPosList.Add(new Vector3(1.82f, -2.6f, 0));
        m_v3HandPosList.Add(new Vector3(-1.0f, -2.6f, 0));
        m_v3HandPosList.Add(new Vector3(2.0f, -0.75f, 0));
        m_v3HandPosList.Add(new Vector3(2.35f, 1.0f, 0));

        AudioManager.Instance.PlaySoundEffect("VO/pre4_map/function select");

        // Once the player has rated (UnlockManager.GetRateused) the prompt stops for good.
        // Otherwise a rateUs count of 6 or more shows it and resets the count to 0.
        int rateUsed = UnlockManager.instance.GetRateused() ? 1 : 0;

        if (rateUsed == 0)
        {
            int rateVal = PlayerPrefs.GetInt("rateUs", 0);
            Debug.LogError("----------rateUs value:" + rateVal);
            if (rateVal >= 6)
            {
                PlayerPrefs.SetInt("rateUs", 0);
                RateUsPopUp rateUs = GameObject.Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
                rateUs.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
                rateUs.transform.localScale = Vector3.one;
                rateUs.transform.localPosition = Vector3.zero;
            }
        }


        // An sLv of -1 marks the first visit: colliders go off, moveTarget snaps to moveStartPos
        // and pans to moveEndPos over moveSpeed seconds, then colliders return, swipes unlock, sLv
        // becomes 0 and the hand shows at the first hint.
        if (GameManager.Instance.sLv == -1)
        {
            SetLvCollider(false);
            moveTarget.localPosition = moveStartPos;
            moveTarget.DOLocalMove(moveEndPos, moveSpeed).OnComplete(delegate
            {
                SetLvCollider();
                m_isFigerCompelete = false;
                GameManager.Instance.sLv = 0;
                GameHandChangeOne(new Vector3(1.0f, 1.8f, 0f), true);
            });
        }
        else
        {
            m_isFigerCompelete = false;
            // The hint index is sLv when lvCompelete equals it, otherwise sLv - 1. Example: sLv 2
            // with lvCompelete 2 gives index 2, (1.82, -2.6); with lvCompelete 1 it gives index 1,
            // (-0.46, -0.13).
            int valCompelete = PlayerPrefs.GetInt("lvCompelete", 0);
            int valLv = GameManager.Instance.sLv;
            int index = 0;
            if (valCompelete == valLv)
            {
                index = valLv;
            }
            else
            {
                index = valLv - 1;
            }
            // Indices outside 0 to 5, such as -1 when sLv is 0 but lvCompelete differs, leave the
            // hand as it is.
            if (index >= 0 && index < m_v3HandPosList.Count)
            {
                GameHandChangeOne(m_v3HandPosList[index], true);
            }
        }


    }

    //设置关卡物体碰撞体
    public void SetLvCollider(bool enable = true)
    {
        // Returns early when no list is assigned; transforms without a BoxCollider2D are skipped.
        if (lvTransList == null || lvTransList.Count < 0)
        {
            return;
        }
        for (int i = 0; i < lvTransList.Count; i++)
        {
            BoxCollider2D tmpCollider = lvTransList[i].GetComponent<BoxCollider2D>();
            if (tmpCollider != null)
            {
                tmpCollider.enabled = enable;
            }
        }
    }

    //关卡物品按下
    private void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        // Presses with no object, and every press after the first accepted one, are ignored.
        if (evt.pressObject == null || this.isClick) return;

        isClick = true;
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        // The pressed object's name picks the level: each case plays its voice line and pressed
        // animation, stores the level number in sLv (1 to 6) and loads the matching scene after a
        // delay.
        switch (evt.pressObject.name)
        {
            case "Lv_DressUp":
                AudioManager.Instance.PlaySoundEffect("VO/pre4_map/map - dressup");
                evt.pressObject.transform.GetComponentInChildren<Animator>().Play("map_item_store_2");
                GameManager.Instance.sLv = 2;
                StartCoroutine(GoToNextScene("DressUp"));
                break;
            case "Lv_BabyCare":
                AudioManager.Instance.PlaySoundEffect("VO/pre4_map/map - baby care");
                evt.pressObject.transform.GetComponentInChildren<Animator>().Play("map_item_chair_2");
                GameManager.Instance.sLv = 1;
                StartCoroutine(GoToNextScene("BabyCare"));
                break;
            case "Lv_SandCastale":
                AudioManager.Instance.PlaySoundEffect("VO/pre4_map/map - sand castle");
                evt.pressObject.transform.GetComponentInChildren<Animator>().Play("map_item_castle_2");
                GameManager.Instance.sLv = 3;
                StartCoroutine(GoToNextScene("SandCastale"));
                break;
            case "Lv_IceCar":
                AudioManager.Instance.PlaySoundEffect("VO/pre4_map/map - ice cream");
                evt.pressObject.transform.GetComponentInChildren<Animator>().Play("map_item_icecream_2");
                GameManager.Instance.sLv = 4;
                StartCoroutine(GoToNextScene("IceCar"));
                break;
            case "Lv_HuntShell":
                AudioManager.Instance.PlaySoundEffect("VO/pre4_map/map - treasure hunt");
                evt.pressObject.transform.GetComponentInChildren<Animator>().Play("map_item_treasure_2");
                GameManager.Instance.sLv = 5;
                StartCoroutine(GoToNextScene("HuntShell"));
                break;
            case "Lv_Play":
                AudioManager.Instance.PlaySoundEffect("VO/pre4_map/map - play");
                evt.pressObject.transform.GetComponentInChildren<Animator>().Play("map_item_ball_2");
                GameManager.Instance.sLv = 6;
                StartCoroutine(GoToNextScene("Play"));
                break;
            default:
                break;
        }
        // The hand hint is hidden after any accepted press, even one whose name matches no case.
        GameHandChangeOne(Vector3.one, false);

    }

    //通过手指移动地图
    private void LeftOrRightByFinger()
    {
        if (m_isFigerCompelete)
        {
            return;
        }
        if (Input.touchCount > 0)
        {
            // Only the first touch is read; Began records the start point, and the end point
            // follows the finger each frame.
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                m_startFingerPos = Input.GetTouch(0).position;
            }
            m_endFingerPos = Input.GetTouch(0).position;
            // A pause or release moves the start to the current point, so distance only builds
            // over one continuous movement.
            if (Input.GetTouch(0).phase == TouchPhase.Stationary || (Input.GetTouch(0).phase == TouchPhase.Ended))
            {
                m_startFingerPos = m_endFingerPos;
                return;
            }

            // Equal start and end, as on the Began frame, means there is no movement to judge.
            if (m_startFingerPos == m_endFingerPos)
            {
                return;
            }

            float absXOffset = Mathf.Abs(m_startFingerPos.x - m_endFingerPos.x);
            float absYOffset = Mathf.Abs(m_startFingerPos.y - m_endFingerPos.y);

            // Only drags that are more horizontal than vertical can pan.
            if (absXOffset > absYOffset)
            {
                // Example: with fingerDistance 50, a drag from x 300 to 270 gives 30, which is not
                // over 50, so the map moves to neither end.
                if (m_startFingerPos.x - m_endFingerPos.x > fingerDistance)
                {
                    // A left drag pans to moveStartPos unless the map is already there; swipes
                    // then lock and the hand hides until the pan ends.
                    if (moveStartPos != moveTarget.localPosition)
                    {
                        m_isFigerCompelete = true;
                        GameHandChangeOne(Vector3.one, false);
                        TargetMoveByFinger(moveStartPos);
                    }
                }
                else if (m_endFingerPos.x - m_startFingerPos.x > fingerDistance)
                {
                    // A right drag pans to moveEndPos under the same rules.
                    if (moveEndPos != moveTarget.localPosition)
                    {
                        m_isFigerCompelete = true;
                        GameHandChangeOne(Vector3.one, false);
                        TargetMoveByFinger(moveEndPos);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 手指滑动使背景移动
    /// </summary>
    /// <param name="endPos"></param>
    private void TargetMoveByFinger(Vector3 endPos)
    {
        // Every swipe pan takes a fixed 1.5 s and clears the lock on completion, allowing the next
        // swipe.
        moveTarget.DOLocalMove(endPos, 1.5f).OnComplete(delegate
        {
            m_isFigerCompelete = false;
        });
    }


    /// <summary>
    /// 前往下一个场景
    /// </summary>
    /// <returns></returns>
    private IEnumerator GoToNextScene(string sceneName)
    {
        // Waits one second, while the pressed animation started in OnDown plays, then spawns the
        // Loading prefab with the scene to load.
        yield return new WaitForSeconds(1f);
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = sceneName;
    }
}
