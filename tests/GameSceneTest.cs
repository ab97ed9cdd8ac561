// Shared by the game scene's tests: the project started with its save tables read, and the game scene as it
// holds its objects: GameSceneManager with its roots and panels, CQ's item sprites, the sound controller, the
// scene camera, and "Game" with MoveCon and the bag (slots i1..i5, pickup popup); nodes, ids and checkpoints.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public abstract class GameSceneTest : EngineTest
{
    protected readonly GameSceneInstaller Installer = ScriptableObject.CreateInstance<GameSceneInstaller>();
    protected readonly Checkpoint RemoveAds = Cp("RemoveAds");
    protected GameSceneManager Gsm;
    protected BagCon Bag;
    protected GameMoveCon MoveCon;
    protected SoundController Sound;

    /// <summary>The project context, stepped until SQLHandler has read the save tables.</summary>
    protected static SQLHandler StartProject()
    {
        RunProject();
        Assert.True(EngineHost.StepUntil(() => SQLHandler.Instance.InitDone, 2));
        return SQLHandler.Instance;
    }

    /// <summary>The game scene with GameSceneInstaller, then what build adds; stepped once.</summary>
    protected void LoadGameScene(Action build = null)
    {
        LoadScene(() =>
        {
            Make<Camera>("SceneCamera", Make<Transform>("SceneCanvas"));
            Installer.LevelInfo = ScriptableObject.CreateInstance<SceneInfo>();
            (Installer.TutorialLevel, Installer.NomalLevel) = (Marker("TutorialLevel"), Marker("NomalLevel"));
            Gsm = Make<GameSceneManager>("GameSceneManager");
            foreach (var root in new[] { "SceneRoot", "FeatureRoot", "UIRoot" })
                typeof(GameSceneManager).GetField(root, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Gsm, Make<Transform>(root, Gsm.transform).gameObject);
            (Gsm.selectPanel, Gsm.gamePanel, Gsm.winOrDieRoot) = (new GameObject("SelectPanel"), new GameObject("GamePanel"), new GameObject("WinOrDie"));
            (Gsm.BackHome, Gsm.color1, Gsm.removeAds) = (Make<Transform>("BackHome"), new Color[2], RemoveAds);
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
            build?.Invoke();
        }, Installer);
        EngineHost.Step();
    }

    protected BagItem Slot(int index) => Bag.bagRoot.GetChild(index).GetComponent<BagItem>();

    protected static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.transform as T ?? go.AddComponent<T>();
    }

    protected static GameObject Marker(string name)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    protected static AudioClip Clip(string name, float seconds = 0.5f) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

    /// <summary>A node object holding a NodeController and the given checks and actions.</summary>
    protected static NodeController Node(string name, params Type[] parts) => new GameObject(name, parts).AddComponent<NodeController>();

    /// <summary>A node whose ActivationAction shows the marker.</summary>
    protected static NodeController Shows(string name, GameObject marker, float delay = 0)
    {
        var n = Node(name, typeof(ActivationAction));
        var a = n.GetComponent<ActivationAction>();
        (a.ActivateGos, a.StartDelay) = (new List<GameObject> { marker }, delay);
        return n;
    }

    /// <summary>A node that runs onRun through a UnityEventAction.</summary>
    protected static NodeController Counter(string name, Action onRun)
    {
        var action = Node(name, typeof(UnityEventAction)).GetComponent<UnityEventAction>();
        action.events = new UnityEvent();
        action.events.AddListener(() => onRun());
        return action.GetComponent<NodeController>();
    }

    protected static void Click(NodeController node) => node.OnPointerClick(new PointerEventData(EventSystem.current));

    protected static void Run(NodeController node)
    {
        node.CheckCompletion();
        EngineHost.Steps(5);
    }

    /// <summary>An id: unique (system table) without a slot, else kept in that temp-data slot.</summary>
    protected static IDRecorder Id(string id, int slot = -1)
    {
        var r = ScriptableObject.CreateInstance<IDRecorder>();
        (r.ID, r.IsUnique, r.SaveSlotID) = (id, slot < 0, Math.Max(slot, 0));
        return r;
    }

    protected static Checkpoint Cp(string id, int count = 1, int slot = -1)
    {
        var cp = ScriptableObject.CreateInstance<Checkpoint>();
        (cp.ChecksCount, cp.ID) = (count, Id(id, slot));
        return cp;
    }
}
