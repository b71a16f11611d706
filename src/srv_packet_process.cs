/*
 * Decodes each server message body field by field into a handler type, and builds client messages
 * for sending. The Proc methods read from the passed BinaryReader in wire order, so the reads must
 * match the server's layout exactly. Because strings are length-prefixed, a later field can be
 * reached only by reading every field before it. Values land in the handler's fields or in
 * discarded locals. Each Send builds a fresh MemoryStream, writes the three-short header with a
 * zero size, appends the body and passes the stream to Packet.SendStream, which fills in the size.
 */
using UnityEngine;
using System.IO;

using System;

/// <summary>
/// Fixed 8-byte prefix (action 1, room number 2, user count 1, room money 4); what follows depends
/// on the action.
/// </summary>
public struct srv_CHANNEL_UPDATE_ROOM : IPacketProc
{
    enum eAction : byte
    {
        eACTION_ADD			= 0,
        eACTION_SUB			= 1,
        eACTION_MOD_USERCNT = 2,
        eACTION_MOD_OWNER	= 3,
    };

    eAction m_eAction;
    short m_nRoomNum;
    byte m_byUserCount;
    int m_iRoomMoney;

    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_CHANNEL_UPDATE_ROOM....");
        m_eAction = (eAction)kReader.ReadByte();
        m_nRoomNum = kReader.ReadInt16();
        m_byUserCount = kReader.ReadByte();
        m_iRoomMoney = kReader.ReadInt32();

        // ADD carries the title and owner nick, MOD_OWNER only the nick, and SUB and MOD_USERCNT
        // nothing more. A byte outside 0..3 matches no case, so nothing further is read.
        switch(m_eAction)
        {
        case eAction.eACTION_ADD:
            {
                // Kept only in locals and dropped; reading them still moves the reader past both
                // strings.
                string strRoomTitle = Packet.ReadString(ref kReader);
                string strOwnerNick = Packet.ReadString(ref kReader);
            }
            break;

        case eAction.eACTION_SUB:
            break;

        case eAction.eACTION_MOD_USERCNT:
            break;

        case eAction.eACTION_MOD_OWNER:
            {
                string strOwnerNick = Packet.ReadString(ref kReader);
            }
            break;
        }
    }
};

/// <summary>
/// Unlike the room update, the action does not change the layout: 18 fixed bytes (1+1+8+8), then
/// the nickname string, read for every action.
/// </summary>
public struct srv_CHANNEL_UPDATE_USER : IPacketProc
{
    enum eAction : byte
    {
        eACTION_ADD	        = 0,
        eACTION_SUB	        = 1,
        eACTION_MODIFY      = 2,
    };

    eAction m_eAction;
    byte 	m_byUserMode;		// gamer 
    long 	m_biUserMoney;
    long 	m_biJackMoney;
    string	m_stNick;

    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_CHANNEL_UPDATE_USER....");
        m_eAction = (eAction)kReader.ReadByte();
        m_byUserMode = kReader.ReadByte();
        m_biUserMoney = kReader.ReadInt64();
        m_biJackMoney = kReader.ReadInt64();
        m_stNick = Packet.ReadString(ref kReader);
    }
};

public struct srv_QUICK_JOIN_ROOM_REPLY : IPacketProc
{
    // 서버가 이 member variable를 모두 seq 순으로 전송
    enum eResult : byte
    {
        eRESULT_OK			= 0,        // 정상
        eRESULT_ROOMS_FULL	= 1,		// 방 없음.
        eRESULT_OUT_OF_MONEY= 2,		// 돈 없음.

        /// <summary>
        /// Implicit values continue from 2: NOT_AVAILABLE is 3, DUP_OFFICE 4, DUP_IP 5.
        /// </summary>
        eRESULT_NOT_AVAILABLE,			// 운영중에는 게임 사용을 금지
        eRESULT_DUP_OFFICE,				// 사무실 동일 IP 허용 안함.
        eRESULT_DUP_IP,					// IP 동일시 경고메시지 
    };

