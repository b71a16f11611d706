using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// The game core: it holds the tables and the player's state and carries out the rules. Scripts read
/// it through GetValue (Const.eValueType codes) and change it through Action (Const.ACTION codes);
/// AGameMain advances it with Update and shows what changed. Resources are indexed 0 money,
/// 1 resource_0, 2 resource_1 and 3 cash; a ruins and floor pair is packed as ruins * 1000 + floor.
/// </summary>
public class ANativePlugIn
{
	public enum eCSV { UTYPE = Const.CConst.eTABLE_UNIT }
	public enum eUTYPE { TYPE = Const.tblUNIT.eI_UNIT_TYPE }
	public enum eNetExternUnit { eGET_UNIT_INFO = Const.eValueType.eUNIT_INFO }
	public enum eTableIdx { Common_db = Const.CConst.eTABLE_MAP, Servants_db = Const.eValueType.eITEM_INFO }
	/// <summary>Columns of the Map table: per expedition, the skill's value per level.</summary>
	public enum eCommon_db { AttSkill_Value = 1, DefSkill_Value, MaxHpSkill_Value, CriSkill_Value, AvdSkill_Value }

	public const int eRUINS_COUNT		= 8;
	public const int eEQUIP_SLOTS		= 8;
	const int eMAX_FLOOR_LEVEL			= 5;
	public const int eCASH				= 3;
	public const int eRESULT_CASHLESS	= -88;

	// building columns past those Const.tblRUINS names
	const int eBUILD_UNLOCK_TIME		= 19;
	const int eBUILD_MONSTER_INTERVAL	= 20;
	const int eFLOOR_STORE_SECONDS		= 120;		// a floor stores this many seconds of its output
	const int eVIP_LEVELS				= 5;
	static readonly int[] ms_iVipNeed	= { 0, 100, 275, 575, 1200, 3250 };	// cash bought for each VIP level

	//------------------------------------------------------------------------------------------
	#region Tables
	static string[][][] ms_kTables = new string[ 8 ][][];

	/// <summary>
	/// Reads a table of comma separated values (a "quoted" field may hold commas); row 0 is the
	/// header row of every table.
	/// </summary>
	public static bool LoadCSV( byte[] pbyData, int iSize, int iTable )
	{
		if( null == pbyData || iTable < 0 || iTable >= ms_kTables.Length )
		{
			return false;
		}
		string stText = Encoding.UTF8.GetString( pbyData, 0, iSize ).TrimStart( '\uFEFF' );
		var kRows = new List<string[]>();
		foreach( string stLine in stText.Split( '\n' ) )
		{
			string st = stLine.TrimEnd( '\r' );
			if( st.Length > 0 )
			{
				kRows.Add( Localization.SplitCsv( st ) );
			}
		}
		ms_kTables[ iTable ] = kRows.ToArray();
		return kRows.Count > 0;
	}

	public static int CSVRowCount( int iTable )
	{
		return null == ms_kTables[ iTable ] ? 0 : ms_kTables[ iTable ].Length;
	}

	/// <summary>
	/// The row's field; with iKeyRuins 0 or more, iRow counts only the rows whose column 2 holds
	/// that ruins number. A missing row or column gives "".
	/// </summary>
	static string Field( int iTable, int iRow, int iCol, int iKeyRuins )
	{
		string[][] kRows = ms_kTables[ iTable ];
		if( null == kRows || iRow < 0 )
		{
			return string.Empty;
		}
		if( iKeyRuins >= 0 )
		{
			string stKey = iKeyRuins.ToString();
			for( int i = 1; i < kRows.Length; ++i )
			{
				if( kRows[ i ].Length > 2 && kRows[ i ][ 2 ].Trim() == stKey && 0 == iRow-- )
				{
					return iCol < kRows[ i ].Length ? kRows[ i ][ iCol ].Trim() : string.Empty;
				}
			}
			return string.Empty;
		}
		if( iRow >= kRows.Length || iCol >= kRows[ iRow ].Length )
		{
			return string.Empty;
		}
		return kRows[ iRow ][ iCol ].Trim();
	}

	public static int CSVInt( int iTable, int iRow, int iCol, int iKeyRuins = -1 )
	{
		int i;
		return int.TryParse( Field( iTable, iRow, iCol, iKeyRuins ), NumberStyles.Integer, CultureInfo.InvariantCulture, out i ) ? i : 0;
	}

	public static string CSVStr( int iTable, int iRow, int iCol )
	{
		return Field( iTable, iRow, iCol, -1 );
	}

	static int Building( int iRuins, Const.tblRUINS eCol ) { return CSVInt( Const.CConst.eTABLE_BUILDING, 0, (int)eCol, iRuins ); }
	static int Building( int iRuins, int iCol ) { return CSVInt( Const.CConst.eTABLE_BUILDING, 0, iCol, iRuins ); }
	static int Unit( int iUnitNum, Const.tblUNIT eCol ) { return CSVInt( Const.CConst.eTABLE_UNIT, iUnitNum, (int)eCol ); }
	static int Item( int iItemNum, Const.tblITEM eCol ) { return CSVInt( Const.CConst.eTABLE_ITEM, iItemNum, (int)eCol ); }

	/// <summary>The row of the unit whose key (column 0) is stKey, or 0.</summary>
	static int FindUnit( string stKey )
	{
		for( int i = 1; i < CSVRowCount( Const.CConst.eTABLE_UNIT ); ++i )
		{
			if( CSVStr( Const.CConst.eTABLE_UNIT, i, (int)Const.tblUNIT.eS_KEY ) == stKey )
			{
				return i;
			}
		}
		return 0;
	}

	public static int GetTrainUnit( int iRuins )
	{
		return FindUnit( Field( Const.CConst.eTABLE_BUILDING, 0, (int)Const.tblRUINS.eS_TRAIN_TARGET, iRuins ) );
	}

	/// <summary>How many floors a ruins has: its limit depth, one for the base.</summary>
	public static int GetFloorCount( int iRuins )
	{
		return Math.Max( 1, Building( iRuins, Const.tblRUINS.eI_LIMIT_DEPTH ) );
	}

	/// <summary>The item in a ruins' equipment slot: the item row naming the ruins' unit and the slot.</summary>
	public static int GetEquipItemNum( int iRuins, int iSlot )
	{
		string stUnit = CSVStr( Const.CConst.eTABLE_UNIT, GetTrainUnit( iRuins ), (int)Const.tblUNIT.eS_KEY );
		for( int i = 1; i < CSVRowCount( Const.CConst.eTABLE_ITEM ); ++i )
		{
			if( CSVStr( Const.CConst.eTABLE_ITEM, i, (int)Const.tblITEM.eS_UNIT_KEY ) == stUnit && Item( i, Const.tblITEM.eI_EUIP_SLOT ) == iSlot )
			{
				return i;
			}
		}
		return 0;
	}
	#endregion

	//------------------------------------------------------------------------------------------
	#region State
	class tagFloor
	{
		public bool		m_bOpen;
		public int		m_iLevel;
		public double	m_dStored;
		public int		m_iMonster;			// unit number of the monster there, 0 for none
		public int		m_iMonsterHP;
		public bool		m_bItemBox;
	}

	class tagRuins
	{
		public bool		m_bLocked = true;
		public long		m_lUnlockEnd;		// ticks; 0 when no unlock runs
		public int		m_iCompletedKm;
		public int		m_iTrained;
		public int		m_iTraining;
		public List<int>	m_kPaidKm = new List<int>();	// the camp level each queued unit paid at, oldest first
		public long		m_lTrainEnd;		// ticks at which the unit in training is done
		public double	m_dHeroHP = -1;		// -1: full; heals at the base over eHERO_HEAL_SECONDS
		public int[]	m_iGrades = new int[ eEQUIP_SLOTS ];
		public tagFloor[]	m_kFloors;
	}

	static tagRuins[]	ms_kRuins;
	static int[]		ms_iRes			= new int[ 4 ];
	static int			ms_iUserLevel	= 1;
	static int			ms_iUserExp;
	static int			ms_iVipCash;
	static int[]		ms_iInven		= new int[ 0 ];
	static int[]		ms_iAchiveAcc	= new int[ 0 ];
	static int[]		ms_iAchiveFlags	= new int[ 0 ];
	static long			ms_lLastUpdate;
	static long			ms_lNextMonster;
	static System.Random	ms_kRandom = new System.Random();

	static tagRuins Ruins( int iRuins ) { return iRuins >= 0 && iRuins < eRUINS_COUNT ? ms_kRuins[ iRuins ] : null; }
	static tagFloor Floor( int iRuins, int iFloor )
	{
		tagRuins k = Ruins( iRuins );
		return null == k || iFloor < 1 || iFloor > k.m_kFloors.Length ? null : k.m_kFloors[ iFloor - 1 ];
	}

