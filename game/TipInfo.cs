/*
 * Asset that pairs a sprite and an ordered list of localized tips with a LevelId.
 */
using System.Collections.Generic;
using UnityEngine;

//游戏提示选择界面
[CreateAssetMenu(menuName = "TipsInfo")]
public class TipInfo : ScriptableObject
{
    public Sprite sprites;
    public List<MultiLanguageText> tips=new List<MultiLanguageText>();
    public int LevelId;

}
