// Stand-in for the Unity engine (runtime services): Time, Debug, Input, Application, Screen, SystemInfo, Resources, scenes, physics queries.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		internal static double timeAsDouble;
		internal static bool inFixed;
		static float dt;

		public static float time => (float)timeAsDouble;
		public static float deltaTime => inFixed ? fixedDeltaTime : dt;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float realDelta)
		{
			frameCount++;
			dt = realDelta * timeScale;
			timeAsDouble += dt;
		}

		internal static void Reset()
		{
			timeAsDouble = 0;
			dt = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	public static class Debug
	{
		static void Write(string line)
		{
			EngineHost.Log.Add(line);
			if (!EngineHost.Quiet) Console.WriteLine(line);
		}

		public static void Log(object message) => Write(message?.ToString() ?? "Null");
		public static void LogWarning(object message) => Write("Warning: " + (message ?? "Null"));
		public static void LogError(object message) => Write("Error: " + (message ?? "Null"));
		public static void LogException(Exception exception)
		{
			EngineHost.Log.Add("Exception: " + exception.GetType().Name + ": " + exception.Message);
			if (!EngineHost.Quiet) Console.WriteLine("Exception: " + exception);
		}
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => EngineHost.keys.Contains(key);
		public static bool GetKey(KeyCode key) => EngineHost.keys.Contains(key);
		public static int touchCount => EngineHost.touches;
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static string identifier => "com.DefaultCompany.Game";
		public static string persistentDataPath => EngineHost.PersistentDataPath;

		public static void Quit() => EngineHost.QuitRequested = true;
		public static void OpenURL(string url)
		{
			EngineHost.LastOpenedUrl = url;
			Debug.Log("OpenURL: " + url);
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo
	{
		static string id;
		public static string deviceUniqueIdentifier => id ??= Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object => Load(path) as T;
		public static Object Load(string path)
		{
			if (EngineHost.assets.TryGetValue(path, out Object found) && found) return found;
			string dir = Path.Combine(EngineHost.ResourcesFolder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Append(Path.Combine(dir, Path.GetFileName(path)))
				.FirstOrDefault(f => File.Exists(f) && !f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
			if (file == null) return null;
			byte[] data = File.ReadAllBytes(file);
			Object asset = file.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? Texture2D.FromPng(data) : new TextAsset(data);
			asset.name = Path.GetFileName(path);
			return EngineHost.assets[path] = asset;
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object => (T[])EngineHost.FindAll(typeof(T), true);
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		// Physics is not simulated: nothing is ever hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			return false;
		}
	}

	public static class Gizmos
	{
		public static void DrawIcon(Vector3 center, string name) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => EngineHost.sceneToLoad = sceneName;
		public static void LoadScene(int sceneBuildIndex) => EngineHost.sceneToLoad = sceneBuildIndex;
		public static Scene GetActiveScene() => EngineHost.scene;
	}
}

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today, Week, AllTime }
}
