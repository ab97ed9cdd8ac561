/*
 * Node action that, when on, sets image's color to toColor and lets it receive clicks; when off it
 * only stops click hits and leaves the color unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
public class CQChageUiColor : NodeCompleteAction
{
    public Image image;
    public Color toColor;
    public bool on;
    public override string GetTypeName()
    {
        return "沙雕系/改变ui颜色和是否可点击";
    }
    public override void OnComplete()
    {
        if (on)
        {
            image.color = toColor;
            image.raycastTarget = true;
        }
        else
        {
            image.raycastTarget = false;
        }
        FinishActing = true;
    }
}
