using UnityEngine;

/// <summary>
/// Choosing an expedition and what it takes: one row per camp, whose +/- buttons set how many of the
/// camp's trained units go; the success rate and the price follow the total. Start asks first
/// (notice 10), then sends them. The rate and price are the core's rules.
/// </summary>
public class tagWND_ExpeditionInfo : tagWND_BASE
{
	const int eROWS			= 7;

	int[]		m_iCounts		= new int[ eROWS ];
	UILabel[]	m_kLabelCounts	= new UILabel[ eROWS ];
	UILabel		m_kLabelRate;
	UILabel		m_kLabelPrice;
	UILabel		m_kLabelExpedition;
	int			m_iExpedNum		= 1;	// a row of the Map table

	public tagWND_BASE Init( GameObject kObjParent )
	{
		m_kObjRoot		= GameObject.Find( "UI/Popup_ExpeditionInfo" );
		m_kLabelRate	= GameObject.Find( "UI/Popup_ExpeditionInfo/Lbl_Rate" ).GetComponent<UILabel>();
		m_kLabelPrice	= GameObject.Find( "UI/Popup_ExpeditionInfo/Lbl_Price" ).GetComponent<UILabel>();
		m_kLabelExpedition	= GameObject.Find( "UI/Popup_ExpeditionInfo/Lbl_Expedition" ).GetComponent<UILabel>();
		for( int i = 0; i < eROWS; ++i )
		{
			GameObject kRow = GameObject.Find( "UI/Popup_ExpeditionInfo/Row" + i );
			m_kLabelCounts[ i ] = kRow.transform.Find( "Lbl_Count" ).GetComponent<UILabel>();
			AUI_BtnBattle kBtn = kRow.AddComponent<AUI_BtnBattle>();
			kBtn.Init( -i );
			Wire( kRow, "Btn_Plus", kBtn, "onClickExpeditionPlus" );
			Wire( kRow, "Btn_Minus", kBtn, "onClickExpeditionMinus" );
		}
		return this;
	}

	static void Wire( GameObject kRow, string stButton, AUI_BtnBattle kTarget, string stMethod )
	{
		GameObject kObj = kRow.transform.Find( stButton ).gameObject;
		EventDelegate.Add( kObj.GetComponent<UIButton>().onClick, new EventDelegate( kTarget, stMethod ) );
		ARepeatButton kRepeat = kObj.AddComponent<ARepeatButton>();
		kRepeat.m_kObjTarget	= kRow;
		kRepeat.m_stCallBack	= stMethod;
	}

	/// <summary>The next expedition of the Map table, round to the first.</summary>
	public void NextExpedition()
	{
		m_iExpedNum = m_iExpedNum % ( ANativePlugIn.CSVRowCount( Const.CConst.eTABLE_MAP ) - 1 ) + 1;
		m_kLabelExpedition.text = AMainInstance.GetString( string.Format( "skill_{0:00}", m_iExpedNum ) );
	}

	/// <summary>Asks before sending (notice 10 with the price); nothing is asked with no unit chosen.</summary>
	public void OnClickStart()
	{
		int iTotal = Total();
		if( iTotal > 0 )
		{
			AUI_Game.instance.Notice_CashCheck( 10, ANativePlugIn.ExpeditionPrice( iTotal ) );
		}
	}

	/// <summary>Sends the units chosen; false when money is short.</summary>
	public bool StartExpedition()
	{
		for( int i = 0; i < eROWS; ++i )
		{
			ANativePlugIn.Action( (int)Const.ACTION.eEXPEDITION_INIT, i + 1, m_iCounts[ i ] );
		}
		if( ANativePlugIn.Action( (int)Const.ACTION.eEXPEDITION_START, m_iExpedNum, 0 ) <= 0 )
		{
			return false;
		}
		VSetActive( false );
		return true;
	}

	int Total()
	{
		int iTotal = 0;
		foreach( int iCount in m_iCounts )
		{
			iTotal += iCount;
		}
		return iTotal;
	}

	public void Show()
	{
		m_kLabelExpedition.text = AMainInstance.GetString( string.Format( "skill_{0:00}", m_iExpedNum ) );
		for( int i = 0; i < eROWS; ++i )
		{
			m_iCounts[ i ] = 0;
			m_kLabelCounts[ i ].text = "0";
		}
		foreach( ARepeatButton kRepeat in m_kObjRoot.GetComponentsInChildren<ARepeatButton>( true ) )
		{
			kRepeat.OnShow();
		}
		UpdateTotals();
		VSetActive( true );
	}

	/// <summary>
	/// One more (bPlus) or one fewer unit of camp iIndex + 1, within what the camp has trained;
	/// returns the row's count.
	/// </summary>
	public int RatePriceRefresh( int iIndex, bool bPlus )
	{
		ARuins kRuins = AGameMain.instance.GetRuins( iIndex + 1 );
		int iMax = null == kRuins ? 0 : kRuins.m_iTrainedUnitCount;
		m_iCounts[ iIndex ] = Mathf.Clamp( m_iCounts[ iIndex ] + ( bPlus ? 1 : -1 ), 0, iMax );
		m_kLabelCounts[ iIndex ].text = m_iCounts[ iIndex ].ToString();
		UpdateTotals();
		return m_iCounts[ iIndex ];
	}

	void UpdateTotals()
	{
		int iTotal = Total();
		m_kLabelRate.text	= ANativePlugIn.ExpeditionRate( iTotal ) + "%";
		m_kLabelPrice.text	= AResManager.GetCommaNumber( ANativePlugIn.ExpeditionPrice( iTotal ) );
	}
}
