/*
 * Drives the equipment popup for one item slot of an ARuins. Init caches the popup's widgets and
 * wires its buttons to AUI_Game handlers, Show picks which panels appear and fills in names, stats
 * and costs, and the click methods carry out upgrades and purchases. Show stores the ruins and
 * slot in m_kRuins and m_iItemSlotNum, and Refresh, OnClickEquipOrUpgrade and BuyUnitItem read
 * them back, so Show must run before those. Stats, upgrade costs and actions come from
 * ANativePlugIn, while owned item counts and resources come from AGameMain.instance. Which panel
 * shows depends on the slot's grade, how many copies of the item are owned, and whether the slot
 * number is 6 or above.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;




public class tagWND_ItemManage : tagWND_BASE
{
	/// <summary>
	/// Panel roots that Show switches on and off to match the slot's state.
	/// </summary>
	private GameObject m_kObj_UpgradeSet;
	private GameObject m_kObj_EquipSet;
	private GameObject m_kObj_BuySet;
	private GameObject m_kObj_AllSet;
	/// <summary>
	/// Children of Buy_Set, so either one shows only while Buy_Set is active; whenever Show
	/// activates Buy_Set it turns one of them on and the other off.
	/// </summary>
	private GameObject m_kObj_BuyUnit;
	private GameObject m_kObj_BuyHero;

    private UISprite        m_kSptItemPic;
    /// <summary>
    /// Static like m_kLabel100Cash and m_kLabelItemPrice, so every instance shares whichever label
    /// the latest Init call found.
    /// </summary>
    public static UILabel   m_kLabelItemName;
    private UILabel         m_kLabelItemHaveEa;
    /// <summary>
    /// Two stat rows that Show fills in order: the value labelled ACK first when present, then the
    /// value labelled HP; unused rows are hidden.
    /// </summary>
    private UILabel[]       m_kLabelItemStat    = new UILabel[2];
    private UISprite m_kSptMaterial;
    private UILabel m_kLabelMaterialEa;
    /// <summary>
    /// Three upgrade cost slots, indexed like AGameMain.instance.m_iCurRes and
    /// AResManager.GetResourceIcon.
    /// </summary>
    private UISprite[]      m_kSprRes           = new UISprite[3];
    private UILabel[]       m_kLabelRes         = new UILabel[3];
    private UIButton        m_kUpgradeBtnOk;
    private UIButton        m_kEquipBtnOk;
    private UIButton        m_kBuyBtnOk;
    private UIButton        m_kUnitBuyBtnOk;

    private UILabel         m_kLabelUpgradeDesc;
    private UILabel         m_kLabelEquipDesc;

    private UIButton        m_kBtnQuit;

    // Upgrade calc
    private UIButton         m_kUpgrade100BtnOk;
    public static UILabel   m_kLabel100Cash;

    public static UILabel m_kLabelItemPrice;

    // Buy
    private UILabel[] m_kLabelBuyPrice = new UILabel[2];
    private UIButton m_kBtnBuyPreEa;
    private UIButton m_kBtnBuyNextEa;
    private UILabel m_kLabelBuyEa;
    /// <summary>
    /// Purchase count for the unit buy panel. Show resets it to 1 and BuyUnitItemCount keeps it
    /// between 0 and 20.
    /// </summary>
    private int m_iBuyEa;

	/// <summary>
	/// Parent object passed to Init; its AUI_Game component receives the close delegates of the
	/// upgrade effect popups.
	/// </summary>
	private GameObject kHandler = null;

	/// <summary>
	/// Ruins and slot index set by Show and read back by Refresh and the click handlers.
	/// </summary>
	ARuins m_kRuins = null;
	int m_iItemSlotNum = 0;

	public tagWND_ItemManage()
    {

	}

	/// <summary>
	/// Caches every widget by its absolute scene path and registers click delegates on the parent's
	/// AUI_Game, then returns itself as a tagWND_BASE. GetComponent is chained straight onto each
	/// Find, so any path that does not exist in the scene makes Init throw.
	/// </summary>
	public tagWND_BASE Init( GameObject kObjParent )
    {
        m_kObjRoot = GameObject.Find("/UI/Popup_ItemManage");

		kHandler = kObjParent;

		m_kObj_UpgradeSet = GameObject.Find("UI/Popup_ItemManage/Upgrade_Set");
		m_kObj_EquipSet = GameObject.Find("UI/Popup_ItemManage/Equip_Set");
		m_kObj_BuySet = GameObject.Find("UI/Popup_ItemManage/Buy_Set");
		m_kObj_AllSet = GameObject.Find("UI/Popup_ItemManage/All_Set");
		m_kObj_BuyUnit = GameObject.Find("UI/Popup_ItemManage/Buy_Set/UnitBuy");
		m_kObj_BuyHero = GameObject.Find("UI/Popup_ItemManage/Buy_Set/HeroBuy");

		m_kSptItemPic = (GameObject.Find("UI/Popup_ItemManage/All_Set/Spt_Item/Spt_Item1")).GetComponent<UISprite>();
		m_kLabelItemName = (GameObject.Find("UI/Popup_ItemManage/All_Set/Lbl_ItemName")).GetComponent<UILabel>();
		m_kLabelItemHaveEa = (GameObject.Find("UI/Popup_ItemManage/All_Set/Lbl_ItemEa")).GetComponent<UILabel>();
		m_kLabelItemStat[0] = (GameObject.Find("UI/Popup_ItemManage/All_Set/Spt_ItemStatBG/Lbl_ItemStat0")).GetComponent<UILabel>();
		m_kLabelItemStat[1] = (GameObject.Find("UI/Popup_ItemManage/All_Set/Spt_ItemStatBG/Lbl_ItemStat1")).GetComponent<UILabel>();

		m_kSptMaterial = (GameObject.Find("UI/Popup_ItemManage/Upgrade_Set/Spt_Item/Spt_ItemImg")).GetComponent<UISprite>();
		m_kLabelMaterialEa = (GameObject.Find("UI/Popup_ItemManage/Upgrade_Set/Lbl_ItemEa")).GetComponent<UILabel>();
		m_kSprRes[0] = (GameObject.Find("UI/Popup_ItemManage/Upgrade_Set/Spt_Resource0")).GetComponent<UISprite>();
		m_kSprRes[1] = (GameObject.Find("UI/Popup_ItemManage/Upgrade_Set/Spt_Resource1")).GetComponent<UISprite>();
		m_kSprRes[2] = (GameObject.Find("UI/Popup_ItemManage/Upgrade_Set/Spt_Resource2")).GetComponent<UISprite>();
		m_kLabelRes[0] = (GameObject.Find("UI/Popup_ItemManage/Upgrade_Set/Spt_Resource0/Lbl_Resource")).GetComponent<UILabel>();
		m_kLabelRes[1] = (GameObject.Find("UI/Popup_ItemManage/Upgrade_Set/Spt_Resource1/Lbl_Resource")).GetComponent<UILabel>();
		m_kLabelRes[2] = (GameObject.Find("UI/Popup_ItemManage/Upgrade_Set/Spt_Resource2/Lbl_Resource")).GetComponent<UILabel>();
		m_kUpgradeBtnOk = (GameObject.Find("UI/Popup_ItemManage/Upgrade_Set/Btn_Ok")).GetComponent<UIButton>();
		m_kEquipBtnOk = (GameObject.Find("UI/Popup_ItemManage/Equip_Set/Btn_Ok")).GetComponent<UIButton>();
		m_kBuyBtnOk = (GameObject.Find("UI/Popup_ItemManage/Buy_Set/HeroBuy/Btn_Ok")).GetComponent<UIButton>();
		m_kUnitBuyBtnOk = (GameObject.Find("UI/Popup_ItemManage/Buy_Set/UnitBuy/Btn_Ok")).GetComponent<UIButton>();
		m_kBtnQuit = GameObject.Find("UI/Popup_ItemManage/All_Set/BtnClose").GetComponent<UIButton>();
		m_kUpgrade100BtnOk = GameObject.Find("UI/Popup_ItemManage/Upgrade_Set/Btn_100Ok").GetComponent<UIButton>();
		m_kLabel100Cash = GameObject.Find("UI/Popup_ItemManage/Upgrade_Set/Btn_100Ok/Lbl_Prise").GetComponent<UILabel>();

		m_kLabelItemPrice = GameObject.Find("UI/Popup_ItemManage/Buy_Set/HeroBuy/Btn_Ok/Lbl_Prise").GetComponent<UILabel>();

		m_kLabelUpgradeDesc = GameObject.Find("UI/Popup_ItemManage/Upgrade_Set/Lbl_UpgradeDesc").GetComponent<UILabel>();
		m_kLabelEquipDesc = GameObject.Find("UI/Popup_ItemManage/Equip_Set/Lbl_EquipDesc").GetComponent<UILabel>();

        // Buy
        m_kBtnBuyPreEa = GameObject.Find("UI/Popup_ItemManage/Buy_Set/UnitBuy/Btn_PreEa").GetComponent<UIButton>();
        m_kBtnBuyNextEa = GameObject.Find("UI/Popup_ItemManage/Buy_Set/UnitBuy/Btn_NextEa").GetComponent<UIButton>();
        m_kLabelBuyEa = GameObject.Find("UI/Popup_ItemManage/Buy_Set/UnitBuy/Label_BuyEa").GetComponent<UILabel>();
        m_kLabelBuyPrice[0] = (GameObject.Find("UI/Popup_ItemManage/Buy_Set/UnitBuy/Spt_Resource0/Lbl_Resource")).GetComponent<UILabel>();
        m_kLabelBuyPrice[1] = (GameObject.Find("UI/Popup_ItemManage/Buy_Set/UnitBuy/Spt_Resource1/Lbl_Resource")).GetComponent<UILabel>();

		// NGUI's EventDelegate calls the named method by reflection, and parameters[0] supplies
		// its single argument, here this window instance.
		EventDelegate kDel = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "ClickCloseSelfOnly");
		kDel.parameters[0] = new EventDelegate.Parameter();
		kDel.parameters[0].value = this;
		EventDelegate.Add(m_kBtnQuit.onClick, kDel);

		// The upgrade and equip OK buttons both call ClickEquipOrUpgrade with the same argument,
		// 0.
		kDel = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "ClickEquipOrUpgrade");
		kDel.parameters[0] = new EventDelegate.Parameter();
		kDel.parameters[0].value = 0;
		EventDelegate.Add(m_kUpgradeBtnOk.onClick, kDel);

		kDel = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "LuckyHandResless");
		EventDelegate.Add(m_kUpgrade100BtnOk.onClick, kDel);

		kDel = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "ClickEquipOrUpgrade");
		kDel.parameters[0] = new EventDelegate.Parameter();
		kDel.parameters[0].value = 0;
		EventDelegate.Add(m_kEquipBtnOk.onClick, kDel);

		// The hero buy button goes through Notice_CashCheck with code 5 and does not call
		// BuyUnitItem.
		kDel = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "Notice_CashCheck");
		kDel.parameters[0] = new EventDelegate.Parameter();
		kDel.parameters[0].value = 5;
		EventDelegate.Add(m_kBuyBtnOk.onClick, kDel);

		kDel = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "BuyUnitItem");
		EventDelegate.Add(m_kUnitBuyBtnOk.onClick, kDel);

        // The previous and next buttons pass 0 and 1, which BuyUnitItemCount reads as decrement
        // and increment.
        kDel = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "BuyUnitItemCount");
        kDel.parameters[0] = new EventDelegate.Parameter();
        kDel.parameters[0].value = 0;
        EventDelegate.Add(m_kBtnBuyPreEa.onClick, kDel);

        kDel = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "BuyUnitItemCount");
        kDel.parameters[0] = new EventDelegate.Parameter();
        kDel.parameters[0].value = 1;
        EventDelegate.Add(m_kBtnBuyNextEa.onClick, kDel);

        return this;
	}
	
    /// <summary>
    /// Re-checks whether enough copies of the slot's item are owned, then colours the owned count
    /// and enables the equip and upgrade OK buttons to match. It does nothing while the popup root
    /// is inactive.
    /// </summary>
    public void Refresh()
    {
        if ( false == m_kObjRoot.activeSelf )
        {
            return;
        }

        int iItemLv     = m_kRuins.m_iEquipItemGrades[m_iItemSlotNum];
        int iItemNum    = m_kRuins.m_iEquipItemNums[m_iItemSlotNum];
        // One copy is needed at grade 0, and N copies at grade N. Example: grade 3 with 2 owned
        // gives false, a red count and disabled buttons.
        int iNeedItemNum = 1;
        m_kLabelItemHaveEa.text = AMainInstance.GetString("UI_POP_HAVE") +" " + AGameMain.instance.m_iInvenItemCounts[iItemNum].ToString();
        if( 0 < iItemLv )
        {
            iNeedItemNum = iItemLv;
            m_kLabelMaterialEa.text = ("x " + iItemLv.ToString());
        }

        bool bEnoughMaterial = ( iNeedItemNum <= AGameMain.instance.m_iInvenItemCounts[iItemNum] );
        m_kLabelItemHaveEa.color = bEnoughMaterial ? Color.black : Color.red;

        m_kEquipBtnOk.enabled = m_kUpgradeBtnOk.enabled = bEnoughMaterial;
    }

	/// <summary>
	/// Lays out the popup for slot iSlotNum of kRuins and shows it. A grade above 0 with enough
	/// copies leads to the upgrade panel (slots below 6 only), and a grade above 0 without enough
	/// copies leads to the unit buy panel. Grade 0 leads to hero buy for slots 6 and up; for lower
	/// slots it leads to the equip panel if at least one copy is owned, otherwise to unit buy.
	/// </summary>
	public void Show( ARuins kRuins , int iSlotNum)
    {
		if( null == kRuins ) { return; }

		// Default vertical position of the shared panel; some branches below move it up to 96.5.
		m_kObj_AllSet.transform.localPosition = new Vector3( 0.0f, 18.7f, 0.0f );

        // Each Show starts with a count of one unit at 5,000, matching the 5000 per unit used by
        // BuyUnitItemCount.
        m_iBuyEa = 1;
        m_kLabelBuyEa.text = "1";
        m_kLabelBuyPrice[0].text = "5,000";
        m_kLabelBuyPrice[1].text = "5,000";

		m_kRuins = kRuins;
		m_iItemSlotNum = iSlotNum;
		int iItemLv     = kRuins.m_iEquipItemGrades[ iSlotNum ];
		int iItemNum    = kRuins.m_iEquipItemNums[ iSlotNum ];
        // The icon name doubles as the string table key for the item's display name.
        string sItemIcon = AResManager.GetEquipItemIcon( iItemNum );
        m_kLabelItemName.text = AMainInstance.GetString( sItemIcon );
        m_kSptItemPic.spriteName = sItemIcon;

		int iHaveEa = AGameMain.instance.m_iInvenItemCounts[iItemNum];
        m_kLabelItemHaveEa.text = AMainInstance.GetString("UI_POP_HAVE") + " " + iHaveEa.ToString();

        if( 0 < iItemLv )
        {
            // Same rule as Refresh: at grade N, at least N copies must be owned to upgrade.
            if (AGameMain.instance.m_iInvenItemCounts[iItemNum] >= iItemLv)
			{
            	m_kObj_AllSet.transform.localPosition = new Vector3( 0.0f, 96.5f, 0.0f );
                // The upgrade panel appears only for slots below 6; for higher slots it stays
                // hidden even when enough copies are owned.
                m_kObj_UpgradeSet.SetActive(iSlotNum < 6);
                if (m_kObj_UpgradeSet.activeSelf)
                {
                    NGUITools.SetActive(m_kLabelUpgradeDesc.gameObject, !m_kRuins.IsHero());
                    // Example: m_iRuinsNum1Base 4 puts 20 into the UI_POP_ITEMUDDESC text. The
                    // line above hides this description for heroes.
                    int iUpgradeValue = m_kRuins.m_iRuinsNum1Base * 5;
                    m_kLabelUpgradeDesc.text = string.Format(AMainInstance.GetString("UI_POP_ITEMUDDESC"), iUpgradeValue);
                }

				m_kObj_BuySet.SetActive(false);
            }
			else
			{
				m_kObj_BuyHero.SetActive(false);
				m_kObj_BuyUnit.SetActive(true);

				m_kObj_AllSet.transform.localPosition = new Vector3( 0.0f, 18.7f, 0.0f );
            	m_kObj_UpgradeSet.SetActive(false);
				m_kObj_BuySet.SetActive(true);
			}

            // The equip panel never shows once the item has a grade.
            m_kObj_EquipSet.SetActive(false);
            // Heroes get their own position. Item numbers above 24 always sit low at 18.7; other
            // items sit high at 96.5 only while the buy panel is hidden.
            if (kRuins.IsHero())
            {
                if (iItemNum > 24)
                {
                    m_kObj_AllSet.transform.localPosition = new Vector3(0.0f, 18.7f, 0.0f);
                }
                else
                {
                    if (!m_kObj_BuySet.gameObject.activeSelf)
                    {
                        m_kObj_AllSet.transform.localPosition = new Vector3(0.0f, 96.5f, 0.0f);
                    }
                    else
                    {
                        m_kObj_AllSet.transform.localPosition = new Vector3(0.0f, 18.7f, 0.0f);
                    }
                }
            }

			m_kSptMaterial.spriteName = sItemIcon;
			m_kLabelMaterialEa.text = "x " + iItemLv.ToString();

            // eITEM_INFO reads the stats for item iItemNum at the level passed in the third
            // argument. The first argument comes back as the value shown as HP, the second as the
            // value shown as ATK.
            int iATK_Old       = 0;
            int iDEF_Old       = iItemNum;
            int i_Old          = iItemLv;
            ANativePlugIn.GetValue((int)Const.eValueType.eITEM_INFO, ref iATK_Old, ref iDEF_Old, ref i_Old);
            int iOldAck = iATK_Old;
			int iOldDef = iDEF_Old;
            // The second lookup uses grade + 1, so the old and new values can be compared.
            int iATK_New = 0;
            int iDEF_New = iItemNum;
            int i_New    = iItemLv+1;
            ANativePlugIn.GetValue((int)Const.eValueType.eITEM_INFO, ref iATK_New, ref iDEF_New, ref i_New);
            int iAck = iATK_New;
			int iDef = iDEF_New;
            if (kRuins.IsHero())
            {
                m_kLabelItemHaveEa.gameObject.SetActive(false);
            }
            else
            {
                m_kLabelItemHaveEa.gameObject.SetActive(true);
            }
			int iIdx = 0;
            // A row appears when either grade has a nonzero ACK value. A gain of zero or less is
            // shown as +0.5 instead. Example: 40 -> 40 prints (+0.5), and 40 -> 46 prints (+6).
            if ( 0 < iOldDef+iDef )
            {
                float finalDef = (float)iDef - (float)iOldDef;
                if (finalDef <= 0)
                {
                    finalDef = 0.5f;
                }
                if (kRuins.IsHero())
                {
                    // Hero slots 6 and 7 show only the current value, with no arrow or gain, and
                    // hide the owned count.
                    if (iSlotNum == 6 || iSlotNum == 7)
                    {
                        m_kLabelItemStat[iIdx].text = string.Format("{0} {1}", AMainInstance.GetString("UI_POP_ACK"), iOldDef);
                        m_kLabelItemHaveEa.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_kLabelItemStat[iIdx].text = string.Format("{0} {1} -> {2} {3} [28FF00](+{4})",
                            AMainInstance.GetString("UI_POP_ACK"), iOldDef,
                            AMainInstance.GetString("UI_POP_ACK"), iDef, finalDef);
                        m_kLabelItemHaveEa.gameObject.SetActive(true);
                    }
                }
                else
                {
                    m_kLabelItemStat[iIdx].text = string.Format("{0} {1} -> {2} {3} [28FF00](+{4})",
                        AMainInstance.GetString("UI_POP_ACK"), iOldDef,
                        AMainInstance.GetString("UI_POP_ACK"), iDef, finalDef);
                    m_kLabelItemHaveEa.gameObject.SetActive(true);
                }
				NGUITools.SetActiveSelf( m_kLabelItemStat[0].gameObject, true );
                ++iIdx;
            }
            if ( 0 < iOldAck + iAck )
            {
                float finalAtk = (float)iAck - (float)iOldAck;
                if (finalAtk <= 0)
                {
                    finalAtk = 0.5f;
                }
                if (kRuins.IsHero())
                {
                    if (iSlotNum == 6 || iSlotNum == 7)
                    {
                        m_kLabelItemStat[iIdx].text = string.Format("{0} {1}", AMainInstance.GetString("UI_POP_HP"), iOldAck);
                        m_kLabelItemHaveEa.gameObject.SetActive(false);
                    }
                    else
                    {
                        // [ffffff] is an NGUI colour tag that starts this row in white; the
                        // [28FF00] tag inside the format turns the gain green.
                        m_kLabelItemStat[iIdx].text = "[ffffff]"+string.Format("{0} {1} -> {2} {3} [28FF00](+{4})",
                            AMainInstance.GetString("UI_POP_HP"), iOldAck,
                            AMainInstance.GetString("UI_POP_HP"), iAck, finalAtk);
                        m_kLabelItemHaveEa.gameObject.SetActive(true);
                    }
                }
                else
                {
                    m_kLabelItemStat[iIdx].text = "[ffffff]" + string.Format("{0} {1} -> {2} {3} [28FF00](+{4})",
                        AMainInstance.GetString("UI_POP_HP"), iOldAck,
                        AMainInstance.GetString("UI_POP_HP"), iAck, finalAtk);
                    m_kLabelItemHaveEa.gameObject.SetActive(true);
                }
				NGUITools.SetActiveSelf( m_kLabelItemStat[iIdx].gameObject, true );
                ++iIdx;
            }
			// Hides the rows left unused, so a row filled by an earlier Show does not stay
			// visible.
			for ( ; iIdx < 2 ; ++iIdx )
			{
				NGUITools.SetActiveSelf( m_kLabelItemStat[iIdx].gameObject, false );
			}
			// Every cost slot starts hidden, and only costs above 0 from the call below turn their
			// slot back on.
			for ( int i=0 ; i<3 ; ++i )
			{
				NGUITools.SetActiveSelf( m_kSprRes[i].gameObject, false );
			}

            // eITEM_UPGRADE_RES takes the item number, the current grade and the next level. It writes
            // the three resource costs back into these variables and returns the premium cash
            // price; 0 or less hides the premium button.
            iATK_Old = iItemNum;
            iDEF_Old = iItemLv;
            int iLevel = i_New;
            int iCashPrice = ANativePlugIn.GetValue( (int)Const.eValueType.eITEM_UPGRADE_RES, ref iATK_Old, ref iDEF_Old, ref iLevel );

            // Each cost turns red when it exceeds the matching current resource. Example: a cost
            // of 1200 with 1000 held is red; with 1200 held it is white.
            if ( 0 < iATK_Old )
            {
                NGUITools.SetActiveSelf( m_kSprRes[0].gameObject, true );
                m_kSprRes[0].spriteName = AResManager.GetResourceIcon(0);
                m_kLabelRes[0].text = iATK_Old.ToString();
                if ( iATK_Old > AGameMain.instance.m_iCurRes[ 0 ] )
                {
                    m_kLabelRes[0].color = Color.red;
                }
                else
                {
                    m_kLabelRes[0].color = Color.white;
                }

            }
            if ( 0 < iDEF_Old )
            {
                NGUITools.SetActiveSelf( m_kSprRes[1].gameObject, true );
                m_kSprRes[1].spriteName = AResManager.GetResourceIcon(1);
                m_kLabelRes[1].text = iDEF_Old.ToString();
                if ( iDEF_Old > AGameMain.instance.m_iCurRes[ 1 ] )
                {
                    m_kLabelRes[1].color = Color.red;
                }
                else
                {
                    m_kLabelRes[1].color = Color.white;
                }
            }
            if ( 0 < iLevel )
            {
                NGUITools.SetActiveSelf( m_kSprRes[2].gameObject, true );
                m_kSprRes[2].spriteName = AResManager.GetResourceIcon(2);
                m_kLabelRes[2].text = iLevel.ToString();
                if ( iLevel > AGameMain.instance.m_iCurRes[ 2 ] )
                {
                    m_kLabelRes[2].color = Color.red;
                }
                else
                {
                    m_kLabelRes[2].color = Color.white;
                }
            }

            if( 0 < iCashPrice )
            {
                NGUITools.SetActiveSelf( m_kUpgrade100BtnOk.gameObject, true );
                m_kLabel100Cash.text = iCashPrice.ToString();
            }
            else
            {
                NGUITools.SetActiveSelf( m_kUpgrade100BtnOk.gameObject, false );
            }
        }
        else
        {
			// At grade 0 there is nothing to upgrade, so only the buy or equip panels can show.
			m_kObj_UpgradeSet.SetActive(false);
			m_kObj_AllSet.transform.localPosition = new Vector3( 0.0f, 18.7f, 0.0f );

			// Slots 6 and up always get the hero buy panel, with a fixed price for items 25 to 28;
			// any other item number leaves the price label's earlier text.
			if (iSlotNum >= 6) // hero
			{		
	            m_kObj_BuyHero.SetActive(true);
				m_kObj_BuyUnit.SetActive(false);

	            m_kObj_EquipSet.SetActive(false);
	            m_kObj_BuySet.SetActive(true);
                m_kLabelItemHaveEa.gameObject.SetActive(false);

				if (iItemNum == 25 || iItemNum == 27)
				{
					m_kLabelItemPrice.text = "100";
				}
				else if (iItemNum == 26||iItemNum == 28)
				{
					m_kLabelItemPrice.text = "200";
				}
			}
			else
			{ 
	            // The equip panel shows when at least one copy is owned; otherwise the unit buy
	            // panel takes its place.
	            m_kObj_EquipSet.SetActive(AGameMain.instance.m_iInvenItemCounts[iItemNum] > 0);
	            if (m_kObj_EquipSet.activeSelf)
                {
                    NGUITools.SetActive(m_kLabelEquipDesc.gameObject, !m_kRuins.IsHero());
                    int iUpgradeValue = m_kRuins.m_iRuinsNum1Base * 5;
                    m_kLabelEquipDesc.text = string.Format(AMainInstance.GetString("UI_POP_EQUIPDESC"), iUpgradeValue);
					m_kObj_BuySet.SetActive(false);
	            }
				else
				{
					m_kObj_BuySet.SetActive(true);
					m_kObj_BuyUnit.SetActive(true);
					m_kObj_BuyHero.SetActive(false);
				}

                m_kLabelItemHaveEa.gameObject.SetActive(true);
			}
            // Grade 0 shows the level 1 values only, with no comparison row.
            int iAck = 0;
            int iDef = iItemNum;
            int iLevel = 1;
            ANativePlugIn.GetValue((int)Const.eValueType.eITEM_INFO, ref iAck, ref iDef, ref iLevel);
			int iIdx = 0;
            if ( 0 < iDef )
            {
                m_kLabelItemStat[iIdx].text = string.Format("{0} {1}", AMainInstance.GetString("UI_POP_ACK"), iDef);
				NGUITools.SetActiveSelf( m_kLabelItemStat[iIdx].gameObject, true );
                ++iIdx;
            }
            if ( 0 < iAck )
            {
                m_kLabelItemStat[iIdx].text = string.Format("{0} {1}", AMainInstance.GetString("UI_POP_HP"), iAck);
				NGUITools.SetActiveSelf( m_kLabelItemStat[iIdx].gameObject, true );
                ++iIdx;
            }
			for ( ; iIdx < 2 ; ++iIdx )
			{
				NGUITools.SetActiveSelf( m_kLabelItemStat[iIdx].gameObject, false );
			}
		}

		base.VSetActive( true );

		return;
	}
    #region Click
    /// <summary>
    /// Runs an upgrade through ANativePlugIn and reacts to its result code. Code 1 raises the
    /// slot's grade and shows a success popup, or reshows the ruins menu when the new grade is 1.
    /// Code 2 shows a failure popup, and any other code opens the shortfall window unless iType is
    /// 2. iType 1 pays with cash, and iType 2 also skips the owned copy check. Every path past the
    /// early returns refreshes the ruins menu's item status and hides this window.
    /// </summary>
    public void OnClickEquipOrUpgrade(int iType)
    {
        if (null == m_kRuins) { return; }

		int iItemNum = m_kRuins.m_iEquipItemNums[ m_iItemSlotNum ];
        int iItemLevel = m_kRuins.m_iEquipItemGrades[m_iItemSlotNum];
        // Copies needed, as in Refresh: the grade, or 1 at grade 0.
        int iNeedItemNum = iItemLevel;
        if (0 >= iItemLevel)
        {
            iNeedItemNum = 1;
        }

        if (iType != 2 && AGameMain.instance.m_iInvenItemCounts[iItemNum] < iNeedItemNum)
        {
            return;
        }

		int iResult;
        if( 1 == iType )
        {
            iResult = ANativePlugIn.Action((int)Const.ACTION.eUSE_CASH_TO_ITEM_UPGRADE, m_kRuins.m_iRuinsNum1Base, iItemNum);
            // eRESULT_CASHLESS from the core is passed straight to Notice_CashCheck as the notice code.
            if( ANativePlugIn.eRESULT_CASHLESS == iResult )
            {
				AUI_Game.instance.Notice_CashCheck( iResult, 0, 0, 0 );
			}
            AMainInstance.Play2DSound(AResManager.eAudioClip.eSND_CASH_ENCHANT);
        }
        else
        {
            iResult = ANativePlugIn.Action((int)Const.ACTION.eUPGRADE_ITEM, m_kRuins.m_iRuinsNum1Base, iItemNum);
            if (ANativePlugIn.eRESULT_CASHLESS == iResult)
            {
                AUI_Game.instance.Notice_CashCheck(iResult, 0, 0, 0);
            }
        }
		// Only result 1 raises the stored grade here and updates that slot's glow effects.
		if ( 1 == iResult )
		{
            m_kRuins.m_iEquipItemGrades[m_iItemSlotNum]++;
            m_kRuins.UpdateEquipItemGlowEffects(m_iItemSlotNum);
            // Going from grade 0 to 1 is an equip, which gets the equip sound and a menu reshow
            // instead of the upgrade effect.
            if (1 == m_kRuins.m_iEquipItemGrades[m_iItemSlotNum])
            {
                AMainInstance.Play2DSound(AResManager.eAudioClip.eSND_ITEM_EQUIP);
            }

            if (m_kRuins.m_iEquipItemGrades[m_iItemSlotNum] <= 1)
            {
				AUI_Game.instance.m_kUI_RuinsMenu.ReShow();
            }
            else
            {
			GameObject effectObj        = null;
			effectObj = AResManager.instance.CreateEffectObject(Const.EFFECT.eUpgradeSuc, true);
			effectObj.transform.localScale = AUI_Game.kRootUI.transform.localScale;
			effectObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

			UISprite kSpr_Icon = effectObj.transform.FindChild("Spt_ItemImg").GetComponent<UISprite>();
			string resourceName = AResManager.GetEquipItemIcon( iItemNum );
			kSpr_Icon.spriteName = resourceName;

			UILabel kLbl_Name = effectObj.transform.FindChild("Spt_BG/Lbl_Name").GetComponent<UILabel>();
			kLbl_Name.text = AMainInstance.GetString( resourceName );

			UILabel kLbl_Desc = effectObj.transform.FindChild("Spt_BG/Lbl_Desc").GetComponent<UILabel>();
			kLbl_Desc.text = string.Empty;

            // iItemLevel still holds the grade from before the increment above, so the two lookups
            // compare that grade with grade + 1. By position, the first value is shown as HP and
            // the second as ACK, as in Show.
            int i = 0;
            int ATK_Old = iItemNum;
            int DEF_Old = iItemLevel;
            ANativePlugIn.GetValue((int)Const.eValueType.eITEM_INFO, ref i, ref ATK_Old, ref DEF_Old);
            int iOldDef = i;
            int iOldAck = ATK_Old;
            i = 0;
            int ATK_New = iItemNum;
            int DEF_New = iItemLevel + 1;
            ANativePlugIn.GetValue((int)Const.eValueType.eITEM_INFO, ref i, ref ATK_New, ref DEF_New);
            int iDef = i;
            int iAck = ATK_New;

			// The level printed is DEF_New as the call leaves it; it went in as the new grade.
			kLbl_Name.text = string.Format("{0} Lv.{1}", AMainInstance.GetString( resourceName ), DEF_New );
			if( 0 < iOldAck+iAck )
			{
                float finalAtk = (float)iAck - (float)iOldAck;
                if (finalAtk <= 0)
                {
                    finalAtk = 0.5f;
                }
				// The ACK row comes first, and the newline is added only when an HP row follows.
				kLbl_Desc.text += string.Format("[ffffff]{0} {1} [28FF00](+{2})",AMainInstance.GetString("UI_POP_ACK"),iOldAck,finalAtk);
				if( 0 < iOldDef+iDef )
				{
					kLbl_Desc.text += "\n";
				}
			}
			if( 0 < iOldDef+iDef )
			{
                float finalDef = (float)iDef - (float)iOldDef;
                if (finalDef <= 0)
                {
                    finalDef = 0.5f;
                }
				kLbl_Desc.text += string.Format("[ffffff]{0} {1} [28FF00](+{2})",AMainInstance.GetString("UI_POP_HP"),iOldDef,finalDef);
			}

			UIButton kBtn_Close = effectObj.transform.FindChild("Btn_Close").GetComponent<UIButton>();
			// The effect's close button hands the effect object to ClosedUpgradeEffect on the
			// parent's AUI_Game.
			EventDelegate kDel = new EventDelegate( kHandler.GetComponent<AUI_Game>(), "ClosedUpgradeEffect" );
			kDel.parameters[0] = new EventDelegate.Parameter();
			kDel.parameters[0].value = effectObj;
			EventDelegate.Add( kBtn_Close.onClick, kDel );

			// The ruins menu is hidden while the effect popup is up.
			AUI_Game.instance.m_kUI_RuinsMenu.m_kObjRoot.SetActive(false);

            AMainInstance.Play2DSound(AResManager.eAudioClip.eSND_NORMAL_ENCHANT);
            }
		} 
		else if ( 2 == iResult )
		{
			GameObject effectObj        = null;
			effectObj = AResManager.instance.CreateEffectObject(Const.EFFECT.eUpgradeFail, true);
			effectObj.transform.localScale = AUI_Game.kRootUI.transform.localScale;
			effectObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

			UISprite kSpr_Icon = effectObj.transform.FindChild("Spt_ItemImg").GetComponent<UISprite>();
			kSpr_Icon.spriteName = AResManager.GetEquipItemIcon( iItemNum );
			UIButton kBtn_Close = effectObj.transform.FindChild("Btn_Close").GetComponent<UIButton>();
			EventDelegate kDel = new EventDelegate( kHandler.GetComponent<AUI_Game>(), "ClosedUpgradeEffect" );
			kDel.parameters[0] = new EventDelegate.Parameter();
			kDel.parameters[0].value = effectObj;
			EventDelegate.Add( kBtn_Close.onClick, kDel );
			
			AUI_Game.instance.m_kUI_RuinsMenu.m_kObjRoot.SetActive(false);
            AMainInstance.Play2DSound(AResManager.eAudioClip.eSND_NORMAL_ENCHANT);
		}
        else if (iType != 2)
		{
            // Example: costs {1200, 50, 0} against resources {1000, 80, 0} give a shortfall of
            // {200, 0, 0}. The resource window receives these values along with the three names
            // and iType.
            int[] iShortfall = new int[ 3 ] ;
            int[] iMaterials = new int[]
            {
                iItemNum,
                iItemLevel,
                iItemLevel + 1
            };
            // eITEM_UPGRADE_RES overwrites iMaterials in place with the three resource costs, so the
            // loop below compares costs, not the item inputs.
            int result = ANativePlugIn.GetValue((int)Const.eValueType.eITEM_UPGRADE_RES, ref iMaterials[0], ref iMaterials[1], ref iMaterials[2]);

			string[] stResNames = new string[]
			{
				"money",
				"resource_0",
				"resource_1"
			};

            for (int i = 0; i < 3; i++)
            {
                if (iMaterials[i] > AGameMain.instance.m_iCurRes[i])
                {
                    iShortfall[i] = (iMaterials[i] - AGameMain.instance.m_iCurRes[i]);
                }
                else
                {
                    iShortfall[i] = 0;
                }
            }

            AUI_Game.instance.m_kUI_RuinsMenu.m_kObjRoot.SetActive(false);
            AUI_Game.instance.m_kWND_Resles.Show(stResNames, iShortfall, iType);
		}
		AUI_Game.instance.m_kUI_RuinsMenu.RefreshItemStatus();
		base.Vhide();
	}
	
    /// <summary>
    /// Steps the purchase count down for iType 0 and up for any other value, within 0 to 20, then
    /// rewrites the count and both price labels. Example: count 3 with next gives 4, and 20000 is
    /// formatted with group separators, such as 20,000.
    /// </summary>
    public void BuyUnitItemCount(int iType)
    {
        if( 0 == iType )
        {
            if (m_iBuyEa - 1 < 0)
            {
                return;
            }
                
            m_iBuyEa --;
        }
        else
        {
            if (m_iBuyEa + 1 > 20)
            {
                return;
            }
                
            m_iBuyEa ++;
        }
        m_kLabelBuyEa.text = m_iBuyEa.ToString();

        // Clears the shared AMainInstance.ms_sbTemp before use, since it may still hold text from
        // another caller.
        StringBuilder kString = AMainInstance.ms_sbTemp;
        kString.Remove(0, kString.Length);
        kString.AppendFormat("{0:N0}", 5000 * m_iBuyEa);

        m_kLabelBuyPrice[0].text = kString.ToString();
        m_kLabelBuyPrice[1].text = kString.ToString();
    }


    /// <summary>
    /// eBUY_EQUIP_ITEM buys m_iBuyEa copies of the slot's item. A positive result shows notice 9.
    /// Otherwise notice 8 is shown, except when the count is 0.
    /// </summary>
    public void BuyUnitItem()
    {
		// m_kRuins is dereferenced without a check, so Show must have run first.
		int iItemNum = m_kRuins.m_iEquipItemNums[ m_iItemSlotNum ];
		int iBought = ANativePlugIn.Action((int)Const.ACTION.eBUY_EQUIP_ITEM, iItemNum, m_iBuyEa);
        if( 0 < iBought )
        {
			AUI_Game.instance.Notice_CashCheck( 9, 0, 0, 0 );
        }
		else
		{
			if( 0 == m_iBuyEa )
			{
				return;
			}
			AUI_Game.instance.Notice_CashCheck( 8, 0, 0, 0 );
		}


    }
    #endregion
}
