// Stand-in for the Unity engine (object model): Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model on top of EngineHost's static lists. An Object counts as false
	/// once destroyed. A GameObject keeps its components in a list that starts with its Transform.
	/// Lifecycle calls, messages, coroutines, Invoke and Destroy are queued in or dispatched
	/// through EngineHost.
	/// </summary>
	public class Object
	{
		internal bool destroyed, dying;
		string m_Name;
		static int s_Ids;
		int m_Id = ++s_Ids;

		public virtual string name { get => m_Name; set => m_Name = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object x ? this == x : o == null && !this;
		public override int GetHashCode() => m_Id;

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (obj && !obj.dying) EngineHost.destroys.Add((obj, Time.time + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g == null) return;
			if (g.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			else g.keep = true;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineHost.Clone(original, position, rotation);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) => EngineHost.FindAll(type, false);
	}

	public sealed class GameObject : Object
	{
		internal Transform tf;
		internal readonly List<Component> comps = new List<Component>();
		internal bool active = true, asset, keep;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, typeof(Transform)) { }
		internal GameObject(string name, Type transformType)
		{
			this.name = name;
			comps.Add(tf = (Transform)EngineHost.Create(this, transformType));
			EngineHost.objects.Add(this);
		}

		public Transform transform => tf;
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !asset && !destroyed && (tf.parent == null || tf.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			EngineHost.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!comps.Any(r.m_Type0.IsInstanceOfType)) AddComponent(r.m_Type0);
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (!type.IsInstanceOfType(tf)) tf.ReplaceWith((Transform)EngineHost.Create(this, type));
				return tf;
			}
			Component c = EngineHost.Create(this, type);
			comps.Add(c);
			if (c is MonoBehaviour b) EngineHost.Added(b);
			return c;
		}

		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			foreach (GameObject g in tf.Tree()) if (includeInactive || g.activeInHierarchy) list.AddRange(g.comps.OfType<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			EngineHost.Message(new[] { this }, methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			EngineHost.Message(tf.Tree(), methodName, value, options);

		/// <summary>
		/// In this stub, only an active object whose whole name equals the argument matches, unlike
		/// Unity, where a name containing '/' is also read as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => EngineHost.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Component() { gameObject = EngineHost.creating; }

		public override string name { get => gameObject?.name; set { if (gameObject != null) gameObject.name = value; } }
		public Transform transform => gameObject?.tf;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			gameObject.BroadcastMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour b) EngineHost.Refresh(b); }
		}
		public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool pending, awoken, live, started;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = EngineHost.Method(GetType(), methodName, value == null ? 0 : 1);
			if (m != null && EngineHost.Call(this, m, value == null ? new object[0] : new[] { value }) is IEnumerator e) { Coroutine c = EngineHost.StartRoutine(this, e); c.method = methodName; return c; }
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in EngineHost.routines) if (c.owner == this && c.method == methodName) c.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in EngineHost.routines) if (c.owner == this) c.done = true; }

		public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, at = Time.time + time });
		public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => i.owner == this);
		public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
		internal string method;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
