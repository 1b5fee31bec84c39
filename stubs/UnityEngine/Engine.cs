// Stand-in for the engine's player loop (not the engine): the live objects, the messages
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), coroutines, simulated frames and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal class SceneRecord
	{
		public string name;
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		internal static readonly List<SceneRecord> loadedScenes = new List<SceneRecord>();
		internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
		internal static readonly SceneRecord dontDestroyScene = new SceneRecord { name = "DontDestroyOnLoad" };
		internal static SceneRecord activeScene;
		internal static SceneRecord buildingScene;
		internal static bool buildingPrefab;
		internal static string pendingLoad;
		internal static int building;

		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

		internal static bool IsBuilding { get { return building > 0; } }

		internal static void Reset()
		{
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); pendingAwake.Clear();
			loadedScenes.Clear(); operations.Clear(); activeScene = null; buildingScene = null; pendingLoad = null; building = 0;
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			return objects.Where(g => !g.destroyed && !g.isPrefab).ToList();
		}

		internal static void Register(GameObject go)
		{
			if (go.isPrefab) return;
			go.ownScene = buildingScene ?? activeScene;
			objects.Add(go);
		}

		internal static void AddedComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || c.gameObject.isPrefab) return;
			behaviours.Add(mb);
			if (IsBuilding) pendingAwake.Add(mb);
			else if (c.gameObject.activeInHierarchy) AwakeAndEnable(mb);
		}

		internal static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.awoken) return;
			mb.awoken = true;
			Send(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
		}

		internal static void AwakePending()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>(pendingAwake);
			pendingAwake.Clear();
			foreach (MonoBehaviour mb in list)
				if (mb.gameObject.activeInHierarchy) AwakeAndEnable(mb);
		}

		internal static void PropagateActivation(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (active)
				{
					if (!mb.awoken) AwakeAndEnable(mb);
					else if (mb.enabled) Send(mb, "OnEnable");
				}
				else
				{
					if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
					StopCoroutines(mb, null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) PropagateActivation(child.gameObject, active);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo cached)) return cached;
			MethodInfo found = null;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			methodCache[(type, name)] = found;
			return found;
		}

		internal static void Send(MonoBehaviour target, string message)
		{
			MethodInfo m = FindMethod(target.GetType(), message);
			if (m == null || m.GetParameters().Length != 0) return;
			try
			{
				// A message written as a coroutine (IEnumerator Start) runs as one.
				if (m.Invoke(target, null) is IEnumerator routine) StartCoroutine(target, routine, null);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		internal static void Report(Exception e)
		{
			UnityEngineHost.Host.exceptions.Add(e);
			Debug.LogError(e.ToString());
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner && (name == null || c.methodName == name)) c.done = true;
		}

		static void Step(Coroutine c)
		{
			c.lastStep = Time.frameCount;
			c.waitingOn = null;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more || c.done) { c.done = true; return; }
			object current = c.routine.Current;
			// Any other kind of yielded value resumes on a later frame, because Ready refuses a
			// second step in the same frame; in Unity a WaitForEndOfFrame resumes at the end of
			// the same frame.
			if (current is WaitForSeconds w) { c.resumeAt = Time.time + w.seconds; c.waitingOn = w; }
			else if (current is IEnumerator nested) c.waitingOn = StartCoroutine(c.owner, nested, null);
			else if (current is Coroutine || current is AsyncOperation) c.waitingOn = current;
		}

		static bool Ready(Coroutine c)
		{
			if (c.done || c.lastStep == Time.frameCount) return false;
			switch (c.waitingOn)
			{
				case WaitForSeconds _: return Time.time >= c.resumeAt - 0.00001f;
				case Coroutine child: return child.done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		// ---- frames ----

		internal static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed || !mb.awoken || mb.started || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				Send(mb, "Start");
			}
			// Only Start and Update are sent each frame; this loop never calls FixedUpdate or
			// LateUpdate, which Unity also sends.
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (Ready(c)) Step(c);
			coroutines.RemoveAll(c => c.done);
			foreach (AsyncOperation op in operations.ToArray()) op.Tick();
			operations.RemoveAll(o => o.isDone);
			if (pendingLoad != null)
			{
				string scene = pendingLoad;
				pendingLoad = null;
				BuildScene(scene, LoadSceneMode.Single);
			}
			// End of frame: what was destroyed this frame (a scene's Awake included) is gone before the next Start.
			FlushDestroyed();
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj)
		{
			if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		internal static void FlushDestroyed()
		{
			while (destroyQueue.Count > 0)
			{
				Object obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				bool wasActive = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray()) DestroyComponent(c, wasActive);
				go.transform.SetParent(null);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component comp && !(comp is Transform))
			{
				DestroyComponent(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool wasActive)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, null);
				if (mb.awoken)
				{
					if (wasActive && mb.enabled) Send(mb, "OnDisable");
					Send(mb, "OnDestroy");
				}
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		// ---- scenes ----

		internal static void BuildScene(string name, LoadSceneMode mode)
		{
			// An unknown scene name throws here, whereas Unity logs an error and loads nothing.
			if (!sceneBuilders.TryGetValue(name, out Action builder))
				throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null && go.ownScene != dontDestroyScene) DestroyNow(go);
				loadedScenes.Clear();
			}
			SceneRecord record = new SceneRecord { name = name };
			loadedScenes.Add(record);
			if (mode == LoadSceneMode.Single || activeScene == null || !loadedScenes.Contains(activeScene)) activeScene = record;
			SceneRecord previous = buildingScene;
			buildingScene = record;
			building++;
			try { builder(); }
			finally
			{
				building--;
				buildingScene = previous;
			}
			if (!IsBuilding) AwakePending();
		}

		internal static void UnloadScene(SceneRecord record)
		{
			loadedScenes.Remove(record);
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && go.ownScene == record) QueueDestroy(go);
			if (activeScene == record) activeScene = loadedScenes.FirstOrDefault();
		}
	}
}