    eResult     m_eResult;
    byte        m_byRoomType;
    short       m_nTIME_DEAL;
    short       m_nTIME_DROP;

    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        m_eResult = (eResult)kReader.ReadByte(); 
        Packet.DebugString("\nRecv srv_QUICK_JOIN_ROOM_REPLY...." + m_eResult);

        Color txtColor = Color.white;
        // Only OK is followed by more data, the room type and two timers (5 bytes). Every other
        // result, including unknown bytes, ends after the result byte.
        switch(m_eResult)
        {
        case eResult.eRESULT_OK:
            m_byRoomType	= kReader.ReadByte();
            m_nTIME_DEAL	= kReader.ReadInt16();
            m_nTIME_DROP	= kReader.ReadInt16();
            break;

        case eResult.eRESULT_ROOMS_FULL:
            break;

        case eResult.eRESULT_OUT_OF_MONEY:
            break;

        case eResult.eRESULT_DUP_OFFICE:
        case eResult.eRESULT_DUP_IP:
            break;

        case eResult.eRESULT_NOT_AVAILABLE:
            break;

        default:
            break;

        }
    }
};

/// <summary>
/// One seat record: 20 fixed bytes (1+1+1+8+8+1), then the nickname string. A nick "ab" makes the
/// record 25 bytes, an empty one 23.
/// </summary>
internal struct tagRoomUser
{
    public byte 	m_bySeatNum;	// 0 ~ 7
    public byte		m_byPlayStatus;	
    public byte		m_byAvatarIndex;
    public long		m_biGameMoney;	
    public long		m_biEarnMoney;
    public byte		m_byCardFlags;
    public string   m_stUserNick;

    /// <summary>
    /// Overwrites this instance's fields in place; because the type is a struct, calling it on a
    /// local changes only that local.
    /// </summary>
    public void Read(ref BinaryReader kReader)
    {
        m_bySeatNum		= kReader.ReadByte();
        m_byPlayStatus	= kReader.ReadByte();
        m_byAvatarIndex	= kReader.ReadByte();
        m_biGameMoney	= kReader.ReadInt64();
        m_biEarnMoney	= kReader.ReadInt64();
        m_byCardFlags	= kReader.ReadByte();
        m_stUserNick = Packet.ReadString(ref kReader);
    }
};

public struct srv_ROOM_STATUS : IPacketProc
{
    byte			m_byGameIndex;
    byte 			m_byMySeatNo;
    long 			m_biMyGameMoney;
    byte 			m_byUserCount;
    byte			m_byRoomType;
    long            m_biPanMoney;		// 총상금
    byte            m_byRounding;
    short			m_nRoomNum;
	
    /// <summary>
    /// 23 fixed bytes (1+1+8+1+1+8+1+2), then m_byUserCount seat records, then the room title. With
    /// two users named "ab" and "", the records take 25 + 23 bytes before the title.
    /// </summary>
    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_ROOM_STATUS....");
        m_byGameIndex	= kReader.ReadByte();
        m_byMySeatNo	= kReader.ReadByte();
        m_biMyGameMoney = kReader.ReadInt64();
        m_byUserCount	= kReader.ReadByte();
        m_byRoomType	= kReader.ReadByte();
        m_biPanMoney    = kReader.ReadInt64();
        m_byRounding	= kReader.ReadByte();
        m_nRoomNum      = kReader.ReadInt16();

        // One record is reused, each Read overwriting the last, so after the loop it holds only
        // the final seat and nothing is kept past Proc. A count of 0 skips straight to the title.
        tagRoomUser kUser = new tagRoomUser();
        for(int i=0; i<m_byUserCount; i++)
        {
            kUser.Read(ref kReader);
        }
	    

        string title = Packet.ReadString(ref kReader);
    }
};

/// <summary>
/// The body is a single seat record, parsed into a local and not stored.
/// </summary>
public struct srv_ROOM_JOINED : IPacketProc
{
    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_ROOM_JOINED....");

        tagRoomUser kUser = new tagRoomUser();
        kUser.Read(ref kReader);
    }
};

public struct srv_LEFT_ROOM_REPLY : IPacketProc
{
    enum eResult : byte
    {
        eRESULT_EXIT_OK		  = 0,
    
