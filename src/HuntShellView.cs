/*
 * Runs a beach shell-hunting scene and the decoration page that follows it. Start spawns the
 * chosen baby character. PerLoad loads the sprites, builds the page list and sets the flag that
 * lets Update run. FlyRakeToSand brings in the rake and starts a hint hand that loops. Each
 * "BEACH_WIPE_ABOUT" message reveals one shell and swaps that row's sand image. GoBackTool then
 * makes the shells tappable, and OnClick flies each tapped shell into the bag; when every shell is
 * in, the scene slides to the decoration page, where icons add shells or change the picture. The
 * hint coroutines restart themselves, so StopAllCoroutines is called before a new hint loop
 * starts.
 */
using Bone2D;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HuntShellView : MonoBehaviour
{
    public SpriteRenderer bgLeft;
    public SpriteRenderer bgRight;
    public SpriteRenderer pic1;
    public SpriteRenderer dealSandS1;
    public SpriteRenderer dealSandS2;
    public SpriteRenderer dealSandS3;
    public SpriteRenderer shell1;
    public SpriteRenderer shell2;
    public SpriteRenderer shell3;
    public SpriteRenderer shell4;
    public SpriteRenderer shell5;
    public SpriteRenderer shell6;
    public SpriteRenderer shell7;
    public SpriteRenderer shell8;
    public SpriteRenderer shell9;
    public SpriteRenderer rake;
    public SpriteRenderer bagPart1;
    public SpriteRenderer bagPart2;
    public Vector3 rakeShowPos;
    public Vector3 rankeHidePos;
    public float rakeflyTime;
    /// <summary>
    /// Set only by PerLoad; until then Update does nothing, including the rake sprite check and
    /// AnctionByDec.
    /// </summary>
    private bool m_isLoadCompelete;
    /// <summary>
    /// While true, LeftOrRightByFinger ignores touches. It becomes false once every shell is
    /// collected, turns true while a page slide runs, and turns false again when that slide ends.
    /// </summary>
    public bool m_isFigerCompelete = true;
    public List<Transform> m_shell1List;
    public List<Transform> m_shell2List;
    public List<Transform> m_shell3List;
    public Transform sandChange1;
    public Transform sandChange2;
    public Transform sandChange3;
    /// <summary>
    /// Counts shells whose flight into the bag has finished; collection is complete when it equals
    /// the combined size of the three row lists.
    /// </summary>
    int m_shellCount;
    public int m_curPage = 0;
    /// <summary>
    /// Created in PerLoad holding only bgRight; m_curPage indexes it, and the negated local
    /// position of the chosen entry is where the page parent slides.
    /// </summary>
    private List<Transform> pageTransList;
    public SpriteRenderer shell;
    public Transform babyTrans;
    private GameObject m_obj;
    private Vector3 m_startFingerPos;
    private Vector3 m_endFingerPos;
    public float fingerDistance;
    /// <summary>
    /// Decreased by 0.001 for each shell added in ChangeShell, so the first gets z -0.001, the
    /// second -0.002, and each newer shell sits at a smaller z.
    /// </summary>
    float m_shellBase = 0;
    private bool m_isPlay = true;

    private void Start()
    {
        CreateBabyById();
    }

    /// <summary>
    /// An id of 0 is replaced by 3 and written back to GameManager. An id outside 1–4 loads
    /// nothing, leaves m_obj null and skips the setup block.
    /// </summary>
    void CreateBabyById()
    {
        if (GameManager.Instance.curBabyId == 0) GameManager.Instance.curBabyId = 3;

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
            m_obj.transform.parent = babyTrans;
            m_obj.transform.localScale = Vector3.one;
            m_obj.transform.localPosition = Vector3.zero;
            m_obj.transform.GetComponent<Armature>().sortingOrder = 0;
            m_obj.transform.GetComponentInChildren<Animator>().Play("dress_up_breath");
        }
    }
    /// <summary>
    /// Assigns every scene sprite from ResManager. The file numbers for shell6, shell8 and shell9
    /// (10, 11, 16) do not follow the field numbers.
    /// </summary>
    public void PerLoad()
    {
        bgLeft.sprite = ResManager.Instance.GetAsset("Bg/5_beach_bg.png").sprite;
        bgRight.sprite = ResManager.Instance.GetAsset("Bg/5_beach_2_bg.png").sprite;

        pic1.sprite = ResManager.Instance.GetAsset("HuntShell/Sand/1.png").sprite;
        dealSandS1.sprite = ResManager.Instance.GetAsset("HuntShell/Sand/sand3.png").sprite;
        dealSandS2.sprite = ResManager.Instance.GetAsset("HuntShell/Sand/sand3.png").sprite;
        dealSandS3.sprite = ResManager.Instance.GetAsset("HuntShell/Sand/sand3.png").sprite;

        shell1.sprite = ResManager.Instance.GetAsset("HuntShell/Shell/shell_1.png").sprite;
        shell2.sprite = ResManager.Instance.GetAsset("HuntShell/Shell/shell_2.png").sprite;
        shell3.sprite = ResManager.Instance.GetAsset("HuntShell/Shell/shell_3.png").sprite;
        shell4.sprite = ResManager.Instance.GetAsset("HuntShell/Shell/shell_4.png").sprite;
        shell5.sprite = ResManager.Instance.GetAsset("HuntShell/Shell/shell_5.png").sprite;
        shell6.sprite = ResManager.Instance.GetAsset("HuntShell/Shell/shell_10.png").sprite;
        shell7.sprite = ResManager.Instance.GetAsset("HuntShell/Shell/shell_7.png").sprite;
        shell8.sprite = ResManager.Instance.GetAsset("HuntShell/Shell/shell_11.png").sprite;
        shell9.sprite = ResManager.Instance.GetAsset("HuntShell/Shell/shell_16.png").sprite;

        rake.sprite = ResManager.Instance.GetAsset("HuntShell/Tools/pa.png").sprite;
        bagPart1.sprite = ResManager.Instance.GetAsset("HuntShell/Tools/up.png").sprite;
        bagPart2.sprite = ResManager.Instance.GetAsset("HuntShell/Tools/down.png").sprite;

        // Setting the flag after the sprites are assigned means Update's rake check and
        // AnctionByDec start only once the scene is loaded.
        m_isLoadCompelete = true;
        pageTransList = new List<Transform>();
        pageTransList.Clear();
        pageTransList.Add(bgRight.transform);
    }

    /// <summary>
    /// Plays the voice line, snaps the rake to its hidden position and tweens it in. On arrival it
    /// shows progress and starts the rake hint loop, stopping earlier coroutines so only one hint
    /// loop runs. Each call adds another set of drag handlers to the rake's SpriteDrag.
    /// </summary>
    public void FlyRakeToSand()
    {
        AudioManager.Instance.PlaySoundEffect("VO/cur5_hunt/1 - We need more patience to find the treasure", 1, 0.0f);
        rake.transform.localPosition = rankeHidePos;
        ListenEventByPa(rake.GetComponent<SpriteDrag>());
        rake.transform.DOLocalMove(rakeShowPos, rakeflyTime).OnComplete(delegate ()
        {
            HuntShellController.Instance.ui.ShowProgress(true);
            StopAllCoroutines();
            StartCoroutine(handPaMove());
        });
    }

    /// <summary>
    /// Hint hand shared by handPaMove, handShell, GameHandChangeOne and the page swipe; each user
    /// calls DOKill before starting new tweens on it.
    /// </summary>
    public Transform handObj;
    /// <summary>
    /// Increased once per shell added on the decoration page; from 5 on, PlayHappyOrUnHappy always
    /// takes the happy branch.
    /// </summary>
    public int m_clickCountByShell = 0;

    void ListenEventByPa(SpriteDrag sd)
    {
        sd.OnBeginDragAction += (obj) =>
        {
        };

        sd.OnEndDragAction += (obj) =>
        {
        };

        // Hides the hint hand as soon as the child starts dragging the rake. Coroutines stop only
        // while the hint shows, so sand loads from an earlier wipe still finish.
        sd.OnPrevBeginDragAction += (obj) =>
        {
            if (handObj.gameObject.activeSelf) StopAllCoroutines();
            handObj.DOKill();
            handObj.gameObject.SetActive(false);
        };
    }

    /// <summary>
    /// Reloads the rake sprite whenever it has been cleared, then runs the part-two drag and rotate
    /// handling every frame.
    /// </summary>
    private void Update()
    {
        if (m_isLoadCompelete)
        {
            if (null == rake.sprite)
            {
                rake.sprite = ResManager.Instance.GetAsset("HuntShell/Tools/pa.png").sprite;
            }

            AnctionByDec();
        }
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so SetShellShow receives wipe messages only while
        // this component is enabled.
        Messenger.AddListener<int, int>("BEACH_WIPE_ABOUT", SetShellShow);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<int, int>("BEACH_WIPE_ABOUT", SetShellShow);
    }

    /// <summary>
    /// row (0–2) picks the shell row and index the shell in that row. index also picks the sand
    /// image, so index 0 loads "sand1.png". m_isPlay makes the "Found one!" voice play only for the
    /// first shell found.
    /// </summary>
    public void SetShellShow(int row, int index)
    {
        if (m_isPlay)
        {
            AudioManager.Instance.PlaySoundEffect("VO/cur5_hunt/2 - Found one!", 1, 0.0f);
            m_isPlay = false;
        }

        string sandIndex = (index + 1).ToString();
        if (row == 0)
        {
            m_shell1List[index].gameObject.SetActive(true);

            StartCoroutine(LoadTextureAndReplace("HuntShell/Sand/sand" + sandIndex + ".png", sandChange1.GetComponent<SpriteRenderer>(), delegate (Texture2D t)
            {
                sandChange1.gameObject.SetActive(true);
            }));
        }
        if (row == 1)
        {
            // Plays only when the second shell of the middle row is revealed.
            if (index == 1) AudioManager.Instance.PlaySoundEffect("VO/cur5_hunt/3 - There's more!", 1, 0.0f);
            m_shell2List[index].gameObject.SetActive(true);
            // Each row has a single sand renderer, so several reveals in one row each start a load
            // into the same sprite.
            StartCoroutine(LoadTextureAndReplace("HuntShell/Sand/sand" + sandIndex + ".png", sandChange2.GetComponent<SpriteRenderer>(), delegate (Texture2D t)
            {
                sandChange2.gameObject.SetActive(true);
            }));
        }
        if (row == 2)
        {
            m_shell3List[index].gameObject.SetActive(true);
            StartCoroutine(LoadTextureAndReplace("HuntShell/Sand/sand" + sandIndex + ".png", sandChange3.GetComponent<SpriteRenderer>(), delegate (Texture2D t)
            {
                sandChange3.gameObject.SetActive(true);
            }));
        }
    }

    /// <summary>
    /// Fetches the image at streamingAssetPath plus url, then frees the renderer's current sprite.
    /// If that sprite is unpacked, its texture and sprite are destroyed; otherwise the reference is
    /// only cleared, since a packed atlas texture is shared by other sprites. The old sprite is
    /// gone before the error check, so a failed load leaves the renderer empty. On success it
    /// builds a centred sprite at 100 pixels per unit and passes the texture to callBack; on error
    /// callBack gets null.
    /// </summary>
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

            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D map = www.textureNonReadable;
                map.wrapMode = TextureWrapMode.Repeat;
                if (sr)
                {
                    sr.sprite = Sprite.Create(map, new Rect(0, 0, map.width, map.height), Vector3.one * 0.5f, 100);
                }
                map.name = url;
                if (callBack != null)
                {
                    callBack(map);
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
        // Reached whether or not the request reported done, so the request is released in both
        // cases.
        www.Dispose();
    }

    /// <summary>
    /// Tweens the rake out, then plays the voice line and slides the bag parent to (0.7, 1.3).
    /// After that the shells get colliders, and the rake hint loop is replaced by the shell hint
    /// loop.
    /// </summary>
    public void GoBackTool()
    {
        rake.transform.DOLocalMove(rankeHidePos, rakeflyTime).OnComplete(delegate ()
        {
            Transform faTrans = bagPart1.transform.parent;
            AudioManager.Instance.PlaySoundEffect("VO/cur5_hunt/4 - Put all the treasures into the pocket", 1, 0.0f);
            faTrans.DOLocalMove(new Vector3(0.7f, 1.3f, 0), 1).OnComplete(delegate ()
            {
                AddShellCollider();
                StopAllCoroutines();
                StartCoroutine(handShell());
            });
        });
    }

    /// <summary>
    /// Shells still to tap: OnClick removes each tapped shell and handShell picks its hint target
    /// from what is left.
    /// </summary>
    public List<Transform> shellTrans;
    /// <summary>
    /// Gives each shell a PolygonCollider2D so taps can hit it. Each shell is renamed by row as c1,
    /// c2 or c3; OnClick reads that name to pick the bag spot it flies to.
    /// </summary>
    public void AddShellCollider()
    {
        foreach (var shell1 in m_shell1List)
        {
            shell1.gameObject.AddComponent<PolygonCollider2D>();
            shell1.name = "c1";
        }
        foreach (var shell2 in m_shell2List)
        {
            shell2.gameObject.AddComponent<PolygonCollider2D>();
            shell2.name = "c2";
        }
        foreach (var shell3 in m_shell3List)
        {
            shell3.gameObject.AddComponent<PolygonCollider2D>();
            shell3.name = "c3";
        }
    }

    /// <summary>
    /// Ignored on the decoration page. The tapped shell leaves the hint list and the hint restarts,
    /// so the hand no longer points at it. Its collider is destroyed so it cannot be tapped again.
    /// Only objects with a SpriteMask play the squash-and-stretch (three 0.3 s steps) and then the
    /// one-second shrink, spin and move.
    /// </summary>
    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        if (m_isPart2) return;
        shellTrans.Remove(evt.pointerOnObject.transform);
        StopAllCoroutines();
        StartCoroutine(handShell());
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0.0f);
        GameObject go = evt.pointerOnObject;
        Vector3 movePos = new Vector3(1.2f, 2.5f, 0);
        if (go.name.Equals("c2")) movePos = new Vector3(1.65f, 3.45f, 0);
        if (go.name.Equals("c3")) movePos = new Vector3(1.45f, 4.65f, 0);
        var polygon = go.GetComponent<PolygonCollider2D>();
        if (polygon != null) DestroyImmediate(polygon);

        var sm = go.GetComponent<SpriteMask>();
        if (null != sm)
        {
            go.GetComponent<SpriteRenderer>().material = bgLeft.GetComponent<SpriteRenderer>().material;
            var scaleFloat = 1f;
            go.GetComponent<ParticleSystem>().Play();
            AudioManager.Instance.PlaySoundEffect("Tools/particle", 1, 0.0f);

            PlayHappyOrUnHappy();

            var trans = go.transform;
            var seq = DOTween.Sequence();
            seq = DOTween.Sequence();

            seq.Append(trans.DOScale(new Vector3(scaleFloat + 0.2f, scaleFloat - 0.2f, 1), 0.3f));
            seq.Append(trans.DOScale(new Vector3(scaleFloat - 0.2f, scaleFloat + 0.2f, 1), 0.3f));
            seq.Append(trans.DOScale(new Vector3(scaleFloat, scaleFloat, 1), 0.3f));
            seq.Play().OnComplete(delegate
            {
                go.transform.DOScale(Vector3.zero, 1).SetEase(Ease.InBack);
                go.transform.DOLocalRotate(new Vector3(0, 0, 180), 1);
                go.transform.DOLocalMove(movePos, 1).OnComplete(delegate ()
                {
                    // Counted only after the flight ends, so the last shell must land before the
                    // bag slides off to x -8 and the page parent slides to x -11.3.
                    m_shellCount++;

                    if (m_shellCount == (m_shell1List.Count + m_shell2List.Count + m_shell3List.Count))
                    {
                        StopAllCoroutines();
                        handObj.DOKill();
                        handObj.gameObject.SetActive(false);

                        Transform faTrans = bagPart1.transform.parent;
                        faTrans.DOLocalMove(new Vector3(-8, 1.3f, 0), 1).OnComplete(delegate ()
                        {
                            bgRight.transform.parent.DOLocalMove(new Vector3(-11.3f, 0, 0), 1).OnComplete(delegate ()
                            {
                                AudioManager.Instance.PlaySoundEffect("VO/cur5_hunt/5 - Time to DIY a shell ornament!", 1, 0.0f);
                                // Opens swiping on the decoration page; LeftOrRightByFinger
                                // returns at once until this runs.
                                m_isFigerCompelete = false;
                                HuntShellController.Instance.ui.ShowFirSelect();
                                HuntShellController.Instance.ui.ShowFinishBtn();
                            });
                        });
                    }
                });
            });
        }
    }

    /// <summary>
    /// Reads the first touch. Began records the start, and Stationary or Ended moves the start to
    /// the current point, so a pause restarts the measurement. Only a mostly horizontal move
    /// counts.
    /// </summary>
    void LeftOrRightByFinger()
    {
        if (m_isFigerCompelete) return;

        if (Input.touchCount <= 0) return;
        if (Input.GetTouch(0).phase == TouchPhase.Began)//手指着屏幕
        {
            m_startFingerPos = Input.GetTouch(0).position;//获得手指当前坐标
        }
        m_endFingerPos = Input.GetTouch(0).position;
        if (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            m_startFingerPos = m_endFingerPos;
            return;
        }
        if (m_startFingerPos == m_endFingerPos) return;
        float x = Mathf.Abs(m_startFingerPos.x - m_endFingerPos.x);
        float y = Mathf.Abs(m_startFingerPos.y - m_endFingerPos.y);

        if (x > y)
        {
            // A leftward move longer than fingerDistance goes to the next page, and any other
            // horizontal move goes back. With fingerDistance 1, a move from x 100 to 99.5 differs
            // by only 0.5 and takes the else branch, going back.
            if (m_startFingerPos.x - m_endFingerPos.x > fingerDistance)
            {
                if ((m_curPage + 1) >= pageTransList.Count) return;
                m_isFigerCompelete = true;
                m_curPage++;
            }
            else
            {
                if ((m_curPage - 1) < 0) return;
                m_isFigerCompelete = true;
                m_curPage--;
            }
            StopAllCoroutines();
            handObj.DOKill();
            handObj.gameObject.SetActive(false);

            HuntShellController.Instance.ui.HideFinishBtn();
            // A page at local x 11.3 moves the parent to x -11.3, bringing that page to the
            // parent's origin.
            Vector3 tPos = pageTransList[m_curPage].transform.localPosition * -1;
            bgRight.transform.parent.DOLocalMove(tPos, 1).OnComplete(delegate ()
            {
                m_isFigerCompelete = false;
                HuntShellController.Instance.ui.ShowFinishBtn();
            });
        }
    }

    /// <summary>
    /// Marks the tapped icon as selected by hiding its "bg" child and showing every other icon's
    /// "bg". A copy of the icon then flies to the world origin, and on landing a new shell is
    /// cloned from the template at the current page's x.
    /// </summary>
    public void ChangeShell(GameObject go)
    {
        List<GameObject> shellsList = HuntShellController.Instance.ui.shellIconsList;
        foreach (var icon in shellsList)
        {
            icon.transform.Find("bg").gameObject.SetActive(true);
        }
        go.transform.Find("bg").gameObject.SetActive(false);

        // Read before the flight, so the new shell lands on the page that was current when the
        // icon was tapped.
        var curPos = pageTransList[m_curPage].transform.localPosition.x;
        FlyIcon(go, Vector3.zero, delegate (string i)
        {
            var newShell = Instantiate(shell.gameObject);
            newShell.transform.parent = shell.transform.parent;
            newShell.transform.localEulerAngles = Vector3.zero;
            newShell.transform.localScale = Vector3.one;
            m_shellBase = m_shellBase - 0.001f;
            newShell.transform.localPosition = new Vector3(curPos, 0, m_shellBase);
            StartCoroutine(LoadTextureAndReplace("HuntShell/Shell/shell_" + i + ".png", newShell.GetComponent<SpriteRenderer>(), (t) =>
            {
                // Added only once the load finishes, so the collider's shape follows the new
                // sprite. The callback also runs with null on a failed load, so the collider is
                // added then as well.
                var col = newShell.AddComponent<PolygonCollider2D>();
                col.isTrigger = true;
            }));
            newShell.GetComponent<ParticleSystem>().Play();
            AudioManager.Instance.PlaySoundEffect("Tools/particle", 1, 0.0f);
            var seq = DOTween.Sequence();
            seq.Append(newShell.transform.DOScale(newShell.transform.localScale.x + 0.2f, 0.2f));
            seq.Append(newShell.transform.DOScale(newShell.transform.localScale.x, 0.2f));
            seq.Play();
            m_clickCountByShell++;
            PlayHappyOrUnHappy();
        });
    }

    /// <summary>
    /// The suffix after the first "_" in the name becomes the index, so "shell_7" gives "7"; a name
    /// without "_" gives the whole name. The copied "Icon" child is placed first among the UI's
    /// children and tweens 0.6 s to target. The callbacks then run, the copy is destroyed, and the
    /// particle plays if one was given.
    /// </summary>
    void FlyIcon(GameObject go, Vector3 target, Action<string> call = null, Action<string, bool> call2 = null, ParticleSystem particle = null)
    {
        string index = go.name.Substring(go.name.IndexOf("_") + 1);

        Transform icon = Instantiate(go.transform.Find("Icon"));
        icon.SetParent(HuntShellController.Instance.ui.transform);
        icon.localScale = Vector3.one;
        icon.position = go.transform.position;
        icon.SetAsFirstSibling();
        icon.DOMove(target, 0.6f).OnComplete(delegate ()
        {
            if (call != null)
                call(index);
            if (call2 != null)
                call2(index, true);
            Destroy(icon.gameObject);
            if (particle)
            {
                AudioManager.Instance.PlaySoundEffect("Tools/particle", 1, 0.0f);
                particle.Play();
            }
        });
    }
    /// <summary>
    /// Turns on the drag and rotate handling in AnctionByDec and makes OnClick ignore taps.
    /// </summary>
    public bool m_isPart2 = false;
    bool isTwoFinger = false;
    /// <summary>
    /// Angle in radians of the line between the first two touches in the previous frame.
    /// </summary>
    float preRadian = 0;

    /// <summary>
    /// Object being moved or rotated; OnDown sets it, and OnUp or lifting every finger clears it.
    /// </summary>
    GameObject m_Selected;
    /// <summary>
    /// With fewer than two touches, the selected object follows the pointer's world position and
    /// keeps its z. With two or more touches, it rotates by the change in angle between the first
    /// two touches: going from 0.5 rad to 0.6 rad rotates about 5.73 degrees. The first two-finger
    /// frame seeds preRadian, so the object does not jump.
    /// </summary>
    void AnctionByDec()
    {
        if (!m_isPart2) return;
        if (m_Selected)
        {
            if (Input.touchCount < 2)
            {
                // isTwoFinger resets only when no touches remain, so after a two-finger gesture
                // one remaining finger does not drag.
                if (isTwoFinger)
                {

                }
                else
                {
                    var moveTarget = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    moveTarget.z = m_Selected.transform.position.z;
                    m_Selected.transform.position = moveTarget;

                }
            }
            else
            {
                Touch oneFingerTouch = Input.touches[0];
                Touch twoFingerTouch = Input.touches[1];

                float curRaidian = Mathf.Atan2(oneFingerTouch.position.y - twoFingerTouch.position.y, oneFingerTouch.position.x - twoFingerTouch.position.x);
                if (!isTwoFinger)
                {
                    preRadian = curRaidian;
                }

                m_Selected.transform.Rotate(0, 0, Mathf.Rad2Deg * (curRaidian - preRadian));
                preRadian = curRaidian;
                isTwoFinger = true;
            }
        }

        if (Input.touchCount == 0)
        {
            isTwoFinger = false;
            if (m_Selected)
            {
                m_Selected = null;
            }
        }
    }
    void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pressObject != null)
        {
            m_Selected = evt.pressObject;
        }
    }

    void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pressObject != null)
        {
            m_Selected = null;
        }
    }

    /// <summary>
    /// Picks one of three row positions at random, slides the hand 3.2 units right over one second,
    /// and fades it out from 0.7 s. It starts a new copy of itself after one second, so only
    /// StopAllCoroutines ends the loop.
    /// </summary>
    IEnumerator handPaMove()
    {
        handObj.DOKill();
        handObj.gameObject.SetActive(true);

        int ran = UnityEngine.Random.Range(0, 3);
        Vector3 middlePos = Vector3.one;
        if (ran == 0) middlePos = new Vector3(-1.8f, -1.16f, 0);
        if (ran == 1) middlePos = new Vector3(-2.5f, -2.45f, 0);
        if (ran == 2) middlePos = new Vector3(-2.35f, -3.65f, 0);

        handObj.localPosition = middlePos;
        Vector3 endPos = middlePos + new Vector3(3.2f, 0, 0);
        handObj.GetComponent<SpriteRenderer>().DOFade(1, 0.3f);
        handObj.DOLocalMove(endPos, 1);
        yield return new WaitForSeconds(0.7f);

        handObj.GetComponent<SpriteRenderer>().DOFade(0, 0.3f);
        yield return new WaitForSeconds(0.3f);

        StartCoroutine(handPaMove());
    }

    /// <summary>
    /// Starts at 4, so the first reaction plays a voice. Each voice resets it to 0 and the final
    /// increment makes it 1, so voices play on calls 1, 5, 9 and so on.
    /// </summary>
    int m_playSoundCount = 4;
    public void PlayHappyOrUnHappy()
    {
        if (m_clickCountByShell < 5)//大于5根快乐
        {
            // The integer Range excludes 100, giving 1–99; the 49 even rolls take the happy
            // branch.
            int roll = UnityEngine.Random.Range(1, 100);
            if (roll % 2 == 0)
            {
                m_obj.transform.GetComponent<Animator>().Play("care_happy");

                if (m_playSoundCount == 4)
                {
                    // The integer Range excludes 4, so one of three laughs, 1 to 3, is chosen.
                    HuntShellController.Instance.PlayAudio("Voices/laughing_" + UnityEngine.Random.Range(1, 4), true);
                    m_playSoundCount = 0;
                }
                HuntShellController.Instance.ui.BeHappy();
            }
            else
            {
                if (m_playSoundCount == 4)
                {
                    HuntShellController.Instance.PlayAudio("Voices/Baby angry " + UnityEngine.Random.Range(1, 4), true);
                    m_playSoundCount = 0;
                }
                m_obj.transform.GetComponent<Animator>().Play("care_unhappy");
                HuntShellController.Instance.ui.BeUnHappy();
            }
        }
        else//选中之后开心
        {
            // From five added shells on, every reaction is happy and the finish button is shown.
            HuntShellController.Instance.ui.ShowFinishBtn();
            m_obj.transform.GetComponent<Animator>().Play("care_happy");
            if (m_playSoundCount == 4)
            {
                HuntShellController.Instance.PlayAudio("Voices/laughing_" + UnityEngine.Random.Range(1, 4), true);
                m_playSoundCount = 0;
            }
            HuntShellController.Instance.ui.GoBeHappy();
        }
        m_playSoundCount++;
    }

    public void Stop()
    {
        StopAllCoroutines();
    }
    public int picIndex = 1;
    /// <summary>
    /// Suffixes up to 3 load Sand/&lt;n&gt;.png into pic1. picIndex is updated in the load
    /// callback, which also runs on a failed load. Any larger suffix sets picIndex to 4 and clears
    /// pic1, destroying its sprite and texture. A suffix that is not a number makes int.Parse
    /// throw.
    /// </summary>
    public void ChoosePic(GameObject go)
    {
        List<GameObject> picsList = HuntShellController.Instance.ui.picIconsList;
        foreach (var icon in picsList)
        {
            icon.transform.Find("bg").gameObject.SetActive(true);
        }
        go.transform.Find("bg").gameObject.SetActive(false);
        FlyIcon(go, Vector3.zero, delegate (string i)
        {
            if (int.Parse(i) <= 3)
            {
                StartCoroutine(LoadTextureAndReplace("HuntShell/Sand/" + i + ".png", pic1, delegate (Texture2D t)
                {
                    picIndex = int.Parse(i);
                }));
            }
            else
            {
                picIndex = 4;
                if (pic1 != null && pic1.sprite != null && pic1.sprite.texture != null)
                    DestroyImmediate(pic1.sprite.texture, false);
                if (pic1 != null && pic1.sprite != null)
                    DestroyImmediate(pic1.sprite, false);
                pic1.sprite = null;
            }
        });
    }

    /// <summary>
    /// Points the hand at a random shell still in shellTrans every three seconds. Once the list is
    /// empty, Range(0, 0) returns 0 and the bounds check skips, so the hand is not moved.
    /// </summary>
    IEnumerator handShell()
    {
        int max = shellTrans.Count;
        int index = UnityEngine.Random.Range(0, max);

        if (index >= 0 && index < shellTrans.Count)
        {
            GameHandChangeOne(shellTrans[index].transform.position);
        }

        yield return new WaitForSeconds(3);
        StartCoroutine(handShell());
    }

    /// <summary>
    /// Places the hand slightly below-right of pos and pulses its scale between 0.6 and 0.65
    /// without end until DOKill; with isHand false it only hides the hand.
    /// </summary>
    private void GameHandChangeOne(Vector3 pos, bool isHand = true)
    {
        if (isHand)
        {
            handObj.DOKill();
            handObj.GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
            handObj.position = pos + new Vector3(0.3f, -0.3f, 0);
            handObj.gameObject.SetActive(true);

            handObj.localScale = Vector3.one * 0.6f;
            float scale = handObj.localScale.x + 0.05f;
            handObj.DOScale(scale, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            handObj.DOKill();
            handObj.gameObject.SetActive(false);
        }
    }
}
