/*
 * Each test resets the scene, builds a few objects, drives time, taps or drags through the Scenes
 * and Host helpers, and then asserts what callbacks recorded. State shared between tests is reset
 * by hand: Page.calls is cleared before use, and Messenger listeners are removed in a finally
 * block so they never outlive their test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The page base, the Loading screen and the sprite toolkit, on minimal scenes.
public class ToolkitTests
{
    class Page : GamePageManager
    {
        /// <summary>
        /// Static, so entries survive across instances and tests; each test clears it before
        /// asserting.
        /// </summary>
        public static List<string> calls = new List<string>();
        protected override void Init() { calls.Add("Init"); }
        /// <summary>
        /// Records whether Loading.current is null when this runs, so a test can assert the loading
        /// screen is already gone.
        /// </summary>
        protected override void OnLoadingRemoved() { calls.Add("OnLoadingRemoved " + (Loading.current == null)); }
    }

    class Receiver : MonoBehaviour
    {
        public List<string> got = new List<string>();
        /// <summary>
        /// Down reports the pressed object, while Up and Click report the object under the pointer
        /// at release.
        /// </summary>
        void OnDown(SpriteLayerInputManager.TouchEvent e) { got.Add("Down " + e.pressObject?.name); }
        void OnUp(SpriteLayerInputManager.TouchEvent e) { got.Add("Up " + e.pointerOnObject?.name); }
        void OnClick(SpriteLayerInputManager.TouchEvent e) { got.Add("Click " + e.pointerOnObject.name); }
    }

    [Fact]
    public void LoadingOpensThePage_InitThenLoadingRemoved()
    {
        Scenes.Reset();
        Page.calls.Clear();
        Scenes.OnLoad("Page", () => Scenes.Add<Page>("Page"));
        // With a 0.5 second loading time, nothing is called at 0.4 seconds; by 0.6 seconds Init
        // has run, then OnLoadingRemoved.
        Loading.Create("Page", 0.5f);
        Host.Run(0.4f);
        Assert.Empty(Page.calls);
        Host.Run(0.2f);
        Assert.Equal(new[] { "Init", "OnLoadingRemoved True" }, Page.calls);
        Assert.Equal("Page", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        Page.calls.Clear();
        // A page opened with no Loading still gets Init and then OnLoadingRemoved, with
        // Loading.current null.
        Scenes.Add<Page>("Opened without a Loading");
        Scenes.Frames();
        Assert.Equal(new[] { "Init", "OnLoadingRemoved True" }, Page.calls);
    }

    [Fact]
    public void TapReachesTheReceiver_ClickOnlyWhenReleasedOnThePressedObject()
    {
        Scenes.Reset();
        Receiver view = Scenes.Add<Receiver>("View");
        view.gameObject.AddComponent<SpriteLayerInputManager>();
        Scenes.Sprite("Back");
        // Front and Back both cover the tap point, and the test expects the sprite with the higher
        // sortingOrder, Front, to receive the press.
        Scenes.Sprite("Front", null, new Vector3(0.2f, 0, 0)).GetComponent<SpriteRenderer>().sortingOrder = 2;
        Scenes.Sprite("Other", null, new Vector3(3, 0, 0));
        Scenes.Tap(new Vector3(0.1f, 0, 0));
        Assert.Equal(new[] { "Down Front", "Up Front", "Click Front" }, view.got);
        view.got.Clear();
        Scenes.Drag(Vector3.zero, new Vector3(3, 0, 0));
        // Pressing Front and releasing over Other gives Up on Other and no Click.
        Assert.Equal(new[] { "Down Front", "Up Other" }, view.got);
    }

    [Fact]
    public void DragFollowsTheFinger_EventsInOrder_GoesBackOnRelease()
    {
        Scenes.Reset();
        SpriteDrag drag = Scenes.Sprite("Tool").AddComponent<SpriteDrag>();
        List<string> events = new List<string>();
        drag.OnPrevBeginDragAction += d => events.Add("PrevBegin");
        drag.OnBeginDragAction += d => events.Add("Begin");
        // Repeated drag callbacks are folded into one entry, so the assertion does not depend on
        // the number of frames.
        drag.OnDragAction += d => { if (events[events.Count - 1] != "Drag") events.Add("Drag"); };
        drag.OnEndDragAction += d => events.Add("End " + d.transform.position.x);
        Scenes.Drag(new Vector3(0.2f, 0, 0), new Vector3(2.2f, 1, 0));
        // The press lands 0.2 right of the sprite's origin and that offset is kept, so release at
        // (2.2, 1) leaves the sprite at (2, 1).
        Assert.Equal(new[] { "PrevBegin", "Begin", "Drag", "End 2" }, events);
        Assert.Equal(new Vector3(2, 1, 0), drag.transform.position);

        drag.releaseAutoBack = true;
        Scenes.Drag(new Vector3(2, 1, 0), new Vector3(4, 1, 0));
        // With releaseAutoBack set, after 0.6 seconds the sprite is expected back at (2, 1), where
        // this drag began.
        Host.Run(0.6f);
        Assert.Equal(new Vector3(2, 1, 0), drag.transform.position);

        // A disabled SpriteDrag must not move its object.
        drag.enabled = false;
        Scenes.Drag(new Vector3(2, 1, 0), new Vector3(4, 1, 0));
        Assert.Equal(new Vector3(2, 1, 0), drag.transform.position);
    }

    [Fact]
    public void WipingRaisesProgressToOneThenCompletes_RakeRowsRevealInOrder()
    {
        Scenes.Reset();
        RenderTexturePainter[] painters = { Scenes.Add<RenderTexturePainter>("Row0"), Scenes.Add<RenderTexturePainter>("Row1") };
        // Row1 sits one unit below Row0, so each horizontal pass wipes one row.
        painters[1].transform.position = new Vector3(0, -1, 0);
        GameObject rake = Scenes.Sprite("Rake", null, new Vector3(-3, 0, 0));
        rake.AddComponent<SpriteDrag>();
        WipeTool wipe = rake.AddComponent<WipeTool>();
        wipe.painters = painters;
        int completed = 0;
        wipe.onComplete += () => completed++;
        List<float> progress = new List<float>();
        List<string> about = new List<string>();
        // The delegates are kept in variables so that the same instances can be removed in the
        // finally block.
        System.Action<float> onProgress = progress.Add;
        System.Action<int, int> onAbout = (row, i) => about.Add(row + "," + i);
        Messenger.AddListener("EVENT_UIEVENT_SET_PROGRESS", onProgress);
        Messenger.AddListener("BEACH_WIPE_ABOUT", onAbout);
        try
        {
            Scenes.Drag(new Vector3(-3, 0, 0), new Vector3(3, 0, 0));
            Assert.Equal(new[] { "0,0", "0,1", "0,2" }, about);
            // One full pass over one of two rows is expected to give progress 0.5.
            Assert.Equal(0.5f, progress[progress.Count - 1], 3);
            Assert.Equal(0, completed);
            // Passes through (0, -0.5) to reach the start of Row1 at y = -1.
            Scenes.Drag(new Vector3(3, 0, 0), new Vector3(0, -0.5f, 0), new Vector3(-3, -1, 0));
            Scenes.Drag(new Vector3(-3, -1, 0), new Vector3(3, -1, 0));
            // Progress must never decrease: the list must equal its own sorted copy.
            Assert.Equal(progress.OrderBy(p => p), progress);
            Assert.Equal(1f, progress[progress.Count - 1]);
            Assert.Equal(1, completed);
            Assert.Equal(new[] { "0,0", "0,1", "0,2", "1,0", "1,1", "1,2" }, about);
        }
        finally
        {
            Messenger.RemoveListener("EVENT_UIEVENT_SET_PROGRESS", onProgress);
            Messenger.RemoveListener("BEACH_WIPE_ABOUT", onAbout);
        }
    }

    [Fact]
    public void HoveringToolCallsTheBoundMethod_ColsFirst_OnlyWhileDragged()
    {
        Scenes.Reset();
        Collider2D dish = Scenes.Sprite("Dish", null, new Vector3(3, 0, 0)).GetComponent<Collider2D>();
        Collider2D kelp = Scenes.Sprite("Kelp", null, new Vector3(3.4f, 0, 0)).GetComponent<Collider2D>();
        GameObject pliers = Scenes.Sprite("Pliers");
        pliers.AddComponent<SpriteDrag>();
        SpriteCollisionTriggerTool tool = pliers.AddComponent<SpriteCollisionTriggerTool>();
        // Kelp is listed in cols and Dish is not; the test expects Kelp to be reported over Dish
        // where both are under the pliers.
        tool.cols = new[] { kelp };
        List<string> hovered = new List<string>();
        tool.onTrigger.AddListener(t => hovered.Add(t.hoverCollider2D.name));
        Scenes.Drag(Vector3.zero, new Vector3(3, 0, 0));
        Assert.Equal("Kelp", hovered[hovered.Count - 1]);
        int count = hovered.Count;
        // Once the drag has ended, extra frames must add no hover calls.
        Scenes.Frames(3);
        Assert.Equal(count, hovered.Count);
        // With Kelp's collider disabled, the hover falls back to Dish.
        kelp.enabled = false;
        Scenes.Drag(new Vector3(3, 0, 0), new Vector3(3.1f, 0, 0));
        Assert.Equal("Dish", hovered[hovered.Count - 1]);
    }
}
