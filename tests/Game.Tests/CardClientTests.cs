using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;

public class CardClientTests
{
	/// <summary>
	/// Looks the field up on the packet's runtime type, public or not; an unknown name makes
	/// GetField return null, and the call then throws.
	/// </summary>
	static object Field(object o, string st) { return o.GetType().GetField(st, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o); }

	static void PumpUntil(ACSSocket k, Func<bool> done)
	{
		// At most 300 rounds of Update and a 10 ms sleep, about 3 s, then the test fails if the
		// condition is still false.
		for (int i = 0; i < 300 && !done(); ++i) { k.Update(); Thread.Sleep(10); }
		Assert.True(done());
	}

	static ACSSocket Connect(int port, Dictionary<Packet.eType, object> seen)
	{
		var k = new ACSSocket();
		// Keeps only the latest packet of each type; a later one of the same type replaces it.
		k.m_kOnProcessed = (t, p) => { lock (seen) seen[t] = p; };
		Assert.True(k.Connect("127.0.0.1", port));
		return k;
	}

	/// <summary>Starts a stand-in server with one account, connects and sends a login; returns once the reply is in.</summary>
	static ACSSocket Login(out CardServer.StandInServer server, Dictionary<Packet.eType, object> seen, string stId, string stPassword, long lMoney, long lBank, string stTry)
	{
		// Port 0 lets the system pick a free port, which is read back from Port.
		server = new CardServer.StandInServer("127.0.0.1", 0);
		server.AddAccount(stId, stPassword, lMoney, lBank);
		server.Start();
		var socket = Connect(server.Port, seen);
		// The password sent is stTry, so a wrong one can be tried against the stored account.
		cli_LOGIN_REQ.Send(ref socket, stId, stTry, 1);
		PumpUntil(socket, () => seen.ContainsKey(Packet.eType.eSRV_LOGIN_REPLY));
		return socket;
	}

	[Fact]
	public void LoginRoundTripSeedsTheSendSequence()
	{
		CardServer.StandInServer server;
		var seen = new Dictionary<Packet.eType, object>();
		TextWriter kOut = Console.Out;
		var kLog = new StringWriter();
		// Console output is captured during login and restored in finally, even if login throws.
		Console.SetOut(kLog);
		ACSSocket socket;
		try { socket = Login(out server, seen, "goblin", "secret", 1000, 50, "secret"); }
		finally { Console.SetOut(kOut); }
		Assert.DoesNotContain("secret", kLog.ToString());              // the password is not logged
		object reply = seen[Packet.eType.eSRV_LOGIN_REPLY];
		Assert.Equal(srv_LOGIN_REPLY.eResult.eRESULT_OK, Field(reply, "m_eResult"));
		Assert.Equal("goblin", Field(reply, "m_stNick"));
		Assert.Equal(1000L, Field(reply, "m_biGameMoney"));
		Assert.True(seen.ContainsKey(Packet.eType.SOCKET_NETWORK_STATUS));

		// Moving 300 to the bank takes game money from 1000 to 700 and the bank from 50 to 350.
		cli_BANK_TRADE_REQ.Send(ref socket, 300);
		PumpUntil(socket, () => seen.ContainsKey(Packet.eType.eSRV_BANK_TRADE_REPLY));
		Assert.Equal(700L, Field(seen[Packet.eType.eSRV_BANK_TRADE_REPLY], "m_biGameMoney"));
		Assert.Equal(350L, Field(seen[Packet.eType.eSRV_BANK_TRADE_REPLY], "m_biBankMoney"));

		// The sequence after login is the id's generator, as the server checks.
		var expected = new ARandom();
		// The generator is seeded with the id from the login reply; its first value, cut to a
		// short, must equal the key of the one sequence the server recorded, the bank request, and
		// the server marked that sequence true.
		expected.Init((uint)Field(reply, "m_dwID"));
		Assert.Single(server.Sequences);
		Assert.Equal((short)expected.Get(), server.Sequences[0].Key);
		Assert.True(server.Sequences[0].Value);
		socket.Close();
		server.Stop();
	}

