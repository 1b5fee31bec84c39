// The host's own calls into the engine stand-in (not part of the engine's API): register scene
// builders and prefabs, load the first scene, step frames, set touches and the mouse,
// bring the network up or down, and read what is live.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityEngineHost
{
	public static class Host
	{
		public static readonly List<Exception> exceptions = new List<Exception>();

		public static void RegisterScene(string name, Action builder) { Engine.sceneBuilders[name] = builder; }

		public static GameObject RegisterPrefab(string path, Func<GameObject> builder)
		{
			Engine.buildingPrefab = true;
			try
			{
				GameObject prefab = builder();
				Resources.prefabs[path] = prefab;
				return prefab;
			}
			finally { Engine.buildingPrefab = false; }
		}

		// Destroys every live object and starts the clock again; registered scenes and prefabs stay.
		public static void Reset()
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.transform.parent == null) Engine.DestroyNow(go);
			Engine.Reset();
			Time.Reset();
			Input.touches = new Touch[0];
			Input.mouseHeld = Input.mouseHeldNow = Input.mouseHeldBefore = false;
			exceptions.Clear();
		}

		public static void LoadScene(string name)
		{
			Engine.BuildScene(name, LoadSceneMode.Single);
			Engine.FlushDestroyed();
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Engine.Frame();
		}

		public static void Advance(float seconds) { Step((int)Math.Ceiling(seconds / Time.FrameSeconds)); }

		public static void SetTouches(params Touch[] touches) { Input.touches = touches; }

		public static void SetMouse(Vector3 position, bool held) { Input.mouse = position; Input.mouseHeld = held; }

		public static void SetOnline(bool online) { VoxelBusters.NativePlugins.NetworkConnectivity.Raise(online); }

		public static IEnumerable<GameObject> LiveObjects() { return Engine.LiveObjects(); }

		public static IEnumerable<string> LoadedScenes() { return Engine.loadedScenes.Select(s => s.name); }

		public static int SoundsPlayed { get { return AudioSource.playCount; } }
	}
}
