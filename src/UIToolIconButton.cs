/*
 * Implements a side icon that can be locked behind a purchase or a video. Start asks UnlockManager
 * whether the icon is open and, if not, adds a lock sprite child. While locked, a click opens a
 * video or purchase popup; once open, a click fires onClickEvent. A video unlock calls OnUnlock,
 * which stores the unlock time through UnlockManager and removes the lock.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// Side Icon
/// </summary>
public class UIToolIconButton : MonoBehaviour
{
    public enum LockType
    {
        None,
        Iap,
        Video
    }

    [Header("Unlock Setting")]
    public string id;
    /// <summary>
    /// None never creates a lock. Iap and Video choose which sprite the lock shows and which popup
    /// a click opens.
    /// </summary>
    public LockType lockType;
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Decora;
    public Sprite iapUnlockSprite;
    public Sprite adUnlockSprite;
    public Vector2 lockSprPos;

    /// <summary>
    /// When set, an unlocked icon moves to the Default layer and fires onClickEvent by itself, with
    /// no click, both in Start and in Unlock.
    /// </summary>
    public bool isSpriteDrag;

    /// <summary>
    /// This is non-null only while the icon is locked, and the click handlers branch on it.
    /// </summary>
    SpriteRenderer m_lockSpr;
    public float lockSprScale = 1;

    [Header("Call Funtions")]
    [SerializeField]
    UnityEvent m_onClick = new UnityEvent();

    public UnityEvent onClickEvent
    {
        get { return m_onClick; }
    }

    void Start()
    {
        if(lockType != LockType.None)
        {
            Sprite spr = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;
            if(!UnlockManager.instance.GetSideIconUnlockStatusByUi (this))
            {
                GameObject otherTran = new GameObject("lockImg");     //LockSprite;
                    m_lockSpr = otherTran.AddComponent<SpriteRenderer>();
                    m_lockSpr.sprite = spr;
                    m_lockSpr.gameObject.transform.parent = transform;
                    // Needs a SpriteRenderer on this object. The lock copies its sorting order,
                    // sits at local z -0.01 and is scaled by lockSprScale.
                    m_lockSpr.sortingOrder = transform.GetComponent<SpriteRenderer>().sortingOrder;
                    m_lockSpr.gameObject.transform.localPosition = new Vector3(lockSprPos.x, lockSprPos.y, -.01f);
                    m_lockSpr.gameObject.transform.localScale = Vector3.one * lockSprScale;
            }
        }
        if(isSpriteDrag)
        {
            if(m_lockSpr == null || lockType == LockType.None)
            {
                gameObject.layer = LayerMask.NameToLayer("Default");
                if(onClickEvent != null)
                    onClickEvent.Invoke();
            }
        } 
    }

    public void OnPointerClick(BaseEventData eventData)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        if(m_lockSpr != null && lockType != LockType.None)
        {
            // A locked click reacts only when the lock's sprite matches its lockType, as Start set
            // it; any other combination does nothing.
            if(lockType == LockType.Video && m_lockSpr.sprite == adUnlockSprite)
            {
                ShowVideoAlert();
            }
            else
                if(lockType == LockType.Iap && m_lockSpr.sprite == iapUnlockSprite)
            {
                ShowIapPopUp();
            }
        } else
        {
            onClickEvent.Invoke();
        }
    }

    /// <summary>
    /// Runs the same handling as OnPointerClick, for callers that have no event data.
    /// </summary>
    public void OnPointerClickByOther()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        if(m_lockSpr != null && lockType != LockType.None)
        {
            if(lockType == LockType.Video && m_lockSpr.sprite == adUnlockSprite)
            {
                ShowVideoAlert();
            }
            else
                if(lockType == LockType.Iap && m_lockSpr.sprite == iapUnlockSprite)
            {
                ShowIapPopUp();
            }
        } else
        {
            onClickEvent.Invoke();
        }
    }

    void ShowVideoAlert()
    {
        Transform alert = Instantiate(Resources.Load<Transform>("MiniIapPopup"));
        // Requires an object tagged "Canvas" in the scene to act as the popup's parent.
        alert.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        alert.localScale = Vector3.one;
        alert.localPosition = Vector3.zero;
        IapPopUp iapPopUp = alert.GetComponent<IapPopUp>();
        iapPopUp.shopType = iapShopType;
        // IapPopUp receives this icon's id and OnUnlock as its video-unlock callback.
        iapPopUp.SetVideoUnlockCallback(id, OnUnlock);
    }

    /// <summary>
    /// Unlike ShowVideoAlert, this popup is given no unlock callback.
    /// </summary>
    void ShowIapPopUp()
    {
        Transform alert = Instantiate(Resources.Load<Transform>("IapPopUp"));
        alert.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        alert.localScale = Vector3.one;
        alert.localPosition = Vector3.zero;
    }

    void OnUnlock()
    {
        Unlock();
        AudioManager.Instance.PlaySoundEffect("UI/congratulations");
        Transform particle = Instantiate<Transform>(Resources.Load<Transform>("IconParticle"));
        particle.transform.SetParent(transform);
        particle.transform.localScale = Vector3.one;
        particle.transform.localPosition = Vector3.zero;
        Destroy(particle.gameObject, 3);
        Sequence seq = DOTween.Sequence();
        // The return scale is read when the sequence is built. For an icon at scale 1, it goes to
        // 1.2 and back to 1 uniformly over 0.4 seconds. The particle is destroyed after 3 seconds.
        seq.Append(transform.DOScale(transform.localScale.x + 0.2f, 0.2f));
        seq.Append(transform.DOScale(transform.localScale.x, 0.2f));
        seq.Play();
    }

    public void Unlock()
    {
        // Stores the current time under id. GetSideIconUnlockStatusByUi treats that as open for 24
        // hours for Video icons.
        UnlockManager.instance.SaveSideIconUnlockByUi(this);
        if(m_lockSpr)
        {
            Destroy(m_lockSpr.gameObject);
        }
        m_lockSpr = null;
        if(isSpriteDrag)
        {
            gameObject.layer = LayerMask.NameToLayer("Default");
            if(onClickEvent != null)
                onClickEvent.Invoke();
        }
    }
}
