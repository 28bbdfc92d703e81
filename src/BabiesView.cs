/*
 * Runs the baby selection screen. After PerLoad assigns the background and cloud sprites, Update
 * scrolls the three clouds leftward and wraps them around. Presses on the baby sprites drive a
 * two-tap choice: the first tap on an unlocked baby marks it selected and plays happy and unhappy
 * reactions across babyList, and a second tap on the same baby records its id in GameManager and
 * loads the Map scene. Tapping a locked baby opens a video-unlock popup whose callback removes the
 * lock and saves the unlock.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
public class BabiesView : MonoBehaviour
{
    public Vector3 BgFromV3;
    public Vector3 BgToV3;
    public float mbMoveSpeed;
    public SpriteRenderer cloud1;
    public SpriteRenderer cloud2;
    public SpriteRenderer cloud3;
    public SpriteRenderer beach;
    public SpriteRenderer sky;
    /// <summary>
    /// Set only by PerLoad; until then Update leaves the clouds still.
    /// </summary>
    private bool m_isLoadCompelete = false;
    public List<GameObject> babyList;

    /// <summary>
    /// Name of the last tapped unlocked baby; empty means nothing is selected yet, and a tap that
    /// matches it confirms the choice.
    /// </summary>
    private string m_selectBaby = string.Empty;

    public void PerLoad()
    {
        // All three clouds use the same sprite.
        beach.sprite = ResManager.Instance.GetAsset("Bg/babiesBg.png").sprite;
        sky.sprite = ResManager.Instance.GetAsset("Bg/home_3.png").sprite;
        cloud1.sprite = ResManager.Instance.GetAsset("Bg/home_2.png").sprite;
        cloud2.sprite = ResManager.Instance.GetAsset("Bg/home_2.png").sprite;
        cloud3.sprite = ResManager.Instance.GetAsset("Bg/home_2.png").sprite;
        m_isLoadCompelete = true;
    }

    public void Init()
    {
        InitBabyAni();
        // Only three babies get lock overlays; whiteboy_selectpage is never locked.
        BabiesController.Instance.lock1.SetActive(!UnlockManager.instance.GetCaracterUnlockStatus("blackboy_selectpage"));
        BabiesController.Instance.lock2.SetActive(!UnlockManager.instance.GetCaracterUnlockStatus("blackgirl_selectpage"));
        BabiesController.Instance.lock3.SetActive(!UnlockManager.instance.GetCaracterUnlockStatus("whitegirl_selectpage"));
    }

    public void InitBabyAni()
    {
        // A null or empty list is tolerated; otherwise every entry needs an Animator.
        if (babyList == null || babyList.Count <= 0)
        {
            return;
        }
        foreach (GameObject item in babyList)
        {
            item.GetComponent<Animator>().Play("select_breath");
        }
    }

    // Update is called once per frame 
    void Update()
    {
        if (m_isLoadCompelete)
        {
            BgUniformMotion(cloud1.gameObject);
            BgUniformMotion(cloud2.gameObject);
            BgUniformMotion(cloud3.gameObject);
        }
    }
    void BgUniformMotion(GameObject obj)
    {
        // Moves a fixed mbMoveSpeed each frame, not scaled by frame time, along the object's local
        // x axis.
        obj.transform.Translate(new Vector3(-1, 0, 0) * mbMoveSpeed);
        // On wrap, only BgToV3.x is kept and y and z are zeroed. Example: with BgFromV3.x = -10
        // and BgToV3 = (10, 3, 0), a cloud reaching x = -10.02 jumps to (10, 0, 0).
        if (obj.transform.localPosition.x <= BgFromV3.x)
        {
            obj.transform.localPosition = BgToV3;
            float x = obj.transform.localPosition.x;
            float y = 0;
            float z = 0;
            obj.transform.localPosition = new Vector3(x, y, z);
        }
    }

    public void OnNextSceneClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1.0f, 0);
        // Stops coroutines on this component before a Loading object, given Map as its target,
        // takes over.
        StopAllCoroutines();
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "Map";
    }

    /// <summary>
    /// Handles presses that carry the touched sprite in pressObject; the button sound plays for any
    /// non-null object, even a name that matches no case.
    /// </summary>
    void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pressObject == null)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1.0f, 0);
        switch (evt.pressObject.name)
        {
            case "blackboy_selectpage":
                if (UnlockManager.instance.GetCaracterUnlockStatus("blackboy_selectpage"))
                {
                    // The confirm check comes first: when the tapped baby is already selected, the
                    // id is set and the scene load starts, and the next test is then false, so the
                    // selection is not replayed.
                    if (m_selectBaby.Equals("blackboy_selectpage"))
                    {
                        GameManager.Instance.curBabyId = 1;
                        OnNextSceneClick();
                    }
                    // A first tap, or a tap on a different baby, moves the selection here and
                    // plays the reactions and this baby's voice line.
                    if (m_selectBaby.Equals(string.Empty) || m_selectBaby != "blackboy_selectpage")
                    {
                        m_selectBaby = "blackboy_selectpage";
                        PlaySelectAni(evt.pressObject);
                        AudioManager.Instance.PlaySoundEffect("VO/pre3_baby/bb", 1.0f, 0);
                    }
                }
                else
                {
                    // The callback is handed to the popup; when invoked, it hides the pressed
                    // sprite's lock child and saves the unlock, so the next tap takes the unlocked
                    // branch.
                    ShowVideoAlert("blackboy_selectpage", () =>{
                        evt.pressObject.transform.Find("lock").gameObject.SetActive(false);
                        UnlockManager.instance.SaveCaracterUnlock("blackboy_selectpage");
                    });
                }
                break;
            case "blackgirl_selectpage":
                if (UnlockManager.instance.GetCaracterUnlockStatus("blackgirl_selectpage"))
                {
                    if (m_selectBaby.Equals("blackgirl_selectpage"))
                    {
                        GameManager.Instance.curBabyId = 2;
                        OnNextSceneClick();
                    }
                    if (m_selectBaby.Equals(string.Empty) || m_selectBaby != "blackgirl_selectpage")
                    {
                        m_selectBaby = "blackgirl_selectpage";
                        PlaySelectAni(evt.pressObject);
                         AudioManager.Instance.PlaySoundEffect("VO/pre3_baby/bg", 1.0f, 0);
                    }
                }
                else
                {
                    ShowVideoAlert("blackgirl_selectpage", () =>{
                        evt.pressObject.transform.Find("lock").gameObject.SetActive(false);
                        UnlockManager.instance.SaveCaracterUnlock("blackgirl_selectpage");
                    });
                }
               
                break;
            // Unlike the other three, this baby is selectable without an unlock check.
            case "whiteboy_selectpage":
                if (m_selectBaby.Equals("whiteboy_selectpage"))
                {
                    GameManager.Instance.curBabyId = 3;
                    OnNextSceneClick();
                }
                if (m_selectBaby.Equals(string.Empty) || m_selectBaby != "whiteboy_selectpage")
                {
                    m_selectBaby = "whiteboy_selectpage";
                    PlaySelectAni(evt.pressObject);
                     AudioManager.Instance.PlaySoundEffect("VO/pre3_baby/wb", 1.0f, 0);
                }
                break;
            case "whitegirl_selectpage":
                if (UnlockManager.instance.GetCaracterUnlockStatus("whitegirl_selectpage"))
                {
                    if (m_selectBaby.Equals("whitegirl_selectpage"))
                    {
                        GameManager.Instance.curBabyId = 4;
                        OnNextSceneClick();
                    }
                    if (m_selectBaby.Equals(string.Empty) || m_selectBaby != "whitegirl_selectpage")
                    {
                        m_selectBaby = "whitegirl_selectpage";
                        PlaySelectAni(evt.pressObject);
                         AudioManager.Instance.PlaySoundEffect("VO/pre3_baby/wg", 1.0f, 0);
                    }
                }
                else
                {
                    ShowVideoAlert("whitegirl_selectpage", () =>{
                        evt.pressObject.transform.Find("lock").gameObject.SetActive(false);
                        UnlockManager.instance.SaveCaracterUnlock("whitegirl_selectpage");
                    });
                }
                break;
        }
    }

    private void PlaySelectAni(GameObject obj)
    {
        if (babyList == null || babyList.Count <= 0)
        {
            return;
        }
        foreach (GameObject item in babyList)
        {
            // Each unselected baby plays the unhappy animation and its glow stops; the angry sound
            // plays once per such baby, so a list of four gives three overlapping angry sounds.
            if (item != obj)
            {
                item.GetComponent<Animator>().Play("select_unhappy");
                // Expects every entry to have a child named lightObj with a ParticleSystem.
                item.transform.Find("lightObj").GetComponent<ParticleSystem>().Stop();
                AudioManager.Instance.PlaySoundEffect("Voices/Baby angry 1",1.0f,0);
            }
            else
            {
                item.GetComponent<Animator>().Play("select_happy");
                item.transform.Find("lightObj").GetComponent<ParticleSystem>().Play();
                AudioManager.Instance.PlaySoundEffect("Tools/particle",1.0f,0);
                AudioManager.Instance.PlaySoundEffect("Voices/laughing_1",1.0f,0);
            }
        }
    }

    private void ShowVideoAlert(string id, System.Action cb)
    {
        // The mini popup is parented under the Canvas like the shop popup, set to the
        // full-characters shop type, and given the baby id along with the unlock callback.
        Transform IapObj = Instantiate(Resources.Load<Transform>("MiniIapPopup"));
        IapObj.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        IapObj.localScale = Vector3.one;
        IapObj.localPosition = Vector3.zero;
        IapPopUp iap = IapObj.GetComponent<IapPopUp>();
        iap.shopType = IapPopUp.IapShopType.Full_Caracters;
        iap.SetVideoUnlockCallback(id,cb);
    }
}
