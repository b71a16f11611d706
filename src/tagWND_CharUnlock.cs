/*
 * Runs the unlock popup for one ruins. SetActive looks the ruins up in AGameMain's list and fills
 * in its portrait, name, stats, training costs and unlock cost. It also decides whether the unlock
 * button or the timed finish button is shown. m_kScrRuins is the shared state: SetActive clears it
 * on every call and sets it again only when opening. While it is null, Refresh, UnlockStart and
 * UseCashItem return early, and GetRuinsNum returns 0. Refresh either drains the remaining-time
 * bar and updates the finish fee, or colors the unlock cost red or white depending on whether the
 * player can afford it. Init must run first, because every method reads the widgets it finds.
 */
using UnityEngine;

public class tagWND_CharUnlock : tagWND_BASE
{
	public ARuins           m_kScrRuins;
	
	private UILabel[]		m_kLabelCharResource = new UILabel[3];
	private UISprite[]      m_kSprCharResource = new UISprite[3];

	private UISprite	m_kSprCharPic = null;
	private UISprite	m_kSprUnlockResource = null;
	private UILabel		m_kLabelUnlockResource = null;
	private UILabel		m_kLabelTrainingTime = null;
	private UILabel		m_kLabelUnlockTime = null;
	private UILabel		m_kLabelRemainedTime = null;
	private UILabel		m_kLabelName = null;
	private UILabel		m_kLabelDesc = null;
	private UILabel		m_kLabelAtt	 = null;
	private UILabel		m_kLabelHp	 = null;
	/// <summary>
	/// This field is static, so all instances share it, and each call to Init overwrites it.
	/// </summary>
	public  static UILabel		m_kLabelFinishFee = null;
	private UISlider	m_kSliderRemainedTime = null;
	private UIButton	m_kBtnUnlock = null;
	private UIButton	m_kBtnFinish = null;
	private UILabel		m_kLabelUnlockDesc = null;

	/// <summary>
	/// These three fields are set by the cost lookup in SetActive, so they always hold the values
	/// of the ruins opened most recently. Refresh and UnlockStart read them.
	/// </summary>
	private int m_iTotalUnlockTime;
	private int m_iUnlockResType;
	private int m_iUnlockResAmount;

	public tagWND_BASE	Init( GameObject	kObjParent)
	{
		m_kObjRoot = GameObject.Find("UI/Popup_Unlock");
		m_kSprCharPic = GameObject.Find("UI/Popup_Unlock/Spt_Char_Pic").GetComponent<UISprite>();
		m_kSprCharResource[0] = GameObject.Find("UI/Popup_Unlock/Spt_Resource0").GetComponent<UISprite>();
		m_kSprCharResource[1] = GameObject.Find("UI/Popup_Unlock/Spt_Resource1").GetComponent<UISprite>();
		m_kSprCharResource[2] = GameObject.Find("UI/Popup_Unlock/Spt_Resource2").GetComponent<UISprite>();
		m_kSprUnlockResource = GameObject.Find("UI/Popup_Unlock/Btn_Unlock/Spt_Resource0").GetComponent<UISprite>();
		m_kLabelFinishFee = GameObject.Find("UI/Popup_Unlock/Btn_Finish/Lbl_FinishFee").GetComponent<UILabel>();
		m_kLabelRemainedTime = GameObject.Find("UI/Popup_Unlock/Btn_Finish/Bar_Creation/Lbl_Unlock").GetComponent<UILabel>();
		m_kLabelUnlockTime = GameObject.Find("UI/Popup_Unlock/Btn_Unlock/Lbl_UnlockTime").GetComponent<UILabel>();
		m_kLabelTrainingTime = GameObject.Find("UI/Popup_Unlock/Lbl_TrainingTime").GetComponent<UILabel>();
		m_kLabelUnlockResource = GameObject.Find("UI/Popup_Unlock/Btn_Unlock/Spt_Resource0/Lbl_Resource").GetComponent<UILabel>();
		m_kLabelCharResource[0] = GameObject.Find("UI/Popup_Unlock/Spt_Resource0/Lbl_Resource").GetComponent<UILabel>();
		m_kLabelCharResource[1] = GameObject.Find("UI/Popup_Unlock/Spt_Resource1/Lbl_Resource").GetComponent<UILabel>();
		m_kLabelCharResource[2] = GameObject.Find("UI/Popup_Unlock/Spt_Resource2/Lbl_Resource").GetComponent<UILabel>();
		m_kLabelName = GameObject.Find("UI/Popup_Unlock/Lbl_Name").GetComponent<UILabel>();
		m_kLabelDesc = GameObject.Find("UI/Popup_Unlock/Spt_Resource0/Lbl_Desc").GetComponent<UILabel>();
		m_kLabelAtt = GameObject.Find("UI/Popup_Unlock/Lbl_Att").GetComponent<UILabel>();
		m_kLabelHp = GameObject.Find("UI/Popup_Unlock/Lbl_Hp").GetComponent<UILabel>();
		m_kSliderRemainedTime = GameObject.Find("UI/Popup_Unlock/Btn_Finish/Bar_Creation").GetComponent<UISlider>();
		m_kBtnFinish = GameObject.Find("UI/Popup_Unlock/Btn_Finish").GetComponent<UIButton>();
		m_kBtnUnlock = GameObject.Find("UI/Popup_Unlock/Btn_Unlock").GetComponent<UIButton>();
		// The finish button calls Notice_CashCheck on the parent's AUI_Game with Haste_To passed
		// as an int.
		EventDelegate kDelegateA = new EventDelegate( kObjParent.GetComponent<AUI_Game>(), "Notice_CashCheck");
		kDelegateA.parameters[0] = new EventDelegate.Parameter();
		kDelegateA.parameters[0].value = (int)ANoticeManager.eUnit.Haste_To;
		EventDelegate.Add( m_kBtnFinish.onClick, kDelegateA);
		
		m_kLabelUnlockDesc = GameObject.Find("UI/Popup_Unlock/Btn_Unlock/Lbl_UnlockDesc").GetComponent<UILabel>();
		return this;
	}
	
