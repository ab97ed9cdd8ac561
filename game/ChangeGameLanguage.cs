/*
 * On click, sets the configured language, then toggles SceneCanvas and UICanvas off and on so that
 * OnDisable and OnEnable run again on everything beneath them.
 */
using UnityEngine;
using Zenject;

public class ChangeGameLanguage : MonoBehaviour
{

    [Inject] private GameLanguageManager _glm;
    public GameLanguageManager.SupportedLanguage supportedLanguage;
    public void ChangeGameLanguageOnClicked()
    {
        GameObject go = GameObject.Find("SceneCanvas");
        GameObject cvd = GameObject.Find("UICanvas");
        _glm.SetCurrentLanguage(this.supportedLanguage);
        go.SetActive(false);
        cvd.SetActive(false);
        go.SetActive(true);
        cvd.SetActive(true);
    }
}
