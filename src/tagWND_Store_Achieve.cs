/*
 * Runs two popup windows, a store with VIP level display and an achievement list. It caches UI
 * widgets found at fixed scene paths and hooks their events by name to methods on the parent's
 * AUI_Game component. In the store, UpdateInfo asks ANativePlugIn for VIP data and turns the
 * returned value into a level from 0 to 5. It then fills the progress label and bar and selects
 * the matching toggle, whose description onChangeValueVIPDesc writes. In the achievement window,
 * ResetAchievement must run before Show or Refresh, because it builds the item array they index.
 * Show then scrolls the list to the first item with a reward ready and counts completed tiers from
 * the game's flags.
 */
using UnityEngine;

public class tagWND_Store : tagWND_BASE
{
	private const int eITEM_COUNT = 5;
	UILabel m_kLblTitle;
	UIButton[] m_kBtnStoreItem = new UIButton[eITEM_COUNT];

	//为盘面使用
	UIToggle []m_kTogVIPLv = new UIToggle[eITEM_COUNT];
	UILabel m_kLabelVIPLv;
	
	UILabel m_kLabelRemindVIPDesc;
	UISlider m_kBarRemindVIPExp;
	UILabel m_kLabelRemindVIPExp;
	UILabel m_kLabelVIPEffect;
	UIButton m_kBtnAd;

	/// <summary>
	/// Item components in the same 0-based order as m_kBtnStoreItem; SetCashStoreItem indexes into
	/// this array.
	/// </summary>
	private AUI_GameStoreItem[] m_kStoreItems;
	
	/// <summary>
	/// Level 0 to 5 found by the last UpdateInfo; it stays 0 until then, and SetActive reads it to
	/// pick a toggle.
	/// </summary>
	int m_iVIPLevel;
	public tagWND_BASE Init(GameObject kObjParent)
	{
        m_kObjRoot = GameObject.Find("/UI/Popup_Store");
        m_kLblTitle = m_kObjRoot.transform.Find("Lbl_Title_Store").GetComponent<UILabel>();
     
		m_kLabelVIPLv = GameObject.Find("UI/Popup_Store/VIP_Set/Spt_VIP/Lbl_VIPLevel").GetComponent<UILabel>();
		m_kLabelRemindVIPDesc = GameObject.Find("UI/Popup_Store/VIP_Set/Spt_VIP/Lbl_VIPDesc").GetComponent<UILabel>();
		m_kBarRemindVIPExp = GameObject.Find("UI/Popup_Store/VIP_Set/Spt_VIP/Bar_VIPExp").GetComponent<UISlider>();
		m_kLabelRemindVIPExp = GameObject.Find("UI/Popup_Store/VIP_Set/Spt_VIP/Bar_VIPExp/Lbl_RemindCash").GetComponent<UILabel>();
		
		//当点击vip等级按钮时,显示vip vip.
		m_kTogVIPLv[0] = GameObject.Find("UI/Popup_Store/VIP_Set/Spt_VIP/Tog_VIP0").GetComponent<UIToggle>();
		m_kTogVIPLv[1] = GameObject.Find("UI/Popup_Store/VIP_Set/Spt_VIP/Tog_VIP1").GetComponent<UIToggle>();
		m_kTogVIPLv[2] = GameObject.Find("UI/Popup_Store/VIP_Set/Spt_VIP/Tog_VIP2").GetComponent<UIToggle>();
		m_kTogVIPLv[3] = GameObject.Find("UI/Popup_Store/VIP_Set/Spt_VIP/Tog_VIP3").GetComponent<UIToggle>();
		m_kTogVIPLv[4] = GameObject.Find("UI/Popup_Store/VIP_Set/Spt_VIP/Tog_VIP4").GetComponent<UIToggle>();
		for(int i=0; i< eITEM_COUNT; i++)
		{
			EventDelegate kEvent;
			// Each toggle's change calls onClickShowVIPDesc with its own index i as the only
			// parameter, so the handler can tell the five toggles apart.
			kEvent = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "onClickShowVIPDesc");
			kEvent.parameters[0] = new EventDelegate.Parameter();
            kEvent.parameters[0].value = i;
			EventDelegate.Add(m_kTogVIPLv[i].onChange, kEvent);
		}
		
