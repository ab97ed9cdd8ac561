/*
 * Zenject installer for settings shared across the game. It binds the command handler, the SQL
 * handler with its settings and system title, the language manager with a language picked from the
 * device, and the message and time handlers. The command handler, SQL handler and language manager
 * are NonLazy, so they are built as soon as the container installs. The message and time handlers
 * wait until something requests them.
 */
using UnityEngine;
using Zenject;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "GameSettingsInstaller", menuName = "Installers/GameSettingsInstaller")]
public class GameSettingsInstaller : ScriptableObjectInstaller<GameSettingsInstaller>
{
    public SQLSettings SQLSetting;

    /// <summary>
    /// 语言绑定，根据手机语言做出选择，不支持的语言为英语
    /// </summary>
    public GameLanguageManager.SupportedLanguage Gamelanguage
    {
        get
        {
            // Reads the device language again each time the getter runs. Generic, Simplified and
            // Traditional Chinese all map to Chinese. For example, a Korean device gives Korean,
            // while a German one falls through to English.
            if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                return GameLanguageManager.SupportedLanguage.Chinese;
            }
            else if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                return GameLanguageManager.SupportedLanguage.Japanese;
            }
            else if (Application.systemLanguage == SystemLanguage.Korean)
            {
                return GameLanguageManager.SupportedLanguage.Korean;
            }
            else if (Application.systemLanguage == SystemLanguage.Russian)
            {
                return GameLanguageManager.SupportedLanguage.Russian;
            }
            else if (Application.systemLanguage == SystemLanguage.Spanish)
            {
                return GameLanguageManager.SupportedLanguage.Spanish;
            }
            else if (Application.systemLanguage == SystemLanguage.French)
            {
                return GameLanguageManager.SupportedLanguage.French;
            }
            return GameLanguageManager.SupportedLanguage.English;
        }
    }


    public SQLHandler.SystemSQLTitles SystemSQLTitle;

    public override void InstallBindings()
    {
        Container.Bind<CommandHandler>().AsSingle().NonLazy();

        // SQLSetting must be filled in the asset, because its nested SQLHandler.Settings and
        // SystemSQLTitle are handed to the SQL handler as constructor arguments.
        Container.BindInterfacesAndSelfTo<SQLHandler>().AsSingle().WithArguments(SQLSetting.SQLHandlerSettings, SystemSQLTitle).NonLazy();
        // The getter is evaluated once here, at install time. A later change of system language
        // does not reach the manager.
        Container.BindInterfacesAndSelfTo<GameLanguageManager>().AsSingle().WithArguments(Gamelanguage).NonLazy();

        Container.BindInterfacesAndSelfTo<MessageManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<TimeHandler>().AsSingle();
    }
    /// <summary>
    /// Serializable wrapper that lets the SQL handler settings be edited inside this asset.
    /// </summary>
    [System.Serializable]
    public class SQLSettings
    {
        public SQLHandler.Settings SQLHandlerSettings;
    }
}
