/*
 * Completion check that passes only while none of the listed nodes is complete; an empty list
 * always passes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class ExcludeConditionCheck : MonoBehaviour, INodeCompletionCheck
{
    public List<NodeController> Controllers;

    public bool Check()
    {
        return Controllers.All(n => !n.IsComplete);
    }

    public string GetTypeName()
    {
        return "排除条件检测";
    }
}
