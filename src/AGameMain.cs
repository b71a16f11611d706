using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the game: loads the resources, builds the ruins and their floors under the earth object from
/// the tables and the core's state, advances the core and passes what changed to the scripts that
/// show it. A ruins and floor pair travels packed as one number: ruins * 1000 + floor.
/// </summary>
public class AGameMain : MonoBehaviour
{
	public static AGameMain		instance	= null;
	public static GameObject	ms_kObjEarth;

	const string	eSAVE_KEY		= "GAME_STATE";
	const float		eTICK_TIME		= 0.5f;
	const float		eSAVE_TIME		= 10.0f;
	const float		eRUINS_GAP		= 24.0f;	// x distance between two ruins
	const float		eFLOOR_GAP		= 8.5f;		// y distance between two floors, as AFloor.Init places them

	public int[]		m_iCurRes			= new int[ 3 ];
	public int			m_iCash;
	public int[]		m_iCurStoredRes		= new int[ 2 ];
	public int[]		m_iMaxStoreRes		= new int[ 2 ];
	public int[]		m_iInvenItemCounts	= new int[ 1 ];
	public int[]		m_iAchiveAccValues		= new int[ 1 ];
	public int[]		m_iAchiveCompltedFlags	= new int[ 1 ];

	/// <summary>Index = ruins number; 0 is the base.</summary>
	public List< ARuins >	m_kListRuins	= new List< ARuins >();
	public AFloor			m_kFloorSelected;

	public GameObject	m_kPrefabFloorUI;
	public GameObject	m_kPrefabHPBar;
	public GameObject	m_kPrefabNameHPBar;
	public GameObject	m_kPrefabTextBox;

	List< AFloor >[]		m_kListFloors;
	ATapeCutting[]			m_kTapes;
	int[,]					m_iWorkers;		// workers shown on each floor
	bool					m_bLoaded;
	float					m_fNextTick;
	float					m_fNextSave;
	int						m_iCurRuins		= 1;
	int						m_iUserLevel	= -1;
	int						m_iUserExp		= -1;
	Dictionary< int, ACharBase >	m_kUnits	= new Dictionary< int, ACharBase >();	// the core's unit ids

	public static int GetRuinsFloorNum( int iRuinsNum, int iFloorNum ) { return ANativePlugIn.GetRuinsFloorNum( iRuinsNum, iFloorNum ); }
	public static int GetRuinsNum( int iRuinsFloorNum ) { return iRuinsFloorNum / 1000; }
	public static int GetFloorNum( int iRuinsFloorNum ) { return iRuinsFloorNum % 1000; }

	public bool IsLoaded() { return m_bLoaded; }

	void Awake()
	{
		instance		= this;
		ms_kObjEarth	= GameObject.Find( "/Earth" );

		m_kPrefabFloorUI	= Resources.Load< GameObject >( "Prefabs/UI_Floor" );
		m_kPrefabHPBar		= Resources.Load< GameObject >( "Prefabs/UI_HPBar" );
		m_kPrefabNameHPBar	= Resources.Load< GameObject >( "Prefabs/UI_NameHPBar" );
		m_kPrefabTextBox	= Resources.Load< GameObject >( "Prefabs/UI_TextBox" );
	}

	void Start()
	{
		StartCoroutine( LoadGame() );
	}

	IEnumerator LoadGame()
	{
		yield return AResManager.instance.LoadResources();
		AMainInstance.instance.SetMusicOn( 0 != AMainInstance.ms_iMusicOnOff );

		// until the tutorial has completed, a start is the new game it expects
		ANativePlugIn.LoadState( 1 == PlayerPrefs.GetInt( "TUTORIAL" ) ? PlayerPrefs.GetString( eSAVE_KEY ) : "" );
		ANativePlugIn.Update( DateTime.Now );
		BuildRuins();
		m_bLoaded = true;
		Tick();
		ScrollTo( 1, 1, 0.0f );

		if( 1 != PlayerPrefs.GetInt( "TUTORIAL" ) )
		{
			AInputManager.instance.m_bTutorialMode = true;
			gameObject.AddComponent< ATutorial >();
		}
		Debug.Log( "AGameMain: the game is loaded" );
	}