	/// <summary>
	/// A new player: some money and cash, the first camp open with three trained units and its first
	/// five floors dug, one worker on each and a monster on the first, as the tutorial starts; every
	/// other camp locked.
	/// </summary>
	static void NewGame()
	{
		ms_kRuins = new tagRuins[ eRUINS_COUNT ];
		for( int r = 0; r < eRUINS_COUNT; ++r )
		{
			tagRuins k = ms_kRuins[ r ] = new tagRuins();
			k.m_kFloors = new tagFloor[ GetFloorCount( r ) ];
			for( int f = 0; f < k.m_kFloors.Length; ++f )
			{
				k.m_kFloors[ f ] = new tagFloor();
			}
		}
		ms_kRuins[ 0 ].m_bLocked = false;
		ms_kRuins[ 1 ].m_bLocked = false;
		for( int f = 1; f <= Math.Min( 5, ms_kRuins[ 1 ].m_kFloors.Length ); ++f )
		{
			OpenFloor( 1, f );
		}
		ms_kRuins[ 1 ].m_iTrained = 3;
		ms_iRes = new int[] { 1000, 500, 200, 30 };
		ms_iUserLevel	= 1;
		ms_iUserExp		= 0;
		ms_iVipCash		= 0;
		ms_iInven		= new int[ Math.Max( 1, CSVRowCount( Const.CConst.eTABLE_ITEM ) ) ];
		ms_iAchiveAcc	= new int[ Math.Max( 1, CSVRowCount( Const.CConst.eTABLE_ACHIEVEMENT ) ) ];
		ms_iAchiveFlags	= new int[ ms_iAchiveAcc.Length ];
		ms_lLastUpdate	= DateTime.Now.Ticks;
		ms_lNextMonster	= 0;
		ms_kUnits		= new List< tagUnit >();
		ms_kEvents		= new List< int[] >();
		ms_iNextUnitId	= 1;
		ms_kExpeditions	= new List< tagExpedition >();
		ms_iExpedCounts	= new int[ eRUINS_COUNT ];
		ms_iSkillLevels	= new int[ Math.Max( 1, CSVRowCount( Const.CConst.eTABLE_MAP ) ) ];
		ms_iSkillExps	= new int[ ms_iSkillLevels.Length ];
		SummonMonster( 1, 1, false );
	}

	static void OpenFloor( int iRuins, int iFloor )
	{
		tagFloor k = Floor( iRuins, iFloor );
		k.m_bOpen	= true;
		k.m_iLevel	= Math.Max( 1, k.m_iLevel );
		Ruins( iRuins ).m_iCompletedKm = Math.Max( Ruins( iRuins ).m_iCompletedKm, iFloor );
	}

	/// <summary>The state as text, one "name value..." line per part.</summary>
	public static string SaveState()
	{
		var sb = new StringBuilder();
		sb.AppendLine( "res " + Join( ms_iRes ) );
		sb.AppendLine( "user " + ms_iUserLevel + " " + ms_iUserExp + " " + ms_iVipCash + " " + ms_lLastUpdate );
		sb.AppendLine( "inven " + Join( ms_iInven ) );
		sb.AppendLine( "achieve " + Join( ms_iAchiveAcc ) );
		sb.AppendLine( "flags " + Join( ms_iAchiveFlags ) );
		sb.AppendLine( "skills " + Join( ms_iSkillLevels ) );
		sb.AppendLine( "skillexp " + Join( ms_iSkillExps ) );
		foreach( tagExpedition e in ms_kExpeditions )
		{
			sb.AppendLine( "exped " + e.m_iNum + " " + e.m_lEnd + " " + Join( e.m_iCounts ) );
		}
		foreach( tagUnit u in ms_kUnits )
		{
			sb.AppendLine( string.Format( "unit {0} {1} {2} {3} {4} {5} {6} {7} {8} {9}", u.m_iId, u.m_iUnitNum, u.m_iBaseRuins, u.m_iRuins, u.m_iFloor,
				u.m_iSlot, u.m_iLevel, u.m_iHP, u.m_iAttack, u.m_bHero ? 1 : 0 ) );
		}
		for( int r = 0; r < eRUINS_COUNT; ++r )
		{
			tagRuins k = ms_kRuins[ r ];
			sb.AppendLine( string.Format( "ruins {0} {1} {2} {3} {4} {5} {6} {7} {8} {9}", r, k.m_bLocked ? 1 : 0, k.m_lUnlockEnd, k.m_iCompletedKm,
				k.m_iTrained, k.m_iTraining, k.m_lTrainEnd, (int)k.m_dHeroHP, Join( k.m_iGrades ), Join( k.m_kPaidKm.ToArray() ) ) );
			for( int f = 0; f < k.m_kFloors.Length; ++f )
			{
				tagFloor kF = k.m_kFloors[ f ];
				sb.AppendLine( string.Format( CultureInfo.InvariantCulture, "floor {0} {1} {2} {3} {4} {5} {6} {7}", r, f + 1, kF.m_bOpen ? 1 : 0,
					kF.m_iLevel, kF.m_dStored, kF.m_iMonster, kF.m_iMonsterHP, kF.m_bItemBox ? 1 : 0 ) );
			}
		}
		return sb.ToString();
	}

	static string Join( int[] k )
	{
		var s = new string[ k.Length ];
		for( int i = 0; i < k.Length; ++i ) s[ i ] = k[ i ].ToString();
		return k.Length + " " + string.Join( " ", s );
	}

	static int[] Ints( string[] kWords, int iFrom, int iSize )
	{
		int iCount = int.Parse( kWords[ iFrom ] );
		var k = new int[ Math.Max( iSize, iCount ) ];
		for( int i = 0; i < iCount; ++i ) k[ i ] = int.Parse( kWords[ iFrom + 1 + i ] );
		return k;
	}

	/// <summary>
	/// Starts from a new game and applies the saved text over it; an empty text is a new player.
	/// </summary>
	public static void LoadState( string stSaved )
	{
		NewGame();
		if( string.IsNullOrEmpty( stSaved ) )
		{
			return;
		}
		foreach( string stLine in stSaved.Split( '\n' ) )
		{
			string[] w = stLine.Trim().Split( ' ' );
			switch( w[ 0 ] )
			{
			case "res":		ms_iRes = Ints( w, 1, 4 ); break;
			case "inven":	ms_iInven = Ints( w, 1, ms_iInven.Length ); break;
			case "achieve":	ms_iAchiveAcc = Ints( w, 1, ms_iAchiveAcc.Length ); break;
			case "flags":	ms_iAchiveFlags = Ints( w, 1, ms_iAchiveFlags.Length ); break;
			case "user":
				ms_iUserLevel = int.Parse( w[ 1 ] ); ms_iUserExp = int.Parse( w[ 2 ] );
				ms_iVipCash = int.Parse( w[ 3 ] ); ms_lLastUpdate = long.Parse( w[ 4 ] );
				break;
			case "ruins":
			{
				tagRuins k = Ruins( int.Parse( w[ 1 ] ) );
				if( null == k ) break;
				k.m_bLocked = w[ 2 ] == "1"; k.m_lUnlockEnd = long.Parse( w[ 3 ] ); k.m_iCompletedKm = int.Parse( w[ 4 ] );
				k.m_iTrained = int.Parse( w[ 5 ] ); k.m_iTraining = int.Parse( w[ 6 ] ); k.m_lTrainEnd = long.Parse( w[ 7 ] );
				k.m_dHeroHP = int.Parse( w[ 8 ] ); k.m_iGrades = Ints( w, 9, eEQUIP_SLOTS );
				int iPaidAt = 10 + int.Parse( w[ 9 ] );
				k.m_kPaidKm = new List<int>( w.Length > iPaidAt ? Ints( w, iPaidAt, 0 ) : new int[ 0 ] );
				while( k.m_kPaidKm.Count < k.m_iTraining ) k.m_kPaidKm.Add( Math.Max( 1, k.m_iCompletedKm ) );
				break;
			}
			case "skills":	ms_iSkillLevels = Ints( w, 1, ms_iSkillLevels.Length ); break;
			case "skillexp":	ms_iSkillExps = Ints( w, 1, ms_iSkillExps.Length ); break;
			case "exped":
				ms_kExpeditions.Add( new tagExpedition { m_iNum = int.Parse( w[ 1 ] ), m_lEnd = long.Parse( w[ 2 ] ), m_iCounts = Ints( w, 3, eRUINS_COUNT ) } );
				break;
			case "unit":
			{
				var u = new tagUnit { m_iId = int.Parse( w[ 1 ] ), m_iUnitNum = int.Parse( w[ 2 ] ), m_iBaseRuins = int.Parse( w[ 3 ] ), m_iRuins = int.Parse( w[ 4 ] ),
					m_iFloor = int.Parse( w[ 5 ] ), m_iSlot = int.Parse( w[ 6 ] ), m_iLevel = int.Parse( w[ 7 ] ), m_iHP = int.Parse( w[ 8 ] ),
					m_iAttack = int.Parse( w[ 9 ] ), m_bHero = w[ 10 ] == "1" };
				ms_kUnits.Add( u );
				ms_iNextUnitId = Math.Max( ms_iNextUnitId, u.m_iId + 1 );
				UnitCreated( u, true );
				break;
			}
			case "floor":
			{
				tagFloor k = Floor( int.Parse( w[ 1 ] ), int.Parse( w[ 2 ] ) );
				if( null == k ) break;
				k.m_bOpen = w[ 3 ] == "1"; k.m_iLevel = int.Parse( w[ 4 ] );
				k.m_dStored = double.Parse( w[ 5 ], CultureInfo.InvariantCulture );
				k.m_iMonster = int.Parse( w[ 6 ] ); k.m_iMonsterHP = int.Parse( w[ 7 ] ); k.m_bItemBox = w[ 8 ] == "1";
				break;
			}
			}
		}
	}
	#endregion

