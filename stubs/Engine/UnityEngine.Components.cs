// Stand-in for the Unity engine (built-in components and assets): plain state holders; nothing is rendered, heard or collided.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			if (!known.TryGetValue(name, out Shader s)) known[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; name = shader?.name; }
		public Material(Material source) { shader = source.shader; name = source.name; values = new Dictionary<string, object>(source.values); }

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string name, Color value) => values[name] = value;
		public Color GetColor(string name) => values.TryGetValue(name, out object v) ? (Color)v : Color.white;
		public void SetFloat(string name, float value) => values[name] = value;
		public float GetFloat(string name) => values.TryGetValue(name, out object v) ? (float)v : 0f;
	}

	public class Renderer : Component
	{
		Material[] m_Materials;
		public bool enabled = true;

		// Like the engine, reading .material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				Material[] m = materials;
				if (m.Length == 0) m_Materials = m = new[] { new Material(Shader.Find("Standard")) };
				return m[0];
			}
			set => materials = new[] { value };
		}
		public Material[] materials
		{
			get
			{
				if (m_Materials == null) m_Materials = new Material[0];
				if (!owned) { owned = true; m_Materials = Array.ConvertAll(m_Materials, m => m == null ? null : new Material(m)); }
				return m_Materials;
			}
			set { m_Materials = value; owned = true; }
		}
		[NonSerialized] bool owned;
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) => state == name || state != null && state.EndsWith("." + name);
	}

	// No animation clips run: the animator holds its parameters and the state last played.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state;

		public void SetInteger(string name, int value) => parameters[name] = value;
		public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public void SetTrigger(string name) => parameters[name] = true;
		public void Play(string stateName) => state = stateName;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
	}

	// Moves by its velocity each fixed step and collides with nothing.
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic;

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void MovePosition(Vector3 p) => transform.position = p;

		internal void Step(float dt)
		{
			if (isKinematic) return;
			transform.position += velocity * dt;
			if (angularVelocity.sqrMagnitude > 0f) transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		protected Bounds Box(Vector3 center, Vector3 size)
		{
			var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds => Box(center, size);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
			}
		}
	}

	public class Camera : Behaviour
	{
		public int cullingMask = -1;

		// The main camera: the first enabled camera on an active object tagged "MainCamera" or named "Main Camera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && (c.CompareTag("MainCamera") || c.name == "Main Camera")) return c;
				return null;
			}
		}
	}

	public class AudioListener : Behaviour { }

	public class Light : Behaviour { }

	public class AudioClip : Object
	{
		public float length;
	}

	// No sound is made: the source plays for the clip's length (forever when looping).
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, mute;
		double start = double.NaN;

		public bool isPlaying => !double.IsNaN(start) && Time.timeAsDouble >= start && (loop || clip != null && Time.timeAsDouble < start + clip.length);
		public void Play() => start = Time.timeAsDouble;
		public void PlayDelayed(float delay) => start = Time.timeAsDouble + delay;
		public void Stop() => start = double.NaN;
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class Texture2D : Object
	{
		public int width { get; }
		public int height { get; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// Size from the PNG's IHDR chunk (big-endian width and height at bytes 16..23).
		internal static Texture2D FromPng(byte[] d) => d.Length < 24 ? new Texture2D(0, 0) :
			new Texture2D(d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]);
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
			new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name };
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public byte[] bytes => (byte[])m_Bytes.Clone();
		public string text => new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF');
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
	}
}
