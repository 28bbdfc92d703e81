using UnityEngine;
using System;

/// <summary>
/// Base of the yes/no popups: the first answer closes the popup and goes to the callback.
/// </summary>
public abstract class YesNoPopUp : MonoBehaviour
{
    protected Action<bool> m_onResult;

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