	//------------------------------------------------------------------------------------------
	#region Rules
	// what an achievement counts: the achievement table's column 1
	const int eACHIEVE_COLLECT	= 1;	// resources collected
	const int eACHIEVE_HIRE		= 2;	// workers hired
	const int eACHIEVE_TRAIN	= 3;	// units trained
	const int eACHIEVE_KILL		= 4;	// monsters beaten
	const int eACHIEVE_FLOOR	= 5;	// floors opened

	static void AddAchieve( int iKind, int iAmount )
	{
		for( int i = 1; i < ms_iAchiveAcc.Length; ++i )
		{
			if( CSVInt( Const.CConst.eTABLE_ACHIEVEMENT, i, 1 ) == iKind )
			{
				ms_iAchiveAcc[ i ] += iAmount;
			}
		}
	}

	static int MaxExp( int iLevel ) { return 50 * iLevel; }

	static void AddExp( int iExp )
	{
		ms_iUserExp += iExp;
		while( ms_iUserExp >= MaxExp( ms_iUserLevel ) )
		{
			ms_iUserExp -= MaxExp( ms_iUserLevel );
			ms_iUserLevel++;
		}
	}

	/// <summary>A floor's output per hour: the ruins' coin rate times its workers and its depth.</summary>
	static int FloorIncome( int iRuins, int iFloor )
	{
		tagFloor k = Floor( iRuins, iFloor );
		return null == k || !k.m_bOpen ? 0 : Building( iRuins, Const.tblRUINS.eI_FLOOR_PROD_COIN ) * k.m_iLevel * iFloor;
	}

	static int FloorMaxStore( int iRuins, int iFloor )
	{
		return FloorIncome( iRuins, iFloor ) * eFLOOR_STORE_SECONDS / 3600;
	}

	static int FloorResType( int iRuins, int iFloor )
	{
		return CSVInt( Const.CConst.eTABLE_UNDERGROUND, iFloor - 1, (int)Const.tblFLOOR.eI_OUTPUT_RES_NUM, iRuins );
	}

	static int FloorLevelUpCost( int iRuins, int iFloor )
	{
		tagFloor k = Floor( iRuins, iFloor );
		if( null == k || !k.m_bOpen )
		{
			return -1;
		}
		return Building( iRuins, Const.tblRUINS.eI_FLOOR_LVUP_COST ) * k.m_iLevel * iFloor;
	}

	/// <summary>Cash asked for skipping the given seconds: one a minute, at least one.</summary>
	static int CashForSeconds( int iSeconds )
	{
		return iSeconds <= 0 ? 0 : Math.Max( 1, ( iSeconds + 59 ) / 60 );
	}

	/// <summary>Cash asked for resources: one per hundred money, fifty resource_0 or twenty resource_1.</summary>
	static int CashForResources( int iMoney, int iRes0, int iRes1 )
	{
		return ( Math.Max( 0, iMoney ) + 99 ) / 100 + ( Math.Max( 0, iRes0 ) + 49 ) / 50 + ( Math.Max( 0, iRes1 ) + 19 ) / 20;
	}

	static bool Pay( int iType, int iAmount )
	{
		if( iType < 0 || iType > eCASH || ms_iRes[ iType ] < iAmount )
		{
			return false;
		}
		ms_iRes[ iType ] -= iAmount;
		return true;
	}

	static bool PayCash( int iAmount )
	{
		return Pay( eCASH, iAmount );
	}

	/// <summary>The unit's cost in one of its three training resources: (type, amount), 0 amount for none.</summary>
	static int TrainCost( int iRuins, int iIndex, out int iType )
	{
		int iUnit = GetTrainUnit( iRuins );
		iType = Unit( iUnit, Const.tblUNIT.eI_TRAIN_RES_NUM0 + 2 * iIndex );
		return Unit( iUnit, Const.tblUNIT.eI_TRAIN_RES_VALUE0 + 2 * iIndex );
	}

	static int TrainTime( int iRuins ) { return Math.Max( 1, Unit( GetTrainUnit( iRuins ), Const.tblUNIT.eI_TRAIN_TIME ) ); }
	public static int GetMaxUnitCount( int iRuins ) { return Building( iRuins, Const.tblRUINS.eI_MAX_UPGRADE_STEP ); }

	/// <summary>
	/// Moves the clock on to now: stored resources grow, unlocks and training finish, and now and
	/// then a monster comes up on an open floor.
	/// </summary>
	public static void Update( DateTime kNow )
	{
		long lNow = kNow.Ticks;
		double dSeconds = Math.Max( 0, ( lNow - ms_lLastUpdate ) / (double)TimeSpan.TicksPerSecond );
		ms_lLastUpdate = lNow;
		for( int r = 1; r < eRUINS_COUNT; ++r )
		{
			tagRuins k = ms_kRuins[ r ];
			if( 0 != k.m_lUnlockEnd && lNow >= k.m_lUnlockEnd )
			{
				k.m_lUnlockEnd	= 0;
				k.m_bLocked		= false;
				OpenFloor( r, 1 );
			}
			while( k.m_iTraining > 0 && lNow >= k.m_lTrainEnd )
			{
				k.m_iTraining--;
				k.m_kPaidKm.RemoveAt( 0 );
				k.m_iTrained++;
				AddExp( 3 );
				AddAchieve( eACHIEVE_TRAIN, 1 );
				k.m_lTrainEnd += TrainTime( r ) * TimeSpan.TicksPerSecond;
			}
			for( int f = 1; f <= k.m_kFloors.Length; ++f )
			{
				tagFloor kF = k.m_kFloors[ f - 1 ];
				if( kF.m_bOpen && 0 == kF.m_iMonster )
				{
					kF.m_dStored = Math.Min( FloorMaxStore( r, f ), kF.m_dStored + FloorIncome( r, f ) * dSeconds / 3600.0 );
				}
			}
		}
		HealHeroes( dSeconds );
		FinishExpeditions( lNow );
		if( lNow >= ms_lNextRound )
		{
			ms_lNextRound = lNow + eROUND_TICKS;
			BattleRound();
		}
		if( 0 == ms_lNextMonster )
		{
			ms_lNextMonster = lNow + Building( 1, eBUILD_MONSTER_INTERVAL ) * TimeSpan.TicksPerSecond;
		}
		else if( lNow >= ms_lNextMonster )
		{
			ms_lNextMonster = 0;
			SpawnMonster();
		}
	}

	/// <summary>A monster of its ruins comes up on a random open floor that has none.</summary>
	static void SpawnMonster()
	{
		var kFree = new List<int>();
		for( int r = 1; r < eRUINS_COUNT; ++r )
		{
			for( int f = 1; f <= ms_kRuins[ r ].m_kFloors.Length; ++f )
			{
				tagFloor k = Floor( r, f );
				if( k.m_bOpen && 0 == k.m_iMonster && !k.m_bItemBox )
				{
					kFree.Add( GetRuinsFloorNum( r, f ) );
				}
			}
		}
		if( kFree.Count > 0 )
		{
			int iPacked = kFree[ ms_kRandom.Next( kFree.Count ) ];
			SummonMonster( iPacked / 1000, iPacked % 1000, false );
		}
	}