        eRESULT_EXIT_RESERVED = 1,	//S 방장 예약모드로 전환		 
        eRESULT_MOVE_RESERVED = 2,	//S 이동 예약			
        eRESULT_MOVE_OK		  = 3,	//S 이동 예약			
        eRESULT_EXIT_CANCEL   = 4,	//방장 예약취소됨!!
    };

    byte 	m_bySeatNum;
    eResult	m_eResult;
    /// <summary>
    /// Two bytes: seat number first, then the result code.
    /// </summary>
    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_LEFT_ROOM_REPLY....");
        m_bySeatNum  = kReader.ReadByte();
        m_eResult  = (eResult)kReader.ReadByte();

    }
};

//--------------------------------------------------
public struct srv_PLAY_START_REQ : IPacketProc
{
    uint m_dwActiveGamerFlag;   // bit mask for active gamer
    int m_iSeedMoney;           // 시드머니
    byte m_byBossSeatNum;
    short m_nJacktEvent;
    /// <summary>
    /// 11 bytes: 4-byte active mask, 4-byte seed money, boss seat, then a 2-byte event value.
    /// </summary>
    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_PLAY_START_REQ....");

        m_dwActiveGamerFlag	= kReader.ReadUInt32();
        m_iSeedMoney        = kReader.ReadInt32();
        m_byBossSeatNum = kReader.ReadByte();
        m_nJacktEvent   = kReader.ReadInt16();
    }
};

//--------------------------------------------------
public struct srv_DEAL_USER_CARD : IPacketProc
{
    byte m_byUserCount;
    byte m_byDealCount;
    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_DEAL_USER_CARD....");
        m_byUserCount = kReader.ReadByte();
        m_byDealCount = kReader.ReadByte();
    }
};

//--------------------------------------------------
public struct srv_CHOICE_CARD_REQ : IPacketProc
{
    ushort m_wUserTime;

    /// <summary>
    /// Unlike the change-card handlers, this timer is stored as received, with no SERVER_DELAY_TIME
    /// adjustment.
    /// </summary>
    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_CHOICE_CARD_REQ....");

        m_wUserTime = kReader.ReadUInt16();
    }
};

//--------------------------------------------------
public struct cli_CHOICE_CARD_REPLY
{
    /// <summary>
    /// Sends 8 bytes in total: the 6-byte header with type 0x214, then the drop slot and boss slot,
    /// one byte each; SendStream writes 8 into the size.
    /// </summary>
    public static void Send(ref ACSSocket kSocket, 
                            byte byDropCardSlot, byte byBossCardSlot)
    {
        Packet.DebugString("\nSend cli_CHOICE_CARD_REPLY....");
        MemoryStream stream	= new MemoryStream();
        BinaryWriter writer	= new BinaryWriter(stream);

        // Header layout is size, type, then a zero field. The size is written as 0 here and
        // patched by SendStream once the body length is known.
        writer.Write((short)0);
        writer.Write((short)Packet.eType.eCLI_CHOICE_CARD_REPLY);
        writer.Write((short)0);
        writer.Write(byDropCardSlot);
        writer.Write(byBossCardSlot);

        Packet.SendStream(ref kSocket, ref stream, ref writer);
    }
}

//--------------------------------------------------
public struct srv_CHOICE_CARD : IPacketProc
{
    byte	m_bySeatNum;
    byte	m_byDropCardSlot;
    byte	m_byBossCardSlot;
    byte	m_byBossCardsIndex;

    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_CHOICE_CARD....");
        m_bySeatNum		= kReader.ReadByte();
        m_byDropCardSlot 	= kReader.ReadByte();
        m_byBossCardSlot 	= kReader.ReadByte();
        m_byBossCardsIndex 	= kReader.ReadByte();
    }
};


//--------------------------------------------------
public struct srv_CHANGE_CARD_REQ : IPacketProc
{
    byte m_byChangeTurn;
    byte m_bySeatNum;
    ushort m_wUserTime;

    /// <summary>
    /// Four bytes: turn, seat, then the ushort timer that is adjusted below.
    /// </summary>
    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_CHANGE_CARD_REQ....");

