/*
 * The ChatClient only processes traffic when Service is called, which Update does each frame.
 * roomChannel records the wanted channel even before connecting, so OnConnected subscribes to it,
 * or to the menu channel when it is null. Received lines are capped at maxLines and rejoined into
 * the current menu chat Text.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon.Chat;
using TanksMP;
using UnityEngine;
using UnityEngine.UI;

// Menu chat over Photon Chat: follows the menu channel, or the room's channel while in a room, and shows its lines in UIMain.menuChatText.
public class dmPhotonChat : MonoBehaviour, IChatClientListener
{
	public static dmPhotonChat instance;

	public ChatClient chatClient;
	public string menuChannel = "Menu";
	public int maxLines = 20;

	private string roomChannel;
	private List<string> lines = new List<string>();
	private Text shownOn;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if (chatClient != null)
		{
			chatClient.Service();
		}

		// Redraws whenever UIMain now offers a different Text, so a replaced chat box gets the
		// kept lines.
		if (UIMain.GetInstance() != null && UIMain.GetInstance().menuChatText != shownOn)
		{
			Redraw();
		}
	}

	public void ConnectToPhotonChat()
	{
		if (chatClient != null)
		{
			chatClient.Disconnect();
		}

		// A fresh client each time; the user id sent is the account nickname.
		chatClient = new ChatClient(this);
		chatClient.Connect("dmChat", NetworkManagerCustom.appVersion, new AuthenticationValues(dmAccountDataManager.instance.nickname));
	}

	public void ChangeChatModeToGameRoom(string roomName)
	{
		roomChannel = roomName;
		if (chatClient != null)
		{
			chatClient.Unsubscribe(new string[] { menuChannel });
			chatClient.Subscribe(new string[] { roomName });
		}
	}

	public void ChangeChatModeToMenu(string roomName)
	{
		roomChannel = null;
		if (chatClient != null)
		{
			// The given name is the channel left; it is not checked against the room channel
			// joined before.
			chatClient.Unsubscribe(new string[] { roomName });
			chatClient.Subscribe(new string[] { menuChannel });
		}
	}

	public void _Disconnect()
	{
		if (chatClient != null)
		{
			chatClient.Disconnect();
		}
	}

	public void AddLine(string line)
	{
		lines.Add(line);
		if (lines.Count > maxLines)
		{
			lines.RemoveAt(0);
		}
		Redraw();
	}

	void Redraw()
	{
		shownOn = UIMain.GetInstance() != null ? UIMain.GetInstance().menuChatText : null;
		if (shownOn != null)
		{
			shownOn.text = string.Join("\n", lines.ToArray());
		}
	}

	public void OnConnected()
	{
		chatClient.Subscribe(new string[] { roomChannel ?? menuChannel });
	}

	public void OnDisconnected()
	{
	}

	public void OnGetMessages(string channelName, string[] senders, object[] messages)
	{
		// senders and messages are parallel arrays, one line per pair.
		for (int i = 0; i < senders.Length; i++)
		{
			AddLine("[" + senders[i] + "] " + messages[i]);
		}
	}
}