	static bool SummonMonster( int iRuins, int iFloor, bool bBoss )
	{
		tagFloor k = Floor( iRuins, iFloor );
		if( null == k || !k.m_bOpen || 0 != k.m_iMonster )
		{
			return false;
		}
		int iUnit = bBoss ? FindUnit( Field( Const.CConst.eTABLE_UNDERGROUND, iFloor - 1, (int)Const.tblFLOOR.eS_BOSS_UNIT_ID, iRuins ) )
						  : FindUnit( Field( Const.CConst.eTABLE_BUILDING, 0, (int)Const.tblRUINS.eS_GEN_MONSTER1, iRuins ) );
		if( 0 == iUnit )
		{
			return false;
		}
		k.m_iMonster	= iUnit;
		k.m_iMonsterHP	= MonsterMaxHP( iUnit, iFloor );
		return true;
	}

	static int MonsterMaxHP( int iUnit, int iLevel ) { return Unit( iUnit, Const.tblUNIT.eI_HP_RAW ) * ( 1 + iLevel ) / 2; }
	static int MonsterAttack( int iUnit, int iLevel ) { return Unit( iUnit, Const.tblUNIT.eI_ATTACK_RAW ) * ( 1 + iLevel ) / 2; }

	/// <summary>The HP and attack the equipped items of a ruins add to its unit.</summary>
	static void EquipBonus( int iRuins, out int iHP, out int iAttack )
	{
		iHP = iAttack = 0;
		tagRuins k = Ruins( iRuins );
		for( int s = 0; null != k && s < eEQUIP_SLOTS; ++s )
		{
			int iItem = GetEquipItemNum( iRuins, s );
			iHP		+= Item( iItem, Const.tblITEM.eI_HP ) * k.m_iGrades[ s ];
			iAttack	+= Item( iItem, Const.tblITEM.eI_ATTACK ) * k.m_iGrades[ s ];
		}
	}

	/// <summary>A camp's unit: its raw stats, a tenth more per level above 1, plus the items' bonus.</summary>
	static int UnitMaxHP( int iRuins, int iLevel ) { int h, a; EquipBonus( iRuins, out h, out a ); return Unit( GetTrainUnit( iRuins ), Const.tblUNIT.eI_HP_RAW ) * ( 9 + Math.Max( 1, iLevel ) ) / 10 + h; }
	static int UnitAttack( int iRuins, int iLevel ) { int h, a; EquipBonus( iRuins, out h, out a ); return Unit( GetTrainUnit( iRuins ), Const.tblUNIT.eI_ATTACK_RAW ) * ( 9 + Math.Max( 1, iLevel ) ) / 10 + a; }

	public static int GetRuinsFloorNum( int iRuins, int iFloor ) { return iRuins * 1000 + iFloor; }
	#endregion

	//------------------------------------------------------------------------------------------
	#region Battle
	const int	eMAX_FLOOR_UNITS	= 5;
	const int	eHERO_HEAL_SECONDS	= 60;
	const int	eROUND_TICKS		= (int)TimeSpan.TicksPerSecond;		// one round of blows a second
	const int	eAI_ATTACK			= (int)ACharBase.eAI.eAI_ATTACK;

	/// <summary>A unit sent from its camp to fight on a floor.</summary>
	class tagUnit
	{
		public int	m_iId, m_iUnitNum, m_iBaseRuins, m_iRuins, m_iFloor, m_iSlot, m_iLevel, m_iHP, m_iAttack;
		public bool	m_bHero;
	}

	static List< tagUnit >	ms_kUnits		= new List< tagUnit >();
	static List< int[] >	ms_kEvents		= new List< int[] >();	// [value type, values...]
	static int				ms_iNextUnitId	= 1;
	static long				ms_lNextRound;

	/// <summary>A floor's monster goes by its packed floor number, negated.</summary>
	static int MonsterId( int iRuins, int iFloor ) { return -GetRuinsFloorNum( iRuins, iFloor ); }

	static void Event( params int[] k ) { ms_kEvents.Add( k ); }

	/// <summary>Takes the first waiting event of a value type into the refs and piExtra; false when none waits.</summary>
	static bool PopEvent( Const.eValueType eType, ref int iValue1, ref int iValue2, ref int iValue3, int[] piExtra )
	{
		int i = ms_kEvents.FindIndex( k => k[ 0 ] == (int)eType );
		if( i < 0 )
		{
			return false;
		}
		int[] k = ms_kEvents[ i ];
		ms_kEvents.RemoveAt( i );
		iValue1 = k[ 1 ]; iValue2 = k[ 2 ]; iValue3 = k[ 3 ];
		for( int j = 4; null != piExtra && j < k.Length && j - 4 < piExtra.Length; ++j ) piExtra[ j - 4 ] = k[ j ];
		return true;
	}

	static int HeroMaxHP( int iRuins ) { return UnitMaxHP( iRuins, Math.Max( 1, Ruins( iRuins ).m_iCompletedKm ) ); }

	/// <summary>Unix seconds at which the hero at the base is healed; 0 while it is whole or away.</summary>
	static int HeroHealEnd( int iRuins )
	{
		tagRuins k = Ruins( iRuins );
		if( null == k || k.m_dHeroHP < 0 || ms_kUnits.Exists( u => u.m_bHero && u.m_iBaseRuins == iRuins ) )
		{
			return 0;
		}
		int iMax = Math.Max( 1, HeroMaxHP( iRuins ) );
		double dSeconds = ( iMax - k.m_dHeroHP ) * eHERO_HEAL_SECONDS / iMax;
		return ToUnix( DateTime.Now.Ticks + (long)( dSeconds * TimeSpan.TicksPerSecond ) );
	}

	static void HealHeroes( double dSeconds )
	{
		for( int r = 1; r < eRUINS_COUNT; ++r )
		{
			tagRuins k = ms_kRuins[ r ];
			if( k.m_dHeroHP < 0 || ms_kUnits.Exists( u => u.m_bHero && u.m_iBaseRuins == r ) )
			{
				continue;
			}
			int iMax = HeroMaxHP( r );
			k.m_dHeroHP += iMax * dSeconds / eHERO_HEAL_SECONDS;
			if( k.m_dHeroHP >= iMax )
			{
				k.m_dHeroHP = -1;
			}
		}
	}

	/// <summary>
	/// Sends a unit of camp iBaseRuins to fight the monster on a floor. 1 when sent; 0 when the floor
	/// has no live monster or no room; -1 when the camp has no unit ready (a hero healing); minus the
	/// packed floor where the camp's hero already fights.
	/// </summary>
	static int SendUnit( int iRuins, int iFloor, int iBaseRuins )
	{
		tagFloor kFloor	= Floor( iRuins, iFloor );
		tagRuins kCamp	= Ruins( iBaseRuins );
		if( null == kFloor || 0 == kFloor.m_iMonster || kFloor.m_iMonsterHP <= 0 || null == kCamp || kCamp.m_bLocked )
		{
			return 0;
		}
		int iUnit	= GetTrainUnit( iBaseRuins );
		bool bHero	= (int)Const.UNIT.eHERO == Unit( iUnit, Const.tblUNIT.eI_UNIT_TYPE );
		if( bHero )
		{
			tagUnit kAway = ms_kUnits.Find( u => u.m_bHero && u.m_iBaseRuins == iBaseRuins );
			if( null != kAway )
			{
				return -GetRuinsFloorNum( kAway.m_iRuins, kAway.m_iFloor );
			}
			if( kCamp.m_dHeroHP >= 0 )
			{
				return -1;
			}
		}
		else if( kCamp.m_iTrained <= 0 )
		{
			return -1;
		}
		int iSlot = 1;
		while( ms_kUnits.Exists( u => u.m_iRuins == iRuins && u.m_iFloor == iFloor && u.m_iSlot == iSlot ) ) ++iSlot;
		if( iSlot > eMAX_FLOOR_UNITS )
		{
			return 0;
		}
		if( !bHero )
		{
			kCamp.m_iTrained--;
		}
		int iLevel = Math.Max( 1, kCamp.m_iCompletedKm );
		var kUnit = new tagUnit { m_iId = ms_iNextUnitId++, m_iUnitNum = iUnit, m_iBaseRuins = iBaseRuins, m_iRuins = iRuins, m_iFloor = iFloor,
			m_iSlot = iSlot, m_iLevel = iLevel, m_iHP = UnitMaxHP( iBaseRuins, iLevel ), m_iAttack = UnitAttack( iBaseRuins, iLevel ), m_bHero = bHero };
		ms_kUnits.Add( kUnit );
		UnitCreated( kUnit, false );
		return 1;
	}

