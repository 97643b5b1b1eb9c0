// Stand-in for the engine's renderers, colliders, camera, sound, particles and animation: each one
// keeps what the game sets and reads (sprite, colour, sorting order, material floats, playing or
// stopped...) and draws or plays nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	// A blank placeholder for art.
	public class Sprite : Object
	{
		public Texture2D texture;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { Sprite s = new Sprite(); s.texture = texture; return s; }
	}

	[Serializable]
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Color color = Color.white;
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			foreach (KeyValuePair<string, float> pair in source.floats) floats[pair.Key] = pair.Value;
		}
		public void SetFloat(string property, float value) { floats[property] = value; }
		public float GetFloat(string property) { return floats.TryGetValue(property, out float v) ? v : 0f; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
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
		public Vector2 size = Vector2.one;
		public bool flipX;
		public bool flipY;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class Camera : Behaviour
	{
		internal static Camera mainCamera;
		public float orthographicSize = 5f;
		public bool orthographic = true;
		public Color backgroundColor;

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

		// Orthographic, one world unit per 100 screen pixels around the screen's centre.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / 100f, c.y + (p.y - Screen.height / 2f) / 100f, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * 100f + Screen.width / 2f, (p.y - c.y) * 100f + Screen.height / 2f, p.z);
		}
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public string lastTrigger;
		public void SetTrigger(string name) { lastTrigger = name; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void Play(string state) { lastTrigger = state; }
	}

	// A blank placeholder for sound.
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public float pitch = 1f;
		public bool isPlaying;
		public Audio.AudioMixerGroup outputAudioMixerGroup;
		// Every clip started here, newest last: there is no speaker, so this is what was heard.
		public static readonly List<AudioClip> played = new List<AudioClip>();
		public void Play()
		{
			isPlaying = true;
			played.Add(clip);
		}
		public void PlayOneShot(AudioClip oneShot) { played.Add(oneShot); }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public int playCount;
		public bool isStopped { get { return !isPlaying; } }
		public void Play()
		{
			isPlaying = true;
			playCount++;
		}
		public void Play(bool withChildren) { Play(); }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { Stop(); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { Stop(); }
		public void Clear() { }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }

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
