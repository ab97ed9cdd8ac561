/*
 * A ScriptableObject asset that holds one string per supported language, edited as text areas and
 * created from the MultiLanguage/Text menu. Its Text property picks the string for
 * GameLanguageManager.CurrentLanguage each time it is read, so reading it after a language change
 * returns the new string.
 */
using UnityEngine;

[SerializeField]
//文本具体内容
[CreateAssetMenu(menuName = "MultiLanguage/Text")]
public class MultiLanguageText : ScriptableObject
{
    [TextArea]
    public string CN_Text;
    [TextArea]
    public string EN_Text;
    [TextArea]
    public string JP_Text;
    [TextArea]
    public string KR_Text;
    [TextArea]
    public string RUS_Text;
    [TextArea]
    public string ES_Text;
    [TextArea]
    public string FR_Text;

    /// <summary>
    /// Any language without its own branch, English included, falls back to EN_Text. An empty field
    /// is returned as it is, with no fallback to another language.
    /// </summary>
    public string Text
    {
        get
        {
            if (GameLanguageManager.CurrentLanguage == GameLanguageManager.SupportedLanguage.Chinese)
            {
                return CN_Text;
            }
            else if (GameLanguageManager.CurrentLanguage == GameLanguageManager.SupportedLanguage.Japanese)
            {
                return JP_Text;
            }
            else if (GameLanguageManager.CurrentLanguage == GameLanguageManager.SupportedLanguage.Korean)
            {
                return KR_Text;
            }
            else if (GameLanguageManager.CurrentLanguage == GameLanguageManager.SupportedLanguage.Russian)
            {
                return RUS_Text;
            }
            else if (GameLanguageManager.CurrentLanguage == GameLanguageManager.SupportedLanguage.Spanish)
            {
                return ES_Text;
            }
            else if (GameLanguageManager.CurrentLanguage == GameLanguageManager.SupportedLanguage.French)
            {
                return FR_Text;
            }
            else
            {
                return EN_Text;
            }
        }
    }
}