	[Fact]
	public void EveryReplyKindIsHandedToItsProcessor()
	{
		CardServer.StandInServer server;
		var seen = new Dictionary<Packet.eType, object>();
		var socket = Login(out server, seen, "ogre", "pw", 5000, 0, "pw");
		// All requests go out before any pumping; the left-room request is last, and the pump
		// waits for its reply before the list below is checked.
		cli_XXX_ROOM_REQ.Send(ref socket, Packet.eType.eCLI_CHANNEL_JOIN_REQ, 1, 0, null);
		cli_XXX_ROOM_REQ.Send(ref socket, Packet.eType.eCLI_MAKE_ROOM_REQ, 1, 2, "방 one");
		cli_JOIN_ROOM_REQ.Send(ref socket, Packet.eType.eCLI_JOIN_ROOM_REQ, 1);
		cli_XXX_ROOM_REQ.Send(ref socket, Packet.eType.eCLI_QUICK_JOIN_ROOM_REQ, 1, 2, null);
		cli_PACKET_HEADER.Send(ref socket, Packet.eType.eCLI_PLAY_START_REPLY);
		cli_CHOICE_CARD_REPLY.Send(ref socket, 2, 5);
		// 0x05 sets two slot flags, bits 0 and 2.
		cli_CHANGE_CARD_REPLY.Send(ref socket, 0x05);
		cli_USER_BETTING.Send(ref socket, 1);
		cli_MG_SELECT_XXX_CARD.Send(ref socket, true, 3, 0);
		cli_MG_CHOICE_DIALOG_REQ.Send(ref socket, 1, 3, 1);
		cli_PACKET_HEADER.Send(ref socket, Packet.eType.eCLI_LEFT_ROOM_REQ);
		PumpUntil(socket, () => seen.ContainsKey(Packet.eType.eSRV_LEFT_ROOM_REPLY));
		foreach (Packet.eType t in new[] { Packet.eType.eSRV_BROADCAST_MESSAGE, Packet.eType.eSRV_CHANNEL_ROOM_LIST, Packet.eType.eSRV_CHANNEL_USER_LIST,
			Packet.eType.eSRV_CHANNEL_UPDATE_USER, Packet.eType.eSRV_CHANNEL_UPDATE_ROOM, Packet.eType.eSRV_ROOM_STATUS, Packet.eType.eSRV_ROOM_JOINED,
			Packet.eType.eSRV_QUICK_JOIN_ROOM_REPLY, Packet.eType.eSRV_PLAY_START_REQ, Packet.eType.eSRV_DEAL_USER_CARD, Packet.eType.eSRV_MG_PLAY_CARD_SUPPLY,
			Packet.eType.eSRV_MG_CHOICE_BOSS_CARD, Packet.eType.eSRV_CHOICE_CARD_REQ, Packet.eType.eSRV_CHOICE_CARD, Packet.eType.eSRV_CHANGE_CARD_REQ,
			Packet.eType.eSRV_CHANGE_CARD, Packet.eType.eSRV_USER_BETTING_START, Packet.eType.eSRV_USER_BETTING_END, Packet.eType.eSRV_GAME_RESULT,
			Packet.eType.eSRV_JACKPOT_MONEY, Packet.eType.eSRV_EVENT_REWARD, Packet.eType.eSRV_MG_COMMAND, Packet.eType.eSRV_MG_CHOICE_DIALOG_REPLY })
			Assert.True(seen.ContainsKey(t), t.ToString());
		Assert.Equal((short)1, Field(seen[Packet.eType.eSRV_ROOM_STATUS], "m_nRoomNum"));
		Assert.Equal((byte)5, Field(seen[Packet.eType.eSRV_CHOICE_CARD], "m_byBossCardSlot"));
		// Two slot flags set: the processor reads two card indices and nothing of the next packet.
		Assert.Equal(2, ((byte[])Field(seen[Packet.eType.eSRV_CHANGE_CARD], "m_byCardIndex")).Length);
		Assert.Equal((byte)1, Field(seen[Packet.eType.eSRV_USER_BETTING_END], "m_byBettingIndex"));
		// The server marked no received sequence false.
		Assert.Empty(server.Sequences.FindAll(k => !k.Value));
		socket.Close();
		server.Stop();
	}