        m_byChangeTurn = kReader.ReadByte();
        m_bySeatNum = kReader.ReadByte();
        m_wUserTime = kReader.ReadUInt16();
        // Takes SERVER_DELAY_TIME (1000) off the timer to allow for delay. An unsigned value below
        // it wraps around, so for example 500 becomes 65036.
        m_wUserTime -= Packet.SERVER_DELAY_TIME;
    }
};

//--------------------------------------------------
public struct cli_CHANGE_CARD_REPLY
{
    /// <summary>
    /// Same header as the choice reply but with type 0x231, then one flags byte: 7 bytes, so 7 is
    /// patched into the size.
    /// </summary>
    public static void Send(ref ACSSocket kSocket, byte bySlotFlags)
    {
        MemoryStream stream	= new MemoryStream();
        BinaryWriter writer	= new BinaryWriter(stream);

        writer.Write((short)0);
        writer.Write((short)Packet.eType.eCLI_CHANGE_CARD_REPLY);
        writer.Write((short)0);
        writer.Write(bySlotFlags);

        Packet.SendStream(ref kSocket, ref stream, ref writer);

    }
}

//--------------------------------------------------
public class srv_CHANGE_CARD : IPacketProc
{
    byte	m_bySeatNum;
    byte	m_byNextSeatNum;
    ushort	m_wUserTime;
    byte	m_bySlotFlags;
    /// <summary>
    /// ReadBytes replaces this array rather than filling it, so after Proc its length equals the
    /// bytes that were left, which need not be 4. When none are left, the earlier array stays.
    /// </summary>
    byte[] m_byCardIndex		= new byte[4];	

    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_CHANGE_CARD....");
        m_bySeatNum		= kReader.ReadByte();
        m_byNextSeatNum = kReader.ReadByte();
        m_wUserTime 	= kReader.ReadUInt16();
        m_bySlotFlags 	= kReader.ReadByte();

        // Remaining bytes are measured against nPacketSize, so only this packet's card indices are read.
        int nBytesLeft = (int)(nPacketSize - kReader.BaseStream.Position);
        // For example, with nPacketSize 13 and the reader at 9, the last 4 bytes become the card
        // indices. A zero or negative remainder skips the read.
        if( nBytesLeft > 0 )
        {
            m_byCardIndex = kReader.ReadBytes(nBytesLeft);
        }
        // Same adjustment as in the change request, with the same wraparound when the value is
        // under it.
        m_wUserTime -= Packet.SERVER_DELAY_TIME;
    }
};

//--------------------------------------------------
public struct srv_USER_BETTING_START : IPacketProc
{
    byte	m_bySeatNum;		// 유저 machin
    ushort	m_wAvailbleBettingFlag;
    ushort	m_wAvailbleBettingSec;

    /// <summary>
    /// 5 bytes: the seat, then two ushorts for the betting flag and time.
    /// </summary>
    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_USER_BETTING_START....");
        m_bySeatNum		= kReader.ReadByte();
        m_wAvailbleBettingFlag = kReader.ReadUInt16();
        m_wAvailbleBettingSec  = kReader.ReadUInt16();
    }
};

//--------------------------------------------------
public struct srv_USER_BETTING_END : IPacketProc
{
    byte	m_bySeatNum;		// 유저 machin
    byte	m_byBettingIndex;
    long	m_biTotalPandon;
    long	m_biAccmulatedRaceMoney;

    /// <summary>
    /// 18 bytes: seat, betting index, then two 8-byte money values.
    /// </summary>
    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_USER_BETTING_END....");
        m_bySeatNum      = kReader.ReadByte();
        m_byBettingIndex        = kReader.ReadByte();
        m_biTotalPandon	        = kReader.ReadInt64();
        m_biAccmulatedRaceMoney	= kReader.ReadInt64();
    }
};

//--------------------------------------------------
public struct cli_USER_BETTING
{
    /// <summary>
    /// 7 bytes: the header with type 0x282 plus the one betting-index byte.
    /// </summary>
    public static void Send(ref ACSSocket kSocket, byte byBettingIndex)
    {
        MemoryStream stream	= new MemoryStream();
        BinaryWriter writer	= new BinaryWriter(stream);

        writer.Write((short)0);
        writer.Write((short)Packet.eType.eCLI_USER_BETTING);
        writer.Write((short)0);
        writer.Write(byBettingIndex);

        Packet.SendStream(ref kSocket, ref stream, ref writer);

    }
}

