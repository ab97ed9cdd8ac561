/*
 * Drag handler that moves item to the pointer's world position on every drag event. The conversion
 * goes through a camera found once in Awake.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class moveItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    //射线相机
    private Camera cam;

    public Transform item;

    void Awake()
    {
        if (cam == null)
        {
            // Looks for the scene camera by hierarchy path first, and falls back to Camera.main if
            // that object or its Camera is missing.
            cam = GameObject.Find("SceneCanvas/SceneCamera")?.GetComponent<Camera>();
            if (cam == null)
                cam = Camera.main;//camera.main比较低效
        }

    }

    /// <summary> 开始拖拽时会被调用 </summary>
    public void OnPointerDown(PointerEventData eventData)
    {


    }

    /// <summary> 结束拖拽时会被调用 </summary>
    public void OnPointerUp(PointerEventData eventData)
    {


    }

    /// <summary>每当从物体身上拖走物体时会被调用 </summary>
    public void OnDrag(PointerEventData eventData)
    {
        //将屏幕坐标转化为世界坐标。也就是说他不是坐标的转化仅仅值转化。
        //世界坐标是有 x y z的，这么写省略了z 因为就是ui，摄像机的z坐标总和是0，只是有远近，但是不会改变ui大小，只是渲染了远近问题。
        Vector2 worldPoint = cam.ScreenToWorldPoint(Input.mousePosition);
        // Uses Input.mousePosition rather than the event's position. The cast to Vector2 drops z,
        // so the item lands at world z 0.
        item.position = worldPoint;

    }


}
