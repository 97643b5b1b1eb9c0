using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the example does: a fresh scene over a temporary save folder.
public abstract class SceneTest : IDisposable
{
	protected readonly string saveFolder;
	protected SceneContext ctx;

	protected SceneTest()
	{
		saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saveFolder);
		Application.persistentDataPath = saveFolder;
		UnityEngine.Random.InitState(1);
	}

	// Starts (or restarts) the game: the scene, every Awake, then the first frame's Starts.
	protected void Start()
	{
		Engine.Reset();
		ctx = Scene.Build();
		Engine.Frame();
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(saveFolder, true);
	}
}