//--------------------------------------------------
public class tagUserCardResult
{
	public long	m_biUserMoney;		//  게임종료시 현재 유저의 게임머니 금액
	public byte	m_bySeatNum;
	public byte	m_byCardCount;
	public byte[] m_byCardIndex = new byte[7];	//  7장까지 출력가능

    /// <summary>
    /// 17 bytes every time: 7 card bytes are read whatever m_byCardCount says, and the read
    /// replaces the preallocated array.
    /// </summary>
    public void Read(ref BinaryReader kReader)
    {
        m_biUserMoney   = kReader.ReadInt64();
        m_bySeatNum     = kReader.ReadByte();
        m_byCardCount   = kReader.ReadByte();
        m_byCardIndex   = kReader.ReadBytes(7);
    }
}

//--------------------------------------------------
public class srv_GAME_RESULT : IPacketProc
{
	public	byte		m_byWinnerIdx;
	public	byte		m_byWinnerFlags;
	
	public	byte		m_byUserCount;
	public	byte		m_byMaxCardCount;
	public  bool        m_bAllDie;

	/// <summary>
	/// Five bytes; ReadBoolean takes one byte and treats any nonzero value as true.
	/// </summary>
	public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_GAME_RESULT....");
        m_byWinnerIdx		= kReader.ReadByte();
        m_byWinnerFlags	= kReader.ReadByte();
        m_byUserCount	    = kReader.ReadByte();
        m_byMaxCardCount	= kReader.ReadByte();
        m_bAllDie           = kReader.ReadBoolean();

    }
};

//--------------------------------------------------
public struct srv_EVENT_REWARD : IPacketProc
{
    byte    m_byUserSeat;
    Int16    m_nEventType;
    long    m_biRewardMoney;

    /// <summary>
    /// 11 bytes (1+2+8). Its type value is the GP_SC_JACKPOT_EVENT code, 0x292.
    /// </summary>
    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_EVENT_REWARD....");

        m_byUserSeat = kReader.ReadByte();
        m_nEventType = kReader.ReadInt16();
        m_biRewardMoney = kReader.ReadInt64();
    }
};

//--------------------------------------------------
public struct srv_JACKPOT_MONEY : IPacketProc
{
    long m_biBigJackpotMoney;
    long m_biSmallJackpotMoney;
    /// <summary>
    /// Two 8-byte amounts, 16 bytes in all.
    /// </summary>
    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_JACKPOT_MONEY....");
        m_biBigJackpotMoney = kReader.ReadInt64();
        m_biSmallJackpotMoney = kReader.ReadInt64();
    }
};

//--------------------------------------------------
public class srv_MG_CHOICE_BOSS_CARD : IPacketProc
{
    const int m_iCardCount = 10;
	byte	        			m_byWaitSec;
    byte[]                      m_byCards = new byte[m_iCardCount];

    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_CHOICE_BOSS_CARD....");
        m_byWaitSec = kReader.ReadByte();
        // ReadBytes replaces the 10-byte array; if the stream ends sooner, it returns a shorter
        // one instead of throwing.
        m_byCards = kReader.ReadBytes(m_iCardCount);
    }
};


//--------------------------------------------------
public class srv_MG_PLAY_CARD_SUPPLY : IPacketProc
{
    byte            	m_byBossSeatNum;
    sbyte    	        m_cMissionIndex;      
    byte[]            	m_byMyCards             = new byte[10];
    byte[]              m_byBadakCards          = new byte[8];
    byte[]            	m_byMissionData    = new byte[6];

    /// <summary>
    /// 20 fixed bytes: boss seat, signed mission index, 10 m_byMyCards, 8 m_byBadakCards. A
    /// negative mission index ends the body there; otherwise 6 mission bytes and the rest of the
    /// packet follow.
    /// </summary>
    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_PLAY_CARD_SUPPLY....");
        m_byBossSeatNum = kReader.ReadByte();
        m_cMissionIndex = kReader.ReadSByte();      
        m_byMyCards = kReader.ReadBytes(10);
        m_byBadakCards = kReader.ReadBytes(8);

