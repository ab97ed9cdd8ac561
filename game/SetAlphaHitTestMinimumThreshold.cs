/*
 * On Start, applies the serialized threshold to this object's Image, so clicks on more transparent
 * pixels are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetAlphaHitTestMinimumThreshold:MonoBehaviour
{
    public float AlphaHitTestMinimumThreshold;

    private void Start()
    {
        transform.GetComponent<Image>().alphaHitTestMinimumThreshold = this.AlphaHitTestMinimumThreshold;
    }
}
