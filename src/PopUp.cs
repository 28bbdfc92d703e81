using UnityEngine;

/// <summary>
/// Opens a popup prefab under the object tagged "Canvas".
/// </summary>
public static class PopUp
{
    public static T Open<T>(string prefab) where T : Component
    {
        T popup = Object.Instantiate(Resources.Load<T>(prefab));
        popup.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        popup.transform.localScale = Vector3.one;
        popup.transform.localPosition = Vector3.zero;
        return popup;
    }
}