	static void UnitCreated( tagUnit k, bool bInitGame )
	{
		Event( (int)Const.eValueType.eUNIT_CREATED, k.m_iId, GetRuinsFloorNum( k.m_iRuins, k.m_iFloor ), k.m_iUnitNum, k.m_iLevel, k.m_iHP, k.m_iSlot, bInitGame ? 1 : 0 );
	}

	/// <summary>
	/// One round on every floor where units face a live monster: each unit strikes the monster, a
	/// hero now and then with a skill, then the monster strikes the first unit in line. A beaten
	/// monster leaves a reward box and sends the survivors home; a floor whose units all fall is lost.
	/// </summary>
	static void BattleRound()
	{
		for( int r = 1; r < eRUINS_COUNT; ++r )
		{
			for( int f = 1; f <= ms_kRuins[ r ].m_kFloors.Length; ++f )
			{
				tagFloor kFloor = Floor( r, f );
				List< tagUnit > kUnits = ms_kUnits.FindAll( u => u.m_iRuins == r && u.m_iFloor == f );
				if( 0 == kFloor.m_iMonster || kUnits.Count == 0 )
				{
					continue;
				}
				kUnits.Sort( ( a, b ) => a.m_iSlot.CompareTo( b.m_iSlot ) );
				foreach( tagUnit kUnit in kUnits )
				{
					kFloor.m_iMonsterHP = Math.Max( 0, kFloor.m_iMonsterHP - Blow( kUnit.m_iAttack ) );
					int iSkill = kUnit.m_bHero && ms_kRandom.Next( 5 ) == 0 ? 1 + ms_kRandom.Next( 3 ) : 0;
					Event( (int)Const.eValueType.eUNIT_AI, kUnit.m_iId, MonsterId( r, f ), kFloor.m_iMonsterHP, eAI_ATTACK, iSkill );
					if( 0 == kFloor.m_iMonsterHP ) break;
				}
				if( 0 == kFloor.m_iMonsterHP )
				{
					FloorWon( r, f, kUnits );
					continue;
				}
				tagUnit kTarget = kUnits[ 0 ];
				kTarget.m_iHP = Math.Max( 0, kTarget.m_iHP - Blow( MonsterAttack( kFloor.m_iMonster, f ) ) );
				bool bBoss = (int)Const.UNIT.eBOSS == Unit( kFloor.m_iMonster, Const.tblUNIT.eI_UNIT_TYPE );
				Event( (int)Const.eValueType.eUNIT_AI, MonsterId( r, f ), kTarget.m_iId, kTarget.m_iHP, eAI_ATTACK, bBoss && ms_kRandom.Next( 4 ) == 0 ? 1 + ms_kRandom.Next( 3 ) : 0 );
				if( 0 == kTarget.m_iHP )
				{
					ms_kUnits.Remove( kTarget );
					if( kTarget.m_bHero ) Ruins( kTarget.m_iBaseRuins ).m_dHeroHP = 0;
					if( kUnits.Count == 1 ) Event( (int)Const.eValueType.eUNIT_MONSTER_DIE, GetRuinsFloorNum( r, f ), 0, 0 );
				}
			}
		}
	}

	/// <summary>A blow: the attack, give or take a fifth.</summary>
	static int Blow( int iAttack ) { return Math.Max( 1, iAttack * ( 80 + ms_kRandom.Next( 41 ) ) / 100 ); }

	static void FloorWon( int iRuins, int iFloor, List< tagUnit > kUnits )
	{
		tagFloor kFloor	= Floor( iRuins, iFloor );
		kFloor.m_iMonster	= 0;
		kFloor.m_bItemBox	= true;
		AddExp( 10 );
		AddAchieve( eACHIEVE_KILL, 1 );
		foreach( tagUnit kUnit in kUnits )
		{
			ms_kUnits.Remove( kUnit );
			tagRuins kCamp = Ruins( kUnit.m_iBaseRuins );
			if( kUnit.m_bHero ) kCamp.m_dHeroHP = kUnit.m_iHP >= HeroMaxHP( kUnit.m_iBaseRuins ) ? -1 : kUnit.m_iHP;
			else kCamp.m_iTrained++;
		}
		Event( (int)Const.eValueType.eUNIT_MONSTER_DIE, GetRuinsFloorNum( iRuins, iFloor ), 1, 0 );
	}

	/// <summary>The reward box: one of the floor's camp's equipment items, 0 when the floor has no box.</summary>
	static int TakeRewardBox( int iRuins, int iFloor )
	{
		tagFloor kFloor = Floor( iRuins, iFloor );
		if( null == kFloor || !kFloor.m_bItemBox )
		{
			return 0;
		}
		kFloor.m_bItemBox = false;
		int iItem = GetEquipItemNum( iRuins, ms_kRandom.Next( 6 ) );
		if( iItem > 0 && iItem < ms_iInven.Length )
		{
			ms_iInven[ iItem ]++;
		}
		return iItem;
	}

	/// <summary>Which equipment slot of a ruins holds the item, or -1.</summary>
	static int SlotOf( int iRuins, int iItem )
	{
		for( int s = 0; s < eEQUIP_SLOTS; ++s )
		{
			if( GetEquipItemNum( iRuins, s ) == iItem ) return s;
		}
		return -1;
	}

	/// <summary>
	/// Equips (grade 0) or upgrades an item, using up as many copies as its grade (one to equip) and
	/// the resources GetValue eITEM_UPGRADE_RES names. An upgrade may fail: one in six per grade,
	/// at most half. bCash pays the cash price instead and never fails. 1 done, 2 failed, 0 short.
	/// </summary>
	static int UpgradeItem( int iRuins, int iItem, bool bCash )
	{
		tagRuins k = Ruins( iRuins );
		int iSlot = SlotOf( iRuins, iItem );
		if( null == k || iSlot < 0 || iItem >= ms_iInven.Length )
		{
			return 0;
		}
		int iGrade = k.m_iGrades[ iSlot ];
		if( iSlot >= 6 )
		{
			// the hero's recovery items are bought with cash: 100 for HP, 200 for attack
			if( iGrade >= 1 ) return 0;
			if( !PayCash( Item( iItem, Const.tblITEM.eI_HP ) > 0 ? 100 : 200 ) ) return eRESULT_CASHLESS;
			k.m_iGrades[ iSlot ] = 1;
			return 1;
		}
		int iCopies = Math.Max( 1, iGrade );
		if( ms_iInven[ iItem ] < iCopies )
		{
			return 0;
		}
		int iMoney = iItem, iRes0 = iGrade, iRes1 = iGrade + 1;
		int iCashPrice = GetValue( (int)Const.eValueType.eITEM_UPGRADE_RES, ref iMoney, ref iRes0, ref iRes1 );
		if( bCash )
		{
			if( !PayCash( iCashPrice ) ) return eRESULT_CASHLESS;
		}
		else
		{
			if( ms_iRes[ 0 ] < iMoney || ms_iRes[ 1 ] < iRes0 || ms_iRes[ 2 ] < iRes1 ) return 0;
			ms_iRes[ 0 ] -= iMoney; ms_iRes[ 1 ] -= iRes0; ms_iRes[ 2 ] -= iRes1;
		}
		ms_iInven[ iItem ] -= iCopies;
		if( !bCash && iGrade > 0 && ms_kRandom.Next( 6 ) < Math.Min( 3, iGrade ) )
		{
			return 2;
		}
		k.m_iGrades[ iSlot ]++;
		return 1;
	}
	#endregion

	//------------------------------------------------------------------------------------------
	#region Expedition
	const int	eEXPEDITION_SECONDS	= 5;	// per unit sent, at least two units' worth

	/// <summary>Units of each camp away on an expedition, and when it comes back.</summary>
	class tagExpedition
	{
		public int		m_iNum;
		public long		m_lEnd;
		public int[]	m_iCounts = new int[ eRUINS_COUNT ];
	}

	static List< tagExpedition >	ms_kExpeditions	= new List< tagExpedition >();
	static int[]					ms_iExpedCounts	= new int[ eRUINS_COUNT ];	// what the next expedition takes, per camp
	static int[]					ms_iSkillLevels	= new int[ 1 ];					// per expedition (Map row)
	static int[]					ms_iSkillExps	= new int[ 1 ];

	/// <summary>An expedition's chance of success in percent: ten a unit.</summary>
	public static int ExpeditionRate( int iUnits ) { return Math.Min( 100, 10 * iUnits ); }

	/// <summary>The money an expedition costs: 100 a unit.</summary>
	public static int ExpeditionPrice( int iUnits ) { return 100 * iUnits; }

	/// <summary>Exp a skill needs at a level before the next: (1 + level)² × 15.</summary>
	static int SkillMaxExp( int iLevel ) { return ( 1 + iLevel ) * ( 1 + iLevel ) * 15; }