	/// <summary>
	/// Opening this way always uses GetRuins(0)'s number. Closing passes 0, which SetActive ignores
	/// when bValue is false.
	/// </summary>
	public override void	VSetActive( bool bValue)
	{
		int iRuinsNum = 0;
		if( bValue)
			iRuinsNum = AGameMain.instance.GetRuins(0).m_iRuinsNum1Base;
		SetActive( bValue, iRuinsNum);
	}
	
	public bool	IsVisible()
	{
		return m_kObjRoot.activeSelf;
	}
	
	public void	SetActive( bool bValue, int iRuinsNum, bool bTweening = true)
	{
		// The ruins is cleared before any branch runs, so after a close the other methods see null
		// and stop.
		m_kScrRuins = null;
		m_kLabelUnlockDesc.gameObject.SetActive(false);
		if( null != AUI_Game.instance)
		{
			if( bValue)
			{
				AUI_Game.instance.m_kUI_RuinsMenu.Vhide();
				m_kScrRuins = AGameMain.instance.m_kListRuins[iRuinsNum];
				int id = 0;
				int val = 0;
				int type = 0;
				// The model id is read from the unit table for the ruins's training target. With
				// "_s" added it names the portrait sprite, and as it stands it is the key for the
				// name string.
				string stKey = ANativePlugIn.CSVStr( Const.CConst.eTABLE_UNIT, m_kScrRuins.m_iTrainUnitTarget, (int)Const.tblUNIT.eS_MODEL_ID);
				m_kSprCharPic.spriteName = stKey + "_s";
				m_kLabelName.text = AMainInstance.GetString( stKey);
				if (m_kScrRuins.IsHero() ) {
					NGUITools.SetActiveSelf( m_kLabelTrainingTime.gameObject, false);
					NGUITools.SetActiveSelf( m_kLabelDesc.gameObject, false);
					NGUITools.SetActiveSelf( m_kSprCharResource[0].gameObject, false);
					NGUITools.SetActiveSelf( m_kSprCharResource[1].gameObject, false);
					NGUITools.SetActiveSelf( m_kSprCharResource[2].gameObject, false);
				}
				else
				{
					NGUITools.SetActiveSelf( m_kLabelTrainingTime.gameObject, true);
					NGUITools.SetActiveSelf( m_kLabelDesc.gameObject, true);
					m_kLabelTrainingTime.text = AMainInstance.GetString( "UI_POP_TNTIME") + " : " + AMainInstance.GetTimeStr( m_kScrRuins.m_iTrainUnitTime);
					// For each cost slot, GetValue receives the ruins number, level and slot index
					// through its ref arguments. It hands back the resource id in id and the
					// amount in val. A slot whose amount is 0 or less is hidden.
					for( int i = 0; i < 3; i++) {
						id = m_kScrRuins.m_iRuinsNum1Base;
						val = m_kScrRuins.GetLevel();
						type = i;
						ANativePlugIn.GetValue( (int)Const.eValueType.eUNIT_TRAIN_RES, ref id, ref val, ref type);
						if( 0 < val)
						{
							NGUITools.SetActiveSelf( m_kSprCharResource[i].gameObject, true);
							m_kSprCharResource[i].spriteName = AResManager.GetResourceIcon( id);
							m_kLabelCharResource[i].text = val.ToString();
						}
						else
						{
							NGUITools.SetActiveSelf( m_kSprCharResource[i].gameObject, false);
						}
					}
				}
				
				int iHp = 0, iMaxHp = 0, iAtk = 0, iTrainTime = 0;
				ACharManager.GetUnitInfo( iRuinsNum, 0, 1, -1, ref iHp, ref iMaxHp, ref iAtk, ref iTrainTime);
				m_kLabelHp.text = iHp.ToString();
				m_kLabelAtt.text = iAtk.ToString();
				
				ACharManager.GetUnitInfo( iRuinsNum, 0, 999, -1, ref iHp, ref iMaxHp, ref iAtk, ref iTrainTime);
				
				// 유닛 오픈 비용 계산
				{
					// Only id is reset before this call. val and type still hold what the loop
					// left, or 0 for a hero. They are read back as the resource type, the amount
					// and the total unlock seconds.
					id = iRuinsNum;
					ANativePlugIn.GetValue( (int)Const.eValueType.eRUIN_LEVEL_UP_COST, ref id, ref val, ref type);
					m_iUnlockResType = id;
					m_iUnlockResAmount = val;
					m_iTotalUnlockTime = type;
				}
				
				// A nonzero m_lTimeToOpen shows the finish button and its timer instead of the
				// unlock button. Otherwise, the unlock button appears only while the ruins is
				// locked.
				if( 0 != m_kScrRuins.m_lTimeToOpen)
				{
					NGUITools.SetActiveSelf( m_kBtnFinish.gameObject, true);
					NGUITools.SetActiveSelf( m_kBtnUnlock.gameObject, false);
					NGUITools.SetActiveSelf( m_kSliderRemainedTime.gameObject, true);
				}
				else
				{
					NGUITools.SetActiveSelf( m_kBtnFinish.gameObject, false);
					if( true == m_kScrRuins.IsLocked())
					{
						NGUITools.SetActiveSelf( m_kBtnUnlock.gameObject, true);
						m_kSprUnlockResource.spriteName = AResManager.GetResourceIcon( m_iUnlockResType);
						m_kLabelUnlockResource.text = m_iUnlockResAmount.ToString();
						m_kLabelUnlockTime.text = AMainInstance.GetTimeStr( m_iTotalUnlockTime);
						
						int iFirstLocked = AGameMain.instance.GetFirstLockedRuinsNum();
						// Only the first locked ruins can be unlocked. For example, if the first
						// locked ruins is 3 and ruins 5 is opened, the button is disabled and the
						// message names ruins 4.
						if( iRuinsNum > iFirstLocked)
						{
							m_kBtnUnlock.isEnabled = false;
							ARuins kPrevRuins = AGameMain.instance.GetRuins(iRuinsNum - 1);
							string stPrevName = kPrevRuins.GetName();
							m_kLabelUnlockDesc.gameObject.SetActive(true);
							m_kLabelUnlockDesc.text = string.Format( AMainInstance.GetString("UI_POP_UNLOCKPLS"), AMainInstance.GetString(stPrevName));
						}
						else
						{
							m_kBtnUnlock.isEnabled = true;
						}
					}
					else
					{
						NGUITools.SetActiveSelf( m_kBtnUnlock.gameObject, false);
					}
				}
				
				// This runs after the per-row setup above: a hero hides every cost row, and a
				// non-hero shows the labels again while each row keeps what the loop chose.
				if( m_kScrRuins.IsHero() )
				{
					for( int i = 0; i < 3; i++)
					{
						NGUITools.SetActiveSelf( m_kSprCharResource[i].gameObject, false);
						NGUITools.SetActiveSelf( m_kLabelCharResource[i].gameObject, false);
					}
				}
				else
				{
					for( int i = 0; i < 3; i++)
					{
						NGUITools.SetActiveSelf( m_kLabelCharResource[i].gameObject, true);
					}
				}
				
				// With tweening off, the base VShow displays the window at once. With tweening on,
				// iTweenActivate handles both opening and closing.
				if( !bTweening)
					base.VShow();
			}

			if( bTweening)
				AUI_Game.instance.iTweenActivate( m_kObjRoot, bValue);
		}
		else
		{
			m_kObjRoot.SetActive( bValue);
		}
	}
	
