/*
 * Resets huangdi's anchored position to zero on every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetHuangDiPosition : MonoBehaviour
{
    public RectTransform huangdi;
    void Update()
    {
        huangdi.anchoredPosition = new Vector2(0, 0);
    }
}
