// Stand-in for the Opencoding debug console: a visible flag and [CommandHandler] methods run from typed lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Opencoding.Console
{
	public class DebugConsole
	{
		static DebugConsole instance;

		public static DebugConsole Instance { get { return instance ?? (instance = new DebugConsole()); } }

		public bool IsVisible { get; private set; }

		/// <summary>
		/// Only sets IsVisible and logs a line, where the Opencoding console opens its on-screen
		/// window.
		/// </summary>
		public void ShowConsoleInstantly()
		{
			IsVisible = true;
			Debug.Log("DebugConsole: shown");
		}

		public void HidePopups()
		{
			IsVisible = false;
			Debug.Log("DebugConsole: hidden");
		}
	}
}

namespace Opencoding.CommandHandlerSystem
{
	[AttributeUsage(AttributeTargets.Method)]
	public class CommandHandlerAttribute : Attribute
	{
	}

	public static class CommandHandlers
	{
		static readonly List<MethodInfo> handlers = new List<MethodInfo>();

		public static void RegisterCommandHandlers(Type type)
		{
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (m.IsDefined(typeof(CommandHandlerAttribute), false) && !handlers.Contains(m)) handlers.Add(m);
		}

		public static void UnregisterCommandHandlers(Type type)
		{
			handlers.RemoveAll(m => m.DeclaringType == type);
		}

		// Runs a typed line "Name arg1 arg2 ..." ("quoted text" is one argument; a last string parameter takes
		// the rest of the line). Returns whether a handler ran; every failure is reported through Debug.Log.
		public static bool Execute(string line)
		{
			List<int> starts = new List<int>();
			List<string> words = Split(line ?? "", starts);
			if (words.Count == 0) return false;
			string name = words[0];
			words.RemoveAt(0);
			List<MethodInfo> named = handlers.FindAll(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
			if (named.Count == 0)
			{
				Debug.Log("Unknown command: " + name);
				return false;
			}
			MethodInfo method = named.FindLast(m => m.GetParameters().Length == words.Count);
			if (method == null)
			{
				method = named.FindLast(m => m.GetParameters().Length > 0 && m.GetParameters().Length < words.Count
					&& m.GetParameters()[m.GetParameters().Length - 1].ParameterType == typeof(string));
				if (method == null)
				{
					Debug.Log("Wrong number of arguments for " + name + ". Usage: " + string.Join(" | ", named.ConvertAll(Usage)));
					return false;
				}
				int last = method.GetParameters().Length - 1;
				words[last] = line.Substring(starts[last + 1]).Trim();
				words.RemoveRange(last + 1, words.Count - last - 1);
			}
			ParameterInfo[] ps = method.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				if (!TryConvert(words[i], ps[i].ParameterType, out args[i]))
				{
					Debug.Log("Bad argument '" + words[i] + "' for " + ps[i].Name + " (" + ps[i].ParameterType.Name + "). Usage: " + Usage(method));
					return false;
				}
			}
			try
			{
				method.Invoke(null, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return false;
			}
			return true;
		}

		static string Usage(MethodInfo m)
		{
			return m.Name + string.Concat(Array.ConvertAll(m.GetParameters(), p => " <" + p.ParameterType.Name + " " + p.Name + ">"));
		}

		// Words split at spaces; a word that starts with a quote runs to the closing quote (quotes inside a word, as in
		// JSON, are kept). starts holds where each word begins in the line.
		static List<string> Split(string line, List<int> starts)
		{
			List<string> words = new List<string>();
			int i = 0;
			while (i < line.Length)
			{
				if (char.IsWhiteSpace(line[i])) { i++; continue; }
				starts.Add(i);
				if (line[i] == '"')
				{
					int end = line.IndexOf('"', i + 1);
					if (end < 0) end = line.Length;
					words.Add(line.Substring(i + 1, end - i - 1));
					i = end + 1;
					continue;
				}
				int s = i;
				while (i < line.Length && !char.IsWhiteSpace(line[i])) i++;
				words.Add(line.Substring(s, i - s));
			}
			return words;
		}

		static bool TryConvert(string s, Type type, out object value)
		{
			value = null;
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (type == typeof(string)) value = s;
			else if (type == typeof(int) && int.TryParse(s, NumberStyles.Integer, inv, out int i)) value = i;
			else if (type == typeof(float) && float.TryParse(s, NumberStyles.Float, inv, out float f)) value = f;
			else if (type == typeof(bool) && bool.TryParse(s, out bool b)) value = b;
			else if (type.IsEnum && Enum.TryParse(type, s, true, out object e) && Enum.IsDefined(type, e)) value = e;
			else if (type == typeof(Color) && ColorUtility.TryParseHtmlString(s, out Color c)) value = c;
			return value != null;
		}
	}
}
