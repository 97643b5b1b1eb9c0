// Stand-in for the engine's renderers, colliders, camera, sound, particles and animation: each one
// keeps what the game sets and reads (sprite, colour, sorting order, playing or stopped...) and
// draws or plays nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Blank placeholders for art: a cursor texture and a sprite.
	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
	}

	public class Sprite : Object { }

	// No shader runs here and nothing reads a material's values back, so a value set is dropped.
	public class Material : Object
	{
		public Material() { }
		public Material(Material source) { name = source.name; }
		public void SetFloat(string property, float value) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		Material shared;
		bool own;
		public Material sharedMaterial { get { return shared; } set { shared = value; own = false; } }
		// Reading material gives this renderer its own copy, as in the engine.
		public Material material
		{
			get
			{
				if (!own)
				{
					shared = shared == null ? new Material() : new Material(shared);
					own = true;
				}
				return shared;
			}
			set { shared = value; own = true; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Vector2 size;
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D { }

	public class CircleCollider2D : Collider2D { }

	public class Camera : Behaviour
	{
		internal static Camera mainCamera;
		public float orthographicSize = 5f;

		// The camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				if (mainCamera != null && mainCamera.isActiveAndEnabled && mainCamera.gameObject.CompareTag("MainCamera")) return mainCamera;
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				mainCamera = go == null ? null : go.GetComponent<Camera>();
				return mainCamera;
			}
		}
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
	}

	// A blank placeholder for sound.
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying;
		// Every clip started here, newest last: there is no speaker, so this is what was heard.
		public static readonly List<AudioClip> played = new List<AudioClip>();
		public void Play()
		{
			isPlaying = true;
			played.Add(clip);
		}
		public void Stop() { isPlaying = false; }
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

	public class ParticleSystem : Component
	{
		// Nothing is drawn and nothing asks whether particles play: starting and stopping change nothing.
		public void Play() { }
		public void Stop() { }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { }
	}
}

namespace UnityEngine.Audio
{
	// Keeps the exposed volume parameters that the settings write.
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}
}
