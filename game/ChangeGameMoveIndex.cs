/*
 * Sends MoveBtn with moveCount to the object named MoveCon, which must be active because
 * GameObject.Find skips inactive objects.
 */
using UnityEngine;

public class ChangeGameMoveIndex : NodeCompleteAction
{
    public int moveCount;

    public override string GetTypeName() => "沙雕系/切换关卡场景";
    public override void OnComplete()
    {
        GameObject.Find("MoveCon").SendMessage("MoveBtn", moveCount);
        FinishActing = true;
    }
}
