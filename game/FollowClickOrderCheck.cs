/*
 * Passes while the clicks so far form a prefix of the correct order: for A, B, C, clicks A, B
 * pass, A, C fail, and no clicks pass.
 */
using System.Linq;
using UnityEngine;

public class FollowClickOrderCheck : MonoBehaviour, INodeCompletionCheck {

    public ClickOrderCheck clickOrderCheck;

    public bool Check()
    {
        return
            clickOrderCheck.CurrentOrder.SequenceEqual(
                clickOrderCheck.CorrectOrder.Select(n => n.name).Take(clickOrderCheck.CurrentOrder.Count));
    }

    public string GetTypeName()
    {
        return "点击顺序/物体点击顺序中途检测";
    }
}
