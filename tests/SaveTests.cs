using System.IO;

public class SaveTests : GameSceneTest
{
    // J04: system data, temp data per slot and the slot list, the deletes; a new SQLHandler reads the file back.
    [Fact]
    public void Save_tables_keep_slots_and_read_back_in_a_new_run()
    {
        var sh = StartProject();
        var slots = sh.SystemTitles.ExistTempDataSlotsTitle;
        sh.SetSystemData("volume", 0.5f);
        sh.SetTempData("door", true, 2);
        sh.SetTempData("keys", new List<int> { 1, 3 });
        Assert.Equal(new[] { 2, 0 }, sh.GetSystemData(slots, new List<int>()));

        sh = StartProject();
        Assert.Equal(0.5f, sh.GetSystemData("volume", 0f));
        Assert.True(sh.GetTempData("door", false, 2));
        Assert.False(sh.GetTempData("door", false, 1));
        Assert.Equal(new[] { 1, 3 }, sh.GetTempData("keys", new List<int>()));

        sh.DeleteTempData(2);
        Assert.Equal(new[] { 0 }, sh.GetSystemData(slots, new List<int>()));
        sh.DeleteAllTempData();
        sh = StartProject();
        Assert.Empty(sh.GetSystemData(slots, new List<int> { 9 }));
        Assert.False(sh.GetTempData("door", false, 2));
        Assert.Null(sh.GetTempData<List<int>>("keys", null));
        Assert.Equal(0.5f, sh.GetSystemData("volume", 0f));

        sh.DeleteAllData();
        Assert.Equal(0f, StartProject().GetSystemData("volume", 0f));
    }

    // J05: CQ's save dictionary is kept in the save file and reloaded by CQ.Awake; CQ.Start builds the index maps.
    [Fact]
    public void Game_dictionary_is_saved_and_reloaded_by_awake()
    {
        CQ NewCQ()
        {
            var cq = Make<CQ>("CQ");
            cq.itemts = new TextAsset("4\n0\n7");
            cq.endts = new TextAsset("2");
            return cq;
        }
        CQ.SaveGameDic("k", 0);
        Application.persistentDataPath = Path.Combine(SaveFolder, "other");
        NewCQ();
        Assert.False(CQ.checkKeyExist("k"));
        Assert.Equal(0, CQ.LoadGameData("k"));
        Assert.Equal(5, CQ.LoadGameData("k", 5));

        Application.persistentDataPath = SaveFolder;
        var cq = NewCQ();
        Assert.True(CQ.checkKeyExist("k"));
        Assert.Equal(0, CQ.LoadGameData("k", 5));
        EngineHost.Step();
        Assert.Equal(7, cq.GetItemIndexSpriteIndex(2));
        Assert.Equal(2, cq.GetEndIndexSpriteIndex(0));
    }

    // J16: the tutorial level until CompleteTutorialLevel saves the key and re-initializes to the normal level;
    // a relaunch on that save picks the normal level.
    [Fact]
    public void Tutorial_level_until_it_is_completed()
    {
        NodeController done = null;
        LoadGameScene(() => (done = Node("Done", typeof(CompleteTutorialLevel))).NodeHasClickEvent = true);
        Assert.Same(Installer.TutorialLevel, Installer.LevelInfo.SceneGo);

        Click(done);
        EngineHost.Steps(5);
        Assert.True(ES3.FileExists());
        Assert.Same(Installer.TutorialLevel, Installer.LevelInfo.SceneGo);

        done.GetComponent<CompleteTutorialLevel>().IsCompleted = true;
        Click(done);
        EngineHost.Steps(5);
        Assert.Equal(1, CQ.LoadGameData("TutorialLevelComplete"));
        Assert.Same(Installer.NomalLevel, Installer.LevelInfo.SceneGo);

        // A relaunch: CQ's table starts empty and is read from the save file before the choice.
        Application.persistentDataPath = Path.Combine(SaveFolder, "other");
        LoadGameScene();
        Assert.Same(Installer.TutorialLevel, Installer.LevelInfo.SceneGo);
        Application.persistentDataPath = SaveFolder;
        LoadGameScene();
        Assert.Same(Installer.NomalLevel, Installer.LevelInfo.SceneGo);
    }

    // J45: an unknown first key gets an inner dictionary on first use; ContainsKey(a, b) adds nothing.
    [Fact]
    public void Two_key_dictionary()
    {
        var map = new MultiKeyDictionary<string, int, bool>();
        Assert.False(map.ContainsKey("door", 1));
        Assert.Empty(map);
        map["door"][1] = true;
        Assert.True(map.ContainsKey("door", 1));
        Assert.False(map.ContainsKey("door", 2));
        Assert.Empty(map["box"]);
        Assert.Equal(2, map.Count);
    }
}
