using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// The scene change screen (prefabs "Loading" and "Loading2"). After delay it loads nextScene,
/// waits until the new page has run Init, then removes itself and tells the page.
/// </summary>
public class Loading : MonoBehaviour
{
    public static Loading current;

    public string nextScene;
    public float delay;
    /// <summary>
    /// False keeps the loading art (the children) hidden.
    /// </summary>
    public bool showLoadingAlways = true;

    public static Loading Create(string scene, float delay = 0f)
    {
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = scene;
        loading.delay = delay;
        return loading;
    }

    void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Creators set the fields right after Instantiate, so they are read here, not in Awake.
    /// </summary>
    IEnumerator Start()
    {
        if (!showLoadingAlways)
        {
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(nextScene);
        // The old page goes with the old scene, so current is the new page once its Start ran.
        do
        {
            yield return null;
        } while (GamePageManager.current == null);
        current = null;
        Destroy(gameObject);
        GamePageManager.current.LoadingRemoved();
    }
}
