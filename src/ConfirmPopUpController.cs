using UnityEngine;
using System;

/// <summary>
/// Yes/no popup (prefab "ConfirmPopUp"). instance is the open one.
/// </summary>
public class ConfirmPopUpController : YesNoPopUp
{
    public static ConfirmPopUpController instance;

    public string message;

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
}
