/*
 * Sets up the map page: Init starts the view's preload coroutine and picks the map's starting
 * offset from sLv, and once loading is removed it enters the map module and starts the map
 * movement.
 */
using UnityEngine;

public class MapController : GamePageManager
{

    [Space]
    public MapView view;
    public MapUi ui;
    protected override void Init()
    {
        StartCoroutine(view.PerLoad());
        // Levels 0 to 2 start at the end position and higher levels at the start position; a
        // negative value leaves the position unchanged.
        if (GameManager.Instance.sLv <= 2 && GameManager.Instance.sLv >= 0)
        {
            view.moveTarget.localPosition = view.moveEndPos;
        }
        if (GameManager.Instance.sLv > 2)
        {
            view.moveTarget.localPosition = view.moveStartPos;
        }
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_map", false);
        view.MoveMap();
    }

    protected override void OnUnlockContents()
    {
    }

    protected override void OnUnlockLevels()
    {
    }
}
