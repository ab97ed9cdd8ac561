/// <summary>
/// 将输入框里的文字消除
/// </summary>
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ClearTextAction : NodeCompleteAction
{
    public List<Text> text;
    public List<TMP_Text> tmpText;
    public override string GetTypeName() => "密码相关/清空文字";
    /// <summary>
    /// Sets every listed legacy UI Text and then every TextMeshPro text to an empty string, then
    /// finishes immediately; both lists must be non-null, though either may be empty.
    /// </summary>
    public override void OnComplete()
    {
        foreach (var item in text)
        {
            item.text = string.Empty;
        }
        foreach (var item in tmpText)
        {
            item.text = string.Empty;
        }
        FinishActing = true;
    }
}
