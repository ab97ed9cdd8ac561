/// <summary>
/// 使用点击顺序检测进行行为计数
/// </summary>
public class AddClickOrderAction : NodeCompleteAction
{
    public ClickOrderCheck clickOrderCheck;
    public override string GetTypeName() => "点击顺序/添加点击顺序";
    public override void OnComplete()
    { 
        // Passes this component's own GameObject to the referenced ClickOrderCheck's AddClick,
        // then finishes immediately.
        clickOrderCheck.AddClick(gameObject);
        FinishActing = true;
    }
}
