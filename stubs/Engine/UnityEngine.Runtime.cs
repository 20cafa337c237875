// Stand-in for the Unity engine (runtime services): Time, Debug, Input, Application, Screen, SystemInfo, Resources, scenes, physics queries.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeAsDouble;
		internal static bool inFixed;
		static float dt;

		public static float time => (float)timeAsDouble;
		public static float deltaTime => inFixed ? fixedDeltaTime : dt;
		/// <summary>
		/// Fixed at 0.02 in this stub, unlike Unity, where fixedDeltaTime is a settable property
		/// with 0.02 as its default.
		/// </summary>
		public const float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }

		internal static void Advance(float realDelta)
		{
			frameCount++;
			dt = realDelta;
			timeAsDouble += dt;
		}

		internal static void Reset()
		{
			timeAsDouble = 0;
			dt = 0f;
			frameCount = 0;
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
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the ray as a line in the Scene
		/// view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public enum KeyCode { Escape = 27, Q = 113, Menu = 319 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => EngineHost.keys.Contains(key);
		public static int touchCount => EngineHost.touches;
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Always the same value in this stub, unlike Unity, which returns the bundle identifier
		/// set for the project.
		/// </summary>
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
		/// <summary>
		/// Computed once as the lower-case hex SHA-1 of the machine name and user name joined by a
		/// slash. It is stable for that machine and user, unlike Unity, which reads an identifier
		/// from the platform.
		/// </summary>
		public static string deviceUniqueIdentifier => id ??= Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			if (EngineHost.assets.TryGetValue(path, out Object found) && found) return found;
			string dir = Path.Combine(EngineHost.ResourcesFolder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
			if (file == null) return null;
			byte[] data = File.ReadAllBytes(file);
			Object asset = file.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? Texture2D.FromPng(data) : new TextAsset(data);
			asset.name = Path.GetFileName(path);
			return EngineHost.assets[path] = asset;
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object => (T[])EngineHost.FindAll(typeof(T), true);
	}

	// Nothing is hit, so a ray keeps nothing.
	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { }
	}

	public struct RaycastHit
	{
		public Vector3 point;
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
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the icon in the Scene view.
		/// </summary>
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