		m_kBtnAd = GameObject.Find("UI/Popup_Store/Btn_StoreBtn0").GetComponent<UIButton>();
		EventDelegate joyEvent;
		joyEvent = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "OnClickTabJoyShow");
		EventDelegate.Add(m_kBtnAd.onClick, joyEvent);

		m_kLabelVIPEffect = GameObject.Find("UI/Popup_Store/VIP_Set/Spt_VIP/Spt_DescBG/Lbl_Effect").GetComponent<UILabel>();

		//初始化内购项
		m_kBtnStoreItem[0] = GameObject.Find("UI/Popup_Store/Btn_StoreBtn1").GetComponent<UIButton>();
		m_kBtnStoreItem[1] = GameObject.Find("UI/Popup_Store/Btn_StoreBtn2").GetComponent<UIButton>();
		m_kBtnStoreItem[2] = GameObject.Find("UI/Popup_Store/Btn_StoreBtn3").GetComponent<UIButton>();
		m_kBtnStoreItem[3] = GameObject.Find("UI/Popup_Store/Btn_StoreBtn4").GetComponent<UIButton>();
		m_kBtnStoreItem[4] = GameObject.Find("UI/Popup_Store/Btn_StoreBtn5").GetComponent<UIButton>();

		m_kStoreItems = new AUI_GameStoreItem[eITEM_COUNT];
		for(int i=0; i<eITEM_COUNT; i++)
		{
			// Reuses a component already on the button and adds one only if none is there, so
			// calling Init again does not add a second component.
			AUI_GameStoreItem kValue = m_kBtnStoreItem[i].GetComponent<AUI_GameStoreItem>();
			if(null == kValue)
			{
				kValue = m_kBtnStoreItem[i].gameObject.AddComponent<AUI_GameStoreItem>();
			}
			
			m_kStoreItems[i] = kValue;
			
			// Item numbers start at 1, while the buttons and the buy callback's parameter are
			// 0-based, so button i gets item number i+1.
			kValue.Init(i+1);
			
			EventDelegate kEvent;
			kEvent = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "OnClickBuyItem");
			kEvent.parameters[0] = new EventDelegate.Parameter();
			kEvent.parameters[0].value = i;
			
			EventDelegate.Add(m_kBtnStoreItem[i].onClick, kEvent);
		}

		return this;
	}

	/// <summary>
	/// iNum is the 0-based button index, 0 to 4; any other value throws on the array access.
	/// </summary>
	public void SetCashStoreItem(int iNum, int iAmount, string szPrice)
	{
        Debug.Log("iAmount : " + iAmount);
        Debug.Log("szPrice : " + szPrice);
		m_kStoreItems[iNum].m_kLblAmount.text = iAmount.ToString();	//Bullet
		m_kStoreItems[iNum].m_kLblPrice.text = szPrice;	//price
	}
	
	public void onChangeValueVIPDesc(int index)
	{
		// Acts only for a toggle that is now on; a change that turns a toggle off leaves the text
		// as it is.
		if(m_kTogVIPLv[index].value == true)
		{
			int iLv = index + 1;
			int iID = iLv;
			int iNeedGold = 0;
			int iNeedHeart = 0;
			int iRet = ANativePlugIn.GetValue((int)Const.eValueType.eVIP_DATA, ref iID, ref iNeedGold, ref iNeedHeart, null);
            // Levels 1 to 3 (index 0 to 2) use the text with two gold slots, both filled with
            // iNeedGold; levels 4 and 5 add iNeedHeart as a third value.
            if (index < 3)
            {
                m_kLabelVIPEffect.text = string.Format(AMainInstance.GetString("UI_POP_VIPLEVEL_DESC1"), iNeedGold, iNeedGold);
            }
            else
            {
                m_kLabelVIPEffect.text = string.Format(AMainInstance.GetString("UI_POP_VIPLEVEL_DESC2"), iNeedGold, iNeedGold, iNeedHeart);
            }
		}
	}

	void UpdateInfo()
	{
		//得到vip等级.
		int iVIPLevel = 1;
		int iID = iVIPLevel;
		int iNeedGold = 0;
		int iNeedHeart = 0;
		// This first query, for level 1, is made for its return value, which the thresholds below
		// sort into a level. For example, a return of 300 falls in 275 to 575 and gives level 2,
		// and anything under 100 gives level 0.
		int iRet = ANativePlugIn.GetValue((int)Const.eValueType.eVIP_DATA, ref iID, ref iNeedGold, ref iNeedHeart, null);
		if(iRet < 100)
		{
			iVIPLevel = 0;
		}
		else if(100 <= iRet && iRet < 275)
		{
			iVIPLevel = 1;
		}
		else if(275 <= iRet && iRet < 575)
		{
			iVIPLevel = 2;
		}
		else if(575 <= iRet && iRet < 1200)
		{
			iVIPLevel = 3;
		}
		else if(1200 <= iRet && iRet < 3250)
		{
			iVIPLevel = 4;
		}
		else if(3250 <= iRet)
		{
			iVIPLevel = 5;
		}

		iID = iVIPLevel;
		iNeedGold = 0;
		iNeedHeart = 0;
		iRet = ANativePlugIn.GetValue((int)Const.eValueType.eVIP_DATA, ref iID, ref iNeedGold, ref iNeedHeart, null);
		m_kLabelVIPLv.text = iVIPLevel.ToString();
		
		// Below the top level, progress is shown toward the next level. After the query for
		// level+1, the remaining amount is iID - iRet and the bar is iRet/iID. These use the
		// values as they stand after GetValue, which takes iID by ref.
		if(iVIPLevel < 5)
		{
			iID = iVIPLevel + 1;
			iNeedGold = 0;
			iNeedHeart = 0;
			iRet = ANativePlugIn.GetValue((int)Const.eValueType.eVIP_DATA, ref iID, ref iNeedGold, ref iNeedHeart, null);
			m_kLabelRemindVIPDesc.text = string.Format(AMainInstance.GetString("UI_POP_VIP_DESC1"), (iID - iRet).ToString(), (iVIPLevel+1).ToString());
			m_kBarRemindVIPExp.value = (float)iRet/(float)iID;
			m_kLabelRemindVIPExp.text = iRet + "/" + iID;
		}
		else
		{
			// At level 5 the bar is shown full and the label uses the fixed top-level text.
			iID = iVIPLevel;
			iNeedGold = 0;
			iNeedHeart = 0;
			iRet = ANativePlugIn.GetValue((int)Const.eValueType.eVIP_DATA, ref iID, ref iNeedGold, ref iNeedHeart, null);
			m_kLabelRemindVIPDesc.text =  AMainInstance.GetString("UI_POP_VIP_DESC2");
			m_kBarRemindVIPExp.value = 1.0f;
			m_kLabelRemindVIPExp.text = iRet + "/" + iID;
		}

		// Stored so that SetActive can select the same toggle again later.
		m_iVIPLevel = iVIPLevel;

		//设置各个vip等级对应的说明
		if(0 == m_iVIPLevel)
		{
			// Levels 0 and 1 both select the first toggle; any other level n selects toggle n-1,
			// so level 5 maps to the last of the five.
			m_kTogVIPLv[m_iVIPLevel].value = true;
			onChangeValueVIPDesc(m_iVIPLevel);
		}
		else
		{
			m_kTogVIPLv[m_iVIPLevel-1].value = true;
			onChangeValueVIPDesc(m_iVIPLevel-1);
		}
	}
	
	public void SetActive(bool bValue, bool bCashShop)
	{
		// When AUI_Game is present the window is tweened in or out, and data is refreshed only
		// when opening. Without it the root is just switched on or off, with no refresh.
		if (AUI_Game.instance)
		{
			if(bValue)
				UpdateInfo();
			AUI_Game.instance.iTweenActivate(m_kObjRoot, bValue);
		}
		else
			m_kObjRoot.SetActive(bValue);
		
		//设置各个vip等级对应的说明
		if(0 == m_iVIPLevel)
		{
			// Runs whether opening or closing, using the level from the last UpdateInfo, or 0 if
			// none has run.
			m_kTogVIPLv[m_iVIPLevel].value = true;
			onChangeValueVIPDesc(m_iVIPLevel);
		}
		else
		{
			m_kTogVIPLv[m_iVIPLevel-1].value = true;
			onChangeValueVIPDesc(m_iVIPLevel-1);
		}
	}
	
	public void Refresh()
	{
		// Skips the update while the popup is hidden; opening it through SetActive refreshes it
		// anyway.
		if(m_kObjRoot.activeSelf)
		{
			UpdateInfo();
		}
	}
}

