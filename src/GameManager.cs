using UnityEngine;

/// <summary>
/// Game state kept across scenes.
/// </summary>
public class GameManager
{
    private static GameManager m_instance;

    public static GameManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// 1 blackboy, 2 blackgirl, 3 whiteboy, 4 whitegirl; 0 unset.
    /// </summary>
    public int curBabyId;
    /// <summary>
    /// The map level last chosen; -1 before the first map visit.
    /// </summary>
    public int sLv = -1;
    public bool isChangeCloth;
    public bool canClick = true;
    public GameObject savedBoy1;
    public GameObject savedBoy2;
    public GameObject savedGirl1;
    public GameObject savedGirl2;
}
