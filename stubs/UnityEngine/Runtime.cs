// Stand-in for the engine's runtime services: time, input state, application and screen,
// cursor, device info, text resources shipped with the game, logging and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime = Engine.FrameTime;
		public static float time;
	}

	// The mouse state that the driver's press, hold and release set for the frames they run.
	public static class Input
	{
		static bool held;
		static bool down;
		static bool up;
		public static Vector3 mousePosition;
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		internal static void Press(Vector3 at)
		{
			mousePosition = at;
			held = true;
			down = true;
			up = false;
		}
		internal static void Release()
		{
			held = false;
			down = false;
			up = true;
		}
		internal static void EndFrame()
		{
			down = false;
			up = false;
		}
		internal static void Clear()
		{
			held = false;
			down = false;
			up = false;
			mousePosition = Vector3.zero;
		}
	}

	public enum SystemLanguage { English, German, Russian, French, Spanish, Unknown }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum CursorMode { Auto, ForceSoftware }

	public static class Application
	{
		static string saveFolder;

		// The save folder comes from a setting: the GAME_SAVE_DIR variable, else ./save.
		public static string persistentDataPath
		{
			get
			{
				if (saveFolder == null)
				{
					saveFolder = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
					if (string.IsNullOrEmpty(saveFolder)) saveFolder = Path.Combine(Directory.GetCurrentDirectory(), "save");
				}
				Directory.CreateDirectory(saveFolder);
				return saveFolder;
			}
			set { saveFolder = value; }
		}
		public static int targetFrameRate = -1;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static bool quitRequested;
		public static void Quit() { quitRequested = true; }
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class Cursor
	{
		public static Texture2D current;
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { current = texture; }
	}

	public static class SystemInfo
	{
		public static DeviceType deviceType = DeviceType.Desktop;
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	// Text resources shipped with the game: the files under Resources/ beside the program, named by
	// their path without extension.
	public static class Resources
	{
		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
			string stem = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir))
			{
				if (Path.GetFileNameWithoutExtension(file) == stem && typeof(T).IsAssignableFrom(typeof(TextAsset)))
				{
					return (T)(Object)Text(file);
				}
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			string dir = Path.Combine(Folder, path);
			if (Directory.Exists(dir) && typeof(T).IsAssignableFrom(typeof(TextAsset)))
			{
				string[] files = Directory.GetFiles(dir);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files) list.Add((T)(Object)Text(file));
			}
			return list.ToArray();
		}

		static TextAsset Text(string file)
		{
			TextAsset asset = new TextAsset(File.ReadAllText(file));
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}
	}

	// There is no network here: a request finishes at once with an error.
	public class WWW
	{
		public string error = "no network";
		public WWW(string url) { }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public class CreateAssetMenuAttribute : Attribute
	{
		public string fileName;
		public string menuName;
		public int order;
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
	// Only named by a using line; a namespace needs one type to exist.
	internal static class Placeholder { }
}

namespace UnityEngine.UIElements
{
	// Only named by a using line; a namespace needs one type to exist.
	internal static class Placeholder { }
}
