/*
 * Each frame, makes this sprite's horizontal scale match the target's and sets its local x to 1.56
 * times that scale. The sprite is hidden in Awake and shown 0.1 s after each enable.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 底盘
/// </summary>
public class Xiajierxiedde : MonoBehaviour
{
    public Transform target;
    private Vector3 scale;
    private Vector3 pos;
    // Start is called before the first frame update
    void Awake()
    {
        GetComponent<SpriteRenderer>().enabled = false;
    }
    private void OnEnable()
    {
        Invoke("Show", 0.1f);
       
    }
    void Start()
    {
        // Start captures the y and z of scale and position. Update keeps these and overwrites only
        // x.
        scale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
        pos = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
    }

    // Update is called once per frame
    void Update()
    {
        scale.x = target.localScale.x;
        // For example, a target x scale of 2 gives scale.x 2 and local x 3.12. A negative scale
        // moves the sprite to the other side.
        pos.x = 1.56f * scale.x;
        transform.localScale = scale;
        transform.localPosition = pos;
    }
    void Show()
    {
        GetComponent<SpriteRenderer>().enabled = true;
    }
}
