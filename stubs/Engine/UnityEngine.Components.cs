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
	}

	public class Renderer : Component
	{
		Material m_Material;
		[NonSerialized] bool owned;

		// Like the engine, reading .material gives this renderer its own copy of the shared material (for a clone, its original's).
		public Material material
		{
			get
			{
				if (!owned) { owned = true; m_Material = m_Material == null ? new Material(Shader.Find("Standard")) : new Material(m_Material); }
				return m_Material;
			}
		}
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
		public void Play(string stateName) => state = stateName;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
	}

	// Moves by its velocity each fixed step and collides with nothing.
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;

		public Vector3 position => transform.position;
		public void MovePosition(Vector3 p) => transform.position = p;
		internal void Step(float dt) => transform.position += velocity * dt;
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Bounds bounds
		{
			get
			{
				var b = new Bounds(transform.position, Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
				return b;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class Camera : Behaviour
	{
		public int cullingMask = -1;

		// The main camera: the first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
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
		public bool loop;
		double start = double.NaN;

		public bool isPlaying => !double.IsNaN(start) && Time.timeAsDouble >= start && (loop || clip != null && Time.timeAsDouble < start + clip.length);
		public void Play() => start = Time.timeAsDouble;
		public void PlayDelayed(float delay) => start = Time.timeAsDouble + delay;
		public void Stop() => start = double.NaN;
		public void PlayOneShot(AudioClip clip) { }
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

	// Nothing is drawn: a sprite keeps only its texture's name.
	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite { name = texture?.name };
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public byte[] bytes => (byte[])m_Bytes.Clone();
		public string text => new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF');
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
