// Stand-in for the engine's scene loading (not the engine): scenes are built by builders that
// the host registers; asynchronous loads climb to 0.9 over frames and wait for activation.
using System;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		internal LoadSceneMode mode;
		internal bool unloading;

		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;

		internal void Tick()
		{
			if (isDone) return;
			if (unloading) { progress = 1f; isDone = true; return; }
			if (progress < 0.9f) { progress = Mathf.Min(0.9f, progress + 0.3f); return; }
			if (!allowSceneActivation) return;
			Engine.BuildScene(sceneName, mode);
			progress = 1f;
			isDone = true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal readonly SceneRecord record;
		internal Scene(SceneRecord record) { this.record = record; }

		public string name { get { return record == null ? null : record.name; } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }

		public static void LoadScene(string sceneName) { Engine.pendingLoad = sceneName; }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation { sceneName = sceneName, mode = mode };
			Engine.operations.Add(op);
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			SceneRecord record = Engine.loadedScenes.FirstOrDefault(s => s.name == sceneName);
			if (record == null) throw new ArgumentException("Scene to unload is invalid");
			// The scene is unloaded here, during the call, and the operation completes on its
			// first tick; in Unity the unload runs over later frames.
			Engine.UnloadScene(record);
			AsyncOperation op = new AsyncOperation { sceneName = sceneName, unloading = true };
			Engine.operations.Add(op);
			return op;
		}
	}
}
