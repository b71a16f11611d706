using UnityEngine;
using System;

/// <summary>
/// One ruins on its root under the earth object: the camp that trains its unit, its floors' depth
/// and its equipment. The values mirror the game core; Refresh reads them again.
/// </summary>
public class ARuins : MonoBehaviour
{
	public int		m_iRuinsNum1Base;
	public int		m_iUnitType;
	public int		m_iTrainUnitTarget;
	public int		m_iTrainUnitTime;
	public int		m_iTrainedUnitCount;
	public int		m_iTrainingUnitCount;
	public int		m_iMaxUnitCounts;
	public int		m_iCompletedKm;
	public int		m_iHeroCurHP;
	public int		m_iHeroMaxHP;
	public int[]	m_iEquipItemNums	= new int[ ANativePlugIn.eEQUIP_SLOTS ];
	public int[]	m_iEquipItemGrades	= new int[ ANativePlugIn.eEQUIP_SLOTS ];
	public DateTime	m_kEndTrainTime;
	public DateTime	m_kTimeToOpen;
	/// <summary>Unix seconds at which the running unlock ends; 0 while none runs.</summary>
	public long		m_lTimeToOpen;
	public string	m_stUnitKey;

	bool			m_bLocked;
	GameObject		m_kObjGlow;

	public void Init( int iRuinsNum )
	{
		m_iRuinsNum1Base	= iRuinsNum;
		m_iTrainUnitTarget	= ANativePlugIn.GetTrainUnit( iRuinsNum );
		m_iUnitType			= ANativePlugIn.CSVInt( (int)ANativePlugIn.eCSV.UTYPE, m_iTrainUnitTarget, (int)ANativePlugIn.eUTYPE.TYPE );
		m_stUnitKey			= ANativePlugIn.CSVStr( Const.CConst.eTABLE_UNIT, m_iTrainUnitTarget, (int)Const.tblUNIT.eS_KEY );
		m_iMaxUnitCounts	= ANativePlugIn.GetMaxUnitCount( iRuinsNum );
		for( int i = 0; i < m_iEquipItemNums.Length; ++i )
		{
			m_iEquipItemNums[ i ] = ANativePlugIn.GetEquipItemNum( iRuinsNum, i );
		}
		Refresh();
	}

	static DateTime FromUnix( long lSeconds )
	{
		return new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddSeconds( lSeconds ).ToLocalTime();
	}

	/// <summary>
	/// Reads the camp's state from the core: lock and unlock time, depth reached, training (for a
	/// hero, the end of its heal), equipment grades and the hero's HP.
	/// </summary>
	public void Refresh()
	{
		int iLocked = m_iRuinsNum1Base, iKm = 0, iUnlockEnd = 0;
		int[] piExtra = new int[ ANativePlugIn.eEQUIP_SLOTS + 2 ];
		ANativePlugIn.GetValue( (int)Const.eValueType.eRUINS_INFO, ref iLocked, ref iKm, ref iUnlockEnd, piExtra );
		m_bLocked		= 0 != iLocked;
		m_iCompletedKm	= m_bLocked ? 0 : iKm;
		m_lTimeToOpen	= iUnlockEnd;
		m_kTimeToOpen	= FromUnix( iUnlockEnd );
		Array.Copy( piExtra, m_iEquipItemGrades, m_iEquipItemGrades.Length );

		int iTrained = m_iRuinsNum1Base, iTraining = 0, iEnd = 0;
		m_iTrainUnitTime		= ANativePlugIn.GetValue( (int)Const.eValueType.eUNIT_TRAIN_INFO, ref iTrained, ref iTraining, ref iEnd );
		m_iTrainedUnitCount		= iTrained;
		m_iTrainingUnitCount	= iTraining;
		if( IsHero() ) iEnd = piExtra[ ANativePlugIn.eEQUIP_SLOTS + 1 ];		// a hero camp's timer is its heal
		m_kEndTrainTime			= 0 == iEnd ? DateTime.Now : FromUnix( iEnd );

		if( IsHero() )
		{
			int iHP = AGameMain.GetRuinsFloorNum( m_iRuinsNum1Base, 0 ), iAttack = GetLevel(), iCur = (int)ERuinsType.HERO;
			ANativePlugIn.GetValue( (int)Const.eValueType.eUNIT_INFO, ref iHP, ref iAttack, ref iCur );
			m_iHeroMaxHP	= iHP;
			m_iHeroCurHP	= iCur;
		}
	}

