// Stand-in for the Unity engine (part 2: lifecycle messages, frame loop, coroutines, destruction, scenes).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs an imitation of the Unity frame loop on plain .NET. Each RunFrame advances the frame
	/// count and a real-time clock, then runs actions posted from other threads. It sends Start and
	/// then Update, found by reflection, to enabled behaviours of active objects. It then steps
	/// coroutines whose waits are over, ends pending destroys and runs end-of-frame coroutines.
	/// Only after all that does it build a scene requested by LoadScene.
	/// </summary>
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal string m_Method;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal int m_Wait;            // 0 run, 1 next frame, 2 seconds, 3 end of frame, 4 custom, 5 coroutine, 6 async operation
		internal long m_WaitFrame;
		internal float m_WaitUntil;
		internal object m_WaitObject;
		internal Coroutine() { }
	}

	internal static class Engine
	{
		internal static long Serial;
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly List<Object> PendingDestroy = new List<Object>();
		internal static readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();
		internal static readonly Stopwatch Clock = Stopwatch.StartNew();
		internal static long FrameCount;
		internal static bool InEndOfFrame;
		internal static float Time, DeltaTime;
		internal static Action PendingScene;
		internal static System.IO.TextWriter LogOut;

		// ---------- messages ----------
		sealed class Messages
		{
			public MethodInfo Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationQuit;
		}
		static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();

		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && (paramCount < 0 || m.GetParameters().Length == paramCount)) return m;
			return null;
		}
		static Messages Get(Type type)
		{
			Messages m;
			if (!s_Messages.TryGetValue(type, out m))
			{
				// Only these seven messages are ever looked up and sent. FixedUpdate, LateUpdate,
				// OnGUI and other Unity messages are never called in this stub, unlike Unity,
				// which calls them during its frame.
				m = new Messages
				{
					Awake = FindMethod(type, "Awake", 0), OnEnable = FindMethod(type, "OnEnable", 0), Start = FindMethod(type, "Start", 0),
					Update = FindMethod(type, "Update", 0), OnDisable = FindMethod(type, "OnDisable", 0), OnDestroy = FindMethod(type, "OnDestroy", 0),
					OnApplicationQuit = FindMethod(type, "OnApplicationQuit", 0),
				};
				s_Messages[type] = m;
			}
			return m;
		}
		internal static object Send(MonoBehaviour mb, MethodInfo method, object[] args = null)
		{
			if (method == null) return null;
			try { return method.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogError(e); }
			return null;
		}
		internal static object CallByName(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg == null ? 0 : 1) ?? FindMethod(mb.GetType(), name, -1);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { arg };
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException ?? e); return null; }
		}

		// ---------- activation ----------
		static List<GameObject> Subtree(GameObject root)
		{
			var list = new List<GameObject>();
			var stack = new Stack<Transform>();
			stack.Push(root.m_Transform);
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				list.Add(t.m_GameObject);
				for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
			}
			return list;
		}
		// Awake and OnEnable for the active part of the subtree (or for one new component).
		internal static void Activate(GameObject root, Component only = null)
		{
			List<GameObject> gos = only != null ? new List<GameObject> { root } : Subtree(root);
			foreach (GameObject go in gos)
			{
				if (!go.activeInHierarchy) continue;
				var comps = only != null ? new List<Component> { only } : new List<Component>(go.m_Components);
				foreach (Component c in comps)
				{
					var mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed || mb.m_GameObject != go) continue;
					if (!mb.m_Awoken)
					{
						mb.m_Awoken = true;
						Send(mb, Get(mb.GetType()).Awake);
					}
					if (go.activeInHierarchy && mb.m_Enabled && !mb.m_OnEnabled && !mb.m_Destroyed)
					{
						mb.m_OnEnabled = true;
						Send(mb, Get(mb.GetType()).OnEnable);
					}
				}
			}
		}
		// Behaviour.enabled changed on an active object.
		internal static void Activate(GameObject go, MonoBehaviour mb, bool enable)
		{
			if (enable) Activate(go, mb);
			else if (mb.m_OnEnabled) { mb.m_OnEnabled = false; Send(mb, Get(mb.GetType()).OnDisable); }
		}
		internal static void Deactivate(GameObject root)
		{
			foreach (GameObject go in Subtree(root))
				foreach (Component c in new List<Component>(go.m_Components))
				{
					var mb = c as MonoBehaviour;
					if (mb == null) continue;
					StopCoroutines(mb, x => true);
					if (mb.m_OnEnabled && !go.activeInHierarchy)
					{
						mb.m_OnEnabled = false;
						Send(mb, Get(mb.GetType()).OnDisable);
					}
				}
		}

		// ---------- destruction ----------
		internal static void Destroy(Object obj)
		{
			if (Object.IsDead(obj)) return;
			if (!PendingDestroy.Contains(obj)) PendingDestroy.Add(obj);
		}
		internal static void DestroyNow(Object obj)
		{
			if (Object.IsDead(obj)) return;
			if (obj is GameObject go)
			{
				List<GameObject> gos = Subtree(go);
				foreach (GameObject g in gos)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour mb && !mb.m_Destroyed)
						{
							StopCoroutines(mb, x => true);
							if (mb.m_OnEnabled) { mb.m_OnEnabled = false; Send(mb, Get(mb.GetType()).OnDisable); }
						}
				foreach (GameObject g in gos)
					foreach (Component c in g.m_Components.ToArray()) DestroyComponent(c);
				go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
				foreach (GameObject g in gos) { g.m_Destroyed = true; foreach (Component c in g.m_Components) c.m_Destroyed = true; }
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (obj is Component comp) { DestroyComponent(comp); comp.m_GameObject?.m_Components.Remove(comp); }
			else obj.m_Destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, x => true);
				if (mb.m_OnEnabled) { mb.m_OnEnabled = false; Send(mb, Get(mb.GetType()).OnDisable); }
				if (mb.m_Awoken) Send(mb, Get(mb.GetType()).OnDestroy);
			}
			c.m_Destroyed = true;
		}
		static void ProcessDestroy()
		{
			while (PendingDestroy.Count > 0)
			{
				var batch = new List<Object>(PendingDestroy);
				PendingDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			Objects.RemoveAll(o => o.m_Destroyed);
		}

		// ---------- finding ----------
		internal static List<Object> FindAll(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				else foreach (Component c in go.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) found.Add(c);
			}
			return found;
		}
		internal static List<GameObject> Roots()
		{
			var roots = new List<GameObject>();
			foreach (GameObject go in Objects) if (!go.m_Destroyed && go.m_Transform.m_Parent == null) roots.Add(go);
			return roots;
		}

		// ---------- coroutines ----------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (Object.IsDead(owner) || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (Object.IsDead(owner) ? "null" : owner.name) + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_Root = routine, m_Method = method };
			co.m_Stack.Push(routine);
			Coroutines.Add(co);
			Step(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in Coroutines)
				if (!co.m_Done && ReferenceEquals(co.m_Owner, owner) && match(co)) co.m_Done = true;
		}
		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e); co.m_Done = true; return; }
				if (co.m_Done) return;
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
					continue;
				}
				object y = top.Current;
				co.m_WaitObject = y;
				co.m_WaitFrame = FrameCount;
				switch (y)
				{
					case null: co.m_Wait = 1; return;
					case WaitForSeconds w: co.m_Wait = 2; co.m_WaitUntil = Time + w.m_Seconds; return;
					case WaitForEndOfFrame _: co.m_Wait = 3; if (InEndOfFrame) co.m_WaitFrame = FrameCount + 1; return;
					// As in Unity, keepWaiting is asked by the frame loop, not at the yield: an answer never
					// comes back inside the call that sent the request.
					case CustomYieldInstruction _: co.m_Wait = 4; return;
					case Coroutine other: if (other.m_Done) continue; co.m_Wait = 5; return;
					case AsyncOperation a: if (a.isDone) continue; co.m_Wait = 6; return;
					case IEnumerator nested: co.m_Stack.Push(nested); continue;
					default: co.m_Wait = 1; return;
				}
			}
		}
		static bool Ready(Coroutine co)
		{
			switch (co.m_Wait)
			{
				case 1: return co.m_WaitFrame < FrameCount;
				case 2: return Time >= co.m_WaitUntil;
				case 4: return !((CustomYieldInstruction)co.m_WaitObject).keepWaiting;
				case 5: return ((Coroutine)co.m_WaitObject).m_Done;
				case 6: return ((AsyncOperation)co.m_WaitObject).isDone;
				default: return false;
			}
		}
		static bool OwnerAlive(Coroutine co)
		{
			if (Object.IsDead(co.m_Owner) || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; return false; }
			return true;
		}

		// ---------- frame ----------
		static IEnumerable<MonoBehaviour> LiveBehaviours()
		{
			foreach (GameObject go in Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Enabled && mb.m_OnEnabled && mb.m_GameObject == go && go.activeInHierarchy)
						yield return mb;
			}
		}
		internal static void RunFrame()
		{
			FrameCount++;
			float now = (float)Clock.Elapsed.TotalSeconds;
			DeltaTime = Math.Min(Math.Max(now - Time, 0f), 1f / 3f);
			Time = now;
			Action a;
			while (Posted.TryDequeue(out a))
			{
				try { a(); }
				catch (Exception e) { Debug.LogError(e); }
			}
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (!mb.m_Started)
				{
					mb.m_Started = true;
					object r = Send(mb, Get(mb.GetType()).Start);
					if (r is IEnumerator e && !mb.m_Destroyed) StartCoroutine(mb, e, "Start");
				}
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				MethodInfo upd = Get(mb.GetType()).Update;
				if (upd != null && mb.m_Started) Send(mb, upd);
			}
			foreach (Coroutine co in Coroutines.ToArray())
				if (!co.m_Done && co.m_Wait != 3 && OwnerAlive(co) && Ready(co)) Step(co);
			// As in Unity, objects destroyed during the frame are gone before end-of-frame coroutines.
			ProcessDestroy();
			InEndOfFrame = true;
			try
			{
				foreach (Coroutine co in Coroutines.ToArray())
					if (!co.m_Done && co.m_Wait == 3 && co.m_WaitFrame <= FrameCount && OwnerAlive(co)) Step(co);
			}
			finally { InEndOfFrame = false; }
			Coroutines.RemoveAll(c => c.m_Done);
			ProcessDestroy();
			if (PendingScene != null)
			{
				Action load = PendingScene;
				PendingScene = null;
				load();
				ProcessDestroy();
			}
		}

		internal static void LoadScene(Action build)
		{
			PendingScene = () =>
			{
				foreach (GameObject root in Roots())
					if (!root.m_KeepOnLoad) DestroyNow(root);
				Objects.RemoveAll(o => o.m_Destroyed);
				try { build(); }
				catch (Exception e) { Debug.LogError(e); }
			};
		}

		internal static void Reset()
		{
			for (int pass = 0; pass < 5 && Objects.Exists(o => !o.m_Destroyed); pass++)
			{
				foreach (GameObject root in Roots()) DestroyNow(root);
				foreach (GameObject go in Objects.ToArray()) if (!go.m_Destroyed) DestroyNow(go);
				Objects.RemoveAll(o => o.m_Destroyed);
			}
			foreach (GameObject go in Objects) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
			Objects.Clear();
			foreach (Coroutine co in Coroutines) co.m_Done = true;
			Coroutines.Clear();
			PendingDestroy.Clear();
			PendingScene = null;
			Action a;
			while (Posted.TryDequeue(out a)) { }
			Clock.Restart();
			Time = 0f;
			DeltaTime = 0f;
		}

		internal static void Quit()
		{
			foreach (MonoBehaviour mb in LiveBehaviours()) Send(mb, Get(mb.GetType()).OnApplicationQuit);
		}
	}
}
