using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

/// <summary>
/// Client socket of the card-game server. The owner calls Update each frame: it reads what has
/// arrived, splits it into packets by the Int16 size at the head of each, queues them with the
/// locally made ones (Register2RecvQ) and hands each to its processor by Packet.eType.
/// </summary>
public class ACSSocket
{
	public delegate void ProcHandler( Packet.eType eType, IPacketProc kProc );

	/// <summary>
	/// Called after a processor has read its packet, with the processor that holds what it read.
	/// </summary>
	public ProcHandler		m_kOnProcessed;

	private TcpClient		m_kClient;
	private NetworkStream	m_kStream;
	private RecvPacket		m_kRecvPacket	= new RecvPacket();		// bytes as they arrive
	private RecvPacket		m_kProcPacket	= new RecvPacket();		// the packet being processed
	private Queue< byte[] >	m_kRecvQ		= new Queue< byte[] >();
	private ARandom			m_kSendSeq		= new ARandom();
	private bool			m_bSendSeq		= false;
	private Dictionary< short, IPacketProc >	m_kProcs = new Dictionary< short, IPacketProc >();

	public ACSSocket()
	{
		m_kRecvPacket.m_kSocket = this;
		m_kProcPacket.m_kSocket = this;

		Register( Packet.eType.SOCKET_NETWORK_STATUS,		new t_NETWORK_STATUS() );
		Register( Packet.eType.eSRV_LOGIN_REPLY,			new srv_LOGIN_REPLY() );
		Register( Packet.eType.eSRV_BROADCAST_MESSAGE,		new srv_BROADCAST_MESSAGE() );
		Register( Packet.eType.eSRV_BANK_TRADE_REPLY,		new srv_BANK_TRADE_REPLY() );
		Register( Packet.eType.eSRV_CHANNEL_ROOM_LIST,		new srv_CHANNEL_ROOM_LIST() );
		Register( Packet.eType.eSRV_CHANNEL_USER_LIST,		new srv_CHANNEL_USER_LIST() );
		Register( Packet.eType.eSRV_CHANNEL_UPDATE_USER,	new srv_CHANNEL_UPDATE_USER() );
		Register( Packet.eType.eSRV_CHANNEL_UPDATE_ROOM,	new srv_CHANNEL_UPDATE_ROOM() );
		Register( Packet.eType.eSRV_QUICK_JOIN_ROOM_REPLY,	new srv_QUICK_JOIN_ROOM_REPLY() );
		Register( Packet.eType.eSRV_LEFT_ROOM_REPLY,		new srv_LEFT_ROOM_REPLY() );
		Register( Packet.eType.eSRV_ROOM_JOINED,			new srv_ROOM_JOINED() );
		Register( Packet.eType.eSRV_ROOM_STATUS,			new srv_ROOM_STATUS() );
		Register( Packet.eType.eSRV_PLAY_START_REQ,			new srv_PLAY_START_REQ() );
		Register( Packet.eType.eSRV_DEAL_USER_CARD,			new srv_DEAL_USER_CARD() );
		Register( Packet.eType.eSRV_CHOICE_CARD_REQ,		new srv_CHOICE_CARD_REQ() );
		Register( Packet.eType.eSRV_CHOICE_CARD,			new srv_CHOICE_CARD() );
		Register( Packet.eType.eSRV_CHANGE_CARD_REQ,		new srv_CHANGE_CARD_REQ() );
		Register( Packet.eType.eSRV_CHANGE_CARD,			new srv_CHANGE_CARD() );
		Register( Packet.eType.eSRV_USER_BETTING_START,		new srv_USER_BETTING_START() );
		Register( Packet.eType.eSRV_USER_BETTING_END,		new srv_USER_BETTING_END() );
		Register( Packet.eType.eSRV_GAME_RESULT,			new srv_GAME_RESULT() );
		Register( Packet.eType.eSRV_EVENT_REWARD,			new srv_EVENT_REWARD() );
		Register( Packet.eType.eSRV_JACKPOT_MONEY,			new srv_JACKPOT_MONEY() );
		Register( Packet.eType.eSRV_MG_PLAY_CARD_SUPPLY,	new srv_MG_PLAY_CARD_SUPPLY() );
		Register( Packet.eType.eSRV_MG_CHOICE_BOSS_CARD,	new srv_MG_CHOICE_BOSS_CARD() );
		Register( Packet.eType.eSRV_MG_CHOICE_DIALOG_REPLY,	new srv_MG_CHOICE_DIALOG_REPLY() );
		Register( Packet.eType.eSRV_MG_COMMAND,				new srv_MG_COMMAND() );
	}

	private void Register( Packet.eType eType, IPacketProc kProc ) { m_kProcs[ (short)eType ] = kProc; }

	/// <summary>
	/// Connects to the server; the status (connect or disconnect) is queued as a local packet.
	/// </summary>
	public bool Connect( string stHost, int iPort )
	{
		ACSSocket kSelf = this;
		try
		{
			m_kClient = new TcpClient();
			m_kClient.NoDelay = true;
			m_kClient.Connect( stHost, iPort );
			m_kStream = m_kClient.GetStream();
		}
		catch ( SocketException e )
		{
			Packet.LogWarning( "ACSSocket::Connect() " + stHost + ":" + iPort + " " + e.Message );
			m_kClient = null;
			t_NETWORK_STATUS.Send( ref kSelf, t_NETWORK_STATUS.eStatus.NETWORK_STATUS_DISCONNECT );
			return false;
		}
		m_bSendSeq = false;
		t_NETWORK_STATUS.Send( ref kSelf, t_NETWORK_STATUS.eStatus.NETWORK_STATUS_CONNECT );
		return true;
	}

