using UnityEngine;
using System;

/// <summary>
/// "Go back?" yes/no popup (prefab "BackMapAlertPop"). OnChangeWord(true) shows the back to map
/// wording, false the back to home wording.
/// </summary>
public class BackMapAlertPopController : YesNoPopUp
{
    public GameObject mapWord;
    public GameObject homeWord;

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
}
