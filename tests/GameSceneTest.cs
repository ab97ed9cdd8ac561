// The game scene as the game holds it, built in code, on the started project; levels are prefabs put in as
// "Data/Levels/i". No test may leave an exception logged.
using System;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Zenject;

public abstract class GameSceneTest : EngineTest
{
    /// <summary>
    /// One installer per test is passed to the scene context, and its level fields are filled while
    /// the scene is built.
    /// </summary>
    protected readonly GameSceneInstaller Installer = ScriptableObject.CreateInstance<GameSceneInstaller>();
    /// <summary>
    /// The same checkpoint is handed to Gsm.removeAds, so tests can set or read it directly.
    /// </summary>
    protected readonly Checkpoint RemoveAds = Cp("RemoveAds");
    protected AdvertismentManager Ads;
    protected GameSceneManager Gsm;
    protected LevelManager Lm;
    protected GameObject Select, Game, WinOrDie, PinJia, SceneRoot;
    protected BagCon Bag;
    protected GameMoveCon MoveCon;
    protected SoundController Sound;
    /// <summary>
    /// Makes LoadGameScene start the project only when the test has not already called
    /// StartProject.
    /// </summary>
    bool started;

    protected SQLHandler StartProject()
    {
        RunProject();
        // After the queue has run, SQLHandler gets at most two more frames to finish its setup.
        Assert.True(EngineHost.StepUntil(() => SQLHandler.Instance.InitDone, 2));
        started = true;
        return SQLHandler.Instance;
    }

    /// <summary>The ad manager, kept across loads, once its weights request has failed and fallen back.</summary>
    protected void StartAds()
    {
        // The private adCounterDic is read by reflection, and the test waits up to 15 frames for
        // it to be set; the summary names that point as the fallback after the failed request.
        Ads = Go("AdvertismentManager").AddComponent<AdvertismentManager>();
        var counters = typeof(AdvertismentManager).GetField("adCounterDic", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.True(EngineHost.StepUntil(() => counters.GetValue(Ads) != null, 15));
    }

    /// <summary>The game scene in English, then what build adds; stepped once.</summary>
    protected void LoadGameScene(Action build = null)
    {
        if (!started) StartProject();
        GameLanguageManager.CurrentLanguage = GameLanguageManager.SupportedLanguage.English;
        LoadScene(() =>
        {
            // The scene camera sits at SceneCanvas/SceneCamera, the path that the drag tests
            // rename to remove it.
            Make<Camera>("SceneCamera", Make<Transform>("SceneCanvas"));
            Installer.LevelInfo = ScriptableObject.CreateInstance<SceneInfo>();
            (Installer.TutorialLevel, Installer.NomalLevel) = (Marker("TutorialLevel"), Marker("NomalLevel"));
            var ui = Go("UICanvas");
            Go("Top", ui.transform);
            var panels = Go("Panels", ui.transform);
            Select = Go("SelectLevel", panels.transform);
            Game = Go("GamePanel", panels.transform);
            Go("Game", Game.transform);
            Go("Text", Go("LevelText", Game.transform).transform, typeof(Text));
            foreach (var n in new[] { "Setting", "SetBtn", "TipBtn" }) Go(n, Game.transform);
            WinOrDie = Go("WinOrDie", Game.transform);
            Go("Win", WinOrDie.transform);
            Go("Die", WinOrDie.transform, typeof(CanvasGroup));
            PinJia = Marker("PinJia");
            PinJia.transform.SetParent(ui.transform);

            Gsm = Make<GameSceneManager>("GameSceneManager");
            // raycastTarget starts false; the black-screen test expects it true only while the
            // screen is black.
            Gsm.gameObject.AddComponent<Image>().raycastTarget = false;
            // Each private field is named like its root child, so the child's name doubles as the
            // field name passed to Set.
            foreach (var root in new[] { "SceneRoot", "FeatureRoot", "UIRoot" }) Set(Gsm, root, Go(root, Gsm.transform));
            SceneRoot = Gsm.transform.Find("SceneRoot").gameObject;
            (Gsm.selectPanel, Gsm.gamePanel, Gsm.winOrDieRoot, Gsm.pinJia) = (Select, Game, WinOrDie, PinJia.transform);
            (Gsm.BackHome, Gsm.color1, Gsm.removeAds, Gsm.PJ, Gsm.Level) = (Make<Transform>("BackHome"), new Color[2], RemoveAds, Cp("PJ"), Words("Level "));
            var cq = Make<CQ>("CQ");
            // Ten item sprites, and a single-line "0" text asset shared by items and endings as
            // the default index mapping.
            cq.items = Enumerable.Range(0, 10).Select(i => new Sprite { name = "item" + i }).ToArray();
            cq.itemts = cq.endts = new TextAsset("0");
            Sound = Make<SoundController>("Sound");
            Sound.acs = new[] { "click", "get", "win", "die" }.Select(n => Clip(n)).ToArray();
            var game = Make<Transform>("Game");
            MoveCon = Make<GameMoveCon>("MoveCon", game);
            (MoveCon.gameRoot, MoveCon.nc) = (Make<Transform>("Map", game), new NodeController[3]);
            (MoveCon.leftBtn, MoveCon.rightBtn) = (Go("Left"), Go("Right"));
            Bag = Make<BagCon>("Bag", game);
            (Bag.Bag, Bag.moveConRoot, Bag.bagRoot) = (Bag.gameObject, MoveCon.gameObject, Make<Transform>("Slots", Bag.transform));
            foreach (var name in new[] { "i1", "i2", "i3", "i4", "i5" })
            {
                var slot = Make<BagItem>(name, Bag.bagRoot);
                slot.gameObject.AddComponent<Image>();
                // Only the fifth slot, i5, is the crafting slot; each slot gets an Image and an
                // Icon child.
                slot.isHeChengItem = name == "i5";
                Make<Image>("Icon", slot.transform);
            }
            Bag.getRoot = Make<Transform>("GetPopup", Bag.transform);
            Bag.getRoot.gameObject.SetActive(false);
            var popup = Make<Transform>("Popup", Bag.getRoot);
            Make<Transform>("Frame", popup);
            Make<Image>("Icon", popup);
            // All three crafting lists share one empty array.
            Bag.hecheng1 = Bag.hecheng2 = Bag.hecheng3 = new int[0];
            build?.Invoke();
        }, Installer);
        // One frame lets the SceneContext run its installers before LevelManager is resolved from
        // its container.
        EngineHost.Step();
        Lm = UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<LevelManager>();
    }

    /// <summary>
    /// Registers a SceneInfo asset at Data/Levels/i whose SceneGo is the filled prefab and whose
    /// Level is i. The prefab is returned from inside the Defer block, so the block ends after the
    /// asset is registered.
    /// </summary>
    protected static GameObject AddLevel(int i, Action<Transform> fill)
    {
        using (EngineHost.Defer())
        {
            var prefab = new GameObject("Level" + i);
            fill(prefab.transform);
            Resources.Add($"Data/Levels/{i}", Asset<SceneInfo>(s => { s.SceneGo = prefab; s.Level = i; }));
            return prefab;
        }
    }

    protected BagItem Slot(int index) => Bag.bagRoot.GetChild(index).GetComponent<BagItem>();

    /// <summary>
    /// Finds an instance field of any access on the target's runtime type; a wrong name makes
    /// GetField return null, so SetValue throws.
    /// </summary>
    protected static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    protected static GameObject Go(string name, Transform parent = null, params Type[] components)
    {
        var g = new GameObject(name, components);
        // worldPositionStays false keeps the new object's local position, rotation and scale at
        // their defaults under the parent.
        g.transform.SetParent(parent, false);
        return g;
    }

    protected static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = Go(name, parent);
        // For T = Transform, the object's own transform is returned, because a second one can't be
        // added. Any other T, including RectTransform, which a plain GameObject lacks, is added as
        // a component.
        return go.transform as T ?? go.AddComponent<T>();
    }

