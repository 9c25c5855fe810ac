using UnityEngine;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// The chat (a component of "Database"): IRC over TCP to the chat server that versionCheck names
/// (GlobalSettings.chatServer, chatPort), channels "#000".."#999", a log per channel.
/// The socket is read on a background thread; its lines are handled in Update, so a frame never waits for the network.
/// Player names are not IRC nicks, so a line travels as "name: text" (a template: "name: " + ChatTemplate.encode).
/// </summary>
public class ChatRoom : MonoBehaviour
{
	private const int logLines = 50;
	private const string nameColor = "<color=#8effb6ff>";

	/// <summary> The last lines of one channel. </summary>
	public class ChatLog
	{
		public List<string> lines = new List<string>();

		public string text { get { return string.Join("<p>", lines.ToArray()); } }

		public void add(string line)
		{
			lines.Add(line);
			if (lines.Count > logLines) {
				lines.RemoveAt(0);
			}
		}
	}

	// one connection to the server; its reader thread queues the lines (null: the connection is gone)
	private class Connection
	{
		public readonly TcpClient client = new TcpClient();
		public readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		public bool registered;

		public void send(string line)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(line + "\r\n");
			try {
				client.GetStream().Write(bytes, 0, bytes.Length);
			} catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException) {
				// the reader sees the connection go
			}
		}

		public void read(string host, int port, string nick)
		{
			try {
				client.Connect(host, port);
				send("NICK " + nick);
				send("USER " + nick + " 0 * :" + nick);
				StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
				string line;
				while ((line = reader.ReadLine()) != null) {
					lines.Enqueue(line);
				}
			} catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) {
				// refused or closed: offline until the next connect
			}
			lines.Enqueue(null);
		}
	}

	public Dictionary<string, ChatLog> chatLog = new Dictionary<string, ChatLog>();
	public string lastMessage = string.Empty;
	public CoroutineUtility.Trigger newMessageArrived = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger messageNotification = new CoroutineUtility.Trigger();

	private DatabaseManager dbManager;
	private string channel;
	private Connection connection;
	private List<string> unsent = new List<string>();
	private string nick, firstNick;
	private int nickTries;

	public string currentChannel {
		get { return channel; }
		set {
			channel = value;
			if (!chatLog.ContainsKey(value)) {
				chatLog.Add(value, new ChatLog());
			}
		}
	}

	public void initialize(DatabaseManager dbManager)
	{
		this.dbManager = dbManager;
		currentChannel = dbManager.preferredChannelName;
	}

	/// <summary> Connects unless connected or connecting (reconnect: drops the connection first). </summary>
	public void connect(bool reconnect)
	{
		if (reconnect) {
			close();
		}
		if (connection != null || string.IsNullOrEmpty(GlobalSettings.chatServer) || GlobalSettings.chatPort <= 0) {
			return;
		}

		// an IRC nick: a letter, then the show id (at most 9 characters)
		int showId = dbManager.socialHub != null ? dbManager.socialHub.myShowId : 0;
		firstNick = nick = "g" + (showId > 0 ? showId : dbManager.id);
		nickTries = 0;

		Connection c = new Connection();
		connection = c;
		string host = GlobalSettings.chatServer, first = nick;
		int port = GlobalSettings.chatPort;
		Thread reader = new Thread(() => c.read(host, port, first));
		reader.IsBackground = true;
		reader.Start();
	}

	/// <summary> Makes channel the current one and joins it; false when it is no channel name or the current one. </summary>
	public bool joinChannel(string channel)
	{
		if (string.IsNullOrEmpty(channel) || channel[0] != '#' || channel.IndexOfAny(new char[] { ' ', ',', '\u0007' }) >= 0 || channel == currentChannel) {
			return false;
		}

		currentChannel = channel;
		if (connection != null && connection.registered) {
			connection.send("JOIN " + channel);
		} else {
			connect(false);
		}
		return true;
	}

	public void leaveChannel(string channel)
	{
		if (connection != null && connection.registered) {
			connection.send("PART " + channel);
		}
		if (channel != currentChannel) {
			chatLog.Remove(channel);
		}
	}

	/// <summary> Says a line in the current channel (an empty line says nothing). </summary>
	public void sendMessage(string message)
	{
		message = (message ?? string.Empty).Replace('\r', ' ').Replace('\n', ' ').Trim();
		if (message.Length > 0) {
			say(message);
		}
	}

	public void sendMessage(ChatTemplate.Type type, string[] args)
	{
		say(ChatTemplate.encode(type, args));
	}

	// sent at once when connected, else once the server has welcomed us
	private void say(string text)
	{
		string body = dbManager.username.Replace(": ", " ") + ": " + text;
		if (connection == null || !connection.registered) {
			unsent.Add(body);
			connect(false);
			return;
		}
		connection.send("PRIVMSG " + currentChannel + " :" + body);
		receive(currentChannel, nick, body);
	}

	void Update()
	{
		Connection c = connection;
		string line;
		while (c != null && c == connection && c.lines.TryDequeue(out line)) {
			if (line == null) {
				unsent.Clear();
				close();
			} else {
				handle(c, line);
			}
		}
	}

	void OnDestroy()
	{
		close();
	}

	private void close()
	{
		if (connection != null) {
			if (connection.registered) {
				connection.send("QUIT");
			}
			connection.client.Close();
			connection = null;
		}
	}

	// one IRC line: [":" prefix " "] command params [" :" trailing]
	private void handle(Connection c, string line)
	{
		string prefix = string.Empty;
		if (line.StartsWith(":")) {
			int space = line.IndexOf(' ');
			if (space < 0) {
				return;
			}
			prefix = line.Substring(1, space - 1);
			line = line.Substring(space + 1);
		}
		string trailing = null;
		int colon = line.IndexOf(" :");
		if (colon >= 0) {
			trailing = line.Substring(colon + 2);
			line = line.Substring(0, colon);
		}
		string[] args = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (args.Length == 0) {
			return;
		}

		switch (args[0]) {
		case "PING":
			c.send("PONG :" + (trailing ?? (args.Length > 1 ? args[1] : string.Empty)));
			break;
		case "001":		// welcome
			c.registered = true;
			c.send("JOIN " + currentChannel);
			foreach (string body in unsent) {
				c.send("PRIVMSG " + currentChannel + " :" + body);
				receive(currentChannel, nick, body);
			}
			unsent.Clear();
			break;
		case "433":		// nick in use (this member's previous connection)
			nick = firstNick.Substring(0, Math.Min(firstNick.Length, 8)) + (++nickTries % 10);
			c.send("NICK " + nick);
			break;
		case "PRIVMSG":
			if (args.Length > 1 && trailing != null) {
				receive(args[1], prefix.Split('!')[0], trailing);
			}
			break;
		}
	}

	// a line of a channel we are in: "name: text" from the game, plain text from any other client
	private void receive(string channel, string from, string body)
	{
		ChatLog log;
		if (!chatLog.TryGetValue(channel, out log)) {
			return;
		}

		int separator = body.IndexOf(": ");
		string name = nameColor + WordFilter.apply(separator > 0 ? body.Substring(0, separator) : from) + "</color>";
		string text = separator > 0 ? body.Substring(separator + 2) : body;
		string line = ChatTemplate.isTemplate(text) ? ChatTemplate.render(dbManager, name, text) : name + ": " + WordFilter.apply(text);
		if (string.IsNullOrEmpty(line)) {
			return;
		}

		log.add(line);
		if (channel == currentChannel) {
			lastMessage = line;
			newMessageArrived.turnOn();
			messageNotification.turnOn();
		}
	}
}