public class tagWND_Achieve : tagWND_BASE
{
UILabel m_kLabelAchieveClear;
	UILabel m_kLabelGoogleDesc;
	UIButton m_kBtnGoogleAchieve;
	AUI_AchieveItem[] m_kAchieveItem;
	UIScrollView m_kAchieveList;
	Vector2 m_kV2ResetList;
	/// <summary>
	/// Number of achievement slots, taken from the length of AGameMain's value array; slot 0 is
	/// never filled.
	/// </summary>
	int m_iCount;
	/// <summary>
	/// Index of the first item whose reward is ready, or 0 if there is none; Show sets it and reads
	/// it.
	/// </summary>
	int m_iFirstCount;
public tagWND_BASE Init(GameObject kObjParent)
{
	m_kObjRoot = GameObject.Find("/UI/Popup_Achieve");
	
	m_kLabelAchieveClear = GameObject.Find("/UI/Popup_Achieve/Spt_GoogleBG/Lbl_AchieveClear").GetComponent<UILabel>();
	m_kLabelGoogleDesc = GameObject.Find("/UI/Popup_Achieve/Spt_GoogleBG/Lbl_Desc").GetComponent<UILabel>();
	m_kBtnGoogleAchieve = GameObject.Find("/UI/Popup_Achieve/Spt_GoogleBG/Spt_GoogleAchieve").GetComponent<UIButton>();
	m_kAchieveList = GameObject.Find("/UI/Popup_Achieve/Spt_AchieveCase/ScrollView").GetComponent<UIScrollView>();
	m_kV2ResetList = m_kAchieveList.panel.clipOffset;
	
	EventDelegate kEvent = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "onClickGoogleAchieve");
	EventDelegate.Add(m_kBtnGoogleAchieve.onClick, kEvent);
	
