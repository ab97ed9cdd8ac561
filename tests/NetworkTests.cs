/*
 * Runs the client networking against real sockets: TimeHandler's two time URLs, ClientController
 * requests to a local GameServer fed from a JSON file, and AdvertismentManager loading ad weights
 * and cross-promotion settings. Private fields are read by reflection. Each test waits with
 * EngineHost.StepUntil and asserts its result. Shipped gives the compact JSON of one
 * GameServerData.json entry, so replies can be compared as text.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using GameServerStandIn;
using MyServerClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zenject;

public class NetworkTests : EngineTest
{
    static readonly string ShippedData = Path.Combine(AppContext.BaseDirectory, "GameServerData.json");

    /// <summary>
    /// Loopback port 1, where nothing is expected to listen, so requests to it fail.
    /// </summary>
    const string Dead = "http://127.0.0.1:1/";

    static string Shipped(string name) => JObject.Parse(File.ReadAllText(ShippedData))[name].ToString(Formatting.None);

    static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

    /// <summary>
    /// Wraps name in a MessageRequestFormat under REQUEST_ID 8. SendRequest takes the failure
    /// callback before the success one, then the no-connection one.
    /// </summary>
    static void Ask(string name, Action<MySocketResponse> ok, Action fail, Action noConnection = null) =>
        ClientController.SendRequest(new MySocketRequest { REQUEST_ID = 8, REQUEST_CONTENT = JsonConvert.SerializeObject(new MessageRequestFormat { REQUEST_CONTENT = name }) }, fail, ok, noConnection);

    // J06: the time from the first source's Date header, else from the backup.
    [Theory, InlineData(true), InlineData(false)]
    public void Time_from_the_first_source_else_the_backup(bool firstUp)
    {
        // Only one source is cut, so GameStartTime must still be set to a time within a second of
        // the run.
        if (firstUp) TimeHandler.BackupTimeUrl = Dead; else TimeHandler.TimeUrl = Dead;
        var before = DateTime.Now.AddSeconds(-1);
        RunProject();
        var handler = ProjectContext.Container.Resolve<TimeHandler>();
        Assert.True(EngineHost.StepUntil(() => (DateTime)Field(handler, "GameStartTime") != default));
        Assert.InRange((DateTime)Field(handler, "GameStartTime"), before, DateTime.Now.AddSeconds(1));
    }

    // J06: both sources failing ask to retry or quit.
    [Fact]
    public void Both_sources_failing_ask_to_retry_or_quit()
    {
        TimeHandler.TimeUrl = TimeHandler.BackupTimeUrl = Dead;
        ProjectContext.Run(Resources.Load<GameSettingsInstaller>("Installers/GameSettingsInstaller"));
        MessageController dialog = null;
        LoadScene(() =>
        {
            dialog = new GameObject("Message").AddComponent<MessageController>();
            Text text(string n) => new GameObject(n).AddComponent<Text>();
            (dialog.MessageText, dialog.Button1Text, dialog.Button2Text) = (text("M"), text("A"), text("B"));
            (dialog.Button1, dialog.Button2) = (new GameObject("A").AddComponent<Button>(), new GameObject("B").AddComponent<Button>());
        });
        EngineHost.Step();
        Assert.True(EngineHost.StepUntil(() => dialog.gameObject.activeSelf));
        // Button1 quits and Button2 retries. The retry fails again and reopens the dialog.
        Assert.Equal(("网络连接失败……", "退出", "重试"), (dialog.MessageText.text, dialog.Button1Text.text, dialog.Button2Text.text));
        dialog.Button2.onClick.Invoke();
        Assert.False(dialog.gameObject.activeSelf);
        Assert.True(EngineHost.StepUntil(() => dialog.gameObject.activeSelf));
        dialog.Button1.onClick.Invoke();
        Assert.True(EngineHost.IsQuitting);
    }

    // J09: signed requests sent in turn, verified replies back (one whose end marker falls across two
    // reads of 1024 bytes); a reply failing verification goes to onRequestFail.
    [Fact]
    public void Requests_are_signed_sent_in_turn_and_replies_verified()
    {
        var data = JObject.Parse(File.ReadAllText(ShippedData));
        // For example, if empty were 150 characters, SPLIT would hold 872 x characters, making its
        // reply body 1022 characters.
        var empty = JsonConvert.SerializeObject(new MySocketResponse { RESPONSE_ID = 1, RESPONSE_CONTENT = "", NOISE = new string('0', 32), SIGN = new string('0', 64) });
        var split = new string('x', 1022 - empty.Length);
        data["SPLIT"] = split;
        var file = Path.Combine(Directory.CreateDirectory(SaveFolder).FullName, "data.json");
        File.WriteAllText(file, data.ToString());
        // Port 0 lets the server take a free port, which is read back through server.Port.
        using var server = new GameServer(0, file);
        ClientController.ServerPort = server.Port;
        var got = new List<string>();
        // Replies come back in request order, and UNKNOWN comes back as RESPONSE_ID 0 with empty
        // content.
        foreach (var name in new[] { "HSQLB_ADPROB_IOS", "HSQLB_CROSSPROMOTION_IOS", "UNKNOWN", "SPLIT" })
            Ask(name, r => got.Add(r.RESPONSE_ID + r.RESPONSE_CONTENT), () => got.Add("fail"));
        Assert.True(EngineHost.StepUntil(() => got.Count == 4, 15));
        Assert.Equal(new[] { "1" + Shipped("HSQLB_ADPROB_IOS"), "1" + Shipped("HSQLB_CROSSPROMOTION_IOS"), "0", "1" + split }, got);

        // Replacing NetworkController's private static MD5Key makes the next reply fail
        // verification and reach the fail callback.
        typeof(ClientController).Assembly.GetType("MyServerClient.NetworkController")
            .GetField("MD5Key", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, "0");
        Ask("HSQLB_ADPROB_IOS", r => got.Add("verified"), () => got.Add("fail"));
        Assert.True(EngineHost.StepUntil(() => got.Count == 5));
        Assert.Equal("fail", got[4]);
    }

    // J09: with nothing listening the request ends in onConnectionFail; closed by the server, in onRequestFail.
    [Theory, InlineData(false, "connection"), InlineData(true, "fail")]
    public void No_server_or_a_closed_connection_fails_the_request(bool up, string expected)
    {
        // With up false no server is started. With none.json the server closes the connection
        // instead.
        using var server = up ? new GameServer(0, "none.json") : null;
        if (up) ClientController.ServerPort = server.Port;
        string got = null;
        Ask("HSQLB_ADPROB_IOS", _ => got = "success", () => got = "fail", () => got = "connection");
        Assert.True(EngineHost.StepUntil(() => got != null, 15));
        Assert.Equal(expected, got);
    }

    // J10: ad weights from the server into the maps and the "AdProb" cache, and cross-promotion; else the cache.
    [Theory, InlineData(true), InlineData(false)]
    public void Ad_weights_from_the_server_else_the_cache(bool known)
    {
        var data = Path.Combine(SaveFolder, "data.json");
        Directory.CreateDirectory(SaveFolder);
        // known decides whether the server holds the shipped entries or an empty object.
        File.WriteAllText(data, known ? File.ReadAllText(ShippedData) : "{}");
        using var server = new GameServer(0, data);
        ClientController.ServerPort = server.Port;
        const string cache = "{\"Banner\":{\"Cached\":2.0}}";
        PlayerPrefs.SetString("AdProb", cache);
        CrossPromotionHander.Settings = "old";

        var ads = new GameObject("AdvertismentManager").AddComponent<AdvertismentManager>();
        // Waits until adCounterDic exists and Settings has been overwritten.
        Assert.True(EngineHost.StepUntil(() => Field(ads, "adCounterDic") != null && CrossPromotionHander.Settings != "old", 15));
        var weights = known ? Shipped("HSQLB_ADPROB_IOS") : cache;
        Assert.Equal(weights, JsonConvert.SerializeObject(Field(ads, "idealProbDic")));
        // The counters copy the weights' shape with every number set to 0, so the cache
        // {"Banner":{"Cached":2.0}} gives {"Banner":{"Cached":0}}.
        Assert.Equal(Regex.Replace(weights, "[0-9.]+", "0"), JsonConvert.SerializeObject(Field(ads, "adCounterDic")));
        Assert.Equal(weights, PlayerPrefs.GetString("AdProb"));
        // Without a server entry, Settings is overwritten with null.
        Assert.Equal(known ? Shipped("HSQLB_CROSSPROMOTION_IOS") : null, CrossPromotionHander.Settings);
    }
}