	//------------------------------------------------------------------------------------------
	#region Build
	void BuildRuins()
	{
		m_kListFloors	= new List< AFloor >[ ANativePlugIn.eRUINS_COUNT ];
		m_kTapes		= new ATapeCutting[ ANativePlugIn.eRUINS_COUNT ];
		m_iWorkers		= new int[ ANativePlugIn.eRUINS_COUNT, 100 ];
		for( int r = 0; r < ANativePlugIn.eRUINS_COUNT; ++r )
		{
			GameObject kRoot = new GameObject( "Ruins" + r );
			kRoot.transform.parent			= ms_kObjEarth.transform;
			kRoot.transform.localPosition	= new Vector3( r * eRUINS_GAP, 0, 0 );
			ARuins kRuins = kRoot.AddComponent< ARuins >();
			kRuins.Init( r );
			m_kListRuins.Add( kRuins );

			if( r > 0 )
			{
				string stModel = ANativePlugIn.CSVStr( Const.CConst.eTABLE_BUILDING, r + 1, (int)Const.tblRUINS.eS_MODEL );
				GameObject kPrefab = Resources.Load< GameObject >( "Prefabs/Building/" + stModel );
				GameObject kBuilding = (GameObject)Instantiate( kPrefab );
				kBuilding.transform.parent			= kRoot.transform;
				kBuilding.transform.localPosition	= new Vector3( 0, eFLOOR_GAP, 0 );
				kBuilding.tag	= "ruins";
				kBuilding.layer	= 8;
			}

			m_kListFloors[ r ] = new List< AFloor >();
			int iFloors = ANativePlugIn.GetFloorCount( r );
			for( int f = 1; f <= iFloors; ++f )
			{
				GameObject kObjFloor = (GameObject)Instantiate( AResManager.instance.GetFloorPrefab( f - 1, r ) );
				kObjFloor.transform.parent = kRoot.transform;
				AFloor kFloor = kObjFloor.GetComponent< AFloor >();
				kFloor.Init( r, f, iFloors );
				m_kListFloors[ r ].Add( kFloor );
			}

			if( r > 0 )
			{
				GameObject kObjTape = AResManager.instance.CreateEffectObject( Const.EFFECT.OBJ_ARROW, false );
				kObjTape.transform.parent = kRoot.transform;
				m_kTapes[ r ] = kObjTape.GetComponent< ATapeCutting >();
				kObjTape.SetActive( false );
			}
			ResetRuinsUI( r, false );
		}
	}

	/// <summary>
	/// Brings a ruins' floors in line with the core: open floors get their lamps, open state and
	/// workers, and the ribbon moves below the deepest floor reached while one is left to open.
	/// </summary>
	public void ResetRuinsUI( int iRuinsNum, bool bCutTape )
	{
		ARuins kRuins = m_kListRuins[ iRuinsNum ];
		kRuins.Refresh();
		foreach( AFloor kFloor in m_kListFloors[ iRuinsNum ] )
		{
			int iR = iRuinsNum, iF = kFloor.m_iDepth1Base, iIncome = 0;
			int[] piFloor = new int[ 5 ];
			ANativePlugIn.GetValue( (int)Const.eValueType.eFLOOR_INFO, ref iR, ref iF, ref iIncome, piFloor );
			if( 0 == piFloor[ 0 ] )
			{
				continue;
			}
			kFloor.CreateLamps();
			kFloor.SetLevel( piFloor[ 1 ] );
			int iDepth = kFloor.m_iDepth1Base;
			while( m_iWorkers[ iRuinsNum, iDepth ] < piFloor[ 1 ] )
			{
				int iSeq = ++m_iWorkers[ iRuinsNum, iDepth ];
				ACharManager.instance.CreateChar( Const.UNIT.eWORKER, ACharBase.eLAYER.eLAYER_MODEL, new IntPtr( GetRuinsFloorNum( iRuinsNum, iDepth ) * 10 + iSeq ),
					0, 1, iSeq, iRuinsNum, iDepth );
			}
		}

		ATapeCutting kTape = m_kTapes[ iRuinsNum ];
		if( null != kTape )
		{
			kTape.SetVisible( iRuinsNum, false );
			if( !kRuins.IsLocked() && kRuins.m_iCompletedKm < m_kListFloors[ iRuinsNum ].Count )
			{
				kTape.SetVisible( iRuinsNum, true );
			}
		}
		if( bCutTape )
		{
			AMainInstance.Play2DSound( AResManager.eAudioClip.eSND_RUINS_LEVELUP );
		}
	}
	#endregion

