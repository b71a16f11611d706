/*
 * Builds and parses the binary packets of a client network protocol. Every packet starts with a
 * six-byte header of three little-endian shorts (size, type, sequence). The cli_ structs expose a
 * static Send that fills a MemoryStream through a BinaryWriter and hands both to
 * Packet.SendStream. The srv_ structs implement IPacketProc, whose Proc starts reading at the
 * first body field. Readers must take fields in exactly the order the sender wrote them, since
 * nothing in a body marks field boundaries. t_NETWORK_STATUS instead patches its own size and
 * passes the bytes to the socket's Register2RecvQ.
 */
using UnityEngine;
using System;
using System.IO;

//////////////////////////////////////////////////////////////

public struct t_NETWORK_STATUS : IPacketProc
{
	///
	public enum eStatus : byte
	{
		/// <summary>
		/// Sent as a single byte; later members count up from 1, so INVALID_VERSION is 5.
		/// </summary>
		NETWORK_STATUS_CONNECT 		= 1,
		NETWORK_STATUS_ACCEPTED,
		NETWORK_STATUS_DISCONNECT,
		NETWORK_STATUS_DERVERDEAD,
		NETWORK_STATUS_INVALID_VERSION,
	}

	//------------------------------------------------
	public static void Send(ref ACSSocket kSocket, eStatus eResultStatus)
	{
		MemoryStream	kStream = new MemoryStream();
		BinaryWriter	kWriter = new BinaryWriter(kStream);

		kWriter.Write((short)0);						// 0	: Packet Size
		kWriter.Write((short)Packet.eType.SOCKET_NETWORK_STATUS);	// 	: Packet Type
		kWriter.Write((short)0);						// 	: Sequence #

		// The body is this one status byte, so the whole packet is 6 + 1 = 7 bytes.
		kWriter.Write((byte)eResultStatus);

		// Write Packet Size
		short nPacketSize = (short)kStream.Position;
		// Rewinds to offset 0 to overwrite the zero size with the real length, 7; the position
		// left after this write does not matter because ToArray copies the whole buffer.
		kWriter.Seek( 0, SeekOrigin.Begin );
		kWriter.Write( nPacketSize );
		Packet.DebugString( "sizeof( t_NETWORK_STATUS ) = " + nPacketSize );

		byte[] bData = kStream.ToArray();

		// The bytes go to the socket's Register2RecvQ, not through Packet.SendStream.
		kSocket.Register2RecvQ(bData);
	}

	//------------------------------------------------
	public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, short nPacketSize)
	{
	}
}

//////////////////////////////////////////////////////////////

public struct cli_PACKET_HEADER
{
	//------------------------------------------------
	public static void Send( ref ACSSocket kSocket, Packet.eType ePacketType )
	{
		MemoryStream kStream = new MemoryStream();
		BinaryWriter kWriter = new BinaryWriter( kStream );

		// This packet is header only, with no body; size and sequence are written as zero here.
		kWriter.Write( (short)0 );				// packet size
		kWriter.Write( (short)ePacketType );		// packet type
		kWriter.Write( (short)0 );				// sequence

		Packet.SendStream( ref kSocket, ref kStream, ref kWriter );
	}
}

//////////////////////////////////////////////////////////////
public struct cli_LOGIN_REQ
{
	// 접속한 클라이언트의 버젼
	// 접속한 게임의 종류
	// 아이디 문자열
	// 비밀번호 문자열
	private const int	__CLIENT_VERSION = 10;
	/// <summary>
	/// Exclusive upper bound for the integer Random.Range below, so the chosen index runs from 0 to
	/// 10.
	/// </summary>
	private const int	__MAX_AVATAR_IMAGE_COUNT = 11;
	private const int	__CLI_GB = 49;	// 맞고

	/// <summary>
	/// Static, so each Send overwrites the index chosen by the previous call.
	/// </summary>
	private static byte m_byAvatarIndex = 0x00;

	private static uint	m_dwVersion = __CLIENT_VERSION;
	private static byte m_byGameClient	= __CLI_GB;	// 클라이언트의 게임 종류

	//------------------------------------------------
	public static void Send( ref ACSSocket kSocket, string stID, string stPW, byte byGameNum )
	{
		MemoryStream kStream = new MemoryStream();
		BinaryWriter kWriter = new BinaryWriter( kStream );

		kWriter.Write( (short)0 );			// packet size
		kWriter.Write( (short)Packet.eType.eCLI_LOGIN_REQ );	// packet type
		kWriter.Write( (short)0 );			// sequence

		// 아바타 번호 결정
		m_byAvatarIndex = (byte)UnityEngine.Random.Range( 0, __MAX_AVATAR_IMAGE_COUNT );
		// Body layout: avatar byte at offset 6, game number at 7, four-byte version at 8 to 11,
		// client type byte at 12, then the ID and password strings from offset 13.
		kWriter.Write( m_byAvatarIndex );

		kWriter.Write( byGameNum );		// 게임 넘버
		// Written as a 4-byte uint. The value sent is this field, which starts at __CLIENT_VERSION.
		kWriter.Write( m_dwVersion );			// 비젼 정보
		kWriter.Write( m_byGameClient );		// 게임 종류 정보

		// append postion
		Packet.AppendString( ref kWriter, ref stID );
		Packet.AppendString( ref kWriter, ref stPW );

		Packet.SendStream(ref kSocket, ref kStream, ref kWriter );
	}
}

