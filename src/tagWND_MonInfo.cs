/*
 * Shows a monster's name, level, health and attack in a popup and starts a battle on that
 * monster's floor. Show keeps the monster for OnClickBattleStart. That method finds the floor by
 * the monster's ruins and depth, hands the floor to AGameMain.ClickFloor and closes the popup.
 */
using UnityEngine;
using System.Text;

public class tagWND_MonInfo : tagWND_BASE
{
	private UILabel m_kLabelMonName;
	private UILabel m_kLabelMonLevel;
	private UILabel m_kLabelMonAtk;
	private UILabel m_kLabelMonHp;
	private UIButton m_kBtnBattleStart;
	private UISlider m_kSliderHP;

	private ACharMonster m_kScrMon;

	public	tagWND_BASE	Init( GameObject kObjParent )
	{
		this.m_kObjRoot = GameObject.Find( "UI/Popup_MonInfo" );
		
		this.m_kLabelMonName = GameObject.Find( "UI/Popup_MonInfo/Lbl_Mon_Name" ).GetComponent< UILabel >();
		this.m_kLabelMonLevel = GameObject.Find( "UI/Popup_MonInfo/Lbl_Mon_Level" ).GetComponent< UILabel >();
		this.m_kLabelMonAtk = GameObject.Find( "UI/Popup_MonInfo/Lbl_Att" ).GetComponent< UILabel >();
		this.m_kLabelMonHp = GameObject.Find( "UI/Popup_MonInfo/Lbl_Now_Hp" ).GetComponent< UILabel >();

		this.m_kBtnBattleStart = GameObject.Find( "UI/Popup_MonInfo/Btn_Battle" ).GetComponent< UIButton >();
		this.m_kSliderHP = GameObject.Find( "UI/Popup_MonInfo/Lbl_Now_Hp/Bar_HP" ).GetComponent< UISlider >();

		return	this;
	}

	public	void	Show( ACharMonster kScrChar )
	{
		// Stored before the null check, so a null call also clears the monster, and
		// OnClickBattleStart then does nothing.
		m_kScrMon = kScrChar;

		if ( null == kScrChar )
		{
			return;
		}

		m_kLabelMonName.text = kScrChar.GetName();
		m_kLabelMonLevel.text = kScrChar.m_iLevel.ToString();

		// AMainInstance.ms_sbTemp is a shared static builder, so it is emptied before the HP text
		// is built.
		StringBuilder	kSb = AMainInstance.ms_sbTemp;
		kSb.Remove( 0, kSb.Length );

		int		iUnitType	= ANativePlugIn.CSVInt( Const.CConst.eTABLE_UNIT, kScrChar.m_iCharNum, (int)Const.tblUNIT.eI_UNIT_TYPE, -1 );
		int		iCurHp	= 0;
		int		iMaxHp	= 0;
		int		iAtk	= 0;
		int		iNeedStamina	= 0;

		// Health, attack and stamina are computed from the monster's ruins, depth, level and its
		// unit type read from the unit table, not from fields on the monster.
		ACharManager.GetUnitInfo( kScrChar.m_iRuinsNum1Base, kScrChar.m_iDepth1Base, kScrChar.m_iLevel, iUnitType, ref iCurHp, ref iMaxHp, ref iAtk, ref iNeedStamina );

		kSb.AppendFormat( "{0} / {1}", iCurHp, iMaxHp );
		m_kLabelMonHp.text	= kSb.ToString();

		if ( null != m_kSliderHP )
		{
			// Slider fill as a fraction of maximum HP; 30 of 120 HP, for example, gives 0.25.
			m_kSliderHP.value	= (float)iCurHp / (float)iMaxHp;
		}

		m_kLabelMonAtk.text	= iAtk.ToString();

		VSetActive( true );
	}

	public	void	OnClickBattleStart()
	{
		if ( null == m_kScrMon )
		{
			return;
		}

		AFloor	kScrFloor = AGameMain.instance.GetRuinsFloor( m_kScrMon.m_iRuinsNum1Base, m_kScrMon.m_iDepth1Base );

		AGameMain.instance.ClickFloor( kScrFloor, true );

		VSetActive( false );
	}
}