    /// <summary>
    /// Starts inactive, so activeSelf turning true is the signal that some action showed it.
    /// </summary>
    protected static GameObject Marker(string name)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    protected static T Asset<T>(Action<T> fill) where T : ScriptableObject
    {
        var a = ScriptableObject.CreateInstance<T>();
        fill(a);
        return a;
    }

    /// <summary>
    /// Only the English text is set, which matches the English language that LoadGameScene selects.
    /// </summary>
    protected static MultiLanguageText Words(string english) => Asset<MultiLanguageText>(t => t.EN_Text = english);

    /// <summary>
    /// Mono at 44100 Hz, truncated to whole samples: the default 0.5 seconds gives 22050 samples.
    /// </summary>
    protected static AudioClip Clip(string name, float seconds = 0.5f) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

    protected static NodeController Node(string name, params Type[] parts) => new GameObject(name, parts).AddComponent<NodeController>();

    protected static NodeController Node<T>(string name, Action<T> set = null, Transform parent = null) where T : Component
    {
        // The action and NodeController share one object; set sees the action before the node is
        // returned.
        var node = Go(name, parent, typeof(T), typeof(NodeController));
        set?.Invoke(node.GetComponent<T>());
        return node.GetComponent<NodeController>();
    }

    /// <summary>
    /// An ActivationAction whose only target is marker, shown after delay.
    /// </summary>
    protected static NodeController Shows(string name, GameObject marker, float delay = 0) =>
        Node<ActivationAction>(name, a => (a.ActivateGos, a.StartDelay) = (new List<GameObject> { marker }, delay));

    /// <summary>
    /// A UnityEventAction with a fresh event whose single listener calls onRun.
    /// </summary>
    protected static NodeController Counter(string name, Action onRun) => Node<UnityEventAction>(name, a =>
    {
        a.events = new UnityEvent();
        a.events.AddListener(() => onRun());
    });

    protected static void Click(NodeController node) => node.OnPointerClick(new PointerEventData(EventSystem.current));

    /// <summary>
    /// CheckCompletion starts the node directly, and the frames let it and anything it queued run;
    /// the default is 5.
    /// </summary>
    protected static void Run(NodeController node, int frames = 5)
    {
        node.CheckCompletion();
        EngineHost.Steps(frames);
    }

    /// <summary>
    /// Finds the node by child name; a missing child makes Find return null and throws here.
    /// </summary>
    protected static void Run(Transform root, string node) => Run(root.Find(node).GetComponent<NodeController>());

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

    public override void Dispose()
    {
        // finally makes the base cleanup (idle client, engine reset, folder removal) run even when
        // logged exceptions fail the test.
        try { Assert.Empty(EngineHost.Exceptions); }
        finally { base.Dispose(); }
    }
}
