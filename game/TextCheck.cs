/*
 * Completion check that requires exact, case-sensitive equality with CorrectText, reading the
 * legacy Text when assigned, otherwise the TMP_Text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextCheck : MonoBehaviour, INodeCompletionCheck
{

    public Text text;
    public TMP_Text tmpText;
    public string CorrectText;
    public bool Check()
    {
        if (!text)
        {

            return tmpText.text == CorrectText;
        }
        else
        {
            return text.text == CorrectText;
        }
    }

    public string GetTypeName()
    {
        return "密码相关/文字检测";

    }
}
