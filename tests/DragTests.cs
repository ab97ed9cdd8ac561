/*
 * Tests the drag, trace and click components in a built game scene. Each scene holds a node that
 * shows an inactive target marker, so target.activeSelf tells whether a gesture completed that
 * node. Each test sets the mouse position by projecting a world point through a camera found in
 * the scene. It then steps frames so the components' per-frame updates apply, and checks
 * positions, visibility and spawned objects.
 */
using UnityEngine.EventSystems;

public class DragTests : GameSceneTest
{
    /// <summary>
    /// Created inactive by Marker and activated only when node runs, so it stays hidden until a
    /// gesture completes.
    /// </summary>
    GameObject target;
    NodeController node;

    /// <summary>The game scene with a node that shows target once its check completes.</summary>
    void LoadDragScene(System.Action build) => LoadGameScene(() =>
    {
        node = Shows("Node", target = Marker("Target"));
        build();
    });

    /// <summary>
    /// Projects through whichever Camera FindObjectOfType returns, so the test's camera setup
    /// decides which camera is used.
    /// </summary>
    static void PointAt(Vector3 world) => Input.mousePosition = Object.FindObjectOfType<Camera>().WorldToScreenPoint(world);
    static PointerEventData Pointer() => new PointerEventData(EventSystem.current);

    // J38: the dragged object follows the pointer, a drop near toPoint completes the node; it snaps back either way.
    [Fact]
    public void Drag_to_point_completes_only_near_the_point_and_snaps_back()
    {
        CQtuozhuangToPoint drag = null;
        LoadDragScene(() =>
        {
            (drag = Make<CQtuozhuangToPoint>("Piece")).transform.localPosition = new Vector3(1, 0, 3);
            (drag.wucha, drag.toPoint, drag.ActionAfterFinish) = (0.5f, new Vector2(2, -2), node);
        });
        // One full drag: press, move the pointer, then step one frame so the piece follows the
        // pointer while keeping its own z of 3. Releasing must snap it back to (1, 0, 3), and the
        // three further frames let a completed node run.
        void DropAt(Vector3 world)
        {
            drag.OnPointerDown(Pointer());
            PointAt(world);
            EngineHost.Step();
            Assert.Equal(new Vector3(world.x, world.y, 3), drag.transform.position);
            drag.OnPointerUp(Pointer());
            Assert.Equal(new Vector3(1, 0, 3), drag.transform.localPosition);
            EngineHost.Steps(3);
        }
        // (3, -2) lies 1 unit from toPoint (2, -2) on x, outside the 0.5 tolerance, so the target
        // stays hidden. (2.25, -2.125) is off by only 0.25 and 0.125, so it completes.
        DropAt(new Vector3(3, -2, 0));
        Assert.False(target.activeSelf);
        DropAt(new Vector3(2.25f, -2.125f, 0));
        Assert.True(target.activeSelf);
    }

    // J39: a trace starts only while targetisSelf shows, follows the pointer and completes the node at toPoint.
    [Fact]
    public void Trace_starts_when_shown_and_completes_at_the_point()
    {
        CQLineRender trace = null;
        GameObject shown = null;
        LoadDragScene(() =>
        {
            (trace = Make<CQLineRender>("Trace")).transform.localPosition = new Vector3(-1, 1, 0);
            (trace.line, trace.toPoint, trace.ActionAfterFinish) = (Make<TrailRenderer>("Line"), new Vector2(2, 0), node);
            trace.targetisSelf = shown = Marker("Shown");
        });
        // The trail object starts hidden, and a press while targetisSelf is still inactive leaves
        // it hidden.
        Assert.False(trace.line.gameObject.activeSelf);
        trace.OnPointerDown(Pointer());
        Assert.False(trace.line.gameObject.activeSelf);

        shown.SetActive(true);
        trace.OnPointerDown(Pointer());
        Assert.True(trace.line.gameObject.activeSelf);
        PointAt(new Vector3(1.25f, 1, 0));
        EngineHost.Step();
        // The expected position is the pointer (1.25, 1, 0) shifted by minus the trace's own
        // position (-1, 1, 0), which gives (2.25, 0, 0), close to toPoint (2, 0).
        Assert.Equal(new Vector3(2.25f, 0, 0), trace.line.transform.localPosition);
        trace.OnPointerUp(Pointer());
        EngineHost.Steps(3);
        Assert.True(target.activeSelf);
        Assert.False(trace.line.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, trace.line.transform.localPosition);
        // Over one start and one release, the trail is expected to have been cleared exactly
        // twice.
        Assert.Equal(2, trace.line.clearCount);
    }

    // J40: a drag moves the item to the pointer (by the main camera when the scene camera is missing); a left-button
    // release clones clickgo at the clicked point.
    [Fact]
    public void Drag_moves_item_and_release_spawns_a_clone_at_the_click()
    {
        moveItem mover = null;
        GameMouseClick clicker = null;
        LoadDragScene(() =>
        {
            // A camera tagged MainCamera is added and the scene camera is renamed, so a lookup of
            // SceneCanvas/SceneCamera no longer finds it; this is the missing-camera case the test
            // comment names.
            Make<Camera>("MainCamera").gameObject.tag = "MainCamera";
            GameObject.Find("SceneCanvas/SceneCamera").name = "Camera";
            Make<CQtuozhuangToPoint>("Piece");
            (mover = Make<moveItem>("Handle")).item = Make<Transform>("Item");
            mover.item.position = new Vector3(0, 0, 5);
            (clicker = Make<GameMouseClick>("Clicker")).clickgo = Go("Spark");
            clicker.transform.position = new Vector3(0, 0, 2);
        });
        PointAt(new Vector3(1.5f, -2, 0));
        mover.OnDrag(Pointer());
        // The item takes the pointer's world point, including z 0, and so loses its z of 5.
        Assert.Equal(new Vector3(1.5f, -2, 0), mover.item.position);

        EngineHost.Step();
        Assert.Equal(0, clicker.transform.childCount);
        // The press and the release fall in separate frames, and only the frame with the release
        // spawns a clone.
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Input.SetMouseButton(0, false);
        EngineHost.Step();
        var spark = Assert.Single(clicker.transform.Cast<Transform>());
        // The clone is parented under the clicker and takes the pointer's x and y with the
        // clicker's z of 2.
        Assert.Equal(new Vector3(1.5f, -2, 2), spark.position);
    }
}
