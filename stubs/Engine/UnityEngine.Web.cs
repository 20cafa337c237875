// Stand-in for Unity's WWW, WWWForm, JsonUtility and PlayerPrefs: a stand-in doing real HTTP, System.Text.Json and a JSON prefs file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient();
		static readonly List<Task> pending = new List<Task>();

		volatile bool done;
		byte[] body;
		string err;

		public override bool keepWaiting => !done;
		public string error => done ? err : null;
		public string text => Ready() && body != null ? Encoding.UTF8.GetString(body) : "";

		public WWW(string url) { Start(url, null); }
		public WWW(string url, WWWForm form)
		{
			ByteArrayContent content = new ByteArrayContent(form.data);
			content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			Start(url, content);
		}

		void Start(string u, HttpContent content)
		{
			TaskCompletionSource finished = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
			lock (pending) pending.Add(finished.Task);
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = content == null ? await client.GetAsync(u) : await client.PostAsync(u, content))
					{
						body = await r.Content.ReadAsByteArrayAsync();
						if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (TaskCanceledException) { err = "Request timeout"; }
				catch (Exception e) { err = e is HttpRequestException || e is InvalidOperationException || e is UriFormatException ? "Cannot connect to destination host" : e.Message; }
				done = true;
				lock (pending) pending.Remove(finished.Task);
				finished.SetResult();
			});
		}

		bool Ready()
		{
			if (!done) Debug.LogError("You are trying to load data from a www stream which has not completed the download yet.\nYou need to yield the download or wait until isDone returns true.");
			return done;
		}

		internal static void WaitPending(float maxSeconds)
		{
			Task[] tasks;
			lock (pending) tasks = pending.ToArray();
			if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(maxSeconds));
		}

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}

	public class WWWForm
	{
		readonly StringBuilder sb = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (sb.Length > 0) sb.Append('&');
			sb.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
		}

		public byte[] data => Encoding.UTF8.GetBytes(sb.ToString());
	}

	public static class JsonUtility
	{
		static JsonSerializerOptions plain = Make(false), pretty = Make(true);

		static JsonSerializerOptions Make(bool indent) => new JsonSerializerOptions
		{
			IncludeFields = true,
			WriteIndented = indent,
			IndentSize = 4,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFields } },
		};

		// Unity rules: public instance fields only, no properties, objects made without a constructor call if none is parameterless.
		static void UnityFields(JsonTypeInfo ti)
		{
			// Only object-shaped types are rewritten. Dictionaries and top-level arrays keep
			// System.Text.Json's own handling, unlike Unity's JsonUtility, which does not
			// serialise dictionaries or top-level arrays.
			if (ti.Kind != JsonTypeInfoKind.Object) return;
			Type t = ti.Type;
			ti.Properties.Clear();
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					JsonPropertyInfo p = ti.CreateJsonPropertyInfo(f.FieldType, f.Name);
					FieldInfo fi = f;
					p.Get = o => fi.GetValue(o) ?? Empty(fi.FieldType);
					p.Set = (o, v) => fi.SetValue(o, v);
					ti.Properties.Add(p);
				}
			if (!t.IsValueType && !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null)
				ti.CreateObject = () => RuntimeHelpers.GetUninitializedObject(t);
		}

		// Unity writes no nulls: a missing string, array or list is written empty.
		static object Empty(Type t) => t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
			: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(t) : null;

		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default(T);
			try { return JsonSerializer.Deserialize<T>(json, plain); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
		}
	}

	public static class PlayerPrefs
	{
		static string loadedFrom;
		static Dictionary<string, object> prefs;

		static string FilePath => Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.json");

		// File shape: { "key": { "int": 1 } | { "string": "s" } }; the two kinds stay apart as in Unity.
		static Dictionary<string, object> Prefs
		{
			get
			{
				string f = FilePath;
				if (f == loadedFrom) return prefs;
				loadedFrom = f;
				prefs = new Dictionary<string, object>();
				if (File.Exists(f))
					foreach (KeyValuePair<string, Dictionary<string, JsonElement>> kv in JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(f)))
						foreach (KeyValuePair<string, JsonElement> v in kv.Value)
							prefs[kv.Key] = v.Key == "int" ? v.Value.GetInt32() : (object)v.Value.GetString();
				return prefs;
			}
		}

		/// <summary>
		/// Each set rewrites the whole file at once, unlike Unity, which keeps changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		static void Set(string key, object v) { Prefs[key] = v; Save(); }

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static void SetInt(string key, int value) => Set(key, value);
		public static string GetString(string key) => Prefs.TryGetValue(key, out object v) && v is string s ? s : "";

		public static void Save()
		{
			Dictionary<string, Dictionary<string, object>> o = new Dictionary<string, Dictionary<string, object>>();
			foreach (KeyValuePair<string, object> kv in Prefs)
				o[kv.Key] = new Dictionary<string, object> { { kv.Value is int ? "int" : "string", kv.Value } };
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(o));
		}
	}
}
