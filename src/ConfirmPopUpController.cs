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
        return PopUp.Open<ConfirmPopUpController>("ConfirmPopUp");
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
