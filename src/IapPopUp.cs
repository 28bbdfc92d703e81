/*
 * Runs one shop or video-unlock popup from opening to closing. Awake subscribes to PluginManager's
 * delivery and video events and OnDestroy unsubscribes, so every open popup hears each result
 * while it lives. The buttons only ask PluginManager to buy or show a video, and the handlers do
 * the saving, notify the current page and close. Every close in the class goes through Close,
 * which hands over the unlock callback at most once.
 */
using UnityEngine;
using System;

/// <summary>
/// The shop (prefab "IapPopUp") and the watch-a-video unlock popup (prefab "MiniIapPopup").
/// A delivered purchase is saved, told to the open page, and closes the popup; a watched video
/// (or a purchase that covers shopType) also runs the unlock callback.
/// </summary>
public class IapPopUp : MonoBehaviour
{
    public enum IapShopType
    {
        Full_Decora,
        Full_Level,
        Full_Caracters
    }

    public IapShopType shopType;

    string m_videoId;
    Action m_onUnlocked;

    void Awake()
    {
        PluginManager.Instance.onPurchaseDelivered += OnPurchaseDelivered;
        PluginManager.Instance.onVideoWatched += OnVideoWatched;
    }

    void OnDestroy()
    {
        PluginManager.Instance.onPurchaseDelivered -= OnPurchaseDelivered;
        PluginManager.Instance.onVideoWatched -= OnVideoWatched;
    }

    public void SetVideoUnlockCallback(string id, Action onUnlocked)
    {
        m_videoId = id;
        m_onUnlocked = onUnlocked;
    }

    public void OnClickVideo()
    {
        PluginManager.Instance.ShowRewardedVideo(m_videoId);
    }

    /// <summary>
    /// Buys the offer of shopType.
    /// </summary>
    public void OnClickBuy()
    {
        PluginManager.Instance.Purchase(Product());
    }

    public void OnClickFullVersion()
    {
        PluginManager.Instance.Purchase(UnlockManager.full_version);
    }

    public void OnClickNoAds()
    {
        PluginManager.Instance.Purchase(UnlockManager.no_ads);
    }

    public void OnClickClose()
    {
        Close(false);
    }

    string Product()
    {
        if (shopType == IapShopType.Full_Decora)
            return UnlockManager.all_content;
        if (shopType == IapShopType.Full_Level)
            return UnlockManager.all_level;
        return UnlockManager.all_caracter;
    }

    void OnVideoWatched(string id)
    {
        // A null callback means that none was set or that Close already ran; a video id meant for
        // another popup is ignored.
        if (m_onUnlocked != null && id == m_videoId)
            Close(true);
    }

    void OnPurchaseDelivered(string productId)
    {
        UnlockManager unlock = UnlockManager.instance;
        // An id that no branch knows returns before notifying or closing, so the popup stays open.
        if (productId == UnlockManager.full_version)
            unlock.SaveUnlockFullVersion();
        else if (productId == UnlockManager.all_content)
            unlock.SaveUnlockAllContent();
        else if (productId == UnlockManager.all_level)
            unlock.SaveUnlockAllLevel();
        else if (productId == UnlockManager.all_caracter)
            unlock.SaveUnlockAllCaracters();
        else if (productId == UnlockManager.no_ads)
        {
            PlayerPrefs.SetInt(UnlockManager.no_ads, 1);
            PlayerPrefs.Save();
        }
        else
            return;
        if (GamePageManager.current)
            GamePageManager.current.OnPurchased(productId);
        // With shopType Full_Level, a delivered all_level matches Product() and runs the callback;
        // a delivered no_ads closes with false and skips it.
        Close(productId == UnlockManager.full_version || productId == Product());
    }

    void Close(bool unlocked)
    {
        // The callback is taken and cleared before Destroy, so a second event that arrives before
        // the deferred destruction cannot run it again.
        Action onUnlocked = m_onUnlocked;
        m_onUnlocked = null;
        Destroy(gameObject);
        if (unlocked && onUnlocked != null)
            onUnlocked();
    }
}
