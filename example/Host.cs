/*
 * Turns text lines into game input and reports what the screen shows. Setup resets the engine and
 * network hosts, signs out of both sign-in services, registers the Start, Intro and map scenes,
 * and loads scene 0. After that, each line goes through Run. Run applies the line and then
 * advances simulated time. Apply catches any exception and logs it, so one failing line does not
 * stop a script. Do splits the line into a command word and the rest, then dispatches to helpers
 * that find objects by name and press, set or message them, or act as another network player.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TanksMP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part: registers the scenes, loads scene 0 and turns typed lines into input.
public static class Host
{
	public static string ServerUrl;
	/// <summary>
	/// Build index of the Intro scene. MapScene.Register takes indices 1 and 2 for the maps, so the
	/// intro sits after them.
	/// </summary>
	public const int IntroIndex = 3;
	// Simulated time that passes after each typed line.
	public static float Step = 0.5f;

	public static void Setup(string serverUrl)
	{
		ServerUrl = serverUrl;
		// Both resets come before any registration, so the scenes and the LoadScene(0) call below
		// work on freshly reset host state.
		EngineHost.Reset();
		PhotonHost.Reset();
		// A new start is signed out of Google and Facebook (their settings, DeviceAccount, stay).
		GooglePlayConnection.Instance.Disconnect();
		Facebook.FacebookLogin.LogOut();
		EngineHost.RegisterScene(0, "Start", StartScene.Build);
		EngineHost.RegisterScene(IntroIndex, "Intro", IntroScene.Build);
		// MapScene.Register is passed as a callback; it registers map scenes 1 and 2 and the
		// prefabs.
		EngineHost.Build(MapScene.Register);
		// This load comes last because scene 0 must already be registered.
		SceneManager.LoadScene(0);
	}

	// Carries out a typed line, then lets Step seconds pass; returns what the line prints.
	public static string Run(string line)
	{
		string output = Apply(line);
		// A wait line already advances time by its own amount, so it gets no extra Step: "wait 2"
		// advances 2 seconds, not 2.5.
		if (!line.TrimStart().StartsWith("wait"))
			EngineHost.Run(Step);
		return output;
	}

	// An exception in a handler is logged, as the engine's event system does.
	public static string Apply(string line)
	{
		// A throwing line returns an empty string, the same as a line that prints nothing, so the
		// failure only shows in the log.
		try { return Do(line); }
		catch (Exception e) { Debug.LogException(e); return ""; }
	}

	static string Do(string line)
	{
		// The split keeps at most two parts, the command word and the untouched rest, so click and
		// press can take names with spaces. args then splits the rest again for commands that take
		// several words.
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";
		string rest = words.Length > 1 ? words[1] : "";
		string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words[0])
		{
			case "click": return Click(rest);
			// The rest of the line after the field name is the text, spaces included: "type
			// NicknameInput hello world" types "hello world" into NicknameInput.
			case "type": return Type(args.Length > 0 ? args[0] : "", args.Length > 0 ? rest.Substring(args[0].Length).Trim() : "");
			case "set": return args.Length == 2 ? Set(args[0], args[1]) : "usage: set NAME VALUE";
			case "key":
				// Matching ignores case, so "key escape" gives KeyCode.Escape.
				if (!Enum.TryParse(rest, true, out KeyCode key))
					return "no key " + rest;
				EngineHost.KeyDown(key);
				return "";
			case "touch": EngineHost.Touch(); return "";
			case "wait":
				// The number is parsed with the invariant culture, so "wait 1.5" always means one
				// and a half seconds. A malformed number throws and ends up logged by Apply.
				EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				return "";
			case "show": return Show();
			case "cmd": return Opencoding.CommandHandlerSystem.CommandHandlers.Execute(rest) ? "" : "command not run: " + rest;
			case "pause":
				// Time runs for one Step while paused, and the game is then resumed.
				EngineHost.Pause(true);
				EngineHost.Run(Step);
				EngineHost.Pause(false);
				return "";
			case "quit": EngineHost.Quit(); return "";
			case "other": return args.Length >= 2 ? Other(args[0], args[1], args.Length > 2 ? args[2] : null) : "usage: other NICK ROOM [PASSWORD]";
			// The game-side join runs only if the network join succeeds. The team word goes to
			// Joined unchanged, and Joined accepts blue or red in any case.
			case "join": return args.Length < 1 ? "usage: join NICK [TEAM]" : !PhotonHost.Join(PhotonHost.Client(args[0])) ? args[0] + " could not join" : MapScene.Joined(PhotonHost.Client(args[0]), args.Length > 1 ? args[1] : null);
			case "send": return args.Length >= 2 ? Send(args[0], args[1], args.Length > 2 ? args[2] : null) : "usage: send OBJECT METHOD [OBJECT]";
			case "stick": return Stick(args);
			case "press": case "release": return Touch(words[0] == "press", rest);
			// Reorder runs only if Leave succeeded; it reads the leaving player's team and order.
			case "leave": return args.Length < 1 ? "usage: leave NICK" : PhotonHost.Leave(PhotonHost.Client(args[0])) ? MapScene.Reorder(PhotonHost.Client(args[0])) : args[0] + " is in no room";
			default: return "unknown line: " + line;
		}
	}

	// Another player opens a room with the properties the game's CreateRoom (and its OnCreatedRoom) sets.
	static string Other(string nick, string room, string password)
	{
		// With no password given, the room stores "@None" as its password.
		var props = new ExitGames.Client.Photon.Hashtable
		{
			{ "time", 600 }, { "roundtime", dmTimeCode.hideAndStopTime }, { "starttime", dmTimeCode.hideAndStopTime }, { "MapNumber", 1 }, { "GameMode", 0 },
			{ "GamePerRounds", 1 }, { "LevelName", "Intro" }, { "RoomState", "False" }, { "isStartConditionReady", false }, { "HasStarted", false },
			{ "GameState", GameStateForMaster.WaitForGameStartCondition }, { "PassWord", password ?? "@None" }, { "size", new int[2] }, { "score", new int[2] },
		};
		// These key names are passed to OpenRoom together with the properties, as the lobby list.
		string[] lobby = { "GamePerRounds", "TimeRoom", "LevelName", "RoomState", "PassWord", "isStartConditionReady", "HasStarted", "GameMode", "MapNumber" };
		return PhotonHost.OpenRoom(PhotonHost.Client(nick), room, props, lobby) != null ? "" : nick + " could not open " + room;
	}

	static string Click(string name)
	{
		GameObject go = Ui.Find(name);
		// A Button is tried before a Toggle. A non-interactable control is reported as missing
		// rather than being pressed silently.
		if (go != null && go.GetComponent<Button>() is Button b && b.IsInteractable())
			b.Press();
		else if (go != null && go.GetComponent<Toggle>() is Toggle t && t.IsInteractable())
			t.Press();
		else
			return "no active button or toggle " + name;
		return "";
	}

	static string Type(string name, string text)
	{
		InputField f = Ui.Find<InputField>(name);
		if (f == null)
			return "no active input field " + name;
		f.Type(text);
		return "";
	}

	static string Set(string name, string value)
	{
		if (Ui.Find<Dropdown>(name) is Dropdown d)
		{
			// An option's text is matched first. If no option has that text, the value is read as
			// an index, so "set PlayTimeDropdown 1" selects the second option. Text that matches
			// nothing and is not a number throws.
			int i = d.options.FindIndex(o => o.text == value);
			d.value = i >= 0 ? i : int.Parse(value);
		}
		else if (Ui.Find<Slider>(name) is Slider s)
			s.value = float.Parse(value, CultureInfo.InvariantCulture);
		else
			return "no active dropdown or slider " + name;
		return "";
	}

	// `send OBJECT METHOD [OBJECT]`: an engine event (a trigger contact with the other object's collider, an animation
	// event) on the device that runs the object: its PhotonView's owner.
	static string Send(string target, string method, string other)
	{
		GameObject go = Ui.Find(target);
		if (go == null)
			return "no active object " + target;
		Collider col = null;
		// The contact object is optional; without it, col stays null and the message carries no
		// argument object.
		if (other != null && (col = Ui.Find<Collider>(other)) == null)
			return "no active collider " + other;
		// Contact is refused if either collider is disabled. A target with no collider of its own
		// passes this check.
		if (col != null && (!col.enabled || go.GetComponent<Collider>() is Collider own && !own.enabled))
			return "no contact: a collider is disabled";
		PhotonView view = go.GetComponent<PhotonView>();
		// The message is sent on the owner's device, or on the local player's device when the
		// object has no PhotonView or no owner.
		PhotonHost.ActAs(view != null && view.owner != null ? view.owner : PhotonHost.Local, () => go.SendMessage(method, col));
		return "";
	}

	// `stick X Y` (the joystick held at that direction), `press NAME`, `release NAME` (a touch button or the stick).
	static string Stick(string[] args)
	{
		float x = 0, y = 0;
		// Both numbers are parsed with the invariant culture; "stick 0 1" moves the stick with
		// Vector2(0, 1).
		if (args.Length != 2 || !float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || !float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			return "usage: stick X Y";
		ETCJoystick stick = UnityEngine.Object.FindObjectOfType<ETCJoystick>();
		if (stick == null || !stick.visible)
			return "no joystick shown";
		stick.Move(new Vector2(x, y));
		return "";
	}

	static string Touch(bool press, string name)
	{
		GameObject go = Ui.Find(name);
		// A visible touch button can be pressed or released. A joystick can only be released, so
		// "press" on a joystick reports no touch button.
		if (go != null && go.GetComponent<ETCButton>() is ETCButton b && b.visible)
		{
			if (press) b.Press(); else b.Release();
		}
		else if (!press && go != null && go.GetComponent<ETCJoystick>() is ETCJoystick j)
			j.Release();
		else
			return "no touch button " + name;
		return "";
	}

	// The active screen: every active object that shows something, indented under its parents.
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("[" + SceneManager.GetActiveScene().name + "]");
		// Roots whose names start with "[" are left out of the listing.
		foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && !t.name.StartsWith("[")))
			Show(root, 0, sb);
		// TrimEnd removes the newline after the last line.
		return sb.ToString().TrimEnd();
	}

	/// <summary>
	/// Returns whether this object or anything under it was printed. Children are written into
	/// their own builder first, so a parent's line is printed only when it has a state, a printed
	/// child, or is a childless object with no MonoBehaviour; its children's lines then follow
	/// under it. A childless object with an empty Text has no state and is not a leaf, because Text
	/// is a MonoBehaviour, so it prints nothing.
	/// </summary>
	static bool Show(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy)
			return false;
		string state = State(t.gameObject);
		bool shown = false;
		StringBuilder children = new StringBuilder();
		for (int i = 0; i < t.childCount; i++)
			shown |= Show(t.GetChild(i), depth + 1, children);
		bool leaf = t.childCount == 0 && t.GetComponent<MonoBehaviour>() == null;
		if (!shown && state == null && !leaf)
			return false;
		sb.Append(' ', depth * 2).Append(t.name);
		if (state != null)
			sb.Append(' ').Append(state);
		sb.AppendLine();
		sb.Append(children);
		return true;
	}

	static string State(GameObject go)
	{
		// The first matching component decides the state. Empty or disabled text gives null, and
		// line breaks inside text are shown as " / ".
		if (go.GetComponent<Text>() is Text text)
			return text.enabled && text.text.Length > 0 ? "\"" + text.text.Replace("\n", " / ") + "\"" : null;
		if (go.GetComponent<InputField>() is InputField f)
			return "[input \"" + f.text + "\"]";
		if (go.GetComponent<Dropdown>() is Dropdown d)
			return "[dropdown " + (d.options.Count > d.value ? d.options[d.value].text : d.value.ToString()) + "]";
		if (go.GetComponent<Slider>() is Slider s)
			return "[slider " + s.value.ToString("0.##", CultureInfo.InvariantCulture) + "]";
		if (go.GetComponent<Toggle>() is Toggle t)
			return "[toggle " + (t.isOn ? "on" : "off") + (t.IsInteractable() ? "" : ", disabled") + "]";
		if (go.GetComponent<Button>() is Button b)
			return b.IsInteractable() ? "[button]" : "[button, disabled]";
		if (go.GetComponent<EnergyBar>() is EnergyBar bar)
			return "[bar " + bar.valueCurrent + "]";
		if (go.GetComponent<ETCButton>() is ETCButton eb && eb.visible || go.GetComponent<ETCJoystick>() is ETCJoystick j && j.visible)
			return "[touch]";
		return null;
	}
}
