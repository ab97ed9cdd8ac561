/*
 * The items the player holds: GetItemAction adds, DeleteItemAction removes, FocusItemCheck reads the
 * item in focus.
 */
using UnityEngine;

public interface IInventoryManager
{
    ItemInfoBase GetFocusItem();
    void GetItem(ItemInfoBase item, Transform itemImage);
    void DeleteItem(ItemInfoBase item);
}
