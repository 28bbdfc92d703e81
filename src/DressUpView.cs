/*
 * Runs the dress-up scene for the baby chosen by GameManager.curBabyId. Start instantiates that
 * baby and finds its BodyPart, and PerLoad sets the background sprites and lets Update scroll the
 * clouds. Each Change method cancels any icon still in flight and tweens a copy of the tapped
 * item's icon onto the baby. When the icon lands, it applies the item through BodyPart and plays a
 * reaction and a particle effect. Reset methods revert a part and cancel the flight, and Save
 * keeps a hidden, persistent copy of the dressed baby in GameManager.
 */
using DG.Tweening;
using UnityEngine;

public class DressUpView : MonoBehaviour {
    public SpriteRenderer skyBg;
    public SpriteRenderer beachBg;
    public SpriteRenderer cloud1Bg;
    public SpriteRenderer cloud2Bg;
    public SpriteRenderer cloud3Bg;
    public Vector3 BgFromV3;
    public Vector3 BgToV3;
    public float mbMoveSpeed;
    /// <summary>
    /// Set only by PerLoad; until then Update leaves the clouds where they are.
    /// </summary>
    private bool m_isLoadCompelete = false;

    private BodyPart baby;
    public Transform babyTrans;
    private GameObject m_obj;

    private bool m_isToyFly;

    public ParticleSystem clothParticle;
    public ParticleSystem hatParticle;
    public ParticleSystem swimRingParticle;
    public ParticleSystem maskParticle;
    public ParticleSystem toyParticle;
    /// <summary>
    /// Counts Change calls as they are made, not flights that have landed; see CompleteDressUp.
    /// </summary>
    private int m_clickCount = 0;

    void Start () {     
        CreateBabyById();
    }

    /// <summary>
    /// All three clouds get the same sprite, and the flag is set last so scrolling starts only
    /// after every sprite is assigned.
    /// </summary>
    public void PerLoad() {
        skyBg.sprite = ResManager.Instance.GetAsset("Bg/home_3.png").sprite;
        beachBg.sprite = ResManager.Instance.GetAsset("Bg/dressUpBg.png").sprite;
        cloud1Bg.sprite = ResManager.Instance.GetAsset("Bg/home_2.png").sprite;
        cloud2Bg.sprite = ResManager.Instance.GetAsset("Bg/home_2.png").sprite;
        cloud3Bg.sprite = ResManager.Instance.GetAsset("Bg/home_2.png").sprite;
        m_isLoadCompelete = true;
    }

    /// <summary>
    /// Moves the object left by mbMoveSpeed every frame, not scaled by frame time. Once its local x
    /// is at or below BgFromV3.x, it jumps to BgToV3 with y and z forced to 0, so each cloud loops
    /// across the scene.
    /// </summary>
    void BgUniformMotion(GameObject obj) {
        obj.transform.Translate(new Vector3(-1, 0, 0) * mbMoveSpeed);
        if (obj.transform.localPosition.x <= BgFromV3.x) {
            obj.transform.localPosition = BgToV3;
            float x = obj.transform.localPosition.x;
            float y = 0f;
            float z = 0f;
            obj.transform.localPosition = new Vector3(x, y, z);
        }
    }

    /// <summary>
    /// Counts flights that have landed; from the fifth one on, the reaction is always happy.
    /// </summary>
    private int m_happyClickCount = 0;
    /// <summary>
    /// Starts at 4 so the first landing plays a voice. It is reset to 0 when a voice plays and
    /// incremented after each landing, so voices play on landings 1, 5, 9 and so on.
    /// </summary>
    private int m_playSountCount = 4;
    /// <summary>
    /// Ids 1 to 4 pick the prefab. BodyPart sits on the direct child DressUpInfo, so
    /// baby.transform.parent is the instance itself, which Save clones. The instance goes under
    /// babyTrans at unit scale and zero local position and starts breathing.
    /// </summary>
    void CreateBabyById() {
        switch (GameManager.Instance.curBabyId) {
            case 1: m_obj = Instantiate(Resources.Load<GameObject>("blackboy_stand")); break;
            case 2: m_obj = Instantiate(Resources.Load<GameObject>("blackgirl_stand")); break;
            case 3: m_obj = Instantiate(Resources.Load<GameObject>("whiteboy_stand")); break;
            case 4: m_obj = Instantiate(Resources.Load<GameObject>("whitegirl_stand")); break;
        }
        baby = m_obj.transform.Find("DressUpInfo").GetComponent<BodyPart>();
        if (null != m_obj) {
            m_obj.transform.parent = babyTrans;
            m_obj.transform.localScale = Vector3.one;
            m_obj.transform.localPosition = Vector3.zero;
            m_obj.transform.GetComponent<Bone2D.Armature>().sortingOrder = 0;
            m_obj.transform.GetComponentInChildren<Animator>().Play("dress_up_breath");
        }
    }

