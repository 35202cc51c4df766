// Stand-in for the Unity engine: the frame loop, the clock, the application, input and logging.
// Members marked host-only are not Unity's: the host program and the tests drive the engine with them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	internal static class Loop
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> toDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static string levelToLoad;
		internal static int frame;

		internal static void Register(GameObject go) { lock (objects) objects.Add(go); }
		internal static void Unregister(GameObject go) { lock (objects) objects.Remove(go); }
		internal static GameObject[] Objects() { lock (objects) return objects.ToArray(); }
		internal static void QueueDestroy(Object o) { lock (toDestroy) toDestroy.Add(o); }

		static IEnumerable<MonoBehaviour> Live()
		{
			foreach (GameObject go in Objects())
				foreach (Component c in go.components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb != null && mb.enabled && !mb.destroyed && mb.awoken && go.activeInHierarchy) yield return mb;
				}
		}

		static void Send(string message)
		{
			foreach (MonoBehaviour mb in Live())
				if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) mb.Invoke(message, null);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Live().ToArray())
				if (!mb.started)
				{
					mb.started = true;
					mb.Invoke("Start", null);
				}
		}

		// Runs the coroutine to its next yield and notes what it waits for.
		internal static void Resume(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				co.done = true;
				return;
			}
			co.waitFor = co.routine.Current;
			co.waitFrame = frame;
			var seconds = co.waitFor as WaitForSeconds;
			if (seconds != null) co.waitUntil = Time.time + seconds.seconds;
		}

		static void ResumeAll(bool fixedStep)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
				{
					co.done = true;
					continue;
				}
				if (co.waitFrame >= frame || (co.waitFor is WaitForFixedUpdate) != fixedStep) continue;
				if (co.waitFor is WaitForSeconds && Time.time < co.waitUntil) continue;
				Resume(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		internal static void RunFrame()
		{
			frame++;
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += Time.fixedDeltaTime;
			RunStarts();
			if (Time.timeScale > 0)
			{
				Send("FixedUpdate");
				ResumeAll(true);
			}
			RunStarts();
			Send("Update");
			ResumeAll(false);
			foreach (GameObject go in Objects())
				if (go.activeInHierarchy)
					foreach (Animation a in go.components.OfType<Animation>())
						if (a.enabled) a.Advance(Time.deltaTime);
			Send("LateUpdate");
			GUI.boxes.Clear();
			Send("OnGUI");
			DestroyPending();
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				Clear();
				Application.loadedLevelName = name;
				levels[name]();
			}
			Input.touches = new Touch[0];
			// Gives other threads of the game (MobAnimator's worker) time to run between frames.
			Thread.Sleep(2);
		}

		static void DestroyPending()
		{
			Object[] pending;
			lock (toDestroy)
			{
				pending = toDestroy.ToArray();
				toDestroy.Clear();
			}
			foreach (Object o in pending) Destroy(o);
		}

		static void Destroy(Object o)
		{
			if (o.destroyed) return;
			var go = o as GameObject;
			var c = o as Component;
			if (go != null)
			{
				foreach (MonoBehaviour mb in go.Tree().OfType<MonoBehaviour>().Reverse())
					if (mb.awoken) mb.Invoke("OnDestroy", null);
				if (go.transform.parent != null) go.transform.parent = null;
				go.MarkDestroyed();
			}
			else if (c is Transform)
				Destroy(c.gameObject);
			else if (c != null)
			{
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) ((MonoBehaviour)c).Invoke("OnDestroy", null);
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else
				o.destroyed = true;
		}

		// Destroys every scene object, the newest first.
		internal static void Clear()
		{
			foreach (GameObject go in Objects().Reverse())
				if (go.transform.parent == null) Destroy(go);
			coroutines.Clear();
			lock (toDestroy) toDestroy.Clear();
		}
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		// Host-only: set by Quit; the host ends the program when it sees it.
		public static bool quitRequested;

		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets"); }
		}

		// At the end of the frame the scene is destroyed and the level the host registered is built.
		public static void LoadLevel(string name)
		{
			if (!Loop.levels.ContainsKey(name)) Debug.LogError("Level '" + name + "' is not registered");
			else Loop.levelToLoad = name;
		}

		public static void Quit() { quitRequested = true; }

		// Host-only: registers the code that builds a level.
		public static void RegisterLevel(string name, Action build) { Loop.levels[name] = build; }

		// Host-only: runs one frame.
		public static void RunFrame() { Loop.RunFrame(); }

		// Host-only: runs frames for the given game time (real time while the game is paused).
		public static void RunFor(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds;
			while (Time.realtimeSinceStartup < end - 0.001f && !quitRequested) Loop.RunFrame();
		}

		// Host-only: an empty scene and a clock at zero, as each test starts.
		public static void ResetScene()
		{
			Loop.Clear();
			Loop.levels.Clear();
			Loop.levelToLoad = null;
			loadedLevelName = "";
			quitRequested = false;
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Input.touches = new Touch[0];
			Input.acceleration = Vector3.zero;
			GUI.boxes.Clear();
		}
	}

	public static class Time
	{
		// Each frame is one fixed step of simulated time.
		public const float fixedDeltaTime = 0.02f;
		public static float time, deltaTime, realtimeSinceStartup;
		public static float timeScale = 1f;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;

		// Host-only: a touch to feed to Input.SetTouches.
		public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.deltaPosition = deltaPosition;
			this.phase = phase;
		}
	}

	public static class Input
	{
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static Vector3 acceleration { get; internal set; }

		// Host-only: the touches of the next frame (they last that frame only).
		public static void SetTouches(params Touch[] frameTouches) { touches = frameTouches; }

		// Host-only: the device's tilt.
		public static void SetAcceleration(Vector3 value) { acceleration = value; }
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	// Reads a file:// address or a plain path, at once.
	public sealed class WWW : IDisposable
	{
		public readonly byte[] bytes;
		public readonly string error;

		public WWW(string url)
		{
			try
			{
				bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public void Dispose() {}
	}
}