//////////////////////////////////////////////////////////////

public struct srv_LOGIN_REPLY : IPacketProc
{
	public enum eResult : byte
	{ 
		eRESULT_OK			= 0x00,

		eRESULT_DB_ERROR	= 0x01,
		eRESULT_ID_NOT_FOUND= 0x02,
		eRESULT_INVALID_PASSWORD =0x03,

		eRESULT_ALREADY_LOGIN=0x04,
		eRESULT_TIME_OVER	= 0x05,
		eRESULT_CHECK_TIME	= 0x06, // 패스워드 변경 기간

		eRESULT_INVALID_VERSION = 0x07, // cCAUTION_VERSION

		eRESULT_SERVER_FULL = 0x08,

		// 어떠한 사유로 블럭당한 ID 입니다. 로그인 실패
		eRESULT_BLOCKED_ID	= 0x09,	// cCAUTION_BLOCK_ID

		// 잘못된 접속입니다.
		eRESULT_INVALID_CONNECT = 0x0a,	// cCAUTION_INVALID_CONNECT
	}

	eResult		m_eResult;

	uint		m_dwID;		
	byte		m_byAvatarIndex;
	long		m_biGameMoney;
	long		m_biBankMoney;

	// 닉네임
	string		m_stNick;

	//------------------------------------------------
	public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, short nPacketSize) 
	{
		// The result byte is always read first; the remaining fields are read only for eRESULT_OK.
		m_eResult	= (eResult)kReader.ReadByte();

		Packet.DebugString("\nRecv srv_LOGIN_REPLY...." + m_eResult );

		switch( m_eResult )
		{
		case eResult.eRESULT_OK: 			
			// Read in wire order: four-byte ID, avatar byte, two eight-byte money values, then the
			// nickname string, so 21 fixed bytes come before the string.
			m_dwID			= kReader.ReadUInt32();
			m_byAvatarIndex = kReader.ReadByte();
			m_biGameMoney	= kReader.ReadInt64();
			m_biBankMoney	= kReader.ReadInt64();
			m_stNick		= Packet.ReadString( ref kReader );

			// The received ID is passed to InitSendSeq, so the socket's send sequence is set up
			// only by a successful login reply.
			kSocket.InitSendSeq( m_dwID );

			break;

		case eResult.eRESULT_TIME_OVER:
			break;

		case eResult.eRESULT_ALREADY_LOGIN:
			break;

		case eResult.eRESULT_SERVER_FULL:
			break;

		case eResult.eRESULT_DB_ERROR:
			break;

		case eResult.eRESULT_ID_NOT_FOUND:
			break;
 
		case eResult.eRESULT_INVALID_PASSWORD:
			break;

		case eResult.eRESULT_CHECK_TIME:
			break;

		case eResult.eRESULT_INVALID_CONNECT:
			break;

		// Reached for INVALID_VERSION (0x07), BLOCKED_ID (0x09) and any byte outside the enum,
		// since those have no case; for example 0x07 formats the code as 7.
		default:
			string stConnectFail = string.Format( "로그인 실패 입니다. - 오류 코드[ [ff0000]{0:}[-] ]", (int)m_eResult );
			break;
		}
	}
}

//////////////////////////////////////////////////////////////

public struct cli_BANK_TRADE_REQ
{
	//------------------------------------------------
	public static void Send( ref ACSSocket kSocket, long biMoveMoney )
	{
		MemoryStream kStream = new MemoryStream();
		BinaryWriter kWriter = new BinaryWriter( kStream );

		kWriter.Write( (short)0 );							// packet size
		kWriter.Write( (short)Packet.eType.eCLI_BANK_TRADE_REQ );	// packet type
		kWriter.Write( (short)0 );							// sequence
		// Eight-byte signed amount, so the packet is 6 + 8 = 14 bytes.
		kWriter.Write( biMoveMoney );						// move money

		Packet.SendStream( ref kSocket, ref kStream, ref kWriter );
	}
}

//////////////////////////////////////////////////////////////

public struct srv_BANK_TRADE_REPLY : IPacketProc
{
	byte m_byResult;
	long m_biGameMoney;		// 입출금후 게임 머니
	long m_biBankMoney;		// 입출금후 은행 머니

	//------------------------------------------------
	public void Proc( ref ACSSocket kSocket, ref BinaryReader kReader, short nPacketSize )
	{
		Packet.DebugString( "\nRecv srv_BANK_TRADE_REPLY...." );

		// The body is one result byte followed by the game and bank balances, 17 bytes in this
		// order.
		m_byResult = kReader.ReadByte();
		m_biGameMoney = kReader.ReadInt64();
		m_biBankMoney = kReader.ReadInt64();
	}
}