	//------------------------------------------------------------------------------------------
	#region Tick
	void Update()
	{
		if( !m_bLoaded )
		{
			return;
		}
		ReadRes();
		if( Time.time >= m_fNextTick )
		{
			m_fNextTick = Time.time + eTICK_TIME;
			Tick();
		}
		DispatchBattle();
		ShowExpeditionResults();
		if( Time.time >= m_fNextSave )
		{
			m_fNextSave = Time.time + eSAVE_TIME;
			SaveGame();
		}
	}

	/// <summary>
	/// Advances the core and shows what changed: resources, level, stored piles, new floors and
	/// workers, monsters, the camps' training and the achievements.
	/// </summary>
	void Tick()
	{
		ANativePlugIn.Update( DateTime.Now );
		ReadRes();
		for( int i = 0; i <= ANativePlugIn.eCASH; ++i )
		{
			AUI_Game.instance.m_kUI_Top.SetResLable( i, i < m_iCurRes.Length ? m_iCurRes[ i ] : m_iCash );
		}

		int iLevel = 0, iExp = 0, iMaxExp = 0;
		ANativePlugIn.GetValue( (int)Const.eValueType.eUSER_DATA, ref iLevel, ref iExp, ref iMaxExp );
		if( iLevel != m_iUserLevel || iExp != m_iUserExp )
		{
			m_iUserLevel	= iLevel;
			m_iUserExp		= iExp;
			AUI_Game.instance.m_kUI_Top.SetUserLevel( iLevel, iExp, iMaxExp );
			if( null == ATutorial.instance )
			{
				AUI_Game.instance.m_kUI_Bottom.SetExpeditionLimit( iLevel );
			}
		}

		int iItems = ANativePlugIn.CSVRowCount( Const.CConst.eTABLE_ITEM );
		if( m_iInvenItemCounts.Length != iItems ) m_iInvenItemCounts = new int[ Math.Max( 1, iItems ) ];
		for( int i = 0; i < iItems; ++i )
		{
			int iCount = i;
			ANativePlugIn.GetValue( (int)Const.eValueType.eINVEN_ITEM_COUNTS, ref iCount, ref iCount, ref iCount );
			m_iInvenItemCounts[ i ] = iCount;
		}

		for( int r = 1; r < ANativePlugIn.eRUINS_COUNT; ++r )
		{
			int iKm = m_kListRuins[ r ].m_iCompletedKm;
			bool bLocked = m_kListRuins[ r ].IsLocked();
			int iTraining = m_kListRuins[ r ].m_iTrainingUnitCount;
			m_kListRuins[ r ].Refresh();
			// a unit done training, not one back from a fight
			if( m_kListRuins[ r ].m_iTrainingUnitCount < iTraining && null != ATutorial.instance )
			{
				ATutorial.instance.WhenTrainUnitDone( r );
			}
			if( iKm != m_kListRuins[ r ].m_iCompletedKm || bLocked != m_kListRuins[ r ].IsLocked() )
			{
				ResetRuinsUI( r, false );
			}
			foreach( AFloor kFloor in m_kListFloors[ r ] )
			{
				TickFloor( r, kFloor );
			}
			ARuins kRuins = m_kListRuins[ r ];
			long lEnd = 0;
			if( kRuins.m_iTrainingUnitCount > 0 || kRuins.IsHero() && kRuins.m_kEndTrainTime > DateTime.Now )
			{
				lEnd = (long)( kRuins.m_kEndTrainTime.ToUniversalTime() - new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ) ).TotalSeconds;
			}
			if( kRuins.IsHero() )
			{
				AUI_Game.instance.m_kUI_RuinsMenu.SetUnitCount( r, kRuins.m_iHeroCurHP, kRuins.m_iHeroMaxHP, kRuins.m_iHeroCurHP < kRuins.m_iHeroMaxHP ? lEnd : 0 );
			}
			else
			{
				AUI_Game.instance.m_kUI_RuinsMenu.SetUnitCount( r, kRuins.m_iTrainedUnitCount, kRuins.m_iTrainingUnitCount, lEnd );
			}
		}
		AUI_Game.instance.m_kUI_Bottom.SetGetAllResRer();
		int iAway = 0;
		AUI_Game.instance.m_kUI_Bottom.m_iCurExpeditionCount = ANativePlugIn.GetValue( (int)Const.eValueType.eEXPEDITION_INFO, ref iAway, ref iAway, ref iAway );
		AUI_Game.instance.m_kUI_Bottom.SetExpeditionAlarm();

