// Stand-in for Photon Chat: an in-process chat service with channels, polled through ChatClient.Service().
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
	public interface IChatClientListener
	{
		void OnConnected();
		void OnDisconnected();
		void OnGetMessages(string channelName, string[] senders, object[] messages);
	}

	// Messages name their sender themselves, so the user id is not kept.
	public class AuthenticationValues
	{
		public AuthenticationValues(string userId) { }
	}

	public class ChatClient
	{
		internal static readonly Dictionary<string, List<ChatClient>> channels = new Dictionary<string, List<ChatClient>>();
		readonly IChatClientListener listener;
		readonly List<Action> inbox = new List<Action>();
		bool connecting;

		public bool CanChat { get; private set; }

		public ChatClient(IChatClientListener listener) { this.listener = listener; }

		/// <summary>
		/// The app id and version are ignored, and the result rests only on PhotonHost.Unreachable,
		/// reported at the next Service(), whereas Photon Chat contacts its name server.
		/// </summary>
		public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
		{
			if (CanChat || connecting) return false;
			connecting = true;
			inbox.Add(() =>
			{
				connecting = false;
				CanChat = !PhotonHost.Unreachable;
				if (CanChat) listener.OnConnected();
				else listener.OnDisconnected();
			});
			return true;
		}

		public void Service()
		{
			Action[] batch = inbox.ToArray();
			inbox.Clear();
			foreach (Action a in batch) a();
		}

		/// <summary>
		/// Unlike Photon Chat, no OnSubscribed callback follows.
		/// </summary>
		public bool Subscribe(string[] channels)
		{
			if (!CanChat || channels == null) return false;
			foreach (string c in channels)
			{
				List<ChatClient> members;
				if (!ChatClient.channels.TryGetValue(c, out members)) ChatClient.channels[c] = members = new List<ChatClient>();
				if (!members.Contains(this)) members.Add(this);
			}
			return true;
		}

		public bool Unsubscribe(string[] channels)
		{
			if (!CanChat || channels == null) return false;
			foreach (string c in channels)
			{
				List<ChatClient> members;
				if (ChatClient.channels.TryGetValue(c, out members)) members.Remove(this);
			}
			return true;
		}

		public void Disconnect()
		{
			if (!CanChat && !connecting) return;
			foreach (List<ChatClient> members in channels.Values) members.Remove(this);
			CanChat = connecting = false;
			inbox.Clear();
			inbox.Add(listener.OnDisconnected);
		}

		internal static void Publish(string sender, string channel, object message)
		{
			List<ChatClient> members;
			if (!channels.TryGetValue(channel, out members)) return;
			foreach (ChatClient c in members)
			{
				ChatClient to = c;
				to.inbox.Add(() => { if (to.CanChat) to.listener.OnGetMessages(channel, new[] { sender }, new[] { message }); });
			}
		}
	}
}