	/// <summary>
	/// Sends what eEXPEDITION_INIT set out on expedition iNum (a Map row) for ExpeditionPrice, back after
	/// eEXPEDITION_SECONDS a unit. 1 when it left; 0 with no unit or too little money.
	/// </summary>
	static int StartExpedition( int iNum )
	{
		int iTotal = 0;
		foreach( int i in ms_iExpedCounts ) iTotal += i;
		if( iTotal <= 0 || iNum < 1 || iNum >= ms_iSkillLevels.Length || !Pay( 0, ExpeditionPrice( iTotal ) ) )
		{
			return 0;
		}
		var k = new tagExpedition { m_iNum = iNum, m_lEnd = DateTime.Now.Ticks + Math.Max( 2, iTotal ) * eEXPEDITION_SECONDS * TimeSpan.TicksPerSecond };
		for( int r = 1; r < eRUINS_COUNT; ++r )
		{
			k.m_iCounts[ r ] = ms_iExpedCounts[ r ];
			ms_kRuins[ r ].m_iTrained -= ms_iExpedCounts[ r ];
			ms_iExpedCounts[ r ] = 0;
		}
		ms_kExpeditions.Add( k );
		return 1;
	}

	/// <summary>
	/// A returning expedition succeeds with ExpeditionRate's chance and then brings an item of
	/// one of its camps; its skill gains three exp a unit on success, one on failure; the units come
	/// home either way.
	/// </summary>
	static void FinishExpeditions( long lNow )
	{
		foreach( tagExpedition k in ms_kExpeditions.FindAll( e => lNow >= e.m_lEnd ) )
		{
			ms_kExpeditions.Remove( k );
			int iTotal = 0, iCamp = 0;
			for( int r = 1; r < eRUINS_COUNT; ++r )
			{
				iTotal += k.m_iCounts[ r ];
				ms_kRuins[ r ].m_iTrained += k.m_iCounts[ r ];
				if( k.m_iCounts[ r ] > 0 && ( 0 == iCamp || ms_kRandom.Next( 2 ) == 0 ) ) iCamp = r;
			}
			bool bWon = ms_kRandom.Next( 100 ) < ExpeditionRate( iTotal );
			int iItem = bWon ? GetEquipItemNum( iCamp, ms_kRandom.Next( 6 ) ) : 0;
			if( iItem > 0 && iItem < ms_iInven.Length ) ms_iInven[ iItem ]++;
			int iOldLevel = ms_iSkillLevels[ k.m_iNum ], iOldExp = ms_iSkillExps[ k.m_iNum ];
			int iGain = ( bWon ? 3 : 1 ) * iTotal;
			ms_iSkillExps[ k.m_iNum ] += iGain;
			while( ms_iSkillExps[ k.m_iNum ] >= SkillMaxExp( ms_iSkillLevels[ k.m_iNum ] ) )
			{
				ms_iSkillExps[ k.m_iNum ] -= SkillMaxExp( ms_iSkillLevels[ k.m_iNum ] );
				ms_iSkillLevels[ k.m_iNum ]++;
			}
			AddExp( 2 * iTotal );
			Event( (int)Const.eValueType.eEXPEDITION_RESULT, k.m_iNum - 1, ( ms_iSkillLevels[ k.m_iNum ] << 8 ) | ( bWon ? 1 : 0 ), iItem,
				iGain, 2 * iTotal, ms_iSkillExps[ k.m_iNum ], iOldLevel, iOldExp );
		}
	}
	#endregion

	//------------------------------------------------------------------------------------------
	#region GetValue
	public static int GetValue( int iType, ref int iValue1, ref int iValue2, ref int iValue3 )
	{
		return GetValue( iType, ref iValue1, ref iValue2, ref iValue3, null );
	}

	/// <summary>
	/// Answers a Const.eValueType question; the three refs carry the question in and the answer out,
	/// and piExtra, when given, receives further values.
	/// </summary>
	public static int GetValue( int iType, ref int iValue1, ref int iValue2, ref int iValue3, int[] piExtra )
	{
		switch( (Const.eValueType)iType )
		{
		case Const.eValueType.eSET_RES_COUNT:			// resource iValue1
			iValue1 = iValue1 >= 0 && iValue1 <= eCASH ? ms_iRes[ iValue1 ] : 0;
			return iValue1;

		case Const.eValueType.eRUIN_LEVEL_UP_COST:		// ruins -> resource type, amount, unlock seconds
		{
			int iRuins	= iValue1;
			iValue1		= Building( iRuins, Const.tblRUINS.eI_BUILD_RES_NUM );
			iValue2		= Building( iRuins, Const.tblRUINS.eI_BUILD_RES_NEED );
			iValue3		= Building( iRuins, eBUILD_UNLOCK_TIME );
			return iValue2;
		}

		case Const.eValueType.eRUINS_INFO:				// ruins -> locked, completed depth, unlock end (unix seconds)
		{
			int iRuins	= iValue1;
			tagRuins k	= Ruins( iRuins );
			iValue1		= k.m_bLocked ? 1 : 0;
			iValue2		= k.m_iCompletedKm;
			iValue3		= 0 == k.m_lUnlockEnd ? 0 : ToUnix( k.m_lUnlockEnd );
			if( null != piExtra )
			{
				// the equipment grades, then the hero's HP (-1 for full)
				Array.Copy( k.m_iGrades, piExtra, Math.Min( eEQUIP_SLOTS, piExtra.Length ) );
				if( piExtra.Length > eEQUIP_SLOTS ) piExtra[ eEQUIP_SLOTS ] = (int)k.m_dHeroHP;
				if( piExtra.Length > eEQUIP_SLOTS + 1 ) piExtra[ eEQUIP_SLOTS + 1 ] = HeroHealEnd( iRuins );
			}
			return iValue1;
		}

		case Const.eValueType.eFLOOR_INFO:				// ruins, floor -> resource type, income; returns the hire cost
		{
			int iRuins = iValue1, iFloor = iValue2;
			tagFloor k = Floor( iRuins, iFloor );
			iValue2 = FloorResType( iRuins, iFloor );
			iValue3 = FloorIncome( iRuins, iFloor );
			if( null != piExtra && null != k )
			{
				// open, workers, the monster there (unit number, HP) and whether a reward box waits
				piExtra[ 0 ] = k.m_bOpen ? 1 : 0;
				piExtra[ 1 ] = k.m_iLevel;
				piExtra[ 2 ] = k.m_iMonster;
				piExtra[ 3 ] = k.m_iMonsterHP;
				piExtra[ 4 ] = k.m_bItemBox ? 1 : 0;
			}
			return FloorLevelUpCost( iRuins, iFloor );
		}

		case Const.eValueType.eINVEN_ITEM_COUNTS:		// item -> count
			iValue1 = iValue1 >= 0 && iValue1 < ms_iInven.Length ? ms_iInven[ iValue1 ] : 0;
			return iValue1;

		case Const.eValueType.eUSER_DATA:				// level, exp, exp to the next level
			iValue1 = ms_iUserLevel;
			iValue2 = ms_iUserExp;
			iValue3 = MaxExp( ms_iUserLevel );
			return iValue1;

		case Const.eValueType.eSTORED_RES:				// ruins, floor -> stored, most it holds
		{
			int iRuins = iValue1, iFloor = iValue2;
			tagFloor k = Floor( iRuins, iFloor );
			iValue1 = null == k ? 0 : (int)k.m_dStored;
			iValue2 = FloorMaxStore( iRuins, iFloor );
			iValue3 = FloorResType( iRuins, iFloor );
			return iValue1;
		}

		case Const.eValueType.eUNIT_TRAIN_INFO:			// ruins -> trained, in training, end of the current one (unix seconds)
		{
			int iRuins	= iValue1;
			tagRuins k	= Ruins( iRuins );
			iValue1 = k.m_iTrained;
			iValue2 = k.m_iTraining;
			iValue3 = k.m_iTraining > 0 ? ToUnix( k.m_lTrainEnd ) : 0;
			return TrainTime( iRuins );
		}

		case Const.eValueType.eUNIT_TRAIN_RES:			// ruins, level, cost index -> resource type, amount
		{
			int iResType;
			int iAmount = TrainCost( iValue1, iValue3, out iResType );
			iValue1 = iResType;
			iValue2 = iAmount * Math.Max( 1, iValue2 );
			return iValue2;
		}

		case Const.eValueType.eUNIT_INFO:				// packed ruins and floor, level, unit type -> max HP, attack, extra
			return UnitInfo( ref iValue1, ref iValue2, ref iValue3 );

		case Const.eValueType.eITEM_INFO:				// -, item, level -> HP, attack
		{
			int iItem = iValue2, iLevel = iValue3;
			iValue1 = Item( iItem, Const.tblITEM.eI_HP ) * iLevel;
			iValue2 = Item( iItem, Const.tblITEM.eI_ATTACK ) * iLevel;
			return iValue2;
		}

		case Const.eValueType.eITEM_UPGRADE_RES:		// item, grade, next level -> three resource costs; returns the cash price
		{
			int iNext = Math.Max( 1, iValue3 );
			iValue1 = 200 * iNext;
			iValue2 = 100 * iNext;
			iValue3 = 50 * ( iNext - 1 );
			return 5 * iNext;
		}

		case Const.eValueType.eACHIVEMENT_DATA:			// achievement -> value reached, tiers claimed
		{
			int iNum = iValue1;
			iValue1 = iNum < ms_iAchiveAcc.Length ? ms_iAchiveAcc[ iNum ] : 0;
			iValue2 = iNum < ms_iAchiveFlags.Length ? ms_iAchiveFlags[ iNum ] : 0;
			return iValue1;
		}

		case Const.eValueType.eVIP_DATA:				// VIP level -> cash needed, gold bonus, heart bonus; returns the cash bought
		{
			int iLevel = Mathf.Clamp( iValue1, 0, eVIP_LEVELS );
			iValue1 = ms_iVipNeed[ iLevel ];
			iValue2 = 5 * iLevel;
			iValue3 = Math.Max( 0, iLevel - 3 );
			return ms_iVipCash;
		}

		case Const.eValueType.eEXPEDITION_INFO:			// -> expeditions away
			return ms_kExpeditions.Count;

		case Const.eValueType.eEXPEDITION_RESULT:		// a returned expedition -> number (0 first), level << 8 | won, item; extra: its exp, user exp, skill exp, level and exp before
		case Const.eValueType.eUNIT_CREATED:			// a unit sent to a floor -> id, packed floor, unit number; extra: level, HP, slot, on load
		case Const.eValueType.eUNIT_AI:				// a blow -> attacker id, target id, target's HP left; extra: AI, skill
		case Const.eValueType.eUNIT_MONSTER_DIE:		// a fight ended -> packed floor, 1 won or 0 lost
			return PopEvent( (Const.eValueType)iType, ref iValue1, ref iValue2, ref iValue3, piExtra ) ? 1 : 0;

		case Const.eValueType.eNEED_CASH_TO_EXCHANGE:	// money, resource_0, resource_1 -> cash price
			return CashForResources( iValue1, iValue2, iValue3 );

		case Const.eValueType.eEXCHANGE_CASH_TO_ITEMS:	// money, resource_0, resource_1 bought for cash -> 1, or 0 when cash is short
			if( !PayCash( CashForResources( iValue1, iValue2, iValue3 ) ) ) return 0;
			ms_iRes[ 0 ] += Math.Max( 0, iValue1 );
			ms_iRes[ 1 ] += Math.Max( 0, iValue2 );
			ms_iRes[ 2 ] += Math.Max( 0, iValue3 );
			return 1;

		default:
			Debug.LogWarning( "ANativePlugIn.GetValue: no value " + iType );
			return 0;
		}
	}

