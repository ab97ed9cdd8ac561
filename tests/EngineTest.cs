// Shared by the tests: each test starts a fresh run of the engine stand-in with its own save folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        EngineHost.Reset();
        Application.persistentDataPath = SaveFolder;
        EngineHost.Boot(typeof(CommandHandler).Assembly);
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }
}
