// Stand-in for the Unity engine: the object registry, message calls and the player loop behind the UnityEngine classes; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class Invocation { internal MonoBehaviour owner; internal string method; internal float time; internal int frame; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
		internal static bool inFixedStep;
		internal static string pendingLevel;

		internal static bool IsLive(GameObject go) { return !go.destroyed && !go.transform.root.gameObject.isAsset && go.activeInHierarchy; }

		internal static List<T> LiveComponents<T>() where T : Component
		{
			var list = new List<T>();
			foreach (GameObject go in objects.ToArray())
				if (IsLive(go))
					foreach (Component c in go.components) if (c is T && !c.destroyed) list.Add((T)c);
			return list;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo[] found;
			if (!methods.TryGetValue(key, out found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(o => o.GetParameters().Length == m.GetParameters().Length)) list.Add(m);
				methods[key] = found = list.ToArray();
			}
			return found;
		}

		internal static bool Call(Component c, string name, object arg = null, bool withArg = false)
		{
			MethodInfo[] ms = Methods(c.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && withArg && (arg == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
				?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (result is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!IsLive(go)) return;
				if (!c.destroyed) Activate(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf && IsLive(go)) Activate(child.gameObject);
		}
		// In edit mode (Application.isPlaying false) only [ExecuteInEditMode] scripts get their messages.
		static bool Runs(Component c) { return Application.isPlaying || !(c is MonoBehaviour) || c.GetType().IsDefined(typeof(ExecuteInEditMode), true); }

		internal static void Activate(Component c)
		{
			if (!Runs(c)) return;
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !c.onEnabled && !c.destroyed && IsLive(c.gameObject)) { c.onEnabled = true; Call(c, "OnEnable"); }
		}
		internal static void Deactivate(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				Deactivate(c);
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
			}
		}
		internal static void Deactivate(Component c)
		{
			if (c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable"); }
		}
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines) if (co.owner == (object)owner) co.done = true;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, delay > 0 ? Time.time + delay : float.NegativeInfinity));
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				go.transform.SetParentLocal(null);
				go.transform.destroyed = true;
				objects.Remove(go);
			}
			else if (comp != null)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				Deactivate(comp);
				if (comp is MonoBehaviour) StopCoroutines((MonoBehaviour)comp);
				if (comp.awoken) Call(comp, "OnDestroy");
				comp.gameObject.components.Remove(comp);
			}
			obj.destroyed = true;
		}

		static List<Behaviour> LiveBehaviours()
		{
			return LiveComponents<MonoBehaviour>().Where(b => b.enabled).Cast<Behaviour>().ToList();
		}
		static void Run(string message, bool starting)
		{
			foreach (Behaviour b in LiveBehaviours())
			{
				if (b.destroyed || !b.enabled || !IsLive(b.gameObject) || b.started == starting || !b.awoken || !Runs(b)) continue;
				if (starting) b.started = true;
				Call(b, message);
			}
		}

		internal static void Frame(float dt)
		{
			Time.frameCount++;
			// Real time advances by exactly the given step here, not by the wall clock as in
			// Unity.
			Time.realtimeSinceStartup += dt;
			Time.deltaTimeField = dt * Time.timeScale;
			Time.timeField += Time.deltaTimeField;
			Run("Start", true);
			// Fixed steps catch up here with no cap, unlike Unity, which bounds a frame's time by
			// Time.maximumDeltaTime.
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.timeField + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				inFixedStep = true;
				Run("Start", true);
				Run("FixedUpdate", false);
				Physics.Simulate(Time.fixedDeltaTime);
				inFixedStep = false;
			}
			Run("Start", true);
			Run("Update", false);
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !IsLive(c.owner.gameObject)) { c.done = true; continue; }
				if (c.Ready) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (i.time > Time.time || i.frame > Time.frameCount) continue;
				invokes.Remove(i);
				Call(i.owner, i.method);
			}
			Run("LateUpdate", false);
			// OnGUI runs once a frame with a single Repaint or MouseUp event here; Unity calls it
			// several times per frame, Layout and Repaint included.
			Event.current = new Event(Input.mouseUpFrame == Time.frameCount ? EventType.MouseUp : EventType.Repaint);
			Run("OnGUI", false);
			Event.current = null;
			foreach (var d in destroys.ToArray())
				if (d.Value <= Time.time) { destroys.Remove(d); DestroyNow(d.Key); }
			if (pendingLevel != null) LoadLevel();
		}

		static void LoadLevel()
		{
			string level = pendingLevel;
			pendingLevel = null;
			// An unknown level name still clears the scene here and leaves loadedLevel at -1;
			// Unity logs an error and keeps the current scene.
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.isAsset && !go.keepOnLoad) DestroyNow(go);
			Application.loadedLevelName = level;
			Application.loadedLevel = Host.scenes.FindIndex(s => s.Key == level);
			Action build = Host.scenes.Find(s => s.Key == level).Value;
			if (build != null) build();
			if (Host.SceneLoaded != null) Host.SceneLoaded(level);
		}
	}
}
