// Stand-in for the Unity engine (Transform, RectTransform): a hierarchy with real local/world position, rotation and scale.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component
	{
		Transform m_Parent;
		internal List<Transform> children = new List<Transform>();
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		/// <summary>
		/// Read-only in this stub, unlike Unity, where localEulerAngles can also be set.
		/// </summary>
		public Vector3 localEulerAngles => lr.eulerAngles;

		public Vector3 position
		{
			get => m_Parent == null ? lp : m_Parent.TransformPoint(lp);
			set => lp = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => m_Parent == null ? lr : m_Parent.rotation * lr;
			set => lr = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}
		/// <summary>
		/// Read-only in this stub, unlike Unity, where eulerAngles can also be set.
		/// </summary>
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 lossyScale => m_Parent == null ? ls : Vector3.Scale(m_Parent.lossyScale, ls);

		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lp + lr * Vector3.Scale(ls, p);
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(lr) * ((m_Parent == null ? p : m_Parent.InverseTransformPoint(p)) - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}
		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform parent { get => m_Parent; set => SetParent(value, true); }
		public int childCount => children.Count;
		public int GetChildCount() => children.Count;
		public Transform GetChild(int index) => children[index];
		public int GetSiblingIndex() => m_Parent == null ? EngineHost.objects.Where(g => g.tf.m_Parent == null).ToList().IndexOf(gameObject) : m_Parent.children.IndexOf(this);
		internal bool IsChildOf(Transform p) => this == p || m_Parent != null && m_Parent.IsChildOf(p);

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent || p != null && p.IsChildOf(this)) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			m_Parent?.children.Remove(this);
			m_Parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 s = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
			}
			if (!gameObject.dying) EngineHost.RefreshTree(gameObject);
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
				if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
			return t;
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return gameObject;
			foreach (Transform c in children.ToList())
				foreach (GameObject g in c.Tree()) yield return g;
		}

		internal void Detach() { m_Parent?.children.Remove(this); m_Parent = null; }
		internal void Attach(Transform p) { m_Parent = p; p.children.Add(this); }

		internal void ReplaceWith(Transform t)
		{
			t.lp = lp; t.lr = lr; t.ls = ls; t.m_Parent = m_Parent; t.children = children;
			if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(this)] = t;
			foreach (Transform c in children) c.m_Parent = t;
			gameObject.tf = t;
			gameObject.comps[0] = t;
			destroyed = true;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}
}
