using UnityEngine;

/// <summary>
/// Rate-us popup (prefab "RateUsPopUp"). Rating is saved, so the map stops asking.
/// </summary>
public class RateUsPopUp : MonoBehaviour
{
    public string storeUrl = "https://example.com/store";

    public void OnClickRate()
    {
        UnlockManager.instance.SaveRateused();
        Application.OpenURL(storeUrl);
        Destroy(gameObject);
    }

    public void OnClickClose()
    {
        Destroy(gameObject);
    }
}
