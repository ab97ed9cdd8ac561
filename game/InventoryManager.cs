using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家持有的道具：GetItemAction 拾取，DeleteItemAction 删除，FocusItemCheck 读取选中道具
/// </summary>
public class InventoryManager : IInventoryManager
{
    private List<ItemInfoBase> items = new List<ItemInfoBase>();

    /// <summary>
    /// The last item got that is still held is the one in focus; null when nothing is held.
    /// </summary>
    public ItemInfoBase GetFocusItem()
    {
        return items.Count > 0 ? items[items.Count - 1] : null;
    }

    public void GetItem(ItemInfoBase item, Transform itemImage)
    {
        // Each item is held once.
        if (!items.Contains(item))
        {
            items.Add(item);
        }
        // The item has left the scene, so its picture is hidden.
        if (itemImage != null)
        {
            itemImage.gameObject.SetActive(false);
        }
    }

    public void DeleteItem(ItemInfoBase item)
    {
        items.Remove(item);
    }
}