    /// <summary>
    /// DOMove takes these targets as world positions, and the boy and girl variants of mask, cloth
    /// and hat share the same targets. CompleteDressUp counts the tap at once, before the icon
    /// lands.
    /// </summary>
    public void ChangeBoyMask(GameObject go) {
        StopFlyIcon();
        FlyIcon(go, new Vector3(0.15f, 0.71f, 0f), baby.ChangeBoyMask, null, maskParticle);
        CompleteDressUp();
    }
    public void ChangeBoyCloth(GameObject go) {
        StopFlyIcon();
        FlyIcon(go, new Vector3(-0.05f, -0.65f, 0f), baby.ChangeBoyCloth, null, clothParticle);
        CompleteDressUp();
    }
    public void ChangeBoyHat(GameObject go) {
        StopFlyIcon();
        FlyIcon(go, new Vector3(-0.015f, 1.51f, 0f), baby.ChangeBoyHat, null, hatParticle);
        CompleteDressUp();
    }
    public void ChangeGirlMask(GameObject go) {
        StopFlyIcon();
        FlyIcon(go, new Vector3(0.15f, 0.71f, 0f), baby.ChangeGirlMask, null, maskParticle);
        CompleteDressUp();
    }
    public void ChangeGirlCloth(GameObject go) {
        StopFlyIcon();
        FlyIcon(go, new Vector3(-0.05f, -0.65f, 0f), baby.ChangeGirlCloth, null, clothParticle);
        CompleteDressUp();
    }
    public void ChangeGirlHat(GameObject go) {
        StopFlyIcon();
        FlyIcon(go, new Vector3(-0.015f, 1.51f, 0f), baby.ChangeGirlHat,  null, hatParticle);
        CompleteDressUp();
    }
    public void ChangeToy(GameObject go) {
        StopFlyIcon();
        // Makes this flight use a half-size icon. The flag is cleared when the flight completes or
        // is cancelled.
        m_isToyFly = true;
        FlyIcon(go, new Vector3(1.15f, -1.03f, 0f), baby.ChangeToy, null, toyParticle);
        CompleteDressUp();
    }
    public void ChangeSwimRing(GameObject go) {
        StopFlyIcon();
        FlyIcon(go, new Vector3(-0.09f, -0.93f, 0f), baby.ChangeSwimRing, null, swimRingParticle);
        CompleteDressUp();
    }

    private void Update() {
        if(m_isLoadCompelete) {
            BgUniformMotion(cloud1Bg.gameObject);
            BgUniformMotion(cloud2Bg.gameObject);
            BgUniformMotion(cloud3Bg.gameObject);
        }
    }
    
    /// <summary>
    /// Each Reset reverts the part and then cancels any flight, so a pending icon cannot apply an
    /// item after the reset.
    /// </summary>
    public void ResetBoyMask() {
        baby.ResetBoyMask();
        StopFlyIcon();
    }

    public void ResetBoyCloth() {
        baby.ResetBoyCloth();
        StopFlyIcon();
    }

    public void ResetBoyHat() {
        baby.ResetBoyHat();
        StopFlyIcon();
    }

    public void ResetGirlMask() {
        baby.ResetGirlMask();
        StopFlyIcon();
    }

    public void ResetGirlCloth() {
        baby.ResetGirlCloth();
        StopFlyIcon();
    }

    public void ResetGirlHat() {
        baby.ResetGirlHat();
        StopFlyIcon();
    }

    public void ResetToy() {
        baby.ResetToy();
        StopFlyIcon();
    }

    public void ResetSwimRing() {
        baby.ResetSwimRing();
        StopFlyIcon();
    }   

    /// <summary>
    /// Holds the icon of the current flight, or null. A flight that lands destroys its icon without
    /// clearing this field.
    /// </summary>
    Transform m_icon;
    public void StopFlyIcon() {
        // Unity's null comparison also treats a destroyed icon as null, so after a landing this
        // does nothing.
        if(null != m_icon) {
            // Killing the tween before destroying the icon keeps its OnComplete from running, so
            // the item is never applied.
            m_icon.DOKill();
            DestroyImmediate(m_icon.gameObject);
            m_icon = null;
            m_isToyFly = false;
        }
    }

