/*
 * Hands the item and the getItemImage transform to the injected inventory's GetItem, then finishes
 * immediately without waiting for anything that call starts.
 */
using UnityEngine;
using Zenject;
/// <summary>
/// 用于取得道具的节点
/// </summary>
public class GetItemAction : NodeCompleteAction
{
    [Inject] IInventoryManager _im;

    public ItemInfoBase item;
    public Transform getItemImage;
    public override string GetTypeName() => "道具相关/拾取道具";

    public override void OnComplete()
    {
        _im.GetItem(item, getItemImage);
        FinishActing = true;
    }
}
