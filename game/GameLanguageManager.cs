/*
 * Stores the chosen language in a static field and, on SetCurrentLanguage, writes its enum index
 * (Chinese 0 to French 6) to the _CL int of each material under Materials/MultiMat, loading them
 * once on first use; the constructor only sets the field.
 */
using UnityEngine;

public class GameLanguageManager
{
    public static SupportedLanguage CurrentLanguage;

    private Material[] multiMat;

    public GameLanguageManager(SupportedLanguage language)
    {
        CurrentLanguage = language;
    }

    public void SetCurrentLanguage(SupportedLanguage language)
    {
        CurrentLanguage = language;
        if (multiMat == null)
            multiMat = Resources.LoadAll<Material>("Materials/MultiMat");
        foreach (var mat in multiMat)
            mat.SetInt("_CL", (int)CurrentLanguage);
    }

    public enum SupportedLanguage
    {
        Chinese,
        English,
        Japanese,
        Korean,
        Russian,
        Spanish,
        French
    }
}
