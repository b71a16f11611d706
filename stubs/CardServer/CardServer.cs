// Stand-in for the card-game server that the client library (ACSSocket, Packet*, srv_*) talks to.
// It is not the real server: it listens on a loopback address and port given by its caller, reads
// packets with the client's header (Int16 size, Int16 type, Int16 sequence) and answers each
// request with the reply layouts the client's processors read. Accounts, money and rooms are kept
// in memory; card values are drawn at random.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CardServer
{
	public class Account
	{
		public string Password, Nick;
		public uint Id;
		public long GameMoney, BankMoney;
	}

	public class Room
	{
		public short Number;
		public string Title, Owner;
		public byte GameType, RoomType;
		public short SeedMoney = 100;
		public long Pan;
	}

	public class StandInServer
	{
		readonly TcpListener m_kListener;
		readonly Dictionary<string, Account> m_kAccounts = new Dictionary<string, Account>();
		readonly List<Room> m_kRooms = new List<Room>();
		readonly System.Random m_kRandom = new System.Random();
		uint m_dwNextId = 1000;
		volatile bool m_bRunning;

		/// <summary>Sequence numbers read from clients after their login, with whether each matched.</summary>
		public readonly List<KeyValuePair<short, bool>> Sequences = new List<KeyValuePair<short, bool>>();
		public int Port { get { return ((IPEndPoint)m_kListener.LocalEndpoint).Port; } }

		public StandInServer(string host, int port) { m_kListener = new TcpListener(IPAddress.Parse(host), port); }

		public void AddAccount(string id, string password, long gameMoney, long bankMoney)
		{
			lock (m_kAccounts) m_kAccounts[id] = new Account { Password = password, Nick = id, Id = m_dwNextId++, GameMoney = gameMoney, BankMoney = bankMoney };
		}

		public void Start()
		{
			m_kListener.Start();
			m_bRunning = true;
			new Thread(AcceptLoop) { IsBackground = true }.Start();
		}

		public void Stop() { m_bRunning = false; m_kListener.Stop(); }

		void AcceptLoop()
		{
			while (m_bRunning)
			{
				TcpClient c;
				try { c = m_kListener.AcceptTcpClient(); }
				catch (SocketException) { return; }
				catch (ObjectDisposedException) { return; }
				new Thread(() => Serve(c)) { IsBackground = true }.Start();
			}
		}

		class Session
		{
			public NetworkStream Stream;
			public Account Account;
			public ARandom Seq;
			public Room Room;
			public byte Seat;
		}

		void Serve(TcpClient c)
		{
			var s = new Session { Stream = c.GetStream() };
			Console.WriteLine("[server] client connected");
			try
			{
				while (m_bRunning)
				{
					byte[] head = ReadExactly(s.Stream, 2);
					if (head == null) break;
					short size = BitConverter.ToInt16(head, 0);
					if (size < Packet.HEADER_SIZE || size > Packet.MAX_PACKET_SIZE) { Console.WriteLine("[server] bad packet size " + size); break; }
					byte[] rest = ReadExactly(s.Stream, size - 2);
					if (rest == null) break;
					var r = new BinaryReader(new MemoryStream(rest));
					short type = r.ReadInt16(), seq = r.ReadInt16();
					if (s.Seq != null)
					{
						bool ok = seq == (short)s.Seq.Get();
						lock (Sequences) Sequences.Add(new KeyValuePair<short, bool>(seq, ok));
						if (!ok) Console.WriteLine("[server] unexpected sequence " + seq);
					}
					Console.WriteLine("[server] recv 0x" + type.ToString("X") + " (" + size + " bytes)");
					Handle(s, type, r);
				}
			}
			catch (IOException) { }
			Console.WriteLine("[server] client left");
			c.Close();
		}

		static byte[] ReadExactly(Stream st, int n)
		{
			byte[] b = new byte[n];
			for (int got = 0; got < n; )
			{
				int k = st.Read(b, got, n - got);
				if (k <= 0) return null;
				got += k;
			}
			return b;
		}

		static string ReadString(BinaryReader r)
		{
			short len = r.ReadInt16();
			if (len <= 0) { r.ReadByte(); return ""; }
			string st = Encoding.UTF8.GetString(r.ReadBytes(len));
			r.ReadByte();
			return st;
		}

		static void WriteString(BinaryWriter w, string st)
		{
			byte[] b = Encoding.UTF8.GetBytes(st ?? "");
			w.Write((short)b.Length);
			w.Write(b);
			w.Write((byte)0);
		}

		static void Send(Session s, Packet.eType type, Action<BinaryWriter> body)
		{
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);
			w.Write((short)0); w.Write((short)type); w.Write((short)0);
			body(w);
			w.Seek(0, SeekOrigin.Begin);
			w.Write((short)ms.Length);
			byte[] data = ms.ToArray();
			s.Stream.Write(data, 0, data.Length);
		}

		void WriteUser(BinaryWriter w, Session s)
		{
			w.Write(s.Seat); w.Write((byte)1); w.Write((byte)0);
			w.Write(s.Account.GameMoney); w.Write(0L); w.Write((byte)0);
			WriteString(w, s.Account.Nick);
		}

		void SendRoomStatus(Session s)
		{
			Room room = s.Room;
			Send(s, Packet.eType.eSRV_ROOM_STATUS, w =>
			{
				w.Write(room.GameType); w.Write(s.Seat); w.Write(s.Account.GameMoney);
				w.Write((byte)1); w.Write(room.RoomType); w.Write(room.Pan); w.Write((byte)0); w.Write(room.Number);
				WriteUser(w, s);
				WriteString(w, room.Title);
			});
			Send(s, Packet.eType.eSRV_PLAY_START_REQ, w => { w.Write(1u); w.Write((int)room.SeedMoney); w.Write(s.Seat); w.Write((short)0); });
		}

		byte Card() { lock (m_kRandom) return (byte)m_kRandom.Next(0, 48); }

		void Handle(Session s, short type, BinaryReader r)
		{
			if (s.Account == null && type != (short)Packet.eType.eCLI_LOGIN_REQ && type != (short)Packet.eType.eCLI_HEART_BEAT)
			{
				Console.WriteLine("[server] not logged in; ignored");
				return;
			}
			switch ((Packet.eType)type)
			{
			case Packet.eType.eCLI_LOGIN_REQ:
			{
				byte avatar = r.ReadByte(); r.ReadByte(); uint version = r.ReadUInt32(); r.ReadByte();
				string id = ReadString(r), pw = ReadString(r);
				Account a;
				lock (m_kAccounts) m_kAccounts.TryGetValue(id, out a);
				byte result = a == null ? (byte)srv_LOGIN_REPLY.eResult.eRESULT_ID_NOT_FOUND
					: a.Password != pw ? (byte)srv_LOGIN_REPLY.eResult.eRESULT_INVALID_PASSWORD : (byte)0;
				Send(s, Packet.eType.eSRV_LOGIN_REPLY, w =>
				{
					w.Write(result);
					if (result != 0) return;
					w.Write(a.Id); w.Write(avatar); w.Write(a.GameMoney); w.Write(a.BankMoney); WriteString(w, a.Nick);
				});
				if (result == 0)
				{
					s.Account = a;
					s.Seq = new ARandom();
					s.Seq.Init(a.Id);
					Send(s, Packet.eType.eSRV_BROADCAST_MESSAGE, w => WriteString(w, a.Nick + " joined"));
				}
				break;
			}
			case Packet.eType.eCLI_BANK_TRADE_REQ:
			{
				long move = r.ReadInt64();
				Account a = s.Account;
				byte result = 1;
				lock (m_kAccounts)
					if ((move >= 0 && a.GameMoney >= move) || (move < 0 && a.BankMoney >= -move))
					{
						a.GameMoney -= move; a.BankMoney += move; result = 0;
					}
				Send(s, Packet.eType.eSRV_BANK_TRADE_REPLY, w => { w.Write(result); w.Write(a.GameMoney); w.Write(a.BankMoney); });
				break;
			}
			case Packet.eType.eCLI_CHANNEL_JOIN_REQ:
			{
				List<Room> rooms;
				lock (m_kRooms) rooms = new List<Room>(m_kRooms);
				Send(s, Packet.eType.eSRV_CHANNEL_ROOM_LIST, w =>
				{
					w.Write((short)rooms.Count);
					foreach (Room room in rooms) { w.Write(room.Number); w.Write((byte)1); w.Write(room.SeedMoney); WriteString(w, room.Title); WriteString(w, room.Owner); }
				});
				Send(s, Packet.eType.eSRV_CHANNEL_USER_LIST, w => { w.Write((short)1); w.Write((byte)0); w.Write(s.Account.GameMoney); WriteString(w, s.Account.Nick); });
				Send(s, Packet.eType.eSRV_CHANNEL_UPDATE_USER, w => { w.Write((byte)0); w.Write((byte)0); w.Write(s.Account.GameMoney); w.Write(0L); WriteString(w, s.Account.Nick); });
				break;
			}
			case Packet.eType.eCLI_MAKE_ROOM_REQ:
			case Packet.eType.eCLI_QUICK_JOIN_ROOM_REQ:
			{
				byte gameType = r.ReadByte(), roomType = r.ReadByte();
				string title = r.BaseStream.Position < r.BaseStream.Length ? ReadString(r) : "";
				Room room = null;
				lock (m_kRooms)
				{
					if (type == (short)Packet.eType.eCLI_QUICK_JOIN_ROOM_REQ)
						room = m_kRooms.Find(k => k.GameType == gameType && k.RoomType == roomType);
					if (room == null && type == (short)Packet.eType.eCLI_MAKE_ROOM_REQ)
					{
						room = new Room { Number = (short)(m_kRooms.Count + 1), Title = title, Owner = s.Account.Nick, GameType = gameType, RoomType = roomType };
						m_kRooms.Add(room);
					}
				}
				if (type == (short)Packet.eType.eCLI_QUICK_JOIN_ROOM_REQ)
					Send(s, Packet.eType.eSRV_QUICK_JOIN_ROOM_REPLY, w =>
					{
						w.Write(room == null ? (byte)1 : (byte)0);
						if (room != null) { w.Write(roomType); w.Write((short)15000); w.Write((short)10000); }
					});
				else
					Send(s, Packet.eType.eSRV_CHANNEL_UPDATE_ROOM, w =>
					{
						w.Write((byte)0); w.Write(room.Number); w.Write((byte)1); w.Write((int)room.SeedMoney);
						WriteString(w, room.Title); WriteString(w, room.Owner);
					});
				if (room != null) { s.Room = room; SendRoomStatus(s); }
				break;
			}
			case Packet.eType.eCLI_JOIN_ROOM_REQ:
			{
				short number = r.ReadInt16();
				Room room;
				lock (m_kRooms) room = m_kRooms.Find(k => k.Number == number);
				if (room == null)
				{
					Send(s, Packet.eType.eSRV_QUICK_JOIN_ROOM_REPLY, w => w.Write((byte)1));
					break;
				}
				s.Room = room;
				Send(s, Packet.eType.eSRV_ROOM_JOINED, w => WriteUser(w, s));
				SendRoomStatus(s);
				break;
			}
			case Packet.eType.eCLI_LEFT_ROOM_REQ:
				Send(s, Packet.eType.eSRV_LEFT_ROOM_REPLY, w => { w.Write(s.Seat); w.Write((byte)0); });
				s.Room = null;
				break;
			case Packet.eType.eCLI_PLAY_START_REPLY:
				Send(s, Packet.eType.eSRV_DEAL_USER_CARD, w => { w.Write((byte)1); w.Write((byte)10); });
				Send(s, Packet.eType.eSRV_MG_PLAY_CARD_SUPPLY, w =>
				{
					w.Write(s.Seat); w.Write((sbyte)0);
					for (int i = 0; i < 18; ++i) w.Write(Card());
					for (int i = 0; i < 6; ++i) w.Write((byte)(i % 2));
					w.Write((byte)3); w.Write((byte)4);
				});
				Send(s, Packet.eType.eSRV_MG_CHOICE_BOSS_CARD, w => { w.Write((byte)10); for (int i = 0; i < 10; ++i) w.Write(Card()); });
				Send(s, Packet.eType.eSRV_CHOICE_CARD_REQ, w => w.Write((ushort)10000));
				break;
			case Packet.eType.eCLI_CHOICE_CARD_REPLY:
			{
				byte drop = r.ReadByte(), boss = r.ReadByte();
				Send(s, Packet.eType.eSRV_CHOICE_CARD, w => { w.Write(s.Seat); w.Write(drop); w.Write(boss); w.Write(Card()); });
				Send(s, Packet.eType.eSRV_CHANGE_CARD_REQ, w => { w.Write((byte)1); w.Write(s.Seat); w.Write((ushort)8000); });
				break;
			}
			case Packet.eType.eCLI_CHANGE_CARD_REPLY:
			{
				byte flags = r.ReadByte();
				Send(s, Packet.eType.eSRV_CHANGE_CARD, w =>
				{
					w.Write(s.Seat); w.Write(s.Seat); w.Write((ushort)8000); w.Write(flags);
					for (int i = 0; i < 8; ++i) if ((flags & (1 << i)) != 0) w.Write(Card());
				});
				Send(s, Packet.eType.eSRV_USER_BETTING_START, w => { w.Write(s.Seat); w.Write((ushort)0x1F); w.Write((ushort)10); });
				break;
			}
			case Packet.eType.eCLI_USER_BETTING:
			{
				byte index = r.ReadByte();
				Room room = s.Room;
				long bet = room == null ? 0 : room.SeedMoney * (long)(index + 1);
				if (room != null) room.Pan += bet;
				long pan = room == null ? 0 : room.Pan;
				Send(s, Packet.eType.eSRV_USER_BETTING_END, w => { w.Write(s.Seat); w.Write(index); w.Write(pan); w.Write(bet); });
				Send(s, Packet.eType.eSRV_GAME_RESULT, w => { w.Write(s.Seat); w.Write((byte)1); w.Write((byte)1); w.Write((byte)7); w.Write(false); });
				Send(s, Packet.eType.eSRV_JACKPOT_MONEY, w => { w.Write(pan * 10); w.Write(pan); });
				Send(s, Packet.eType.eSRV_EVENT_REWARD, w => { w.Write(s.Seat); w.Write((short)1); w.Write(pan / 10); });
				break;
			}
			case Packet.eType.eCLI_MG_SELECT_HAND_CARD:
			case Packet.eType.eCLI_MG_SELECT_PAN_CARD:
			{
				byte card = r.ReadByte(), wish = r.ReadByte();
				Send(s, Packet.eType.eSRV_MG_COMMAND, w => { w.Write(type == (short)Packet.eType.eCLI_MG_SELECT_HAND_CARD ? (byte)1 : (byte)2); w.Write(card); w.Write(wish); });
				break;
			}
			case Packet.eType.eCLI_MG_CHOICE_DIALOG_REQ:
			{
				byte dlg = r.ReadByte(), card = r.ReadByte(), result = r.ReadByte();
				Send(s, Packet.eType.eSRV_MG_CHOICE_DIALOG_REPLY, w => { w.Write(dlg); w.Write(card); w.Write(result); w.Write(s.Seat); w.Write(Card()); w.Write(Card()); });
				break;
			}
			default:
				break;	// heart beat, channel left, deal completed: no reply
			}
		}
	}
}
