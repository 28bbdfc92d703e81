using UnityEngine;
using System;

/// <summary>
/// Base of every page controller. Most pages declare their own private Awake, so the base setup
/// runs in Start: Init, then OnLoadingRemoved at once when no Loading screen opened the scene
/// (otherwise the Loading calls it when it goes away).
/// </summary>
public abstract class GamePageManager : MonoBehaviour
{
    /// <summary>
    /// The open page, set once its Init has run.
    /// </summary>
    public static GamePageManager current;

    AudioSource m_voice;

    protected abstract void Init();

    protected abstract void OnLoadingRemoved();

    protected virtual void OnUnlockContents()
    {
    }

    protected virtual void OnUnlockLevels()
    {
    }

    protected virtual void OnUnlockCaracters()
    {
    }

    void Start()
    {
        Init();
        current = this;
        if (Loading.current == null)
        {
            OnLoadingRemoved();
        }
    }

    internal void LoadingRemoved()
    {
        OnLoadingRemoved();
    }

    /// <summary>
    /// Called by IapPopUp once a delivered product is saved. The full version unlocks all three.
    /// </summary>
    internal void OnPurchased(string productId)
    {
        bool full = productId == UnlockManager.full_version;
        if (full || productId == UnlockManager.all_content)
            OnUnlockContents();
        if (full || productId == UnlockManager.all_level)
            OnUnlockLevels();
        if (full || productId == UnlockManager.all_caracter)
            OnUnlockCaracters();
    }

    /// <summary>
    /// Plays the baby's voice. stopLast first stops the voice this page is still playing.
    /// </summary>
    public void PlayAudio(string path, bool stopLast = false)
    {
        if (stopLast && m_voice)
        {
            m_voice.Stop();
        }
        m_voice = AudioManager.Instance.PlaySoundEffect(path);
    }

    /// <summary>
    /// An unlocked scene goes on at once. A locked one opens the video unlock popup, whose video
    /// saves the scene unlock and then goes on.
    /// </summary>
    protected void ShowSceneLock(string id, Action onUnlocked)
    {
        if (UnlockManager.instance.GetMapSceneUnlockStatus(id))
        {
            onUnlocked();
            return;
        }
        IapPopUp popup = PopUp.Open<IapPopUp>("MiniIapPopup");
        popup.shopType = IapPopUp.IapShopType.Full_Level;
        popup.SetVideoUnlockCallback(id, () =>
        {
            UnlockManager.instance.SaveMapSceneUnlocked(id);
            onUnlocked();
        });
    }
}