	return this;
}

public void ResetAchievement()
{
	Transform internalParent = m_kAchieveList.transform.Find("UIGrid");
	
	m_iCount = AGameMain.instance.m_iAchiveAccValues.Length;		
	m_kAchieveItem = new AUI_AchieveItem[m_iCount];
	// The loop starts at 1, so m_kAchieveItem[0] stays null. A child named Btn_AchieveBtn plus i
	// that is not found also leaves its slot null, and Show skips such slots.
	for(int i = 1; i < m_iCount; i++)
	{
		string kName = "Btn_AchieveBtn" + i;
		Transform kChildTransform = internalParent.Find(kName);
		
		if ( null != kChildTransform)
		{
			AUI_AchieveItem kValue = kChildTransform.GetComponent<AUI_AchieveItem>();
			
			if(null == kValue)
			{
				kValue = kChildTransform.gameObject.AddComponent<AUI_AchieveItem>();
			}
			
			m_kAchieveItem[i] = kValue;
			kValue.Init(i);
		}
	}
}

public void Show()
{
	//Achieve Title Desc
	m_kLabelGoogleDesc.text = string.Format(AMainInstance.GetString("UI_POP_ACHIEVE_DESC"), "Google Play");
	
	// Each show starts from this fixed scroll place and may then move to a ready reward.
	m_kAchieveList.panel.clipOffset = new Vector2(-165.5f, 3423);
	m_kAchieveList.transform.localPosition = new Vector3(-687f, 222f, 0);
	
	if (AUI_Game.instance)
	{
		m_iFirstCount = 0;
		for(int i = 1; i < m_kAchieveItem.Length; i++)
		{
			if(m_kAchieveItem[i] == null)
			{
				Debug.Log(i);
				continue;
			}
			
			m_kAchieveItem[i].Refresh();
			if(m_kAchieveItem[i].m_flagRewardOK == true && m_iFirstCount == 0)
			{
				m_iFirstCount = i;
			}
		}
		
		// Only a first ready item at index 3 or more moves the list: 84 units plus 194 for each
		// item past the third, with offset and position moved by opposite amounts. For example,
		// first ready item 5 gives iCnt = 84 + 2*194 = 472, clip y = 3424 - 472 = 2952 and list y
		// = 222 + 472 = 694.
		if(m_iFirstCount >= 3)
		{
			int iPiv = 84, iUnitWidth = 194, iCnt = iPiv + (m_iFirstCount - 3) * iUnitWidth;
			iPiv = 3424 - iCnt;
			
			m_kAchieveList.panel.clipOffset = new Vector2(-165.5f, iPiv);
			
			iPiv = 222 + iCnt;
			m_kAchieveList.transform.localPosition = new Vector3(-687f, iPiv, 0);
			
			m_iFirstCount = 0;
		}
		
		AUI_Game.instance.iTweenActivate(m_kObjRoot, true);
		int iTotalAchieveSetCount = 0;
		
		// Each achievement has three tiers, held in the low three bits of its completed flag; a
		// flag of 5 (binary 101) counts 2. The total is shown over (m_iCount - 1) * 3 tiers, with
		// slot 0 left out.
		for(int i = 1; i < m_iCount;i++)
		{
			int iCnt = AGameMain.instance.m_iAchiveCompltedFlags[i];
			for(int j = 0; j < 3; j++)
			{
				if((iCnt & (1 << j)) != 0)
				{
					iTotalAchieveSetCount ++;
				}
			}
		}
		
		m_kLabelAchieveClear.text = iTotalAchieveSetCount + "/" + ((m_iCount - 1) * 3);
	}
	else
		m_kObjRoot.SetActive(true);
}

public void Refresh(int iAchivementNum)
{
	// iAchivementNum must be a slot that ResetAchievement filled, 1 to m_iCount-1; slot 0 or a
	// slot whose child was missing holds null.
	m_kAchieveItem [iAchivementNum].Refresh ();
}
}
