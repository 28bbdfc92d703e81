// Plain stand-in for the native ad and billing plugin: the store answers unpaid and no video is ever watched.
using System;

public class PluginManager
{
    static PluginManager instance;
    public static PluginManager Instance => instance ??= new PluginManager();
    internal static void ResetInstance() => instance = null;

    public bool IsAdRemovedByIAP { get; private set; }
    public event Action<string> onPurchaseDelivered;
    public event Action<string> onVideoWatched;

    public void QuitGame() => UnityEngine.Application.Quit();

    public void Purchase(string productId) { }

    public void ShowRewardedVideo(string id) { }

    // The calls the native plugin would make; only a test's own call makes them.
    public void PurchaseDelivered(string productId, bool removesAds)
    {
        if (removesAds) IsAdRemovedByIAP = true;
        onPurchaseDelivered?.Invoke(productId);
    }

    public void VideoWatched(string id) => onVideoWatched?.Invoke(id);
}