		UpdateAchivementRewardReady();
	}

	/// <summary>
	/// Reads the resources and cash from the core each frame, so the windows that check a cost
	/// right after a spend see what is left.
	/// </summary>
	void ReadRes()
	{
		for( int i = 0; i <= ANativePlugIn.eCASH; ++i )
		{
			int iValue = i;
			ANativePlugIn.GetValue( (int)Const.eValueType.eSET_RES_COUNT, ref iValue, ref iValue, ref iValue );
			if( i < m_iCurRes.Length ) m_iCurRes[ i ] = iValue;
			else m_iCash = iValue;
		}
	}

	void TickFloor( int iRuinsNum, AFloor kFloor )
	{
		int iDepth = kFloor.m_iDepth1Base;
		int iR = iRuinsNum, iF = iDepth, iIncome = 0;
		int[] piFloor = new int[ 5 ];
		ANativePlugIn.GetValue( (int)Const.eValueType.eFLOOR_INFO, ref iR, ref iF, ref iIncome, piFloor );
		if( 0 == piFloor[ 0 ] )
		{
			return;
		}
		if( m_iWorkers[ iRuinsNum, iDepth ] < piFloor[ 1 ] )
		{
			ResetRuinsUI( iRuinsNum, false );
		}

		int iCur = iRuinsNum, iMax = iDepth, iType = 0;
		ANativePlugIn.GetValue( (int)Const.eValueType.eSTORED_RES, ref iCur, ref iMax, ref iType );
		kFloor.UpdateStoredResBundle( iCur, iMax );

		// a monster the core has put on the floor comes up there, and a won fight leaves its box
		if( 0 != piFloor[ 2 ] && null == ACharManager.instance.GetMonster( iRuinsNum, iDepth ) )
		{
			ACharManager.instance.CreateUnit( iRuinsNum, iDepth, piFloor[ 2 ], iDepth, piFloor[ 3 ], 0, false );
		}
		if( 0 != piFloor[ 4 ] )
		{
			kFloor.CreateItemBox();
		}
	}

	/// <summary>
	/// Shows the fights the core runs: units it sent come up on their floors, each blow plays out
	/// between the two units, and a finished fight clears its floor.
	/// </summary>
	void DispatchBattle()
	{
		int iId = 0, iPacked = 0, iUnitNum = 0;
		int[] piUnit = new int[ 4 ];
		while( 1 == ANativePlugIn.GetValue( (int)Const.eValueType.eUNIT_CREATED, ref iId, ref iPacked, ref iUnitNum, piUnit ) )
		{
			m_kUnits[ iId ] = ACharManager.instance.CreateUnit( GetRuinsNum( iPacked ), GetFloorNum( iPacked ), iUnitNum, piUnit[ 0 ], piUnit[ 1 ], piUnit[ 2 ], 1 == piUnit[ 3 ] );
		}

		int iAttacker = 0, iTarget = 0, iHP = 0;
		int[] piAI = new int[ 2 ];
		while( 1 == ANativePlugIn.GetValue( (int)Const.eValueType.eUNIT_AI, ref iAttacker, ref iTarget, ref iHP, piAI ) )
		{
			ACharBase kAttacker = GetUnit( iAttacker ), kTarget = GetUnit( iTarget );
			if( null == kAttacker || null == kTarget )
			{
				continue;
			}
			kAttacker.VAttack( kAttacker.transform, kTarget.transform, (ACharBase.eSKILL)piAI[ 1 ] );
			kAttacker.UpdateAI( piAI[ 0 ], iHP, kTarget.GetIndex(), IntPtr.Zero );
		}

		int iWon = 0, iUnused = 0;
		while( 1 == ANativePlugIn.GetValue( (int)Const.eValueType.eUNIT_MONSTER_DIE, ref iPacked, ref iWon, ref iUnused ) )
		{
			if( 1 == iWon )
			{
				StartCoroutine( ClearFloor( GetRuinsNum( iPacked ), GetFloorNum( iPacked ) ) );
			}
			else
			{
				AUI_Game.instance.m_kUI_Bottom.PopBattleAlaram( GetRuinsNum( iPacked ), GetFloorNum( iPacked ) );
			}
		}
	}

	/// <summary>A returned expedition opens its result: the skill before and after, and what it won.</summary>
	void ShowExpeditionResults()
	{
		int iNum = 0, iResult = 0, iItem = 0;
		int[] piExtra = new int[ 5 ];
		while( 1 == ANativePlugIn.GetValue( (int)Const.eValueType.eEXPEDITION_RESULT, ref iNum, ref iResult, ref iItem, piExtra ) )
		{
			tagWND_ExpeditionResult kWnd = AUI_Game.instance.m_kWND_ExpeditionResult;
			kWnd.m_iCurrentExpdNum		= iNum;
			kWnd.m_iCurrentSkillLevel	= piExtra[ 3 ];
			kWnd.m_iCurrentSkillExp		= piExtra[ 4 ];
			kWnd.RewardShow( iResult, piExtra[ 0 ], piExtra[ 1 ], iItem, piExtra[ 2 ] );
		}
	}

	/// <summary>A unit by the core's id; a negative id is the monster of that packed floor.</summary>
	ACharBase GetUnit( int iId )
	{
		if( iId < 0 )
		{
			return ACharManager.instance.GetMonster( GetRuinsNum( -iId ), GetFloorNum( -iId ) );
		}
		ACharBase kChar;
		return m_kUnits.TryGetValue( iId, out kChar ) && null != kChar ? kChar : null;
	}

	/// <summary>After the cheering, the beaten monster and the floor's units leave.</summary>
	IEnumerator ClearFloor( int iRuinsNum, int iFloorNum )
	{
		AMainInstance.Play2DSound( AResManager.eAudioClip.eSND_VICTORY );
		yield return new WaitForSeconds( 3.0f );
		ACharManager.instance.DeleteUnits( iRuinsNum, iFloorNum );
	}

	void SaveGame()
	{
		PlayerPrefs.SetString( eSAVE_KEY, ANativePlugIn.SaveState() );
		PlayerPrefs.Save();
	}

	void OnApplicationQuit()
	{
		if( m_bLoaded )
		{
			SaveGame();
		}
	}
	#endregion

	//------------------------------------------------------------------------------------------
	#region Lookups
	public ARuins GetRuins( int iRuinsNum )
	{
		return iRuinsNum >= 0 && iRuinsNum < m_kListRuins.Count ? m_kListRuins[ iRuinsNum ] : null;
	}

	public AFloor GetRuinsFloor( int iRuinsNum, int iFloorNum )
	{
		if( null == m_kListFloors || iRuinsNum < 0 || iRuinsNum >= m_kListFloors.Length || iFloorNum < 1 || iFloorNum > m_kListFloors[ iRuinsNum ].Count )
		{
			return null;
		}
		return m_kListFloors[ iRuinsNum ][ iFloorNum - 1 ];
	}

	public Vector3 GetFloorPos( int iRuinsNum, int iFloorNum )
	{
		AFloor kFloor = GetRuinsFloor( iRuinsNum, iFloorNum );
		return null == kFloor ? Vector3.zero : kFloor.transform.position;
	}

	public Vector3 GetUnitPos( int iRuinsNum, int iFloorNum, int iPosSlot )
	{
		AFloor kFloor = GetRuinsFloor( iRuinsNum, iFloorNum );
		if( null == kFloor || iPosSlot < 0 || iPosSlot >= kFloor.m_kListUnitPos.Count )
		{
			return Vector3.zero;
		}
		return kFloor.m_kListUnitPos[ iPosSlot ].m_kPos;
	}

	public Transform GetRuinsRoot( int iRuinsNum )
	{
		return m_kListRuins[ iRuinsNum ].transform;
	}

	public int GetRuinsMaxKM( int iRuinsNum )
	{
		return m_kListRuins[ iRuinsNum ].m_iCompletedKm;
	}

	public ARuins GetUnitBaseRuins( int iUnitNum )
	{
		return GetRuins( ANativePlugIn.BaseRuinsOf( iUnitNum ) );
	}

	public int GetFirstLockedRuinsNum()
	{
		for( int r = 1; r < m_kListRuins.Count; ++r )
		{
			if( m_kListRuins[ r ].IsLocked() )
			{
				return r;
			}
		}
		return m_kListRuins.Count;
	}

	/// <summary>The depth of the floor nearest the middle of the screen in the ruins in view.</summary>
	public int GetCenterFloor()
	{
		float fY = null == Camera.main ? 0 : Camera.main.transform.position.y - 1.0f;
		int iFloor = Mathf.RoundToInt( -fY / eFLOOR_GAP ) + 1;
		return Mathf.Clamp( iFloor, 1, Mathf.Max( 1, m_kListFloors[ m_iCurRuins ].Count ) );
	}

	public AFloor GetSelectedFloor()
	{
		return m_kFloorSelected;
	}

	public int GetUserLevel()
	{
		return Mathf.Max( 1, m_iUserLevel );
	}

	public int GetNeedCashItemCounts( int iMoney, int iRes0, int iRes1 )
	{
		return ANativePlugIn.GetValue( (int)Const.eValueType.eNEED_CASH_TO_EXCHANGE, ref iMoney, ref iRes0, ref iRes1 );
	}

	/// <summary>Buys the resources for cash; 1 when done, 0 when cash is short.</summary>
	public int ExchangeCashToGameItems( int iMoney, int iRes0, int iRes1 )
	{
		int iResult = ANativePlugIn.GetValue( (int)Const.eValueType.eEXCHANGE_CASH_TO_ITEMS, ref iMoney, ref iRes0, ref iRes1 );
		Tick();
		return iResult;
	}
	#endregion

	//------------------------------------------------------------------------------------------
	#region Scene
	/// <summary>
	/// Moves the camera in front of a ruins at a depth counted in floors (0 is its building, 1 its
	/// first floor, 1.5 half way down to the second), over fTime seconds.
	/// </summary>
	public void ScrollTo( int iRuinsNum, float fFloor, float fTime )
	{
		Camera kCamera = Camera.main;
		if( null == kCamera )
		{
			return;
		}
		m_iCurRuins = Mathf.Clamp( iRuinsNum, 0, m_kListRuins.Count - 1 );
		Vector3 kTarget = GetRuinsRoot( m_iCurRuins ).position + new Vector3( 0, 1.0f - ( fFloor - 1 ) * eFLOOR_GAP, -18.0f );
		StopCoroutine( "MoveCamera" );
		StartCoroutine( MoveCamera( kCamera.transform, kTarget, fTime ) );
	}

	IEnumerator MoveCamera( Transform kCamera, Vector3 kTarget, float fTime )
	{
		Vector3 kFrom = kCamera.position;
		for( float t = 0; t < fTime; t += Time.deltaTime )
		{
			kCamera.position = Vector3.Lerp( kFrom, kTarget, t / fTime );
			yield return null;
		}
		kCamera.position = kTarget;
	}

	/// <summary>
	/// Selects a floor: with a live monster it shows the monster, or with bBattle the camps that
	/// can fight it; an open floor without one shows its info.
	/// </summary>
	public void ClickFloor( AFloor kFloor, bool bBattle )
	{
		if( null == kFloor )
		{
			return;
		}
		m_kFloorSelected = kFloor;
		kFloor.Blick();
		ScrollTo( kFloor.m_iRuinsNum1Base, kFloor.m_iDepth1Base, 0.5f );
		if( kFloor.HaveMonster( true ) )
		{
			if( bBattle )
			{
				AUI_Game.instance.m_kWND_UnitList.Show();
			}
			else
			{
				AUI_Game.instance.m_kWND_MonInfo.Show( kFloor.GetMonster( true ) );
			}
		}
		else if( kFloor.IsOpenFloor() )
		{
			AUI_Game.instance.m_kUI_FloorMenu.SetActive( true, kFloor );
		}
	}

	/// <summary>Opens a ruins' camp, or its unlock window while it is locked; 0 means the ruins in view.</summary>
	public void ClickRuins( int iRuinsNum )
	{
		if( iRuinsNum <= 0 )
		{
			iRuinsNum = m_iCurRuins;
		}
		ARuins kRuins = GetRuins( iRuinsNum );
		if( null == kRuins )
		{
			return;
		}
		if( kRuins.IsLocked() )
		{
			AUI_Game.instance.m_kUI_RuinsLock.SetActive( true, iRuinsNum );
		}
		else
		{
			AUI_Game.instance.m_kUI_RuinsMenu.SetActive( true, iRuinsNum );
		}
	}

	/// <summary>Cuts the ribbon of the ruins in view.</summary>
	public void CutTapes()
	{
		ATapeCutting kTape = m_kTapes[ m_iCurRuins ];
		if( null != kTape )
		{
			kTape.CutTapes( m_iCurRuins, GetRuinsMaxKM( m_iCurRuins ) + 1 );
		}
	}

	/// <summary>A unit fades out and leaves after fDelay; any other object is removed then.</summary>
	public void FadeOut( GameObject kObject, float fDelay )
	{
		ACharBase kChar = kObject.GetComponent< ACharBase >();
		if( null != kChar && kObject.activeInHierarchy )
		{
			kChar.HideToList( fDelay );
		}
		else
		{
			Destroy( kObject, fDelay );
		}
	}

	/// <summary>Flashes an object's renderers to kColor and back iCount times, fIncLerp a fixed step.</summary>
	public void Blink( GameObject kObject, Color kColor, float fIncLerp, int iCount )
	{
		StartCoroutine( Blinking( kObject, kColor, fIncLerp, iCount ) );
	}

	IEnumerator Blinking( GameObject kObject, Color kColor, float fIncLerp, int iCount )
	{
		for( int i = 0; i < iCount; ++i )
		{
			for( float f = 0; f <= 2.0f; f += fIncLerp )
			{
				if( null == kObject )
				{
					yield break;
				}
				Color kNow = Color.Lerp( Color.white, kColor, f <= 1.0f ? f : 2.0f - f );
				foreach( Renderer kRender in kObject.GetComponentsInChildren< Renderer >() )
				{
					kRender.material.color = kNow;
				}
				yield return new WaitForFixedUpdate();
			}
		}
	}
	#endregion

	//------------------------------------------------------------------------------------------
	#region Achievements
	/// <summary>
	/// Reads the achievements from the core, redraws the open achievement window's rows, and sets
	/// the bottom bar's badge to the tiers reached but not claimed.
	/// </summary>
	public void UpdateAchivementRewardReady()
	{
		int iAchieves = ANativePlugIn.CSVRowCount( Const.CConst.eTABLE_ACHIEVEMENT );
		if( m_iAchiveAccValues.Length != iAchieves )
		{
			m_iAchiveAccValues		= new int[ Math.Max( 1, iAchieves ) ];
			m_iAchiveCompltedFlags	= new int[ m_iAchiveAccValues.Length ];
		}
		for( int i = 1; i < iAchieves; ++i )
		{
			int iAcc = i, iFlags = 0, iUnused = 0;
			ANativePlugIn.GetValue( (int)Const.eValueType.eACHIVEMENT_DATA, ref iAcc, ref iFlags, ref iUnused );
			m_iAchiveAccValues[ i ]		= iAcc;
			m_iAchiveCompltedFlags[ i ]	= iFlags;
			if( AUI_Game.instance.m_kWND_Achieve.VIsVisible() )
			{
				AUI_Game.instance.m_kWND_Achieve.Refresh( i );
			}
		}
		int iCount = 0;
		for( int i = 1; i < m_iAchiveAccValues.Length; ++i )
		{
			for( int j = 0; j < 3; ++j )
			{
				if( 0 != ( m_iAchiveCompltedFlags[ i ] & ( 1 << j ) ) )
				{
					continue;
				}
				if( m_iAchiveAccValues[ i ] >= ANativePlugIn.CSVInt( Const.CConst.eTABLE_ACHIEVEMENT, i, (int)Const.tblACHIEVEMENT.eI_NEED_VALUE1 + j ) )
				{
					iCount++;
				}
				break;
			}
		}
		AUI_Game.instance.m_kUI_Bottom.SetAchivementAlarm( iCount );
	}

	/// <summary>Unlocks on the game service every achievement tier that has been claimed.</summary>
	public void UpdateGameServiceAchievement()
	{
		for( int i = 1; i < m_iAchiveCompltedFlags.Length; ++i )
		{
			for( int j = 0; j < 3; ++j )
			{
				if( 0 != ( m_iAchiveCompltedFlags[ i ] & ( 1 << j ) ) )
				{
					AUM_GameService.instance.UnlockAchivement( ANativePlugIn.CSVStr( Const.CConst.eTABLE_ACHIEVEMENT, i, (int)Const.tblACHIEVEMENT.eS_GOOGLE_ID1 + j ) );
				}
			}
		}
	}
	#endregion
}
