/*
 * With 检测未完成 false, passes only when every checkpoint is complete, so an empty list passes; with
 * it true, passes when any checkpoint is incomplete, so an empty list fails.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// 检测多个checkpoint是否已经完成，需要所有正确激活才会返回为true
/// </summary>
public class CheckpointCheck : MonoBehaviour, INodeCompletionCheck
{
    public List<Checkpoint> checkpoints;
    public bool 检测未完成;

    public string GetTypeName() => "检查点完成检测";

    public bool Check()
    {
        if(!检测未完成)
            return checkpoints.All(n => n.IsComplete);
        else
            return checkpoints.Any(n => !n.IsComplete);
    }
}
