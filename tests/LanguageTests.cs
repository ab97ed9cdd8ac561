/*
 * Checks that the language button switches the scene at once. ChangeGameLanguageOnClicked writes
 * the language number into _CL on the MultiMat materials and updates the text and GameObject
 * controllers under both canvases. MultiLanguageText.Text follows CurrentLanguage, which the final
 * loop steps through.
 */
using TMPro;
using static GameLanguageManager.SupportedLanguage;

public class LanguageTests : GameSceneTest
{
    // J13: the language button sets _CL on the materials and refreshes both canvases; each language reads its own string.
    [Fact]
    public void Language_button_switches_materials_texts_and_variants()
    {
        RunProject();
        GameLanguageManager.CurrentLanguage = Chinese;
        // The two materials are registered under the Title and Sign paths for the button to find,
        // and both must end with _CL equal to (int)Korean.
        var mats = new[] { new Material(), new Material() };
        Resources.Add("Materials/MultiMat/Title", mats[0]);
        Resources.Add("Materials/MultiMat/Sign", mats[1]);
        var words = ScriptableObject.CreateInstance<MultiLanguageText>();
        (words.CN_Text, words.EN_Text, words.JP_Text, words.KR_Text, words.RUS_Text, words.ES_Text, words.FR_Text) = ("CN", "EN", "JP", "KR", "RUS", "ES", "FR");
        TMP_Text tmp = null;
        Text behindTmp = null, plain = null;
        GameObject cn = null, kr = null;
        ChangeGameLanguage toKorean = null;
        LoadScene(() =>
        {
            Transform scene = Make<Transform>("SceneCanvas"), ui = Make<Transform>("UICanvas");
            var title = Make<MultiLanguageTextController>("Title", scene);
            (title.Text, tmp, behindTmp) = (words, title.gameObject.AddComponent<TMP_Text>(), title.gameObject.AddComponent<Text>());
            var label = Make<MultiLanguageTextController>("Label", ui);
            (label.Text, plain) = (words, label.gameObject.AddComponent<Text>());
            var flag = Make<MultiLanguageGameObjectController>("Flag", ui);
            (flag.Chinese, flag.Korean) = (cn = Go("CN", flag.transform), kr = Go("KR", flag.transform));
            toKorean = Make<ChangeGameLanguage>("Korean", ui);
            toKorean.supportedLanguage = Korean;
        });
        // At load the controllers already show the Chinese string, and only the Chinese flag child
        // is active.
        Assert.Equal(("CN", "CN", true, false), (tmp.text, plain.text, cn.activeSelf, kr.activeSelf));

        toKorean.ChangeGameLanguageOnClicked();
        Assert.All(mats, m => Assert.Equal((int)Korean, m.GetInt("_CL")));
        Assert.Equal(("KR", "", "KR"), (tmp.text, behindTmp.text, plain.text));
        Assert.Equal((false, true), (cn.activeSelf, kr.activeSelf));

        var expected = new[] { (Chinese, "CN"), (English, "EN"), (Japanese, "JP"), (Korean, "KR"), (Russian, "RUS"), (Spanish, "ES"), (French, "FR") };
        foreach (var (language, text) in expected)
        {
            GameLanguageManager.CurrentLanguage = language;
            Assert.Equal(text, words.Text);
        }
    }
}
