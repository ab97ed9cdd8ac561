// Drag, trace and click handlers in a scene with the scene camera under SceneCanvas; the pointer is
// moved through Input.mousePosition and pressed by calling the handlers as the event system does.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class DragTests : EngineTest
{
    GameObject canvas, target;
    NodeController node;

    static GameObject Child(string name, GameObject parent)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform, false);
        return g;
    }

    // Scene camera at the origin, and a node that shows target once its check completes; the node's
    // CommandHandler comes from the project context through the scene's context.
    void LoadDragScene(System.Action build)
    {
        RunProject();
        LoadScene(() =>
        {
            canvas = new GameObject("SceneCanvas");
            Child("SceneCamera", canvas).AddComponent<Camera>();
            target = Child("Target", canvas);
            target.SetActive(false);
            var n = Child("Node", canvas);
            n.AddComponent<ActivationAction>().ActivateGos.Add(target);
            node = n.AddComponent<NodeController>();
            build();
        });
        EngineHost.Step();
    }

    static void PointAt(Vector3 world) => Input.mousePosition = Object.FindObjectOfType<Camera>().WorldToScreenPoint(world);
    static PointerEventData Pointer() => new PointerEventData(EventSystem.current);

    // J38: the dragged object follows the pointer; a drop near toPoint completes the node, and the
    // object snaps back to its start either way.
    [Fact]
    public void Drag_to_point_completes_only_near_the_point_and_snaps_back()
    {
        CQtuozhuangToPoint drag = null;
        LoadDragScene(() =>
        {
            var g = Child("Piece", canvas);
            g.transform.localPosition = new Vector3(1, 0, 3);
            drag = g.AddComponent<CQtuozhuangToPoint>();
            drag.wucha = 0.5f;
            drag.toPoint = new Vector2(2, -2);
            drag.ActionAfterFinish = node;
        });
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
        DropAt(new Vector3(3, -2, 0));
        Assert.False(target.activeSelf);
        DropAt(new Vector3(2.25f, -2.125f, 0));
        Assert.True(target.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    // J39: a trace starts only while targetisSelf shows; the trail becomes this object's child,
    // follows the pointer, and a release at toPoint completes the node and resets the trail.
    [Fact]
    public void Trace_starts_when_shown_and_completes_at_the_point()
    {
        CQLineRender trace = null;
        GameObject shown = null;
        LoadDragScene(() =>
        {
            var g = Child("Trace", canvas);
            g.transform.localPosition = new Vector3(-1, 1, 0);
            trace = g.AddComponent<CQLineRender>();
            trace.line = Child("Line", canvas).AddComponent<TrailRenderer>();
            trace.toPoint = new Vector2(2, 0);
            trace.ActionAfterFinish = node;
            trace.targetisSelf = shown = Child("Shown", canvas);
            shown.SetActive(false);
        });
        Assert.False(trace.line.gameObject.activeSelf);
        trace.OnPointerDown(Pointer());
        Assert.False(trace.line.gameObject.activeSelf);

        shown.SetActive(true);
        trace.OnPointerDown(Pointer());
        Assert.True(trace.line.gameObject.activeSelf);
        Assert.Equal(trace.transform, trace.line.transform.parent);
        PointAt(new Vector3(1.25f, 1, 0));
        EngineHost.Step();
        Assert.Equal(new Vector3(2.25f, 0, 0), trace.line.transform.localPosition);
        trace.OnPointerUp(Pointer());
        EngineHost.Steps(3);
        Assert.True(target.activeSelf);
        Assert.False(trace.line.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, trace.line.transform.localPosition);
        Assert.Equal(2, trace.line.clearCount);
    }

    // J40: dragging moves the item to the pointer on the camera's plane, and a left-button release
    // clones clickgo under the clicker at the clicked point on the clicker's plane.
    [Fact]
    public void Drag_moves_item_and_release_spawns_a_clone_at_the_click()
    {
        moveItem mover = null;
        GameMouseClick clicker = null;
        LoadDragScene(() =>
        {
            var main = Child("MainCamera", canvas);
            main.tag = "MainCamera";
            main.AddComponent<Camera>();
            mover = Child("Handle", canvas).AddComponent<moveItem>();
            mover.item = Child("Item", canvas).transform;
            mover.item.position = new Vector3(0, 0, 5);
            clicker = Child("Clicker", canvas).AddComponent<GameMouseClick>();
            clicker.transform.position = new Vector3(0, 0, 2);
            clicker.clickgo = new GameObject("Spark");
        });
        PointAt(new Vector3(1.5f, -2, 0));
        mover.OnDrag(Pointer());
        Assert.Equal(new Vector3(1.5f, -2, 0), mover.item.position);

        EngineHost.Step();
        Assert.Equal(0, clicker.transform.childCount);
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Input.SetMouseButton(0, false);
        EngineHost.Step();
        var spark = Assert.Single(clicker.transform.Cast<Transform>());
        Assert.Equal(new Vector3(1.5f, -2, 2), spark.position);
    }
}