    /// <summary>
    /// index is the text after the first underscore in go's name: "Hat_3" gives "3". A name with no
    /// underscore is used whole, because IndexOf returns -1. Every caller here passes call and
    /// leaves call2 null.
    /// </summary>
    void FlyIcon(GameObject go, Vector3 target, System.Action<string> call = null, System.Action<string, bool> call2 = null,ParticleSystem particle=null) {
        string index = go.name.Substring(go.name.IndexOf("_") + 1);

        // Clones go's child named Icon, puts it first among the UI's children and starts it at
        // go's world position.
        Transform icon = Instantiate(go.transform.Find("Icon"));
        icon.SetParent(DressUpController.Instance.ui.transform);
        icon.localScale = Vector3.one;
        if(m_isToyFly) {
            icon.localScale = Vector3.one*0.5f;
        }          
        icon.position = go.transform.position;
        icon.SetAsFirstSibling();
        m_icon = icon;

        Debug.LogError(go.name);		
		
        icon.transform.DOMove(target, 0.6f).OnComplete(() =>
        {
            m_isToyFly = false;
            // An int Range excludes its maximum, so roll is 1 to 10 and even and odd are equally
            // likely. In the first four landings an even roll plays the happy reaction and an odd
            // roll the unhappy one.
            int roll = UnityEngine.Random.Range(1, 11);
            m_happyClickCount++;
            if(m_happyClickCount < 5) {
                if(roll % 2 == 0) {
                    m_obj.transform.GetComponentInChildren<Animator>().Play("dress_up_happy");
                    if(m_playSountCount == 4) {
                        DressUpController.Instance.PlayAudio("Voices/laughing_"+UnityEngine.Random.Range(1,4),true);
                        m_playSountCount = 0;
                    }
                    DressUpController.Instance.ui.BeHappy();
                } else {
                    m_obj.transform.GetComponentInChildren<Animator>().Play("dress_up_unhappy");
                    if(m_playSountCount == 4) {
                        DressUpController.Instance.PlayAudio("Voices/Baby angry " + UnityEngine.Random.Range(1, 4),true);
                        m_playSountCount = 0;
                    }
                    DressUpController.Instance.ui.BeUnHappy();
                }
            }else {
                m_obj.transform.GetComponentInChildren<Animator>().Play("dress_up_happy");
                if(m_playSountCount == 4) {
                    DressUpController.Instance.PlayAudio("Voices/laughing_" + UnityEngine.Random.Range(1, 4),true);
                    m_playSountCount = 0;
                }
                DressUpController.Instance.ui.GoBeHappy();
            }            
            m_playSountCount++;
            // The item is applied only here, when the icon lands, and never when the flight is
            // cancelled.
            if(call != null) call(index);
            if(call2 != null) call2(index,true);
            
            Destroy(icon.gameObject);
            // The particle is optional; without one, both the effect and its sound are skipped.
            if(particle)
            {
                particle.Play();
                AudioManager.Instance.PlaySoundEffect("Tools/particle");
            }
        });
        
    }

    /// <summary>
    /// Boy ids 1 and 3 fill savedBoy1 and savedBoy2. Any other id takes the girl branch, where 2
    /// fills savedGirl1 and anything else fills savedGirl2. The slot's old copy is destroyed first,
    /// and the clone is moved to (3000, 3000, 0) and kept across scene loads. It is then set to
    /// breathe and deactivated after 0.1 seconds.
    /// </summary>
    public System.Collections.IEnumerator Save() {
        if(GameManager.Instance.curBabyId == 1 
            || GameManager.Instance.curBabyId == 3) {
            if(GameManager.Instance.curBabyId == 1) {
                if(GameManager.Instance.savedBoy1)
                    Destroy(GameManager.Instance.savedBoy1);
            } else {
                if(GameManager.Instance.savedBoy2)
                    Destroy(GameManager.Instance.savedBoy2);
            }
            
            GameObject newBoy = Instantiate(baby.transform.parent.gameObject);
            newBoy.transform.position = new Vector3(3000,3000);
            if(GameManager.Instance.curBabyId == 1) {
                GameManager.Instance.savedBoy1 = newBoy;
            } else {
                GameManager.Instance.savedBoy2 = newBoy;
            }
            
            DontDestroyOnLoad(newBoy);
            newBoy.GetComponentInChildren<Animator>().Play("dress_breath");
            yield return new WaitForSeconds(0.1f);
            newBoy.SetActive(false);
        } else {
            if(GameManager.Instance.curBabyId == 2) {
                if(GameManager.Instance.savedGirl1)
                    Destroy(GameManager.Instance.savedGirl1);
            } else {
                if(GameManager.Instance.savedGirl2)
                    Destroy(GameManager.Instance.savedGirl2);
            }
            GameObject newGirl = Instantiate(baby.transform.parent.gameObject);
            newGirl.transform.position = new Vector3(3000,3000);
            if(GameManager.Instance.curBabyId == 2) {
                GameManager.Instance.savedGirl1 = newGirl;
            } else {
                GameManager.Instance.savedGirl2 = newGirl;
            }            
            DontDestroyOnLoad(newGirl);
            newGirl.GetComponentInChildren<Animator>().Play("dress_breath");
            yield return new WaitForSeconds(0.1f);
            newGirl.SetActive(false);
        }
    }

    /// <summary>
    /// From the fifth Change call on, ShowFinishBtn is called again on every call.
    /// </summary>
    void CompleteDressUp() {
        m_clickCount++;
        if(m_clickCount > 4) {
            DressUpController.Instance.ui.ShowFinishBtn();
        }
    }
}