        byte[] byUserBerry = null;
        int iBerryCount = 0;
        // Mission bytes are written into the existing m_byMissionData, not a new array, so a
        // negative index leaves the previous message's values in place.
        if (m_cMissionIndex >= 0)
        {
            for (int i = 0; i < 6; i++)
            {
                m_byMissionData[i] = kReader.ReadByte();
                // Counts nonzero entries: mission bytes 3,0,1,0,0,2 give iBerryCount 3. The count
                // and byUserBerry are locals and are dropped when Proc returns.
                if (m_byMissionData[i] > 0)
                {
                    iBerryCount++;
                }
            }

            // As in srv_CHANGE_CARD, the remaining length is bounded by the packet size, so the
            // read stops at this packet's end.
            int nBytesLeft = (int)(nPacketSize - kReader.BaseStream.Position);
            if (nBytesLeft > 0)
            {
                byUserBerry = kReader.ReadBytes(nBytesLeft);
            }
        }
    }
};

//--------------------------------------------------
public struct cli_MG_SELECT_XXX_CARD
{
    /// <summary>
    /// bFromHand picks type 0x2A3 (hand) or 0x2A4 (pan). The 8-byte message is otherwise the same:
    /// header, card index, wish index.
    /// </summary>
    public static void Send(ref ACSSocket kSocket, bool bFromHand, 
                            byte byCardIndex, byte byWishIndex)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);

        writer.Write((short)0);
        if (bFromHand == true)
        {
            writer.Write((short)Packet.eType.eCLI_MG_SELECT_HAND_CARD);
        }
        else
        {
            writer.Write((short)Packet.eType.eCLI_MG_SELECT_PAN_CARD);
        }
        writer.Write((short)0);
        writer.Write(byCardIndex);
        writer.Write(byWishIndex);

        Packet.SendStream(ref kSocket, ref stream, ref writer);
    }
}

//--------------------------------------------------
public struct cli_MG_CHOICE_DIALOG_REQ
{
    /// <summary>
    /// 9 bytes: the header with type 0x2A5, then dialog type, card index and result.
    /// </summary>
    public static void Send(ref ACSSocket kSocket, 
                            byte byDlgType, byte byCardIndex, byte byResult)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);

        writer.Write((short)0);
        writer.Write((short)Packet.eType.eCLI_MG_CHOICE_DIALOG_REQ);
        writer.Write((short)0);
        writer.Write(byDlgType);
        writer.Write(byCardIndex);
        writer.Write(byResult);

        Packet.SendStream(ref kSocket, ref stream, ref writer);
    }
}

//--------------------------------------------------
public class srv_MG_CHOICE_DIALOG_REPLY : IPacketProc
{
    byte m_byDlgType;
    byte m_byCardIndex;
    byte m_byResult;
    byte m_bySeatNum;
    byte m_byShakeCards1;
    byte m_byShakeCards2;

    /// <summary>
    /// Six one-byte fields, read in the order the server writes them.
    /// </summary>
    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, 
                     Int16 nPacketSize)
    {
        Packet.DebugString("\nRecv srv_MG_CHOICE_DIALOG_REPLY....");
        m_byDlgType = kReader.ReadByte();
        m_byCardIndex = kReader.ReadByte();
        m_byResult = kReader.ReadByte();
        m_bySeatNum = kReader.ReadByte(); //0에서 7
        m_byShakeCards1 = kReader.ReadByte(); // 첫 번째 진화 카드 실패시 임시로 board에 놓는 카드 인덱스
        m_byShakeCards2 = kReader.ReadByte(); // 두 번째 진화 카드 실패시 임시로 오른쪽#화투 자리에 필살기로 놓는 카드 인덱스
    }
}

//--------------------------------------------------
public class srv_MG_COMMAND : IPacketProc
{
    /// <summary>
    /// Reads no bytes and stores nothing, so the reader stays where the caller left it.
    /// </summary>
    public void Proc(ref ACSSocket kSocket, ref BinaryReader kReader,
                        Int16 nPacketSize)
    {
    }
}
