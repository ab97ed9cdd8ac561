/*
 * Drag-to-target: while the pointer is held, this object follows the pointer's world position at
 * its starting z. On release, if its local x,y is within wucha of toPoint,
 * ActionAfterFinish.CheckCompletion runs. Either way, it then snaps back to its starting local
 * position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CQtuozhuangToPoint : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
    public float wucha = 1;
    public NodeController ActionAfterFinish;

    Vector3 startpos;
    Vector3 startlocapos;
    public Vector2 toPoint;


    bool isgs;

    Camera cam;
    private void Start()
    {
        // The world position is kept only for its z, which Update reuses so the drag stays in the
        // object's own depth plane.
        startpos = transform.position;
        startlocapos = transform.localPosition;
        if(cam == null){
            cam = GameObject.Find("SceneCanvas/SceneCamera")?.GetComponent<Camera>();
            if(cam == null){
                cam = Camera.main;
            }
        } 
    }

    private void Update()
    {
        //屏幕坐标转世界坐标
        if (isgs)
        {
            Vector3 dir = cam.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(dir.x, dir.y, startpos.z);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isgs = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isgs = false;
        if (Vector2.Distance((Vector2)transform.localPosition, toPoint) < wucha)
        {
            if (ActionAfterFinish != null)
            {
                ActionAfterFinish.CheckCompletion();
            }   
        }
        // The snap-back happens after a successful drop too, so the object can be dragged again.
        transform.localPosition=startlocapos;
    }
   
}
