/*
 * Records clicked objects' names in order and passes only when that record equals CorrectOrder's
 * names exactly, length included; objects sharing a name cannot be told apart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// 点击某些物体后触发节点
/// </summary>
[DisallowMultipleComponent]
public class ClickOrderCheck : MonoBehaviour, INodeCompletionCheck
{
    [Header("根据名字判断，勿重名")]
    public List<GameObject> CorrectOrder;
    public int MaxCount;

    List<string> currentOrder = new List<string>();
    public List<string> CurrentOrder
    {
        // Returns a copy, so callers cannot alter the record.
        get { return currentOrder.ToList(); }
    }

    /// <summary>
    /// 点击该物体
    /// </summary>
    /// <param name="go"></param>
    public void AddClick(GameObject go)
    {
        currentOrder.Add(go.name);
        // With MaxCount above zero only the latest clicks are kept: MaxCount 3 with clicks A, B,
        // C, D leaves B, C, D; 0 keeps all.
        if (MaxCount != 0 && MaxCount < currentOrder.Count)
        {
            currentOrder.RemoveAt(0);
        }
    }
    /// <summary>
    /// 清空队列
    /// </summary>
    public void Clear()
    {
        currentOrder.Clear();
    }

    public bool Check()
    {
        return currentOrder.SequenceEqual(CorrectOrder.Select(n => n.name));
    }

    public string GetTypeName()
    {
        return "点击顺序/物体点击顺序检测";
    }
}
