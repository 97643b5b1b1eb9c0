using UnityEngine;

// Everything the scene builders share: the objects that reference each other across the menu and
// the adventure. Each builder declares its own part in its own file.
public partial class SceneContext
{
	public GameObject root;
}

// Builds the whole scene in code, as the engine would load it, then wakes it up.
public static class Scene
{
	public static SceneContext Build()
	{
		SceneContext ctx = new SceneContext();
		// The root stays inactive while it is built, so that every Awake runs once, after all the
		// inspector values and references are in place, as when the engine loads a scene.
		ctx.root = new GameObject("Scene");
		ctx.root.SetActive(false);
		GameData.Load(ctx);
		MenuScene.CreateManagers(ctx);
		AdventureScene.CreateManagers(ctx);
		MenuScene.Build(ctx);
		AdventureScene.Build(ctx);
		ctx.root.SetActive(true);
		return ctx;
	}
}