	public void	UnlockStart()
	{
		if( null == m_kScrRuins)	return;
		int iRuinsNum = m_kScrRuins.m_iRuinsNum1Base;
		int iRet = ANativePlugIn.Action( (int)Const.ACTION.eLEVEL_UP_RUINS, iRuinsNum, 0);
		// A positive result ends the method with nothing further to do. Any other result opens the
		// shortage window with the gap in the third slot. For example, needing 500 while holding
		// 320 gives 180.
		if( iRet > 0)
		{}
		else
		{
			string[] resources = { "money", "resource_0", "resource_1" };
			int[] needed = { 0, 0,  m_iUnlockResAmount - AGameMain.instance.m_iCurRes[m_iUnlockResType] };

			AUI_Game.instance.m_kWND_Resles.Show( resources, needed, (int)ANoticeManager.eUnit.Money);
		}
	}
	
	public void	Refresh()
	{
		if( false == m_kObjRoot.activeSelf || null == m_kScrRuins )
			return;

		// If the finish button is active, a timer is running. The slider is the remaining time
		// over the total, so 30 of 120 s gives 0.25.
		if( m_kBtnFinish.gameObject.activeSelf)
		{
			int iRemainTime = AMainInstance.GetRemainTime(m_kScrRuins.m_kTimeToOpen);
			m_kSliderRemainedTime.value = (float)iRemainTime / (float)m_iTotalUnlockTime;
			
			System.TimeSpan	kSpan = m_kScrRuins.m_kTimeToOpen - System.DateTime.Now;
			if( kSpan.TotalSeconds > 0.0)
			{
				m_kLabelRemainedTime.text = AMainInstance.GetDiffTimeStr( kSpan);
				
				AUI_Game.instance.RefreshCashUseButton( m_kLabelFinishFee, kSpan.TotalSeconds);
			}
			else
			{
				// Once the time runs out, the button and bar are hidden, so the next Refresh takes
				// the cost-coloring branch instead.
				NGUITools.SetActiveSelf( m_kBtnFinish.gameObject, false);
				NGUITools.SetActiveSelf( m_kSliderRemainedTime.gameObject, false);
			}
		}
		else
		{
			// The cost label turns white when the current amount of the unlock resource covers the
			// cost, and red when it does not.
			if( AGameMain.instance.m_iCurRes[m_iUnlockResType] >= m_iUnlockResAmount)
				m_kLabelUnlockResource.color = Color.white;
			else
				m_kLabelUnlockResource.color = Color.red;
		}
	}
	public int	GetRuinsNum()
	{
		if( null == m_kScrRuins) return 0;
		return m_kScrRuins.m_iRuinsNum1Base;
	}
	
	public void	UseCashItem()
	{
		if( null == m_kScrRuins)	return;
		System.TimeSpan span = m_kScrRuins.m_kTimeToOpen - System.DateTime.Now;
		// Sends the remaining whole seconds to the core. eRESULT_CASHLESS is passed on to the
		// cash-check notice, and any other non-positive result is ignored.
		int iRet = ANativePlugIn.Action( (int)Const.ACTION.eUSE_CASH_TO_BUILD, m_kScrRuins.m_iRuinsNum1Base, (int)span.TotalSeconds);
		if( iRet > 0)
		{
			// On success the popup hides and ScrollTo is called with this ruins number.
			Vhide();
			AGameMain.instance.ScrollTo( m_kScrRuins.m_iRuinsNum1Base, 0.5f, 0.3f);
		}
		else if( ANativePlugIn.eRESULT_CASHLESS == iRet)
		{
			AUI_Game.instance.Notice_CashCheck( iRet);
		}
	}
}
