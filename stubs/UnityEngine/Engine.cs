// Stand-in for Unity's player loop (Unity 4 API): Time, WaitForSeconds, AsyncOperation, Application and scene
// loading, and EngineLoop, a small non-Unity class the host drives frame by frame (Start, Update, coroutines,
// Invoke, LateUpdate, FixedUpdate every 0.02 s, deferred destroys).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; internal set; }
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Only isDone exists here; Unity's AsyncOperation also has progress, priority and
	/// allowSceneActivation.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		/// <summary>
		/// Always true in this stub; Unity gives false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// A fixed, assignable value here; in Unity platform and systemLanguage are read-only and
		/// come from the running player and the operating system.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameStandIn");
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;

		public static void LoadLevel(string name)
		{
			EngineLoop.QueueLoad(EngineLoop.SceneByName(name));
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return EngineLoop.QueueLoad(EngineLoop.SceneByName(name));
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			return EngineLoop.QueueLoad(EngineLoop.SceneByIndex(index));
		}

		public static void Quit()
		{
			EngineLoop.Quit = true;
		}
	}

	/// <summary>
	/// Not part of Unity: the frame loop the host drives, and the scene registry it fills.
	/// </summary>
	public static class EngineLoop
	{
		internal class Scene
		{
			public string name;
			public int index;
			public Action create;
		}

		class InvokeCall
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		static readonly List<Scene> scenes = new List<Scene>();
		static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static Scene pendingScene;
		static AsyncOperation pendingOperation;
		static float fixedAccumulator;

		public static bool Quit;
		public static float FrameTime = 1f / 60f;

		/// <summary>Raised after a scene was loaded, with its name.</summary>
		public static event Action<string> SceneLoaded;

		[ModuleInitializer]
		internal static void RegisterEncodings()
		{
			System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
		}

		/// <summary>Destroys every object and clears time, input and the scene registry.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.s_Scene.ToArray())
				go.DestroyHierarchy();
			GameObject.s_Scene.Clear();
			scenes.Clear();
			invokes.Clear();
			destroys.Clear();
			pendingScene = null;
			pendingOperation = null;
			fixedAccumulator = 0f;
			Quit = false;
			Time.timeScale = 1f;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Application.loadedLevelName = "";
			Application.loadedLevel = -1;
			Input.ResetAll();
			Resources.ClearCache();
			SceneLoaded = null;
		}

		public static void RegisterScene(string name, int buildIndex, Action create)
		{
			scenes.RemoveAll(s => s.name == name);
			scenes.Add(new Scene { name = name, index = buildIndex, create = create });
		}

		internal static Scene SceneByName(string name)
		{
			Scene s = scenes.FirstOrDefault(x => x.name == name);
			if (s == null)
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			return s;
		}

		internal static Scene SceneByIndex(int index)
		{
			Scene s = scenes.FirstOrDefault(x => x.index == index);
			if (s == null)
				Debug.LogError("Level with index " + index + " couldn't be loaded because it has not been added to the build settings.");
			return s;
		}

		internal static AsyncOperation QueueLoad(Scene scene)
		{
			AsyncOperation op = new AsyncOperation();
			if (scene == null)
				return op;
			pendingScene = scene;
			pendingOperation = op;
			return op;
		}

		/// <summary>Loads a scene at once (the host's first scene).</summary>
		public static void LoadScene(string name)
		{
			Scene s = SceneByName(name);
			if (s != null)
				Load(s);
		}

		static void Load(Scene scene)
		{
			foreach (GameObject go in GameObject.s_Scene.ToArray())
				if (go.transform.parent == null && !go.m_DontDestroy)
					go.DestroyHierarchy();
			invokes.RemoveAll(i => i.target == null);
			Application.loadedLevelName = scene.name;
			Application.loadedLevel = scene.index;
			BuildScene(scene.create);
			foreach (MonoBehaviour mb in GameObject.CollectComponents(typeof(MonoBehaviour), false))
				mb.CallMessage("OnLevelWasLoaded", scene.index);
			if (SceneLoaded != null)
				SceneLoaded(scene.name);
		}

		/// <summary>True while a scene's objects are being created: Awake and OnEnable wait until all exist.</summary>
		public static bool Building { get; private set; }

		/// <summary>Creates objects as a scene load does: Awake and OnEnable run once all of them exist and are wired.</summary>
		public static void BuildScene(Action create)
		{
			HashSet<GameObject> before = new HashSet<GameObject>(GameObject.s_Scene);
			Building = true;
			try
			{
				create();
			}
			finally
			{
				Building = false;
			}
			foreach (GameObject go in GameObject.s_Scene.ToArray())
				if (!before.Contains(go) && go.transform.parent == null && go.activeInHierarchy)
					go.ActivateHierarchy();
		}

		internal static void ScheduleDestroy(Object obj, float at)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, at));
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new InvokeCall { target = target, method = method, time = Time.time + delay });
		}

		internal static void CancelInvokes(MonoBehaviour target, string method = null)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.target, target) && (method == null || i.method == method));
		}

		/// <summary>Runs frames for the given simulated seconds (or until Quit).</summary>
		public static void Run(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds;
			while (!Quit && Time.realtimeSinceStartup < end - 1e-5f)
				Step(FrameTime);
		}

		/// <summary>Runs one frame of dt simulated seconds.</summary>
		public static void Step(float dt)
		{
			Time.frameCount++;
			Time.realtimeSinceStartup += dt;
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			// Set to the raw frame time here, with no smoothing; Unity averages deltaTime over
			// recent frames.
			Time.smoothDeltaTime = dt;
			Time.time += Time.deltaTime;

			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				float keep = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (Component c in Live())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
					{
						// Only scripts already started get FixedUpdate, so a new script first
						// receives it on the frame after its Start; in Unity, Start runs before
						// the script's first FixedUpdate.
						if (mb.m_Started)
							mb.CallMessage("FixedUpdate");
					}
					else if (c.IsEnabledForUpdate)
						c.EngineFixedUpdate();
				}
				Physics.Simulate();
				Time.deltaTime = keep;
			}

			foreach (Component c in Live())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Started && Alive(mb))
				{
					mb.m_Started = true;
					object r = mb.CallMessage("Start");
					if (r is System.Collections.IEnumerator && mb.gameObject.activeInHierarchy)
						mb.StartCoroutine((System.Collections.IEnumerator)r);
				}
			}

			foreach (Component c in Live())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					if (mb.m_Started && Alive(mb))
						mb.CallMessage("Update");
				}
				else if (Alive(c))
					c.EngineUpdate();
			}

			foreach (InvokeCall call in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
			{
				invokes.Remove(call);
				if (call.target != null)
					call.target.CallMessage(call.method);
			}

			foreach (Component c in Live())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Coroutines.Count == 0)
					continue;
				foreach (Coroutine co in mb.m_Coroutines.ToArray())
					if (co.Ready && mb.gameObject.activeInHierarchy && !mb.m_Destroyed)
						co.MoveNext();
				mb.m_Coroutines.RemoveAll(co => co.done);
			}

			foreach (Component c in Live())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Started && Alive(mb))
				{
					mb.CallMessage("LateUpdate");
					// Called once per frame, straight after LateUpdate; Unity calls OnGUI several
					// times a frame, once per GUI event such as layout and repaint.
					mb.CallMessage("OnGUI");
				}
			}

			Input.EndFrame();

			foreach (KeyValuePair<Object, float> d in destroys.Where(d => d.Value <= Time.time).ToList())
			{
				destroys.Remove(d);
				Object.DestroyNow(d.Key);
			}

			if (pendingScene != null)
			{
				Scene s = pendingScene;
				AsyncOperation op = pendingOperation;
				pendingScene = null;
				pendingOperation = null;
				Load(s);
				op.isDone = true;
			}
		}

		static bool Alive(Component c)
		{
			return !c.m_Destroyed && c.gameObject.activeInHierarchy && c.IsEnabledForUpdate;
		}

		static List<Component> Live()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in GameObject.s_Scene.ToArray())
				if (!go.m_Destroyed && go.activeInHierarchy)
					foreach (Component c in go.m_Components)
						list.Add(c);
			return list;
		}
	}
}
