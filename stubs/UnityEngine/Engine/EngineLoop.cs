// Stands in for Unity's player loop: the scene's root objects, the order of the per-frame messages, coroutines, deferred destroys and level loads. The player and the tests drive it with RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>
		/// Game time added by each frame, in seconds (before Time.timeScale).
		/// </summary>
		public static float FrameTime = 1f / 60f;

		/// <summary>
		/// Set by the player: builds the scene of that name once Application.LoadLevel asked for it
		/// and the old scene is gone.
		/// </summary>
		public static Action<string> SceneLoader;

		private static readonly List<GameObject> _roots = new List<GameObject>();
		private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		private static readonly HashSet<MonoBehaviour> _registered = new HashSet<MonoBehaviour>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<Object> _destroyQueue = new List<Object>();
		private static readonly List<AsyncOperation> _operations = new List<AsyncOperation>();
		private static string _pendingLevel;
		/// <summary>
		/// The name of the level asked for and not loaded yet, or null.
		/// </summary>
		public static string PendingLevel
		{
			get { return _pendingLevel; }
		}

		/// <summary>
		/// The active and inactive root objects of the scene, in creation order.
		/// </summary>
		public static GameObject[] Roots()
		{
			return _roots.ToArray();
		}

		internal static void AddRoot(GameObject go)
		{
			if (!_roots.Contains(go))
			{
				_roots.Add(go);
			}
		}

		internal static void RemoveRoot(GameObject go)
		{
			_roots.Remove(go);
		}

		internal static void Register(MonoBehaviour mb)
		{
			if (_registered.Add(mb))
			{
				_behaviours.Add(mb);
			}
		}

		private static void Unregister(MonoBehaviour mb)
		{
			if (_registered.Remove(mb))
			{
				_behaviours.Remove(mb);
			}
		}

		internal static void SetInScene(GameObject go, bool inScene)
		{
			foreach (GameObject g in Subtree(go))
			{
				if (g.inScene == inScene)
				{
					continue;
				}
				g.inScene = inScene;
				foreach (Component c in g.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && inScene)
					{
						Register(mb);
					}
				}
			}
		}

		internal static List<GameObject> Subtree(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(go, list);
			return list;
		}

		private static void AddSubtree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children)
			{
				AddSubtree(child.go, list);
			}
		}

		internal static List<GameObject> LiveSubtree(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in Subtree(go))
			{
				if (g.IsLive)
				{
					list.Add(g);
				}
			}
			return list;
		}

		/// <summary>
		/// Sends Awake/OnEnable to the scripts of objects that came alive and OnDisable to those of
		/// objects that went inactive (whose coroutines stop, as in Unity).
		/// </summary>
		internal static void ApplyLiveChange(GameObject go, List<GameObject> before)
		{
			HashSet<GameObject> was = new HashSet<GameObject>(before);
			foreach (GameObject g in Subtree(go))
			{
				bool now = g.IsLive;
				bool then = was.Contains(g);
				if (now == then)
				{
					continue;
				}
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed)
					{
						continue;
					}
					if (now)
					{
						Register(mb);
						mb.CallAwake();
						if (mb.enabled && g.IsLive)
						{
							mb.CallEnable();
						}
					}
					else
					{
						if (mb.enabled)
						{
							mb.CallDisable();
						}
						StopCoroutines(mb);
					}
				}
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			obj.destroyQueued = true;
			_destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (GameObject g in Subtree(go))
				{
					bool live = g.IsLive;
					foreach (Component c in g.components.ToArray())
					{
						EndComponent(c, live);
					}
				}
				Transform parent = go.transform.parent;
				if (parent != null)
				{
					parent.children.Remove(go.transform);
				}
				else
				{
					_roots.Remove(go);
				}
				foreach (GameObject g in Subtree(go))
				{
					g.destroyed = true;
					_roots.Remove(g);
				}
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				bool live = comp.go != null && comp.go.IsLive;
				EndComponent(comp, live);
				if (comp.go != null)
				{
					comp.go.components.Remove(comp);
				}
				return;
			}
			obj.destroyed = true;
		}

		private static void EndComponent(Component c, bool live)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (live && mb.enabled)
				{
					mb.CallDisable();
				}
				mb.CallDestroy();
				StopCoroutines(mb);
				Unregister(mb);
			}
			c.destroyed = true;
		}

		private static void FlushDestroyQueue()
		{
			while (_destroyQueue.Count > 0)
			{
				Object[] batch = _destroyQueue.ToArray();
				_destroyQueue.Clear();
				foreach (Object o in batch)
				{
					DestroyNow(o);
				}
			}
		}

		internal static void RequestLevel(string name)
		{
			_pendingLevel = name;
		}

		private static void LoadPendingLevel()
		{
			string level = _pendingLevel;
			_pendingLevel = null;
			foreach (GameObject root in _roots.ToArray())
			{
				DestroyNow(root);
			}
			if (SceneLoader == null)
			{
				Debug.LogError("Level '" + level + "' couldn't be loaded: no scene loader is set");
				return;
			}
			try
			{
				SceneLoader(level);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			co.lastFrame = Time.frameCount;
			_coroutines.Add(co);
			co.Advance();
			return co;
		}

		internal static void StopCoroutine(Coroutine co)
		{
			if (co != null)
			{
				co.Finish();
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co.owner == owner)
				{
					co.Finish();
				}
			}
		}

		internal static void Track(AsyncOperation op)
		{
			lock (_operations)
			{
				_operations.Add(op);
			}
		}

		/// <summary>
		/// True while a download or web request is still on its way.
		/// </summary>
		public static bool HasRunningOperations
		{
			get
			{
				lock (_operations)
				{
					_operations.RemoveAll(o => o.isDone);
					return _operations.Count > 0;
				}
			}
		}

		/// <summary>
		/// Blocks until one running download or request ends or the time is up.
		/// </summary>
		public static void WaitForOperations(int milliseconds)
		{
			List<Task> tasks = new List<Task>();
			lock (_operations)
			{
				foreach (AsyncOperation op in _operations)
				{
					if (op.task != null && !op.isDone)
					{
						tasks.Add(op.task);
					}
				}
			}
			if (tasks.Count > 0)
			{
				Task.WaitAny(tasks.ToArray(), milliseconds);
			}
		}

		/// <summary>
		/// One frame: time and input step, Start for new scripts, FixedUpdate, Update, coroutines,
		/// LateUpdate, OnGUI, end-of-frame coroutines, deferred destroys, then a level asked for is
		/// loaded.
		/// </summary>
		public static void RunFrame()
		{
			Time.Step(FrameTime);
			Input.BeginFrame();

			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in _behaviours.ToArray())
				{
					if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
					{
						any = true;
						mb.CallStart();
					}
				}
				if (!any)
				{
					break;
				}
			}

			MonoBehaviour[] scripts = _behaviours.ToArray();
			foreach (MonoBehaviour mb in scripts)
			{
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
				{
					mb.LookUpCalls();
					if (mb.fixedUpdateCall != null)
					{
						Messages.Run(mb.fixedUpdateCall);
					}
				}
			}
			foreach (MonoBehaviour mb in scripts)
			{
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
				{
					mb.LookUpCalls();
					if (mb.updateCall != null)
					{
						Messages.Run(mb.updateCall);
					}
				}
			}

			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (Coroutine co in _coroutines.ToArray())
				{
					if (!co.done && co.lastFrame != Time.frameCount && co.Ready())
					{
						any = true;
						co.lastFrame = Time.frameCount;
						co.Advance();
					}
				}
				if (!any)
				{
					break;
				}
			}

			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
				{
					mb.LookUpCalls();
					if (mb.lateUpdateCall != null)
					{
						Messages.Run(mb.lateUpdateCall);
					}
				}
			}

			GUI.BeginFrame();
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
				{
					mb.LookUpCalls();
					if (mb.onGuiCall != null)
					{
						Messages.Run(mb.onGuiCall);
					}
				}
			}
			GUI.EndFrame();

			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (!co.done && co.wait is WaitForEndOfFrame)
				{
					co.lastFrame = Time.frameCount;
					co.Advance();
				}
			}
			_coroutines.RemoveAll(c => c.done);

			FlushDestroyQueue();
			if (_pendingLevel != null)
			{
				LoadPendingLevel();
				FlushDestroyQueue();
			}
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				RunFrame();
			}
		}

		/// <summary>
		/// Empties the scene and starts time and input again, for a fresh start in the same process.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject root in _roots.ToArray())
			{
				DestroyNow(root);
			}
			_roots.Clear();
			_behaviours.Clear();
			_registered.Clear();
			_coroutines.Clear();
			_destroyQueue.Clear();
			_pendingLevel = null;
			Time.Reset();
			Input.Reset();
		}

		/// <summary>
		/// Components (or GameObjects) of that type in the scene, optionally also on inactive objects,
		/// as an array of that type.
		/// </summary>
		internal static Object[] FindSceneObjects(Type type, bool includeInactive, IEnumerable<GameObject> extraRoots)
		{
			List<Object> found = new List<Object>();
			List<GameObject> starts = new List<GameObject>(_roots);
			if (extraRoots != null)
			{
				starts.AddRange(extraRoots);
			}
			foreach (GameObject root in starts)
			{
				foreach (GameObject g in Subtree(root))
				{
					if (g.destroyed || (!includeInactive && !g.activeInHierarchy))
					{
						continue;
					}
					if (type.IsInstanceOfType(g))
					{
						found.Add(g);
						continue;
					}
					foreach (Component c in g.components)
					{
						if (type.IsInstanceOfType(c) && !c.destroyed)
						{
							found.Add(c);
						}
					}
				}
			}
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				arr.SetValue(found[i], i);
			}
			return (Object[])arr;
		}
	}
}
