/*
 * Sets the wire format used by the message code: two-byte type codes in eType, the 6-byte header,
 * the 4096-byte receive buffer and a length-prefixed string layout. A sender writes a header with
 * a placeholder size, appends the body and calls SendStream, which patches in the size and hands
 * the bytes to the socket. Receivers read bodies through a BinaryReader, and ReadString consumes
 * exactly what AppendString writes. The log helpers forward to Unity's Debug console.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;

//---------------------------------------------------
public class Packet
{
	/// <summary>
	/// Size, type and a zero field. The senders in the process code write these as three shorts
	/// before each body.
	/// </summary>
	public const int		HEADER_SIZE		 = 6;
	/// <summary>
	/// Length of each RecvPacket buffer, and so the most bytes its reader can reach.
	/// </summary>
	public const int		MAX_PACKET_SIZE	= (1<<12); // 4KB, 4096
    /// <summary>
    /// Subtracted from the ushort timers of the change-card messages; see the wraparound notes
    /// there.
    /// </summary>
    public const int        SERVER_DELAY_TIME = 1000;


    /// <summary>
    /// Backed by short so each code fills the two-byte type field. Most values carry a GP_ or MG_
    /// name plus an e-prefixed alias. Several request and reply names share a value (0x1B, 0x105,
    /// 0x107, 0x202, 0x213, 0x214, 0x231), so the number alone does not give the direction, and
    /// ToString on such a value may return any of its names.
    /// </summary>
    public enum eType : short
    {
        SOCKET_NETWORK_STATUS         = 0,

        // 라운지 패킷
        GP_SC_BROADCAST_MESSAGE       = 0x02,
        eSRV_BROADCAST_MESSAGE = GP_SC_BROADCAST_MESSAGE,

        GP_KEEP_ALIVE = 0x03,
        eCLI_HEART_BEAT				= GP_KEEP_ALIVE,

        GP_CS_USER_LOGIN_REQ2         = 0x12,
        eCLI_LOGIN_REQ = GP_CS_USER_LOGIN_REQ2,

        GP_SC_LOGIN_REPLY             = 0x01,
        eSRV_LOGIN_REPLY = GP_SC_LOGIN_REPLY,


        GP_CS_BANK_TRADE_REQ		 = 0x1B, //27
        eCLI_BANK_TRADE_REQ = GP_CS_BANK_TRADE_REQ,

        GP_SC_BANK_TRADE_REPLY		 = 0x1B, //27
        eSRV_BANK_TRADE_REPLY = GP_SC_BANK_TRADE_REPLY,


        GP_CS_CHANNEL_JOIN_REQ        = 0x81,
        eCLI_CHANNEL_JOIN_REQ = GP_CS_CHANNEL_JOIN_REQ,

        GP_CS_CHANNEL_LEFT_REQ        = 0x82,
        eCLI_CHANNEL_LEFT_REQ = GP_CS_CHANNEL_LEFT_REQ,

        GP_SC_CHANNEL_ROOM_LIST		 = 0x92,	// 146
        eSRV_CHANNEL_ROOM_LIST = GP_SC_CHANNEL_ROOM_LIST,

        GP_SC_CHANNEL_USER_LIST		 = 0x93,	// 147
        eSRV_CHANNEL_USER_LIST = GP_SC_CHANNEL_USER_LIST, // 로비에 있는 사용자 리스트

        GP_SC_CHANNEL_UPDATE_USER     = 0x94,
        eSRV_CHANNEL_UPDATE_USER = GP_SC_CHANNEL_UPDATE_USER,

        GP_SC_CHANNEL_UPDATE_ROOM     = 0x95,
        eSRV_CHANNEL_UPDATE_ROOM = GP_SC_CHANNEL_UPDATE_ROOM,


        GP_CS_MAKE_ROOM_REQ         = 0x103,
        eCLI_MAKE_ROOM_REQ = GP_CS_MAKE_ROOM_REQ,

        GP_CS_JOIN_ROOM_REQ			= 0x104,
        eCLI_JOIN_ROOM_REQ = GP_CS_JOIN_ROOM_REQ,

        GP_CS_QUICK_JOIN_ROOM_REQ	    = 0x105,
        eCLI_QUICK_JOIN_ROOM_REQ = GP_CS_QUICK_JOIN_ROOM_REQ,
        GP_SC_QUICK_JOIN_ROOM_REPLY	    = 0x105,
        eSRV_QUICK_JOIN_ROOM_REPLY = GP_SC_QUICK_JOIN_ROOM_REPLY,

        GP_CS_LEFT_ROOM_REQ			    = 0x107,
        eCLI_LEFT_ROOM_REQ = GP_CS_LEFT_ROOM_REQ,
        GP_SC_LEFT_ROOM_REPLY		    = 0x107,
        eSRV_LEFT_ROOM_REPLY = GP_SC_LEFT_ROOM_REPLY,

        GP_SC_ROOM_JOINED				= 0x108,
        eSRV_ROOM_JOINED = GP_SC_ROOM_JOINED,

        GP_SC_ROOM_STATUS			= 0x109,
        eSRV_ROOM_STATUS = GP_SC_ROOM_STATUS,
        

        GP_SC_PLAY_START_REQ        = 0x202,
        GP_CS_PLAY_START_REPLY      = 0x202,
        eSRV_PLAY_START_REQ = GP_SC_PLAY_START_REQ,
        eCLI_PLAY_START_REPLY = GP_CS_PLAY_START_REPLY,

        GP_SC_DEAL_USER_CARD        = 0x213,
        GP_CS_DEAL_COMPLETED        = 0x213,
        eSRV_DEAL_USER_CARD = GP_SC_DEAL_USER_CARD,
        eCLI_DEAL_COMPLETED = GP_CS_DEAL_COMPLETED,

        GP_SC_CHOICE_CARD_REQ       = 0x214,
        GP_CS_CHOICE_CARD_REPLY     = 0x214,
        eSRV_CHOICE_CARD_REQ = GP_SC_CHOICE_CARD_REQ,
        eCLI_CHOICE_CARD_REPLY = GP_CS_CHOICE_CARD_REPLY,

        GP_SC_CHOICE_CARD           = 0x215,
        eSRV_CHOICE_CARD = GP_SC_CHOICE_CARD,

        GP_SC_CHANGE_CARD_REQ       = 0x231,
        GP_CS_CHANGE_CARD_REPLY     = 0x231,
        eSRV_CHANGE_CARD_REQ = GP_SC_CHANGE_CARD_REQ,
        eCLI_CHANGE_CARD_REPLY = GP_CS_CHANGE_CARD_REPLY,

        GP_SC_CHANGE_CARD           = 0x232,
        eSRV_CHANGE_CARD = GP_SC_CHANGE_CARD,

        GP_SC_CHANGE_SELF_CARD           = 0x233,
        eSRV_CHANGE_SELF_CARD = GP_SC_CHANGE_SELF_CARD,


        GP_SC_USER_BETTING_START    = 0x281,
        eSRV_USER_BETTING_START = GP_SC_USER_BETTING_START,

        GP_CS_USER_BETTING          = 0x282,
        eCLI_USER_BETTING = GP_CS_USER_BETTING,

        GP_SC_USER_BETTING_END      = 0x283,
        eSRV_USER_BETTING_END = GP_SC_USER_BETTING_END,


        GP_SC_GAME_RESULT           = 0x291,
        eSRV_GAME_RESULT = GP_SC_GAME_RESULT,

        GP_SC_JACKPOT_EVENT         = 0x292,
        eSRV_EVENT_REWARD = GP_SC_JACKPOT_EVENT,

        GP_SC_JACKPOT_MONEY         = 0x293,
        eSRV_JACKPOT_MONEY = GP_SC_JACKPOT_MONEY,


        //---------------------------------
        // 맞고용
        MG_SC_PLAY_CARD_SUPPLY      = 0x2A1,
        eSRV_MG_PLAY_CARD_SUPPLY = MG_SC_PLAY_CARD_SUPPLY,

        MG_SC_CHOICE_BOSS_CARDS     = 0x2A2,
        eSRV_MG_CHOICE_BOSS_CARD = MG_SC_CHOICE_BOSS_CARDS,

        MG_CS_SELECT_HAND_CARD     = 0x2A3,
        eCLI_MG_SELECT_HAND_CARD = MG_CS_SELECT_HAND_CARD,

        MG_CS_SELECT_PAN_CARD     = 0x2A4,
        eCLI_MG_SELECT_PAN_CARD = MG_CS_SELECT_PAN_CARD,

        MG_CS_CHOICE_DIALOG_REQ     = 0x2A5,
        eCLI_MG_CHOICE_DIALOG_REQ = MG_CS_CHOICE_DIALOG_REQ,

        MG_SC_CHOICE_DIALOG_REPLY        = 0x2A6,
        eSRV_MG_CHOICE_DIALOG_REPLY = MG_SC_CHOICE_DIALOG_REPLY,

        MG_SC_COMMAND        = 0x2A7,
        eSRV_MG_COMMAND = MG_SC_COMMAND,
    };



    public Packet()
	{
	}
	
	//---------------------------------------------------
	public static void DebugString(string stText)
	{
        Debug.Log(stText);
	}
	
	//---------------------------------------------------
	public static void Log(string stText)
	{
        Debug.Log(stText);
	}
	
	//---------------------------------------------------
	public static void LogWarning(string stText)
	{
        Debug.LogWarning(stText);
	}
	
	//---------------------------------------------------
	public static void LogError(string stText)
	{
        Debug.LogError(stText);
	}
	
	/// <summary>
	/// kStream.Position must sit at the end of the message, since it becomes the size, header
	/// included. For cli_CHOICE_CARD_REPLY, 6 header bytes plus 2 slot bytes give 8, which is
	/// written over the leading placeholder. The cast keeps only 16 bits.
	/// </summary>
	public static void SendStream(ref ACSSocket kSocket, ref MemoryStream kStream, ref BinaryWriter kWriter)
	{
		Int16 packetSize	= (Int16)kStream.Position;
		kWriter.Seek(0, SeekOrigin.Begin);
		kWriter.Write(packetSize);
		
		// ToArray copies the whole stream regardless of Position, so seeking back to patch the
		// size does not cut off the body.
		byte[] buffer = kStream.ToArray();
        kSocket.SendStart(buffer, buffer.Length);
	}
	
	/// <summary>
	/// Reads an Int16 byte length, that many UTF-8 bytes, and one terminator byte. A length of zero
	/// or less returns empty and consumes the 2 length bytes and the terminator.
	/// </summary>
	public static string ReadString( ref BinaryReader kReader)
	{
        // Example: bytes 02 00 68 69 00 yield "hi" and consume 5 bytes; BinaryReader reads the
        // length little-endian.
        Int16 size = kReader.ReadInt16();
		if( 0 >= size )
		{
            kReader.ReadByte(); // skip NULL ;
            return string.Empty;
		}

        // Decoded as UTF-8 here, so the encoding the reader was built with plays no part.
        byte[] btext = kReader.ReadBytes(size);
        string text = System.Text.Encoding.UTF8.GetString(btext);

        kReader.ReadByte(); // skip NULL ;

        return text;
	}
	
	/// <summary>
	/// The length counts UTF-8 bytes, not characters, so a Hangul syllable counts as 3. An empty
	/// string becomes 00 00 00, which ReadString's zero branch reads back. A null stValue throws on
	/// Length, and the ref value is only read.
	/// </summary>
	public static void AppendString(ref BinaryWriter kWriter, ref string stValue)
	{
		if( 0 < stValue.Length )
		{
            byte[] btext = System.Text.Encoding.UTF8.GetBytes(stValue);
            Int16 length = (Int16) btext.Length;
            Debug.Log("AppendString  " + kWriter.BaseStream.Position + " : " + length);
			kWriter.Write( length );
            kWriter.Write(btext);
		}
        else		// write 0
		{
			Int16		zero = 0;
			kWriter.Write( zero );
		}
		kWriter.Write( (byte)0);		// NULL string
	}

};

//---------------------------------------------------
public class RecvPacket
{
    public ACSSocket m_kSocket;
    public int      m_iRecvBytes;
	public Int16	m_nPacketSize;
	public byte[]	m_pbyData;
    public BinaryReader m_kReader;

	public RecvPacket()
	{
        // The MemoryStream wraps this array without copying, so bytes placed in m_pbyData are what
        // m_kReader reads, and the stream cannot grow past it.
        m_pbyData       = new byte[Packet.MAX_PACKET_SIZE];
		m_nPacketSize	= 0;
        m_kReader       = new BinaryReader(new MemoryStream(m_pbyData), System.Text.Encoding.ASCII);
    }
};

//---------------------------------------------------
public class SendPacket
{
    public int		m_iOffset;
    public int		m_iSize;
    public byte[]	m_pbyData;

    public SendPacket()
    {
    }
};
