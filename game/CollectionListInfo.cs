/*
 * Defines an asset that holds an editable list of collectible entries. Each entry stores three
 * multi-language texts: its name, its description and its tip. The list starts empty and is filled
 * in the asset.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(menuName = "CollectionList")]
public class CollectionListInfo : ScriptableObject
{
   public List<CollectionInfo> CollectionList=new List<CollectionInfo>();
}
/// <summary>
/// 一个可收集的物品
/// </summary>
[System.Serializable]
public class CollectionInfo
{
    public MultiLanguageText CollectionName;
    public MultiLanguageText Describe;
    public MultiLanguageText Tip;

    public CollectionInfo(MultiLanguageText collectionName, MultiLanguageText describe, MultiLanguageText tip)
    {
        CollectionName = collectionName;
        Describe = describe;
        Tip = tip;
    }
}
