// Stand-in for the Unity engine (part 7: UnityEvent with runtime and persistent listeners; empty imported namespaces).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// A listener stored with the object (as set in the inspector); cloned with Instantiate.
	[Serializable]
	internal sealed class PersistentCall
	{
		[SerializeField] internal Object m_Target;
		[SerializeField] internal string m_MethodName;
		[SerializeField] internal int m_Mode;              // 0 no argument, 1 the event's value, 2 a constant
		[SerializeField] internal Object m_ObjectArgument;
		[SerializeField] internal string m_StringArgument;

		internal void Invoke(object dynamicValue)
		{
			if (Object.IsDead(m_Target)) return;
			int count = m_Mode == 0 ? 0 : 1;
			MethodInfo m = null;
			// The method is chosen by name and parameter count alone, taking the first match from
			// the most derived type upward. Unity also checks the parameter type, so an overload
			// with a different argument type can be picked here.
			for (Type t = m_Target.GetType(); t != null && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == m_MethodName && mi.GetParameters().Length == count) { m = mi; break; }
			if (m == null) { Debug.LogError("Persistent listener: no method " + m_Target.GetType().Name + "." + m_MethodName + " with " + count + " parameter(s)"); return; }
			object[] args = null;
			if (count == 1)
			{
				Type p = m.GetParameters()[0].ParameterType;
				object v = m_Mode == 1 ? dynamicValue : (typeof(Object).IsAssignableFrom(p) ? m_ObjectArgument : Convert(m_StringArgument, p));
				args = new[] { v };
			}
			try { m.Invoke(m_Target, args); }
			catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
		internal static object Convert(string s, Type p)
		{
			if (p == typeof(string) || p == typeof(object)) return s;
			if (p.IsEnum) return Enum.Parse(p, s, true);
			return System.Convert.ChangeType(s, p, CultureInfo.InvariantCulture);
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		internal abstract Type ValueType { get; }
		internal void InvokePersistent(object value)
		{
			foreach (PersistentCall c in m_PersistentCalls.ToArray()) c.Invoke(value);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> m_Calls = new List<UnityAction>();
		internal override Type ValueType { get { return null; } }
		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void Invoke()
		{
			InvokePersistent(null);
			foreach (UnityAction a in m_Calls.ToArray()) a();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		internal override Type ValueType { get { return typeof(T0); } }
		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0);
			foreach (UnityAction<T0> a in m_Calls.ToArray()) a(arg0);
		}
	}
}

// Imported by the client but nothing in them is used; a type keeps each namespace in the assembly.
namespace UnityEngine.EventSystems { internal static class Namespace { } }
namespace UnityEngine.Networking { internal static class Namespace { } }
namespace UnityEngine.Serialization { internal static class Namespace { } }
namespace UnityEngine.PlayerLoop { internal static class Namespace { } }
