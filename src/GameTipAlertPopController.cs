using UnityEngine;
using System;

/// <summary>
/// Tip popup (prefab "GameTipAlertPop"). Closing it runs the action given to Show.
/// </summary>
public class GameTipAlertPopController : MonoBehaviour
{
    public string message;
    Action m_onClosed;

    public static GameTipAlertPopController CreateAlert()
    {
        return PopUp.Open<GameTipAlertPopController>("GameTipAlertPop");
    }

    public void Show(string message, Action onClosed)
    {
        this.message = message;
        m_onClosed = onClosed;
    }

    public void OnClickClose()
    {
        Action onClosed = m_onClosed;
        m_onClosed = null;
        Destroy(gameObject);
        if (onClosed != null)
            onClosed();
    }
}
