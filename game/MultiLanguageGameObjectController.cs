/*
 * Each time it is enabled, hides every assigned language variant and then activates the one that
 * matches GameLanguageManager.CurrentLanguage. Unity's object null check skips unassigned slots,
 * so a variant may be left empty. If the current language's slot is empty, or the language has no
 * case here, all variants stay hidden.
 */
using UnityEngine;

//依据目前语言类别，显示物体，如果当前语言是中文的话，显示CN后面的物体，其他物体隐藏掉
public class MultiLanguageGameObjectController : MonoBehaviour
{
    public GameObject Chinese;
    public GameObject English;
    public GameObject Japanese;
    public GameObject Korean;
    public GameObject Russian;
    public GameObject Spanish;
    public GameObject French;

    /// <summary>
    /// Runs on every enable rather than once, so reopening the object picks up a language changed
    /// while it was inactive.
    /// </summary>
    private void OnEnable()
    {
        // Every variant is switched off first so that one shown under a previous language does not
        // stay visible next to the new one.
        if (Chinese)
        {
            Chinese.SetActive(false);
        }
        
        if (English)
        {
            English.SetActive(false);
        }
        
        if (Japanese)
        {
            Japanese.SetActive(false);
        }
        
        if (Korean)
        {
            Korean.SetActive(false);
        }
        
        if (Russian)
        {
            Russian.SetActive(false);
        }
        
        if (Spanish)
        {
            Spanish.SetActive(false);
        }
        
        if (French)
        {
            French.SetActive(false);
        }
        
        // Example: with CurrentLanguage set to Korean, only Korean ends up active, even if English
        // was active before.
        switch (GameLanguageManager.CurrentLanguage)
        {
            case GameLanguageManager.SupportedLanguage.Chinese:
                if (Chinese)
                {
                    Chinese.SetActive(true);
                }
                break;
            
            case GameLanguageManager.SupportedLanguage.English:
                if (English)
                {
                    English.SetActive(true);
                }
                break;
            
            case GameLanguageManager.SupportedLanguage.Japanese:
                if (Japanese)
                {
                    Japanese.SetActive(true);
                }
                break;
            
            case GameLanguageManager.SupportedLanguage.Korean:
                if (Korean)
                {
                    Korean.SetActive(true);
                }
                break;
            
            case GameLanguageManager.SupportedLanguage.Russian:
                if (Russian)
                {
                    Russian.SetActive(true);
                }
                break;
            
            case GameLanguageManager.SupportedLanguage.Spanish:
                if (Spanish)
                {
                    Spanish.SetActive(true);
                }
                break;
            
            case GameLanguageManager.SupportedLanguage.French:
                if (French)
                {
                    French.SetActive(true);
                }
                break;
        }
    }
}
