/// <summary>
/// 一次性记录
/// </summary>
public class CheckCheckpointAction : NodeCompleteAction
{
    public Checkpoint[] checkpoint;
    public bool Uncheck;
    public int Key;
    public override string GetTypeName() => "检测点/解锁检查点";

    public override void OnComplete()
    {
        // Applies the same Key to each checkpoint, calling UnCheck when Uncheck is set and Check
        // otherwise; null array entries are skipped, and the node finishes immediately afterwards.
        for (int i = 0; i < checkpoint.Length; i++)
        {
            if (Uncheck)
            {
                checkpoint[i]?.UnCheck(Key);
                continue;
            }
            checkpoint[i]?.Check(Key);
        }
        FinishActing = true;
    }
}
