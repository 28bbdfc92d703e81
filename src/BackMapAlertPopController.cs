using UnityEngine;
using System;

/// <summary>
/// "Go back?" yes/no popup (prefab "BackMapAlertPop"). OnChangeWord(true) shows the back to map
/// wording, false the back to home wording.
/// </summary>
public class BackMapAlertPopController : MonoBehaviour
{
    public GameObject mapWord;
    public GameObject homeWord;
    Action<bool> m_onResult;

    public static BackMapAlertPopController CreateAlert()
    {
        return PopUp.Open<BackMapAlertPopController>("BackMapAlertPop");
    }

    public void OnChangeWord(bool toMap)
    {
        if (mapWord)
            mapWord.SetActive(toMap);
        if (homeWord)
            homeWord.SetActive(!toMap);
    }

    public void Show(Action<bool> onResult)
    {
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
