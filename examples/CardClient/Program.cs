// The card-game client library's example: connects an ACSSocket to a server, logs in, sends each
// kind of request once and prints what every processor read.
// Usage: CardClient.exe [host] [port] [id] [password]
using System;
using System.Reflection;
using System.Text;
using System.Threading;

static class Program
{
	/// <summary>
	/// Set only by Print, from the fields a srv_LOGIN_REPLY processor read; Main checks it once the
	/// login reply has had 300 ms to arrive.
	/// </summary>
	static bool ms_bLoggedIn;

	static void Main(string[] args)
	{
		// Arguments are positional, so a port can only be given after a host; any that are missing
		// take these defaults, and a port that is not a number makes int.Parse throw.
		string host = args.Length > 0 ? args[0] : "127.0.0.1";
		int port = args.Length > 1 ? int.Parse(args[1]) : 9100;
		string id = args.Length > 2 ? args[2] : "goblin";
		string pw = args.Length > 3 ? args[3] : "secret";

		var socket = new ACSSocket();
		socket.m_kOnProcessed = Print;
		// On failure, a zero-length Pump still runs one Update, so the queued disconnect status is
		// printed before the exit with code 1.
		if (!socket.Connect(host, port)) { Pump(socket, 0); Environment.Exit(1); }
		Pump(socket, 100);

		cli_LOGIN_REQ.Send(ref socket, id, pw, 1);
		Pump(socket, 300);
		if (!ms_bLoggedIn) { Console.WriteLine("login failed"); Environment.Exit(2); }

		Step("cli_PACKET_HEADER heart beat", socket, () => cli_PACKET_HEADER.Send(ref socket, Packet.eType.eCLI_HEART_BEAT));
		Step("cli_BANK_TRADE_REQ 500", socket, () => cli_BANK_TRADE_REQ.Send(ref socket, 500));
		Step("cli_XXX_ROOM_REQ channel join", socket, () => cli_XXX_ROOM_REQ.Send(ref socket, Packet.eType.eCLI_CHANNEL_JOIN_REQ, 1, 0, null));
		Step("cli_XXX_ROOM_REQ make room", socket, () => cli_XXX_ROOM_REQ.Send(ref socket, Packet.eType.eCLI_MAKE_ROOM_REQ, 1, 2, "고블린 table"));
		Step("cli_JOIN_ROOM_REQ room 1", socket, () => cli_JOIN_ROOM_REQ.Send(ref socket, Packet.eType.eCLI_JOIN_ROOM_REQ, 1));
		Step("cli_XXX_ROOM_REQ quick join", socket, () => cli_XXX_ROOM_REQ.Send(ref socket, Packet.eType.eCLI_QUICK_JOIN_ROOM_REQ, 1, 2, null));
		Step("cli_PACKET_HEADER play start reply", socket, () => cli_PACKET_HEADER.Send(ref socket, Packet.eType.eCLI_PLAY_START_REPLY));
		Step("cli_CHOICE_CARD_REPLY 2 5", socket, () => cli_CHOICE_CARD_REPLY.Send(ref socket, 2, 5));
		Step("cli_CHANGE_CARD_REPLY 0x05", socket, () => cli_CHANGE_CARD_REPLY.Send(ref socket, 0x05));
		Step("cli_USER_BETTING 2", socket, () => cli_USER_BETTING.Send(ref socket, 2));
		Step("cli_MG_SELECT_XXX_CARD hand 3", socket, () => cli_MG_SELECT_XXX_CARD.Send(ref socket, true, 3, 0));
		Step("cli_MG_SELECT_XXX_CARD pan 7", socket, () => cli_MG_SELECT_XXX_CARD.Send(ref socket, false, 7, 1));
		Step("cli_MG_CHOICE_DIALOG_REQ", socket, () => cli_MG_CHOICE_DIALOG_REQ.Send(ref socket, 1, 3, 1));
		Step("cli_PACKET_HEADER left room", socket, () => cli_PACKET_HEADER.Send(ref socket, Packet.eType.eCLI_LEFT_ROOM_REQ));
		socket.Close();
		Pump(socket, 0);
	}

	static void Step(string stWhat, ACSSocket socket, Action send)
	{
		Console.WriteLine("\n>> send " + stWhat);
		send();
		// The 300 ms pump lets replies to this request print before the next request is sent; a
		// reply arriving later prints during the next step.
		Pump(socket, 300);
	}

	static void Pump(ACSSocket socket, int ms)
	{
		var start = DateTime.Now;
		// The do-while runs Update at least once, even for 0 ms, and sleeps 10 ms between polls.
		do { socket.Update(); Thread.Sleep(10); } while ((DateTime.Now - start).TotalMilliseconds < ms);
	}

	static void Print(Packet.eType eType, IPacketProc kProc)
	{
		var sb = new StringBuilder("<< " + kProc.GetType().Name + ":");
		// Every instance field is printed, private ones too, since processors keep what they read
		// in their own fields.
		foreach (FieldInfo f in kProc.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			object v = f.GetValue(kProc);
			// A byte array prints as dashed hex pairs, for example { 1, 255 } as "01-FF".
			sb.Append(" " + f.Name + "=" + (v is byte[] ? BitConverter.ToString((byte[])v) : v));
		}
		Console.WriteLine(sb);
		// This is a substring match on the printed fields, so it depends on m_eResult being
		// printed by its enum name.
		if (kProc is srv_LOGIN_REPLY && sb.ToString().Contains("m_eResult=eRESULT_OK")) ms_bLoggedIn = true;
	}
}
