/*
 * Completion check for an aiming mini-game. It passes when the crosshair's local position lies
 * strictly within x horizontally and y vertically of the target's.
 */
using NodeCanvas.Framework;
using UnityEngine;

public class miaoZhunCheck : MonoBehaviour, INodeCompletionCheck
{
    public Transform targetItem;
    public Transform crosshair;
    public float x;
    public float y;
    public bool Check()
    {
        Debug.Log("准心" + crosshair.position);
        Debug.Log("目标" + targetItem.position);
        // Compares local positions, so the result only matches on-screen alignment when both
        // transforms share a parent. For example, with the target at (0,0) and x 20, a crosshair x
        // of 19 passes but 20 fails.
        if (crosshair.localPosition.x > targetItem.localPosition.x-x && crosshair.localPosition.x < targetItem.localPosition.x+x
            &&
            crosshair.localPosition.y > targetItem.localPosition.y - y && crosshair.localPosition.y < targetItem.localPosition.y + y
            )
        {
            return true;
        }

        return false;
    }

    public string GetTypeName()
    {
        return "小游戏/6/瞄准";
    }
}
