/*
 * Draws a stroke that follows the pointer, and reports success when the stroke ends near a target
 * point. On a pointer press, the line trail is cleared and reparented under this object, but only
 * while targetisSelf is active in the hierarchy. isgs then lets Update move the trail to the
 * pointer's world position each frame. On release, if the trail's local x,y lies within wucha of
 * toPoint, ActionAfterFinish.CheckCompletion runs. The trail is then hidden, cleared and put back
 * at local zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CQLineRender : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{

    //用于连接连线轨迹的父物体
    Transform parent;

    /// <summary>
    /// The release check is strict: the default 1 with the trail at (2.5,0) and toPoint at (2,0)
    /// gives a distance of 0.5, which passes.
    /// </summary>
    public float wucha=1;
    public NodeController ActionAfterFinish;

    Vector3 startpos;
    Vector3 startlocapos;
    public Vector2 toPoint;

    bool isgs;

    Camera cam;

    public string sortLayer;

    public int sortOrder;

    public TrailRenderer line;

    public GameObject targetisSelf;
    private void Start()
    {
        line.gameObject.SetActive(false);
        startpos = transform.position;
        startlocapos=transform.localPosition;
        if (cam == null)
        {
             // Prefers the scene camera under SceneCanvas; Camera.main is used when that object
             // or its Camera component is missing.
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
            // Keeping z at startpos.z holds the trail in this object's depth plane instead of the
            // depth that ScreenToWorldPoint returns.
            line.transform.position = new Vector3(dir.x, dir.y, startpos.z) + new Vector3(0,0,0);
            
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        
        if (!targetisSelf.activeInHierarchy){
            return;
        }
        isgs = true;
        line.gameObject.SetActive(true);
        // Clearing drops the points left from the last stroke, so the new stroke does not join
        // onto the old one.
        line.Clear();
        // Parenting the trail here makes its localPosition in OnPointerUp share toPoint's space.
        if(line.transform.parent != transform){
            line.transform.parent = transform;
        }    
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isgs = false;
        if (Vector2.Distance((Vector2)(line.transform.localPosition) ,toPoint) < wucha)
        {
            if (ActionAfterFinish != null)
            {
                ActionAfterFinish.CheckCompletion();
            }   
        }
        line.gameObject.SetActive(false);
         // The clear comes before the reset to zero, so the jump back to zero stays out of the
         // next stroke.
         line.Clear();
        line.transform.localPosition=Vector3.zero;
       
    }
   
}
