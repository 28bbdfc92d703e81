using UnityEngine;
using System;

/// <summary>
/// Yes/no popup (prefab "ConfirmPopUp"). instance is the open one.
/// </summary>
public class ConfirmPopUpController : MonoBehaviour
{
    public static ConfirmPopUpController instance;

    public string message;
    Action<bool> m_onResult;

    public static ConfirmPopUpController CreateAlert()
    {
        ConfirmPopUpController alert = Instantiate(Resources.Load<ConfirmPopUpController>("ConfirmPopUp"));
        alert.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        alert.transform.localScale = Vector3.one;
        alert.transform.localPosition = Vector3.zero;
        return alert;
    }

    void Awake()
    {
        instance = this;
    }

    public void Show(string message, Action<bool> onResult)
    {
        this.message = message;
        m_onResult = onResult;
    }

    public void OnClickYes()
    {
        Answer(true);
    }

    public void OnClickNo()
    {
        Answer(false);
    }

    void Answer(bool result)
    {
        Action<bool> onResult = m_onResult;
        m_onResult = null;
        Destroy(gameObject);
        if (onResult != null)
            onResult(result);
    }
}
