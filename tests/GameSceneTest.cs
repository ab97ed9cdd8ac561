// Shared by the save, node and checkpoint tests: the project started with its save tables read, the game
// scene's GameSceneManager with its roots and panels as the scene holds them, nodes, ids and checkpoints.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public abstract class GameSceneTest : EngineTest
{
    protected readonly GameSceneInstaller Installer = ScriptableObject.CreateInstance<GameSceneInstaller>();

    /// <summary>The project context, stepped until SQLHandler has read the save tables.</summary>
    protected static SQLHandler StartProject()
    {
        RunProject();
        Assert.True(EngineHost.StepUntil(() => SQLHandler.Instance.InitDone, 2));
        return SQLHandler.Instance;
    }

    /// <summary>The game scene with GameSceneInstaller: GameSceneManager, its roots and panels, then what build adds.</summary>
    protected GameSceneManager LoadGameScene(Action<GameSceneManager> build)
    {
        GameSceneManager gsm = null;
        LoadScene(() =>
        {
            gsm = new GameObject("GameSceneManager", typeof(Image)).AddComponent<GameSceneManager>();
            GameObject Child(string name) { var g = new GameObject(name); g.transform.SetParent(gsm.transform); return g; }
            foreach (var root in new[] { "SceneRoot", "FeatureRoot", "UIRoot" })
                typeof(GameSceneManager).GetField(root, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gsm, Child(root));
            gsm.selectPanel = Child("SelectPanel");
            gsm.gamePanel = Child("GamePanel");
            gsm.winOrDieRoot = Child("WinOrDie");
            gsm.BackHome = Child("BackHome").transform;
            gsm.color1 = new Color[0];
            Installer.TutorialLevel = new GameObject("TutorialLevel");
            Installer.NomalLevel = new GameObject("NomalLevel");
            Installer.LevelInfo = ScriptableObject.CreateInstance<SceneInfo>();
            build(gsm);
        }, Installer);
        EngineHost.Step();
        return gsm;
    }

    protected static GameObject Marker(string name)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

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
        r.ID = id;
        r.IsUnique = slot < 0;
        r.SaveSlotID = Math.Max(slot, 0);
        return r;
    }

    protected static Checkpoint Cp(string id, int count = 1, int slot = -1)
    {
        var cp = ScriptableObject.CreateInstance<Checkpoint>();
        cp.ChecksCount = count;
        cp.ID = Id(id, slot);
        return cp;
    }
}
