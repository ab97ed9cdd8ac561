/*
 * Completion check on the focused inventory item: fails with no focus, passes for any focus when
 * Item is unset, otherwise requires Item itself.
 */
using UnityEngine;
using Zenject;

public class FocusItemCheck : MonoBehaviour, INodeCompletionCheck
{
    [Inject]
    IInventoryManager _im;

    public ItemInfoBase Item;
    public bool Check()
    {
        if(_im.GetFocusItem() == null) return false;
        if(Item == null) return true;
        return _im.GetFocusItem() == Item;
    }

    public string GetTypeName()
    {
        return "道具相关/选中道具检测";
    }
}
