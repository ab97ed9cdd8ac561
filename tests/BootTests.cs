// J01: the project context binds and starts the game's services; the language follows the system's.
using System.Globalization;
using UnityEngine;
using Xunit;
using Zenject;

public class BootTests : EngineTest
{
    [Fact]
    public void Project_context_starts_the_services_and_loads_the_save_tables()
    {
        bool initDone = false;
        System.Action onInitDone = () => initDone = true;
        // Subscribed before RunProject so that an init finishing during startup is seen; it is
        // removed in finally because the static event outlives the test.
        SQLHandler.OnInitDone += onInitDone;
        try
        {
            RunProject();
            var c = ProjectContext.Container;
            Assert.NotNull(c.Resolve<CommandHandler>());
            Assert.NotNull(c.Resolve<MessageManager>());
            Assert.NotNull(c.Resolve<GameLanguageManager>());
            Assert.NotNull(c.Resolve<TimeHandler>());
            var sql = c.Resolve<SQLHandler>();
            Assert.Same(sql, SQLHandler.Instance);
            // The SQL tables finish loading over later engine steps rather than inside RunProject,
            // so the test steps the host until InitDone turns true.
            Assert.True(EngineHost.StepUntil(() => sql.InitDone, 5));
            Assert.True(initDone);
        }
        finally { SQLHandler.OnInitDone -= onInitDone; }
    }

    [Fact]
    public void Language_comes_from_the_system_language()
    {
        var saved = CultureInfo.CurrentUICulture;
        try
        {
            // Each pair is checked after its own RunProject. zh-TW maps to Chinese like zh-CN, and
            // de-DE, which has no language of its own in the table, expects English.
            foreach (var (culture, expected) in new[] {
                ("zh-CN", GameLanguageManager.SupportedLanguage.Chinese), ("zh-TW", GameLanguageManager.SupportedLanguage.Chinese),
                ("ja-JP", GameLanguageManager.SupportedLanguage.Japanese), ("ko-KR", GameLanguageManager.SupportedLanguage.Korean),
                ("ru-RU", GameLanguageManager.SupportedLanguage.Russian), ("es-ES", GameLanguageManager.SupportedLanguage.Spanish),
                ("fr-FR", GameLanguageManager.SupportedLanguage.French), ("de-DE", GameLanguageManager.SupportedLanguage.English) })
            {
                CultureInfo.CurrentUICulture = new CultureInfo(culture);
                RunProject();
                Assert.Equal(expected, GameLanguageManager.CurrentLanguage);
            }
        }
        finally { CultureInfo.CurrentUICulture = saved; }
    }
}
