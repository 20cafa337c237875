// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): a stand-in holding runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Listeners added while the host builds a scene or prefab stand for the inspector's persistent ones:
		// Instantiate copies them (re-pointed into the copy), not the ones added at run time.
		List<(Delegate d, bool persistent)> calls = new List<(Delegate, bool)>();

		protected void AddCall(Delegate d) { if (d != null) calls.Add((d, EngineHost.defer > 0)); }
		protected Delegate[] Calls() => calls.ConvertAll(c => c.d).ToArray();

		internal UnityEventBase CloneRemapped(Func<object, object> remap)
		{
			UnityEventBase copy = (UnityEventBase)MemberwiseClone();
			copy.calls = new List<(Delegate, bool)>();
			foreach ((Delegate d, bool persistent) in calls)
			{
				if (!persistent) continue;
				object t = d.Target, m = t == null ? null : remap(t);
				copy.calls.Add((m != null && !ReferenceEquals(m, t) ? Delegate.CreateDelegate(d.GetType(), m, d.Method) : d, true));
			}
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => AddCall(call);
		public void Invoke() { foreach (Delegate d in Calls()) ((UnityAction)d)(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => AddCall(call);
		public void Invoke(T0 arg0) { foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0); }
	}
}