	static int ToUnix( long lTicks )
	{
		return (int)( ( new DateTime( lTicks, DateTimeKind.Local ).ToUniversalTime() - new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ) ).TotalSeconds );
	}

	/// <summary>
	/// Unit stats. iValue1 is a packed ruins and floor, iValue2 the level (999 asks for the item
	/// bonus alone), iValue3 the unit type: below 2 a camp's trained unit, 2 a hero camp, 3 and 4 the
	/// monster on that floor, 5 and more a hero by its unit number plus 4. Out come the max HP, the
	/// attack and the extra value: the train time below type 2, the current HP from 2 on.
	/// </summary>
	static int UnitInfo( ref int iValue1, ref int iValue2, ref int iValue3 )
	{
		int iRuins = iValue1 / 1000, iFloor = iValue1 % 1000, iLevel = iValue2, iType = iValue3;
		if( iType >= 5 )
		{
			iRuins	= BaseRuinsOf( iType - 4 );
			iType	= (int)Const.UNIT.eHERO;
		}
		if( iType == (int)Const.UNIT.eMONSTER || iType == (int)Const.UNIT.eBOSS )
		{
			tagFloor kF	= Floor( iRuins, iFloor );
			int iUnit	= null == kF ? 0 : kF.m_iMonster;
			iValue1		= MonsterMaxHP( iUnit, iFloor );
			iValue2		= MonsterAttack( iUnit, iFloor );
			iValue3		= null == kF ? 0 : kF.m_iMonsterHP;
			return iValue1;
		}
		if( 999 == iLevel )
		{
			EquipBonus( iRuins, out iValue1, out iValue2 );
			iValue3 = 0;
			return iValue1;
		}
		iValue1 = UnitMaxHP( iRuins, iLevel );
		iValue2 = UnitAttack( iRuins, iLevel );
		if( iType < (int)Const.UNIT.eHERO )
		{
			iValue3 = TrainTime( iRuins );
		}
		else
		{
			tagRuins k = Ruins( iRuins );
			tagUnit kOut = ms_kUnits.Find( u => u.m_bHero && u.m_iBaseRuins == iRuins );
			iValue3 = null != kOut ? kOut.m_iHP : null == k || k.m_dHeroHP < 0 ? iValue1 : (int)k.m_dHeroHP;
		}
		return iValue1;
	}

	/// <summary>The camp that trains the unit, or 0.</summary>
	public static int BaseRuinsOf( int iUnitNum )
	{
		for( int r = 1; r < eRUINS_COUNT; ++r )
		{
			if( GetTrainUnit( r ) == iUnitNum )
			{
				return r;
			}
		}
		return 0;
	}
	#endregion

	//------------------------------------------------------------------------------------------
	#region Action
	public static int Action( int iAction, int iValue1 )
	{
		return Action( iAction, iValue1, 0, IntPtr.Zero );
	}

	public static int Action( int iAction, int iValue1, int iValue2 )
	{
		return Action( iAction, iValue1, iValue2, IntPtr.Zero );
	}

	/// <summary>
	/// Carries out a Const.ACTION. Results: 1 (or an amount) for success, 0 for not done,
	/// eRESULT_CASHLESS (-88) for too little cash.
	/// </summary>
	public static int Action( int iAction, int iValue1, int iValue2, IntPtr pExtra )
	{
		switch( (Const.ACTION)iAction )
		{
		case Const.ACTION.eCUT_TAPE:				// ruins, 0 to ask whether its next floor can open, 1 to open it
		{
			tagRuins k = Ruins( iValue1 );
			if( null == k || k.m_bLocked || iValue1 == 0 || k.m_iCompletedKm >= k.m_kFloors.Length ) return 0;
			if( 0 == iValue2 ) return 1;
			OpenFloor( iValue1, k.m_iCompletedKm + 1 );
			AddExp( 20 );
			AddAchieve( eACHIEVE_FLOOR, 1 );
			return 1;
		}

		case Const.ACTION.eADD_RESOURCE:			// resource, amount
			if( iValue1 < 0 || iValue1 > eCASH ) return 0;
			ms_iRes[ iValue1 ] += iValue2;
			if( eCASH == iValue1 && iValue2 > 0 ) ms_iVipCash += iValue2;
			return 1;

		case Const.ACTION.eLEVEL_UP_RUINS:			// ruins: start its unlock
		{
			tagRuins k = Ruins( iValue1 );
			if( null == k || !k.m_bLocked || 0 != k.m_lUnlockEnd ) return 0;
			if( !Pay( Building( iValue1, Const.tblRUINS.eI_BUILD_RES_NUM ), Building( iValue1, Const.tblRUINS.eI_BUILD_RES_NEED ) ) ) return 0;
			k.m_lUnlockEnd = DateTime.Now.Ticks + Building( iValue1, eBUILD_UNLOCK_TIME ) * TimeSpan.TicksPerSecond;
			return 1;
		}

		case Const.ACTION.eLEVEL_UP_FLOOR:			// ruins, floor: hire a worker
		{
			int iCost = FloorLevelUpCost( iValue1, iValue2 );
			if( iCost < 0 || Floor( iValue1, iValue2 ).m_iLevel >= eMAX_FLOOR_LEVEL ) return 0;
			// a floor making money is paid for with resource_0, the others with money
			int iPayType = 0 == FloorResType( iValue1, iValue2 ) ? 1 : 0;
			if( !Pay( iPayType, iCost ) ) return 0;
			Floor( iValue1, iValue2 ).m_iLevel++;
			AddExp( 5 );
			AddAchieve( eACHIEVE_HIRE, 1 );
			return 1;
		}

		case Const.ACTION.eCOLLECT_RESOURCE:		// ruins, floor -> amount collected
		{
			tagFloor k = Floor( iValue1, iValue2 );
			if( null == k || (int)k.m_dStored <= 0 ) return 0;
			int iAmount = (int)k.m_dStored;
			k.m_dStored -= iAmount;
			ms_iRes[ FloorResType( iValue1, iValue2 ) ] += iAmount;
			AddExp( 1 );
			AddAchieve( eACHIEVE_COLLECT, iAmount );
			return iAmount;
		}

		case Const.ACTION.eUSE_CASH_TO_COLLECT_RES:	// collect every floor for one cash -> total collected
		{
			if( !PayCash( 1 ) ) return eRESULT_CASHLESS;
			int iTotal = 0;
			for( int r = 1; r < eRUINS_COUNT; ++r )
				for( int f = 1; f <= ms_kRuins[ r ].m_kFloors.Length; ++f )
					iTotal += Action( (int)Const.ACTION.eCOLLECT_RESOURCE, r, f, IntPtr.Zero );
			return iTotal;
		}

		case Const.ACTION.eUNIT_TRAIN_ADD:			// ruins: queue one more unit, paying its cost at the camp's level
		{
			tagRuins k = Ruins( iValue1 );
			if( null == k || k.m_bLocked || k.m_iTrained + k.m_iTraining >= GetMaxUnitCount( iValue1 ) ) return 0;
			int[] iTypes = new int[ 3 ], iCosts = new int[ 3 ];
			for( int i = 0; i < 3; ++i )
			{
				iCosts[ i ] = TrainCost( iValue1, i, out iTypes[ i ] ) * Math.Max( 1, k.m_iCompletedKm );
				if( iCosts[ i ] > 0 && ms_iRes[ iTypes[ i ] ] < iCosts[ i ] ) return 0;
			}
			for( int i = 0; i < 3; ++i ) if( iCosts[ i ] > 0 ) ms_iRes[ iTypes[ i ] ] -= iCosts[ i ];
			if( 0 == k.m_iTraining ) k.m_lTrainEnd = DateTime.Now.Ticks + TrainTime( iValue1 ) * TimeSpan.TicksPerSecond;
			k.m_iTraining++;
			k.m_kPaidKm.Add( Math.Max( 1, k.m_iCompletedKm ) );
			return 1;
		}

		case Const.ACTION.eUNIT_TRAIN_SUB:			// ruins: take the last queued unit back, refunding what it paid
		{
			tagRuins k = Ruins( iValue1 );
			if( null == k || k.m_iTraining <= 0 ) return 0;
			int iPaidKm = k.m_kPaidKm[ k.m_kPaidKm.Count - 1 ];
			for( int i = 0; i < 3; ++i )
			{
				int iType, iCost = TrainCost( iValue1, i, out iType ) * iPaidKm;
				if( iCost > 0 ) ms_iRes[ iType ] += iCost;
			}
			k.m_kPaidKm.RemoveAt( k.m_kPaidKm.Count - 1 );
			k.m_iTraining--;
			return 1;
		}

		case Const.ACTION.eGET_NEED_CASH_COUNT:		// seconds -> cash price
			return CashForSeconds( iValue1 );

		case Const.ACTION.eUSE_CASH_TO_TRAIN:		// ruins, seconds: finish the whole queue
		{
			tagRuins k = Ruins( iValue1 );
			if( null == k || k.m_iTraining <= 0 ) return 0;
			if( !PayCash( CashForSeconds( iValue2 ) ) ) return eRESULT_CASHLESS;
			k.m_iTrained += k.m_iTraining;
			AddExp( 3 * k.m_iTraining );
			AddAchieve( eACHIEVE_TRAIN, k.m_iTraining );
			k.m_iTraining = 0;
			k.m_kPaidKm.Clear();
			return 1;
		}

		case Const.ACTION.eUSE_CASH_TO_BUILD:		// ruins, seconds: finish its unlock
		{
			tagRuins k = Ruins( iValue1 );
			if( null == k || 0 == k.m_lUnlockEnd ) return 0;
			if( !PayCash( CashForSeconds( iValue2 ) ) ) return eRESULT_CASHLESS;
			k.m_lUnlockEnd = DateTime.Now.Ticks;
			Update( DateTime.Now );
			return 1;
		}

		case Const.ACTION.eUSE_CASH_TO_RECOVER:		// ruins, seconds: heal its hero at once
		{
			tagRuins k = Ruins( iValue1 );
			if( null == k || k.m_dHeroHP < 0 ) return 0;
			if( !PayCash( CashForSeconds( iValue2 ) ) ) return eRESULT_CASHLESS;
			k.m_dHeroHP = -1;
			return 1;
		}

		case Const.ACTION.eUNIT_TO_FLOOR:			// ruins, floor, (camp): send a unit of the camp there
			return SendUnit( iValue1, iValue2, pExtra.ToInt32() );

		case Const.ACTION.eREWARD_FLOOR_BATTLE:		// ruins, floor: open the reward box -> item number
			return TakeRewardBox( iValue1, iValue2 );

		case Const.ACTION.eGET_HERO_POSITON:		// camp -> packed floor where its hero fights, 0 at the base
		{
			tagUnit kAway = ms_kUnits.Find( u => u.m_bHero && u.m_iBaseRuins == iValue1 );
			return null == kAway ? 0 : GetRuinsFloorNum( kAway.m_iRuins, kAway.m_iFloor );
		}

		case Const.ACTION.eUPGRADE_ITEM:			// ruins, item: equip or upgrade -> 1 done, 2 failed, 0 short
			return UpgradeItem( iValue1, iValue2, false );

		case Const.ACTION.eUSE_CASH_TO_ITEM_UPGRADE:	// ruins, item: upgrade for cash, never failing
			return UpgradeItem( iValue1, iValue2, true );

		case Const.ACTION.eEXPEDITION_INIT:			// camp, units: what the next expedition takes from the camp
		{
			tagRuins k = Ruins( iValue1 );
			if( null == k || iValue1 == 0 ) return 0;
			ms_iExpedCounts[ iValue1 ] = Math.Max( 0, Math.Min( iValue2, k.m_iTrained ) );
			return ms_iExpedCounts[ iValue1 ];
		}

		case Const.ACTION.eEXPEDITION_START:		// expedition (a Map row)
			return StartExpedition( iValue1 );

		case Const.ACTION.eSUMMON_MONSTER:			// ruins, floor
			return SummonMonster( iValue1, iValue2, false ) ? 1 : 0;

		case Const.ACTION.eREWARD_ACHIVEMENT:		// achievement: claim its next reached tier
		{
			int iNum = iValue1;
			if( iNum <= 0 || iNum >= ms_iAchiveAcc.Length ) return 0;
			for( int i = 0; i < 3; ++i )
			{
				if( 0 != ( ms_iAchiveFlags[ iNum ] & ( 1 << i ) ) ) continue;
				if( ms_iAchiveAcc[ iNum ] < CSVInt( Const.CConst.eTABLE_ACHIEVEMENT, iNum, (int)Const.tblACHIEVEMENT.eI_NEED_VALUE1 + i ) ) return 0;
				ms_iAchiveFlags[ iNum ] |= 1 << i;
				ms_iRes[ eCASH ] += CSVInt( Const.CConst.eTABLE_ACHIEVEMENT, iNum, (int)Const.tblACHIEVEMENT.eI_REWARD_GEM1 + i );
				AddExp( CSVInt( Const.CConst.eTABLE_ACHIEVEMENT, iNum, (int)Const.tblACHIEVEMENT.eI_REWARD_EXP1 + i ) );
				return 1;
			}
			return 0;
		}

		case Const.ACTION.eBUY_EQUIP_ITEM:			// item, count: 5,000 money and 5,000 resource_0 each
		{
			int iItem = iValue1, iCount = iValue2;
			if( iCount <= 0 || iItem <= 0 || iItem >= ms_iInven.Length ) return 0;
			if( ms_iRes[ 0 ] < 5000 * iCount || ms_iRes[ 1 ] < 5000 * iCount ) return 0;
			ms_iRes[ 0 ] -= 5000 * iCount;
			ms_iRes[ 1 ] -= 5000 * iCount;
			ms_iInven[ iItem ] += iCount;
			return iCount;
		}

		default:
			Debug.LogWarning( "ANativePlugIn.Action: no action " + iAction );
			return 0;
		}
	}

	#endregion
}
