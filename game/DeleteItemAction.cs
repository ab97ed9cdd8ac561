/*
 * Removes each listed item through the injected inventory in array order, one DeleteItem call per
 * entry, then finishes immediately; duplicates produce repeated calls.
 */
using System;
using UnityEngine;
using Zenject;
/// <summary>
/// 用于删除道具的节点
/// </summary>
public class DeleteItemAction : NodeCompleteAction
{
    [Inject] IInventoryManager _im;

    public ItemInfoBase[] items;
    public override string GetTypeName() => "道具相关/删除道具";

    public override void OnComplete()
    {
        Array.ForEach(items, i => {
            _im.DeleteItem(i);
        });

        FinishActing = true;
    }
}
