// Stand-in for the engine's player loop and input: the messages (Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy, the OnMouse* family), coroutines, Instantiate and Destroy, and
// a driver that the example and the tests use to run frames and to press, hold and hover objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly HashSet<Component> awoken = new HashSet<Component>();
		static readonly HashSet<Component> enabledSent = new HashSet<Component>();
		static readonly List<Component> pendingStart = new List<Component>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static GameObject hovered;

		// Seconds per frame, fixed so that runs repeat.
		public const float FrameTime = 1f / 60f;

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static List<GameObject> AllObjects() { return new List<GameObject>(objects); }

		// Destroys every object and forgets all state: each test starts from an empty scene.
		public static void Reset()
		{
			foreach (GameObject go in AllObjects()) go.destroyed = true;
			objects.Clear();
			awoken.Clear();
			enabledSent.Clear();
			pendingStart.Clear();
			started.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			hovered = null;
			Time.time = 0;
			Input.Clear();
			Camera.mainCamera = null;
			Cursor.current = null;
		}

		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			MethodInfo m = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) break;
			}
			methods[(type, name)] = m;
			return m;
		}

		static object Call(Component c, string name)
		{
			if (!(c is MonoBehaviour) || c.destroyed) return null;
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return null;
			try
			{
				object result = m.Invoke(c, null);
				if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)c, routine);
				return result;
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		static void Send(GameObject go, string name)
		{
			foreach (Component c in go.components.ToArray()) Call(c, name);
		}

		static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.enabled; }

		// A component comes into being on an active object: Awake, then OnEnable, and Start later.
		internal static void Added(Component c)
		{
			if (c.gameObject.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.destroyed) return;
			if (!awoken.Contains(c))
			{
				awoken.Add(c);
				Call(c, "Awake");
			}
			if (IsEnabled(c) && !enabledSent.Contains(c) && c.gameObject.activeInHierarchy)
			{
				enabledSent.Add(c);
				Call(c, "OnEnable");
				if (!started.Contains(c) && !pendingStart.Contains(c)) pendingStart.Add(c);
			}
		}

		static void Walk(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children.ToArray()) Walk(child.gameObject, list);
		}

		// An object became active in the hierarchy: every component under it that is now active
		// wakes, parents first.
		internal static void Activated(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			Walk(go, list);
			foreach (GameObject g in list)
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray()) Wake(c);
			}
		}

		internal static void Deactivated(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			Walk(go, list);
			foreach (GameObject g in list)
			{
				foreach (Component c in g.components.ToArray())
				{
					if (enabledSent.Remove(c)) Call(c, "OnDisable");
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.gameObject == null || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Wake(b);
			else if (enabledSent.Remove(b)) Call(b, "OnDisable");
		}

		// Destroy takes effect at the end of the current frame or input event, as in the engine.
		internal static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null) && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		internal static void FlushDestroy()
		{
			while (pendingDestroy.Count > 0)
			{
				Object obj = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> list = new List<GameObject>();
				Walk(go, list);
				foreach (GameObject g in list)
				{
					foreach (Component c in g.components.ToArray())
					{
						if (enabledSent.Remove(c)) Call(c, "OnDisable");
						if (awoken.Contains(c)) Call(c, "OnDestroy");
						c.destroyed = true;
					}
					g.destroyed = true;
					objects.Remove(g);
				}
				if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
			}
			else if (obj is Component comp)
			{
				if (enabledSent.Remove(comp)) Call(comp, "OnDisable");
				if (awoken.Contains(comp)) Call(comp, "OnDestroy");
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		// Instantiate: copies the whole hierarchy; references that point inside it are pointed at
		// the copies, references outside it (other objects, assets) are kept.
		internal static Object Clone(Object original)
		{
			if (original is ScriptableObject so)
			{
				ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				CopyFields(so, copy, new Dictionary<object, object>());
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<GameObject> made = new List<GameObject>();
			GameObject rootCopy = CloneTree(source, map, made);
			rootCopy.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
			}
			rootCopy.activeSelfValue = false;
			rootCopy.transform.localPosition = source.transform.position;
			if (source.activeSelf) rootCopy.SetActive(true);
			return original is Component ? (Object)map[original] : rootCopy;
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<GameObject> made)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.activeSelfValue = source.activeSelfValue;
			copy.transform.localPosition = source.transform.localPosition;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				if (c is Behaviour b) ((Behaviour)cc).SetEnabledSilently(b.enabled);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map, made);
				childCopy.transform.parentValue = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			// No script marks a private field to be kept, so the public ones are all there is.
			return f.IsPublic;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string) return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map));
				return list;
			}
			if (type.IsValueType) return value;
			if (value is Events.UnityEvent unityEvent)
			{
				// The calls wired in the inspector follow the copy: a call on an object inside the
				// copied hierarchy goes to its copy.
				Events.UnityEvent copy = (Events.UnityEvent)Activator.CreateInstance(type, true);
				foreach (Action call in unityEvent.calls)
				{
					if (call.Target is Object target && map.TryGetValue(target, out object mapped)) copy.AddListener((Action)Delegate.CreateDelegate(typeof(Action), mapped, call.Method));
					else copy.AddListener(call);
				}
				return copy;
			}
			if (type.GetCustomAttribute<SerializableAttribute>() != null)
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		// Coroutines run once per frame after Update; a WaitForSeconds counts frame time.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			if (co.done || Time.time < co.waitUntil) return;
			if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				if (!top.MoveNext())
				{
					co.stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
				else if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
				else if (current is Coroutine other) { co.stack.Push(WaitFor(other)); continue; }
				return;
			}
			co.done = true;
		}

		static IEnumerator WaitFor(Coroutine other)
		{
			while (!other.done) yield return null;
		}

		static bool Live(Component c) { return !c.destroyed && c.gameObject != null && c.gameObject.activeInHierarchy && IsEnabled(c); }

		// One frame: pending Starts, then Update, LateUpdate, coroutines, and the destroys.
		public static void Frame()
		{
			Time.deltaTime = FrameTime;
			while (pendingStart.Count > 0)
			{
				Component c = pendingStart[0];
				pendingStart.RemoveAt(0);
				if (started.Contains(c) || c.destroyed) continue;
				if (!Live(c)) { continue; }
				started.Add(c);
				Call(c, "Start");
			}
			List<Component> live = new List<Component>();
			foreach (GameObject go in AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) if (c is MonoBehaviour && started.Contains(c)) live.Add(c);
			}
			foreach (Component c in live) if (Live(c)) Call(c, "Update");
			foreach (Component c in live) if (Live(c)) Call(c, "LateUpdate");
			foreach (Coroutine co in coroutines.ToArray()) Step(co);
			coroutines.RemoveAll(co => co.done);
			FlushDestroy();
			Time.time += FrameTime;
			Input.EndFrame();
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++) Frame();
		}

		// Runs frames until the given seconds of game time have passed.
		public static void Wait(float seconds)
		{
			int count = (int)Math.Ceiling(seconds / FrameTime);
			Frames(count);
		}

		static bool Clickable(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) return false;
			Collider2D col = go.GetComponent<Collider2D>();
			return col != null && col.enabled;
		}

		// Mouse messages reach only active objects with an enabled 2D collider; they are sent at
		// the start of a frame, before Update, as the engine does.
		static void Mouse(GameObject go, string message)
		{
			if (Clickable(go)) Send(go, message);
			FlushDestroy();
		}

		// A press and release over the object: the press frame, then the release frame. A UI
		// button on it runs its call; an event trigger gets the click.
		public static bool Click(GameObject go) { return Hold(go, 0f, null); }

		// A press held for the given seconds (OnMouseDrag every frame meanwhile), then released;
		// whileHeld looks at the screen just before the release.
		public static bool Hold(GameObject go, float seconds, Action whileHeld)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool handled = Clickable(go);
			Input.Press(go.transform.position);
			Mouse(go, "OnMouseDown");
			Frame();
			int frames = (int)Math.Ceiling(seconds / FrameTime);
			for (int i = 0; i < frames; i++)
			{
				Mouse(go, "OnMouseDrag");
				Frame();
			}
			if (whileHeld != null) whileHeld();
			Input.Release();
			// The release first sends OnMouseUp, then OnMouseUpAsButton when it ends over the object.
			bool over = Clickable(go);
			Mouse(go, "OnMouseUp");
			if (over) Mouse(go, "OnMouseUpAsButton");
			if (Pointer(go, h => (h as IPointerClickHandler)?.OnPointerClick(new PointerEventData(null)))) handled = true;
			if (go.activeInHierarchy)
			{
				UI.Button button = go.GetComponent<UI.Button>();
				if (button != null && button.enabled && button.interactable)
				{
					button.onClick.Invoke();
					handled = true;
				}
			}
			FlushDestroy();
			Frame();
			return handled;
		}

		// A press that starts over no object and moves across the screen: the camera drag.
		public static void Drag(Vector2 from, Vector2 to, int frames)
		{
			Input.Press(from);
			Frame();
			for (int i = 1; i <= frames; i++)
			{
				Input.mousePosition = Vector3.Lerp(from, to, (float)i / frames);
				Frame();
			}
			Input.Release();
			Frame();
		}

		static bool Pointer(GameObject go, Action<object> send)
		{
			bool any = false;
			if (go == null || !go.activeInHierarchy) return false;
			foreach (Component c in go.components.ToArray())
			{
				if (c is IEventSystemHandler && Live(c))
				{
					send(c);
					any = true;
				}
			}
			return any;
		}

		// The pointer moves over the object: the previous one gets its exit first.
		public static void Hover(GameObject go)
		{
			Unhover();
			hovered = go;
			Mouse(go, "OnMouseEnter");
			Pointer(go, h => (h as IPointerEnterHandler)?.OnPointerEnter(new PointerEventData(null)));
			Frame();
		}

		public static void Unhover()
		{
			if (hovered == null) return;
			GameObject go = hovered;
			hovered = null;
			Mouse(go, "OnMouseExit");
			Pointer(go, h => (h as IPointerExitHandler)?.OnPointerExit(new PointerEventData(null)));
			Frame();
		}

		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parentValue; t != null; t = t.parentValue) path = t.gameObject.name + "/" + path;
			return path;
		}

		public static List<GameObject> Objects() { return AllObjects(); }
	}
}
