/*
 * Completion check that passes only when every ActiveGo is activeSelf and every InactiveGo is not;
 * empty lists pass, and parent activation is not considered.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// 检测物体激活状态
/// </summary>
public class ActivationCheck : MonoBehaviour, INodeCompletionCheck
{
    public List<GameObject> ActiveGo;
    public List<GameObject> InactiveGo;
    public string GetTypeName() => "检测物体状态";
    public bool Check()
    {
        if (ActiveGo.All(n=>n.activeSelf))
            return InactiveGo.All(n => !n.activeSelf);
        return false;
    }
}
