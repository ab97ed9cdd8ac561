// The game scene's objects as the item-bar, pager and action tests need them: GameSceneManager and its roots,
// "Game" with MoveCon and the bag (slots i1..i5, pickup popup), CQ's item sprites, the sound controller and the
// scene camera. Build() runs inside LoadScene with Installer; Extra adds a test's own objects.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameScene
{
    public GameSceneManager Gsm;
    public BagCon Bag;
    public GameMoveCon MoveCon;
    public SoundController Sound;
    public Action Extra;
    public readonly Checkpoint RemoveAds = ScriptableObject.CreateInstance<Checkpoint>();
    public readonly GameSceneInstaller Installer = ScriptableObject.CreateInstance<GameSceneInstaller>();

    public GameScene()
    {
        RemoveAds.ID = ScriptableObject.CreateInstance<IDRecorder>();
        (RemoveAds.ID.ID, RemoveAds.ID.IsUnique, RemoveAds.ChecksCount) = ("RemoveAds", true, 1);
    }

    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.transform as T ?? go.AddComponent<T>();
    }

    /// <summary>A node that runs onRun through a UnityEventAction.</summary>
    public static NodeController Counter(string name, Action onRun)
    {
        var node = Make<NodeController>(name);
        var action = node.gameObject.AddComponent<UnityEventAction>();
        action.events = new UnityEvent();
        action.events.AddListener(() => onRun());
        return node;
    }

    public static AudioClip Clip(string name, float seconds = 0.5f) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

    public BagItem Slot(int index) => Bag.bagRoot.GetChild(index).GetComponent<BagItem>();

    public void Build()
    {
        Make<Camera>("SceneCamera", Make<Transform>("SceneCanvas"));
        Installer.LevelInfo = ScriptableObject.CreateInstance<SceneInfo>();
        Installer.TutorialLevel = Installer.NomalLevel = new GameObject("LevelPrefab");
        Installer.TutorialLevel.SetActive(false);
        Gsm = Make<GameSceneManager>("GameSceneManager");
        foreach (var root in new[] { "SceneRoot", "FeatureRoot", "UIRoot" })
            typeof(GameSceneManager).GetField(root, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Gsm, new GameObject(root));
        Gsm.BackHome = Make<Transform>("BackHome");
        (Gsm.selectPanel, Gsm.gamePanel, Gsm.winOrDieRoot) = (new GameObject("Select"), new GameObject("Game"), new GameObject("WinOrDie"));
        (Gsm.color1, Gsm.removeAds) = (new Color[2], RemoveAds);
        var cq = Make<CQ>("CQ");
        cq.items = Enumerable.Range(0, 10).Select(i => new Sprite { name = "item" + i }).ToArray();
        cq.itemts = cq.endts = new TextAsset("");
        Sound = Make<SoundController>("Sound");
        Sound.acs = new[] { Clip("click"), Clip("pickup") };
        var game = Make<Transform>("Game");
        MoveCon = Make<GameMoveCon>("MoveCon", game);
        (MoveCon.gameRoot, MoveCon.nc) = (Make<Transform>("Map", game), new NodeController[3]);
        (MoveCon.leftBtn, MoveCon.rightBtn) = (new GameObject("Left"), new GameObject("Right"));
        Bag = Make<BagCon>("Bag", game);
        Bag.bagRoot = Make<Transform>("Slots", Bag.transform);
        foreach (var name in new[] { "i1", "i2", "i3", "i4", "i5" })
        {
            var slot = Make<BagItem>(name, Bag.bagRoot);
            slot.gameObject.AddComponent<Image>();
            slot.isHeChengItem = name == "i5";
            Make<Image>("Icon", slot.transform);
        }
        Bag.getRoot = Make<Transform>("GetPopup", Bag.transform);
        Bag.getRoot.gameObject.SetActive(false);
        var popup = Make<Transform>("Popup", Bag.getRoot);
        Make<Transform>("Frame", popup);
        Make<Image>("Icon", popup);
        Bag.hecheng1 = Bag.hecheng2 = Bag.hecheng3 = new int[0];
        Extra?.Invoke();
    }
}
