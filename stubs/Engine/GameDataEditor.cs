// Stand-in for the Game Data Editor runtime: the data manager (items loaded from an encrypted resource, typed
// getters and setters over in-memory overrides), the item base class, its JSON helper and extension methods.
// Data format: { itemKey: { "_gdeSchema": schema, field: value } }; a Unity-object field holds a resource path,
// a custom list holds item keys, a Vector3 holds {x, y, z}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace GameDataEditor
{
	public static class GDEDataManager
	{
		static readonly Dictionary<string, Dictionary<string, object>> data = new Dictionary<string, Dictionary<string, object>>();
		/// <summary>
		/// Set values live only in this dictionary while the process runs, and Init clears them;
		/// Game Data Editor itself keeps saved values on the device, so they outlast a restart.
		/// </summary>
		static readonly Dictionary<string, Dictionary<string, object>> saved = new Dictionary<string, Dictionary<string, object>>();

		public static bool Init(string dataFileName, bool encrypted)
		{
			data.Clear();
			saved.Clear();
			try
			{
				TextAsset asset = Resources.Load(dataFileName) as TextAsset;
				if (asset == null)
					return false;
				string text = encrypted ? Decrypt(dataFileName, asset.bytes) : asset.text;
				if (!(Json.Deserialize(text) is Dictionary<string, object> root))
					return false;
				foreach (KeyValuePair<string, object> item in root)
				{
					if (!(item.Value is Dictionary<string, object> fields) || !(fields.TryGetValue("_gdeSchema", out object schema) && schema is string))
					{
						data.Clear();
						return false;
					}
					data[item.Key] = fields;
				}
				return true;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				data.Clear();
				return false;
			}
		}

		// GDECrypto is the game's own class in the Game assembly, which references this one (not the other way
		// round), so it is found by name among the loaded assemblies. Its Pass, Salt (base64) and IV (base64) come
		// from the resource "<dataFileName>_crypto" beside the data, with "Digest" (SHA-256 hex of the plain text,
		// trailing blanks trimmed) to tell a damaged file from a good one.
		static string Decrypt(string dataFileName, byte[] cipher)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("GameDataEditor.GDECrypto")).FirstOrDefault(t => t != null);
			TextAsset parameters = Resources.Load(dataFileName + "_crypto") as TextAsset;
			if (type == null || parameters == null)
				return null;
			object crypto = JsonSerializer.Deserialize(parameters.text, type, new JsonSerializerOptions { IncludeFields = true });
			string text = ((string)type.GetMethod("Decrypt").Invoke(crypto, new object[] { cipher })).TrimEnd();
			string digest = JsonDocument.Parse(parameters.text).RootElement.GetProperty("Digest").GetString();
			return string.Equals(Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))), digest, StringComparison.OrdinalIgnoreCase) ? text : null;
		}

		// A key not in the data gets an empty item of its schema, so Get finds items made at run time.
		public static void RegisterItem(string schema, string key)
		{
			if (!data.ContainsKey(key))
				data[key] = new Dictionary<string, object> { { "_gdeSchema", schema } };
		}

		public static bool Get(string key, out Dictionary<string, object> dict)
		{
			return data.TryGetValue(key, out dict);
		}

		public static void ResetToDefault(string itemKey, string fieldKey)
		{
			if (saved.TryGetValue(itemKey, out Dictionary<string, object> fields))
				fields.Remove(fieldKey);
		}

		// The item's current values become its data (what Get returns and ResetToDefault goes back to).
		public static void UpdateItem(IGDEData item, bool rebuildKeyList)
		{
			data[item.Key] = item.SaveToDict();
			saved.Remove(item.Key);
		}

		static T GetValue<T>(string itemKey, string fieldKey, T defaultVal)
		{
			if (saved.TryGetValue(itemKey, out Dictionary<string, object> fields) && fields.TryGetValue(fieldKey, out object value))
				return (T)FromData(value, typeof(T));
			return defaultVal;
		}

		static void SetValue(string itemKey, string fieldKey, object value)
		{
			if (!saved.TryGetValue(itemKey, out Dictionary<string, object> fields))
				saved[itemKey] = fields = new Dictionary<string, object>();
			fields[fieldKey] = ToData(value);
		}

		public static float GetFloat(string itemKey, string fieldKey, float defaultVal) => GetValue(itemKey, fieldKey, defaultVal);
		public static void SetFloat(string itemKey, string fieldKey, float value) => SetValue(itemKey, fieldKey, value);
		public static int GetInt(string itemKey, string fieldKey, int defaultVal) => GetValue(itemKey, fieldKey, defaultVal);
		public static void SetInt(string itemKey, string fieldKey, int value) => SetValue(itemKey, fieldKey, value);
		public static string GetString(string itemKey, string fieldKey, string defaultVal) => GetValue(itemKey, fieldKey, defaultVal);
		public static void SetString(string itemKey, string fieldKey, string value) => SetValue(itemKey, fieldKey, value);
		public static Vector3 GetVector3(string itemKey, string fieldKey, Vector3 defaultVal) => GetValue(itemKey, fieldKey, defaultVal);
		public static void SetVector3(string itemKey, string fieldKey, Vector3 value) => SetValue(itemKey, fieldKey, value);
		public static List<int> GetIntList(string itemKey, string fieldKey, List<int> defaultVal) => GetValue(itemKey, fieldKey, defaultVal);
		public static void SetIntList(string itemKey, string fieldKey, List<int> value) => SetValue(itemKey, fieldKey, value);
		public static void SetStringList(string itemKey, string fieldKey, List<string> value) => SetValue(itemKey, fieldKey, value);
		public static T GetUnityObject<T>(string itemKey, string fieldKey, T defaultVal) where T : UnityEngine.Object => GetValue(itemKey, fieldKey, defaultVal);
		public static void SetUnityObject<T>(string itemKey, string fieldKey, T value) where T : UnityEngine.Object => SetValue(itemKey, fieldKey, value);
		public static List<T> GetUnityObjectList<T>(string itemKey, string fieldKey, List<T> defaultVal) where T : UnityEngine.Object => GetValue(itemKey, fieldKey, defaultVal);
		public static void SetUnityObjectList<T>(string itemKey, string fieldKey, List<T> value) where T : UnityEngine.Object => SetValue(itemKey, fieldKey, value);
		public static List<T> GetCustomList<T>(string itemKey, string fieldKey, List<T> defaultVal) where T : IGDEData => GetValue(itemKey, fieldKey, defaultVal);
		public static void SetCustomList<T>(string itemKey, string fieldKey, List<T> value) where T : IGDEData => SetValue(itemKey, fieldKey, value);

		// Live values to the data format: items by key, Unity objects by the path they were loaded from.
		internal static object ToData(object value)
		{
			switch (value)
			{
				case null:
				case string _:
				case IDictionary _:
					return value;
				case IGDEData item:
					return item.Key;
				case UnityEngine.Object obj:
					if (obj == null)
						return null;
					return EngineHost.assets.FirstOrDefault(p => ReferenceEquals(p.Value, obj)).Key ?? (object)obj;
				case Vector3 v:
					return new Dictionary<string, object> { { "x", (double)v.x }, { "y", (double)v.y }, { "z", (double)v.z } };
				case IEnumerable list:
					return list.Cast<object>().Select(ToData).ToList();
				default:
					return value;
			}
		}

		internal static object FromData(object value, Type type)
		{
			if (value == null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value) && !(value is IList))
				return value;
			if (type == typeof(string))
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			if (type == typeof(Vector3))
			{
				Dictionary<string, object> v = (Dictionary<string, object>)value;
				return new Vector3(Convert.ToSingle(v["x"]), Convert.ToSingle(v["y"]), Convert.ToSingle(v["z"]));
			}
			if (typeof(UnityEngine.Object).IsAssignableFrom(type))
			{
				UnityEngine.Object obj = value is string path && path.Length > 0 ? Resources.Load(path) : null;
				return type.IsInstanceOfType(obj) ? obj : null;
			}
			if (typeof(IGDEData).IsAssignableFrom(type))
				return Activator.CreateInstance(type, value.ToString());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object e in (IEnumerable)value)
					list.Add(FromData(e, element));
				return list;
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}

	public abstract class IGDEData
	{
		protected string _key;
		public string Key { get { return _key; } }

		// An item fills itself from the data when it is made (saved values over loaded ones).
		public IGDEData(string key)
		{
			_key = key;
			Dictionary<string, object> dict;
			GDEDataManager.Get(key, out dict);
			LoadFromDict(key, dict);
		}

		public abstract Dictionary<string, object> SaveToDict();
		public abstract void UpdateCustomItems(bool rebuildKeyList);
		public abstract void LoadFromDict(string dataKey, Dictionary<string, object> dict);
		public abstract void LoadFromSavedData(string dataKey);

		// Generated classes are named "GDE" + schema + "Data".
		public string SchemaName()
		{
			string name = GetType().Name;
			return name.Substring(3, name.Length - 7);
		}
	}

	public static class Json
	{
		public static string Serialize(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
					Write(writer, obj);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object value)
		{
			switch (value)
			{
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case float f: w.WriteNumberValue(f); break;
				case double d: w.WriteNumberValue(d); break;
				case decimal m: w.WriteNumberValue(m); break;
				case Enum _:
				case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _:
					w.WriteNumberValue(Convert.ToInt64(value)); break;
				case ulong u: w.WriteNumberValue(u); break;
				case IDictionary dict:
					w.WriteStartObject();
					foreach (DictionaryEntry e in dict)
					{
						w.WritePropertyName(Convert.ToString(e.Key, CultureInfo.InvariantCulture));
						Write(w, e.Value);
					}
					w.WriteEndObject();
					break;
				case IEnumerable list:
					w.WriteStartArray();
					foreach (object e in list)
						Write(w, e);
					w.WriteEndArray();
					break;
				default: w.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture)); break;
			}
		}

		// Objects as Dictionary<string, object>, arrays as List<object>, numbers as long or double; null when the
		// text is not JSON.
		public static object Deserialize(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return Read(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}

	public static class GDEExtensions
	{
		public static void Merge(this Dictionary<string, object> dict, Dictionary<string, object> other)
		{
			dict.Merge(false, other);
		}

		public static void Merge(this Dictionary<string, object> dict, bool overwrite, Dictionary<string, object> other)
		{
			foreach (KeyValuePair<string, object> pair in other)
				if (overwrite || !dict.ContainsKey(pair.Key))
					dict[pair.Key] = pair.Value;
		}

		public static Dictionary<string, object> ToGDEDict<T>(this T value, string key)
		{
			return new Dictionary<string, object> { { key, GDEDataManager.ToData(value) } };
		}

		static bool TryGet<T>(Dictionary<string, object> dict, string key, out T value)
		{
			value = default(T);
			if (dict == null || !dict.TryGetValue(key, out object raw))
				return false;
			value = (T)GDEDataManager.FromData(raw, typeof(T));
			return true;
		}

		public static bool TryGetFloat(this Dictionary<string, object> dict, string key, out float value) => TryGet(dict, key, out value);
		public static bool TryGetInt(this Dictionary<string, object> dict, string key, out int value) => TryGet(dict, key, out value);
		public static bool TryGetString(this Dictionary<string, object> dict, string key, out string value) => TryGet(dict, key, out value);
		public static bool TryGetVector3(this Dictionary<string, object> dict, string key, out Vector3 value) => TryGet(dict, key, out value);
		public static bool TryGetGameObject(this Dictionary<string, object> dict, string key, out GameObject value) => TryGet(dict, key, out value);
		public static bool TryGetTexture2D(this Dictionary<string, object> dict, string key, out Texture2D value) => TryGet(dict, key, out value);
		public static bool TryGetAudioClip(this Dictionary<string, object> dict, string key, out AudioClip value) => TryGet(dict, key, out value);
		public static bool TryGetIntList(this Dictionary<string, object> dict, string key, out List<int> value) => TryGet(dict, key, out value);
		public static bool TryGetStringList(this Dictionary<string, object> dict, string key, out List<string> value) => TryGet(dict, key, out value);
		public static bool TryGetTexture2DList(this Dictionary<string, object> dict, string key, out List<Texture2D> value) => TryGet(dict, key, out value);
		public static bool TryGetAudioClipList(this Dictionary<string, object> dict, string key, out List<AudioClip> value) => TryGet(dict, key, out value);
		public static bool TryGetCustomList<T>(this Dictionary<string, object> dict, string key, out List<T> value) where T : IGDEData => TryGet(dict, key, out value);
	}
}

namespace Extensions
{
	// The generated files say `using Extensions;`; the extension methods themselves live in GameDataEditor.
	public static class ExtensionsNamespace { }
}