	[Fact]
	public void FailedLoginReadsNoAccountFields()
	{
		CardServer.StandInServer server;
		var seen = new Dictionary<Packet.eType, object>();
		var socket = Login(out server, seen, "goblin", "secret", 1000, 50, "wrong");
		Assert.Equal(srv_LOGIN_REPLY.eResult.eRESULT_INVALID_PASSWORD, Field(seen[Packet.eType.eSRV_LOGIN_REPLY], "m_eResult"));
		// After a failed login the id stays 0 and the nick null.
		Assert.Equal(0u, Field(seen[Packet.eType.eSRV_LOGIN_REPLY], "m_dwID"));
		Assert.Null(Field(seen[Packet.eType.eSRV_LOGIN_REPLY], "m_stNick"));
		socket.Close();
		server.Stop();
	}

	[Fact]
	public void PacketSplitAcrossTwoReadsIsProcessedOnce()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var seen = new Dictionary<Packet.eType, object>();
		var socket = Connect(((IPEndPoint)listener.LocalEndpoint).Port, seen);
		var peer = listener.AcceptTcpClient().GetStream();
		// The first Update takes in whatever the connect reported, and Clear drops it, so only the
		// crafted packet is counted.
		socket.Update();
		seen.Clear();

		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		// Three shorts (size, type and a zero), then two longs: 6 + 16 = 22 bytes. The size is
		// first written as 0 and patched once the length is known.
		w.Write((short)0); w.Write((short)Packet.eType.eSRV_JACKPOT_MONEY); w.Write((short)0);
		w.Write(123456789L); w.Write(42L);
		w.Seek(0, SeekOrigin.Begin); w.Write((short)ms.Length);
		byte[] b = ms.ToArray();
		// 9 bytes end partway through the first long, so the first Update has only part of a
		// packet and must pass nothing on.
		peer.Write(b, 0, 9); peer.Flush();
		Thread.Sleep(100);
		socket.Update();
		Assert.Empty(seen);
		peer.Write(b, 9, b.Length - 9); peer.Flush();
		PumpUntil(socket, () => seen.Count > 0);
		Assert.Equal(123456789L, Field(seen[Packet.eType.eSRV_JACKPOT_MONEY], "m_biBigJackpotMoney"));
		Assert.Equal(42L, Field(seen[Packet.eType.eSRV_JACKPOT_MONEY], "m_biSmallJackpotMoney"));

		// SendStream patches the size at the head of what it sends: 6 header bytes + 8 money bytes.
		cli_BANK_TRADE_REQ.Send(ref socket, -5);
		var got = new byte[14];
		int n = 0;
		while (n < 14) n += peer.Read(got, n, 14 - n);
		Assert.Equal(14, BitConverter.ToInt16(got, 0));
		Assert.Equal((short)Packet.eType.eCLI_BANK_TRADE_REQ, BitConverter.ToInt16(got, 2));
		Assert.Equal(-5L, BitConverter.ToInt64(got, 6));
		socket.Close();
		listener.Stop();
	}

	[Fact]
	public void StringsRoundTripEmptyAndMultibyte()
	{
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		string a = "", b = "고블린";
		Packet.AppendString(ref w, ref a);
		Packet.AppendString(ref w, ref b);
		Assert.Equal(3 + 2 + 9 + 1, ms.Length);   // empty: length + NUL; Korean: 9 UTF-8 bytes
		ms.Position = 0;
		var r = new BinaryReader(ms);
		Assert.Equal("", Packet.ReadString(ref r));                  // its NUL is read with it
		Assert.Equal(b, Packet.ReadString(ref r));
		// Both strings are read up to the end of the stream, with no byte left over.
		Assert.Equal(ms.Length, ms.Position);
	}
}
