/// <summary>
/// 清除顺序点击检查
/// </summary>
public class ClearClickOrderAction : NodeCompleteAction
{
    public ClickOrderCheck clickOrderCheck;

    public override string GetTypeName() => "点击顺序/清除点击顺序";
    public override void OnComplete()
    {
        // Calls Clear on the referenced ClickOrderCheck and finishes immediately; the reference
        // must be assigned.
        clickOrderCheck.Clear();
        FinishActing = true;
    }
}
