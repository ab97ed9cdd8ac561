/*
 * Completion check of a ClickOrderCheck's record against include and exclude names. Because &&
 * binds tighter than ||, it passes when NeedIncludeAll is off and every click is an include and no
 * exclude. It also passes when no exclude was clicked and every include was. An empty record
 * passes while NeedIncludeAll is off.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IncludeExcludeClickOrderCheck : MonoBehaviour, INodeCompletionCheck
{
    public ClickOrderCheck clickOrderCheck;

    public List<GameObject> IncludeGos;
    public List<GameObject> ExcludeGos;

    public bool NeedIncludeAll;

    public bool Check()
    {

        IEnumerable<string> includes = IncludeGos.Select(n => n.name);
        IEnumerable<string> excludes = ExcludeGos.Select(n => n.name);
        return !NeedIncludeAll && clickOrderCheck.CurrentOrder
            .All(n => includes.Contains(n) && !excludes.Contains(n))
            || excludes.All(n => !clickOrderCheck.CurrentOrder.Contains(n))
            && includes.All(n => clickOrderCheck.CurrentOrder.Contains(n));

    }

    public string GetTypeName()
    {
        return "点击顺序/物体点击顺序包含检测";
    }
}
