/*
 * Animates the home page scene. Init places the more-games button by screen aspect, slides the
 * crab in in two steps, then reveals and pulses the play button, and slides in and pulses the
 * logo. Colliders are added only when each slide finishes, so the crab and logo take taps only
 * after arriving. Once PerLoad has been called, Update scrolls three cloud sprites left every
 * frame and wraps them back to the right.
 */
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

public class HomePageViewController : MonoBehaviour
{
    public Transform moreGameTrans;//more game
    public SpriteRenderer logo;//封面logo
    public Vector3 logoHidePos;//设置logo消失的位置
    public Vector3 logoShowPos;//设置logo出现的位置
    public float logoMoveTime;//logo出现和消失需要的时间
    public SpriteRenderer skyBg;//天空 背景图
    public SpriteRenderer beachBg;//沙滩 背景图
    public SpriteRenderer cloud1Bg;//云彩1 背景图
    public SpriteRenderer cloud2Bg;//云彩2 背景图
    public SpriteRenderer cloud3Bg;//云彩3 背景图
    public Vector3 BgFromV3;//设置背景运动 从哪个方向开始运动
    public Vector3 BgToV3;//结束心态的时候终止点在哪里
    public float mbMoveSpeed;// 背景移动的速度
    public Transform crab;//螃蟹
    public float crabMoveTime;//螃蟹1出现需要的时间
    public Vector3 crabHidePos;//设置螃蟹消失
    public Vector3 crabShowPos;//设置螃蟹出现的位置
    public Transform playBtn;
    private bool m_isLoadCompelete = false;


    #region  所有控件显示过程中的动画

    public void Init()
    {
        moreGameTrans = GameObject.Find("MoreGameButton").transform;
        float b = Screen.width;
        float h = Screen.height;
        float saveArea = 1.28f;
        // Sets the button's local y from aspect ratio: at 1920×1080, 1.778 × 1.28 − 4.42 ≈ −2.14;
        // x and z are kept.
        float dif = ((b / h) * saveArea) - 4.42f;
        float x = moreGameTrans.localPosition.x;
        float z = moreGameTrans.localPosition.z;
        moreGameTrans.localPosition = new Vector3(x, dif, z);

        crab.localPosition = crabHidePos;
        // First leg goes to the x midway between hide and show positions at the hidden y; second
        // leg goes to crabShowPos, each taking crabMoveTime.
        crab.DOLocalMove(new Vector3((crabHidePos.x + crabShowPos.x) / 2, crabHidePos.y, 0f), crabMoveTime, false).OnComplete(() =>
         {
             crab.DOLocalMove(crabShowPos, crabMoveTime, false).OnComplete(() =>
              {
                  BoxCollider2D bc = crab.gameObject.AddComponent<BoxCollider2D>();
                  bc.offset = new Vector2(0, 2.2f);
                  bc.size = new Vector2(5, 4);
                  playBtn.DOLocalRotate(new Vector3(0, 0, -90), 1f);
                  playBtn.DOScale(Vector3.one, 1f).OnComplete(() =>
                  {
                      playBtn.transform.localScale = Vector3.one;
                      // Scale is reset to exactly one first, so the endless yoyo pulse always runs
                      // between 1 and 0.9.
                      float s = playBtn.transform.localScale.x - 0.1f;
                      playBtn.DOScale(Vector3.one * s, 1f).SetLoops(-1, LoopType.Yoyo);
                  });
              });
         });

        logo.transform.localPosition = logoHidePos;
        logo.transform.DOLocalMove(logoShowPos, logoMoveTime, false).OnComplete(() =>
        {
            // Pulse target is the logo's current x scale plus 0.05, applied to all three axes.
            float scale = logo.transform.localScale.x + 0.05f;
            logo.transform.DOScale(Vector3.one * scale, 1.5f).SetLoops(-1, LoopType.Yoyo);
            BoxCollider2D bc = logo.gameObject.AddComponent<BoxCollider2D>();
            bc.size = new Vector2(6.9f, 3.16f);
        });
    }
    #endregion

    public void PerLoad()
    {
        // Only enables cloud scrolling in Update; until this is called the clouds stay still.
        m_isLoadCompelete = true;
    }

    #region 更新背景
    void Update()
    {
        if (m_isLoadCompelete)
        {

            BgUniformMotion(cloud1Bg.gameObject);
            BgUniformMotion(cloud2Bg.gameObject);
            BgUniformMotion(cloud3Bg.gameObject);

        }
    }

    /// <summary>
    ///  背景 云 移动的方式
    /// </summary>
    /// <param name="obj"></param>
    void BgUniformMotion(GameObject obj)
    {
        //设置的向左侧匀速移动
        obj.transform.Translate(new Vector3(-1, 0, 0) * mbMoveSpeed);
        //设置当特定条件下进行的触发
        if (obj.transform.localPosition.x <= BgFromV3.x)
        {
            //当云彩的位置到达特点位置以后，让其出现在右侧来回循环运动
            obj.transform.localPosition = BgToV3;

            // Only BgToV3.x is kept; y and z are forced to zero whatever BgToV3 holds.
            float x = obj.transform.localPosition.x;
            float y = 0.0f; float z = 0.0f;
            obj.transform.localPosition = new Vector3(x, y, z);

        }
    }
    #endregion

}
