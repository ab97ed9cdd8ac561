/*
 * Makes one bag slot draggable. Pointer down publishes the slot's item, and whether it is the
 * synthesis slot, to BagCon; it also hides the slot image and makes the first child follow the
 * pointer each frame. Pointer up snaps that child back and clears the selection one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
public class BagItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private Vector3 startpos;
    public bool isgs=false;
    public Transform z;
    public Vector3 v;
    public Camera cam;
    public int itemid;
    public bool isHeChengItem;
    private void Awake()
    {
        startpos = transform.position;
        if (cam==null)
        {
            // Uses the camera at SceneCanvas/SceneCamera if found, else the main camera, to turn
            // pointer positions into world positions.
            cam = GameObject.Find("SceneCanvas/SceneCamera")?.GetComponent<Camera>();
            if (cam==null)
            {
                cam = Camera.main;
            }
        }
        z = transform.GetChild(0);
        // 999 marks an empty slot until BagCon assigns an id.
        itemid = 999;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        BagCon.instance.selectItem = itemid;
        if (isHeChengItem)
        {
            BagCon.instance.selecthc = true;
        }
        else
        {
            BagCon.instance.selecthc = false;
        }
        print(111);
        isgs = true;
        transform.GetComponent<Image>().enabled = false;
        z.gameObject.SetActive(true);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        StartCoroutine(Up());
        print(222);
    }
    public IEnumerator Up()
    {
        isgs = false;
        z.localPosition = Vector3.zero;
        // The one-frame wait keeps selectItem set on the frame the button is released, which is
        // when CQBagHeCheng's Update checks GetMouseButtonUp.
        yield return 0;
        BagCon.instance.selectItem = 999;
        transform.GetComponent<Image>().enabled=true;
        print(123);
    }
    private void Update()
    {
        if (isgs)
        {
                Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
                // Keeps the icon at the slot's original depth, shifted by the offset v.
                z.transform.position = new Vector3(p.x, p.y, startpos.z) + v;
        }
    }
}