//////////////////////////////////////////////////////////////

public struct srv_BROADCAST_MESSAGE : IPacketProc
{
	//------------------------------------------------
	public void Proc( ref ACSSocket kSocket, ref BinaryReader kReader, short nPacketSize )
	{
		Packet.DebugString( "\nRecv srv_BROADCAST_MESSAGE...." );

		// Reading the string moves the reader past the message.
		string stMsg = Packet.ReadString( ref kReader );
	}
}

//////////////////////////////////////////////////////////////

public struct cli_XXX_ROOM_REQ
{
	//------------------------------------------------
	public static void Send( ref ACSSocket kSocket, Packet.eType ePacketType, byte byGameType, byte byRoomType, string stRoomTitle )
	{
		MemoryStream kStream = new MemoryStream();
		BinaryWriter kWriter = new BinaryWriter( kStream );

		// Write Packet Size
		kWriter.Write( (short)0 );					// packet size
		// The type is chosen by the caller, so one body layout serves several room requests.
		kWriter.Write( (short)ePacketType );			// packet type
		kWriter.Write( (short)0 );					// sequence

		kWriter.Write( byGameType   );
		kWriter.Write( byRoomType   );

		// With a null title the body ends after the two type bytes; with a title it continues with
		// the string.
		if(stRoomTitle != null)
		{
			Packet.AppendString( ref kWriter, ref stRoomTitle );
		}

		Packet.SendStream( ref kSocket, ref kStream, ref kWriter );
	}
}

//////////////////////////////////////////////////////////////

public struct cli_JOIN_ROOM_REQ
{
	//------------------------------------------------
	public static void Send( ref ACSSocket kSocket, Packet.eType ePacketType, int iRoomNum )
	{
		MemoryStream kStream = new MemoryStream();
		BinaryWriter kWriter = new BinaryWriter( kStream );

		// Write Packet Size
		kWriter.Write( (short)0 );					// packet size
		kWriter.Write( (short)ePacketType );		// packet type
		kWriter.Write( (short)0 );					// Sequence Number

		// The cast keeps only the low 16 bits, so for example 70000 is sent as 4464.
		kWriter.Write( (short)iRoomNum );

		Packet.SendStream( ref kSocket, ref kStream, ref kWriter );
	}
}

//////////////////////////////////////////////////////////////

public struct srv_CHANNEL_ROOM_LIST : IPacketProc
{
	short	m_nRoomCount;

	//------------------------------------------------
	public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, short nPacketSize) 
	{
		Packet.DebugString( "\nRecv srv_CHANNEL_ROOM_LIST...." );

		// The count is a signed short; zero or a negative value skips the loop and reads no
		// records.
		m_nRoomCount = kReader.ReadInt16();

		tagChannelRoom kRoom;
		// One instance is reused, so each Read overwrites the previous record and only the last
		// one remains; the loop is still needed to move the reader over every record.
		kRoom = new tagChannelRoom();

		for( int i = 0 ; i < m_nRoomCount; i++ )
		{
			kRoom.Read( ref kReader );
		}
	}
}
/// <summary>
/// One room record: room number, user count and seed money, then title and owner strings, so 5
/// fixed bytes come before the strings.
/// </summary>
struct tagChannelRoom
{
	public short	m_nRoomNum;
	public byte 	m_byUserCnt;
	public short 	m_nSeedMoney;
	public string	m_stTitle;
	public string	m_stOwner;

	//------------------------------------------------
	public void Read( ref BinaryReader kReader )
	{
		m_nRoomNum		= kReader.ReadInt16();
		m_byUserCnt		= kReader.ReadByte();
		m_nSeedMoney	= kReader.ReadInt16();
		m_stTitle 		= Packet.ReadString( ref kReader );
		m_stOwner 		= Packet.ReadString( ref kReader );
	}
}

//////////////////////////////////////////////////////////////

public struct srv_CHANNEL_USER_LIST : IPacketProc
{
	short m_nUserCount;

	//------------------------------------------------
	public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, short nPacketSize) 
	{
		Packet.DebugString( "\nRecv srv_CHANNEL_USER_LIST...." );

		m_nUserCount = kReader.ReadInt16();

		tagChannelUser kUser;
		// A single instance is reused and overwritten on each pass, as in srv_CHANNEL_ROOM_LIST.
		kUser = new tagChannelUser();

		for( int i = 0 ; i < m_nUserCount; i++ )	
		{
			kUser.Read( ref kReader );
		}
	}
}
/// <summary>
/// One user record: mode byte and eight-byte game money, then the nickname, so 9 fixed bytes come
/// before the string.
/// </summary>
struct tagChannelUser
{
	public byte		m_byMode;		//PlayerInfo.ePlayerMode	m_byMode
	public long		m_biGameMoney;
	public string 	m_stNick;

	//------------------------------------------------
	public void Read( ref BinaryReader kReader )
	{
		m_byMode		= kReader.ReadByte();
		m_biGameMoney	= kReader.ReadInt64();
		m_stNick 		= Packet.ReadString( ref kReader );
	}
}