	public void Close()
	{
		if ( null == m_kClient )
			return;
		m_kClient.Close();
		m_kClient = null;
		m_kStream = null;
		ACSSocket kSelf = this;
		t_NETWORK_STATUS.Send( ref kSelf, t_NETWORK_STATUS.eStatus.NETWORK_STATUS_DISCONNECT );
	}

	/// <summary>
	/// Seeds the sequence numbers written into the header of every later packet sent.
	/// </summary>
	public void InitSendSeq( uint dwSeed )
	{
		m_kSendSeq.Init( dwSeed );
		m_bSendSeq = true;
	}

	public void SendStart( byte[] pbyData, int iSize )
	{
		if ( null == m_kStream )
		{
			Packet.LogWarning( "ACSSocket::SendStart() not connected" );
			return;
		}
		if ( m_bSendSeq && iSize >= Packet.HEADER_SIZE )
		{
			short nSeq = (short)m_kSendSeq.Get();
			pbyData[4] = (byte)nSeq;
			pbyData[5] = (byte)( nSeq >> 8 );
		}
		m_kStream.Write( pbyData, 0, iSize );
	}

	/// <summary>
	/// Queues a whole packet as if it had been received.
	/// </summary>
	public void Register2RecvQ( byte[] pbyData )
	{
		m_kRecvQ.Enqueue( pbyData );
	}

	/// <summary>
	/// Reads what has arrived, then processes every queued packet. Returns how many were processed.
	/// </summary>
	public int Update()
	{
		Receive();
		int iCount = 0;
		while ( m_kRecvQ.Count > 0 )
		{
			Process( m_kRecvQ.Dequeue() );
			++iCount;
		}
		return iCount;
	}

	private void Receive()
	{
		try
		{
			while ( null != m_kStream && m_kStream.DataAvailable )
			{
				RecvPacket k = m_kRecvPacket;
				int iRead = m_kStream.Read( k.m_pbyData, k.m_iRecvBytes, k.m_pbyData.Length - k.m_iRecvBytes );
				if ( iRead <= 0 )
					break;
				k.m_iRecvBytes += iRead;

				// Split off every whole packet; a part of one stays at the front for the next read.
				while ( k.m_iRecvBytes >= 2 )
				{
					k.m_nPacketSize = BitConverter.ToInt16( k.m_pbyData, 0 );
					if ( k.m_nPacketSize < Packet.HEADER_SIZE || k.m_nPacketSize > Packet.MAX_PACKET_SIZE )
					{
						Packet.LogError( "ACSSocket::Receive() bad packet size " + k.m_nPacketSize );
						k.m_iRecvBytes = 0;
						Close();
						return;
					}
					if ( k.m_iRecvBytes < k.m_nPacketSize )
						break;
					byte[] pbyPacket = new byte[ k.m_nPacketSize ];
					Buffer.BlockCopy( k.m_pbyData, 0, pbyPacket, 0, k.m_nPacketSize );
					m_kRecvQ.Enqueue( pbyPacket );
					k.m_iRecvBytes -= k.m_nPacketSize;
					Buffer.BlockCopy( k.m_pbyData, k.m_nPacketSize, k.m_pbyData, 0, k.m_iRecvBytes );
				}
			}
			if ( null != m_kClient && m_kClient.Client.Poll( 0, SelectMode.SelectRead ) && 0 == m_kClient.Available )
			{
				Packet.Log( "ACSSocket::Receive() the server closed the connection" );
				Close();
			}
		}
		catch ( IOException e )
		{
			Packet.LogWarning( "ACSSocket::Receive() " + e.Message );
			Close();
		}
	}

	private void Process( byte[] pbyPacket )
	{
		RecvPacket k = m_kProcPacket;
		Buffer.BlockCopy( pbyPacket, 0, k.m_pbyData, 0, pbyPacket.Length );
		k.m_nPacketSize = (short)pbyPacket.Length;
		short nType = BitConverter.ToInt16( pbyPacket, 2 );

		IPacketProc kProc;
		if ( ! m_kProcs.TryGetValue( nType, out kProc ) )
		{
			Packet.LogWarning( "ACSSocket::Process() no processor for packet type 0x" + nType.ToString( "X" ) );
			return;
		}
		k.m_kReader.BaseStream.Position = Packet.HEADER_SIZE;
		ACSSocket kSelf = this;
		try
		{
			kProc.Proc( ref kSelf, ref k.m_kReader, k.m_nPacketSize );
		}
		catch ( EndOfStreamException )
		{
			Packet.LogError( "ACSSocket::Process() packet 0x" + nType.ToString( "X" ) + " is shorter than its layout" );
		}
		if ( null != m_kOnProcessed )
			m_kOnProcessed( (Packet.eType)nType, kProc );
	}
}