	/// <summary>A camp grows with the depth its ruins has reached: level 1 until the second floor.</summary>
	public int GetLevel()
	{
		return Mathf.Max( 1, m_iCompletedKm );
	}

	public int GetMaxUnitCount()
	{
		return m_iMaxUnitCounts;
	}

	public string GetName()
	{
		return ANativePlugIn.CSVStr( Const.CConst.eTABLE_BUILDING, m_iRuinsNum1Base + 1, (int)Const.tblRUINS.eS_KEY );
	}

	/// <summary>Cash asked to call this ruins' boss: ten per ruins number.</summary>
	public string GetSummonBossPrice()
	{
		return ( 10 * m_iRuinsNum1Base ).ToString();
	}

	public bool IsHero()
	{
		return (int)ERuinsType.HERO == m_iUnitType;
	}

	public bool IsLocked()
	{
		return m_bLocked;
	}

	public void SetVisible( bool bVisible )
	{
		gameObject.SetActive( bVisible );
	}

	/// <summary>
	/// Queues one more unit, paying its cost; when resources are short the shortfall window offers
	/// them for cash.
	/// </summary>
	public void TrainNewUnit()
	{
		int iResult = ANativePlugIn.Action( (int)Const.ACTION.eUNIT_TRAIN_ADD, m_iRuinsNum1Base, 0 );
		if( iResult > 0 )
		{
			AMainInstance.Play2DSound( AResManager.eAudioClip.eSND_BTN_TOUCH );
			Refresh();
			if( null != ATutorial.instance )
			{
				ATutorial.instance.WhenClickTrainUnit( m_iRuinsNum1Base );
			}
			return;
		}
		if( m_iTrainedUnitCount + m_iTrainingUnitCount >= m_iMaxUnitCounts )
		{
			return;
		}
		string[] kNames = { "money", "resource_0", "resource_1" };
		int[] iNeed = new int[ 3 ];
		for( int i = 0; i < 3; ++i )
		{
			int iType = m_iRuinsNum1Base, iAmount = GetLevel(), iIndex = i;
			ANativePlugIn.GetValue( (int)Const.eValueType.eUNIT_TRAIN_RES, ref iType, ref iAmount, ref iIndex );
			if( iAmount > 0 && iType < 3 )
			{
				iNeed[ iType ] += Mathf.Max( 0, iAmount - AGameMain.instance.m_iCurRes[ iType ] );
			}
		}
		AUI_Game.instance.m_kReslessRuins = this;
		AUI_Game.instance.m_kWND_Resles.Show( kNames, iNeed, (int)Const.ACTION.eUNIT_TRAIN_ADD );
	}

	/// <summary>
	/// The camp's building glows once its equipment's grades add up to ten or more.
	/// </summary>
	public void UpdateEquipItemGlowEffects( int iSlotNum )
	{
		int iTotal = 0;
		foreach( int iGrade in m_iEquipItemGrades )
		{
			iTotal += iGrade;
		}
		if( iTotal >= 10 && null == m_kObjGlow )
		{
			m_kObjGlow = AResManager.instance.CreateEffectObject( Const.EFFECT.OBJ_ANOINT, false );
			m_kObjGlow.transform.parent			= transform;
			m_kObjGlow.transform.localPosition	= Vector3.zero;
		}
	}
}
