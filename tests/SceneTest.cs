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

	// An object by the end of its path ("Task 0/Button Claim"), an active one first, as the
	// example's Program finds what the player names.
	protected static GameObject Find(string name)
	{
		GameObject inactive = null;
		foreach (GameObject go in Engine.Objects())
		{
			string path = Engine.PathOf(go);
			if (path == name || path.EndsWith("/" + name))
			{
				if (go.activeInHierarchy) return go;
				if (inactive == null) inactive = go;
			}
		}
		Assert.True(inactive != null, "no object " + name);
		return inactive;
	}

	// A click as the player makes it; false when nothing there answered (hidden, disabled).
	protected static bool Click(string name)
	{
		return Engine.Click(Find(name));
	}

	protected static string Text(string name)
	{
		return Find(name).GetComponent<TMPro.TMP_Text>().text;
	}
}
