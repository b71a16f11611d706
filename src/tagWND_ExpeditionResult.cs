/*
 * Fills and animates the expedition result popup. Init looks up the popup's labels, sliders,
 * sprites and tweens by scene path and binds its three close buttons to methods on the parent's
 * AUI_Game component. RewardShow unpacks a result code and calls SetSkillExp to fill the skill
 * panel and progress bars. It then shows either the success set (fanfare, tweens, level-up effect,
 * item name, icon and stats) or the fail set (defeat sound and tweens). SetSkillExp compares
 * m_iCurrentSkillLevel and m_iCurrentSkillExp against the new level and experience, so those
 * fields need to hold the values from before this result when RewardShow runs.
 */
using System.Text;
using UnityEngine;

public class tagWND_ExpeditionResult : tagWND_BASE
{
	public GameObject m_kWindow;
	private UILabel m_kLabelName;
	private UILabel m_kLabelSkillName;
	private UISprite m_kSptSkillImage;
	private UILabel m_kLabelSkillDesc;
	private UILabel m_kLabelSkillLevel;
	private UISlider m_kBarComplete;
	private UISlider m_kBarCompleteCur;
	private UILabel m_kLabelComplete;
	private UISprite m_kSptSkillLevelUp;

	private GameObject m_kObjSucSet;
	private UIButton m_kBtnSucSetClose;
	private TweenScale m_kTweenSucScale;
	private TweenPosition m_kTweenSucPosition;

	private GameObject m_kObjFailSet;
	private UIButton m_kBtnFailSetClose;
	private TweenScale m_kTweenFailScale;  
	private TweenPosition m_kTweenFailPosition;  

	private UISprite m_kSptItemImage;
	private UILabel m_kLabelItemDesc;
	private UILabel m_kLabelItemName;

	private UIButton m_kBtnQuit;

	/// <summary>
	/// Expedition index; SetSkillExp uses this value plus one for the sprite, name and description
	/// keys and as the Common_db row.
	/// </summary>
	public int m_iCurrentExpdNum;
	/// <summary>
	/// Skill level and experience before the result; SetSkillExp compares them to the new values to
	/// choose the level-up sprite and the starting fill of the old-progress bar.
	/// </summary>
	public int m_iCurrentSkillLevel;
	public int m_iCurrentSkillExp;
	/// <summary>
	/// Scene paths are absolute from the UI root, so the popup hierarchy has to exist when this
	/// runs; a path that finds nothing leaves a null that GetComponent is then called on.
	/// </summary>
	public tagWND_BASE Init(GameObject kObjParent)
    {
		m_kObjRoot = GameObject.Find("/UI/Popup_ExpeditionResult");
        m_kWindow = GameObject.Find("UI/Popup_ExpeditionResult/Spt_Case");
        m_kLabelName = GameObject.Find("UI/Popup_ExpeditionResult/Spt_Case/Lbl_Name").GetComponent<UILabel>();
        m_kLabelSkillName = GameObject.Find("UI/Popup_ExpeditionResult/Spt_Case/Lbl_SkillName").GetComponent<UILabel>();
        m_kSptSkillImage = GameObject.Find("UI/Popup_ExpeditionResult/Spt_Case/Spt_SkillImage").GetComponent<UISprite>();
        m_kLabelSkillDesc = GameObject.Find("UI/Popup_ExpeditionResult/Spt_Case/Lbl_SkillDesc").GetComponent<UILabel>();
        m_kLabelSkillLevel = GameObject.Find("UI/Popup_ExpeditionResult/Spt_Case/Lbl_Level").GetComponent<UILabel>();
        m_kBarComplete = GameObject.Find("UI/Popup_ExpeditionResult/Spt_Case/Bar_Complete").GetComponent<UISlider>();
        m_kBarCompleteCur = GameObject.Find("UI/Popup_ExpeditionResult/Spt_Case/Bar_Complete_Cur").GetComponent<UISlider>();
        m_kLabelComplete = GameObject.Find("UI/Popup_ExpeditionResult/Spt_Case/Bar_Complete/Lbl_Reward").GetComponent<UILabel>();
		m_kSptSkillLevelUp = GameObject.Find("UI/Popup_ExpeditionResult/Spt_Case/Spt_LevelUp").GetComponent<UISprite>();

		m_kObjSucSet = GameObject.Find("UI/Popup_ExpeditionResult/Suc_Set");
		m_kBtnSucSetClose = GameObject.Find("UI/Popup_ExpeditionResult/Suc_Set/Btn_Close").GetComponent<UIButton>();
		m_kTweenSucScale = GameObject.Find("UI/Popup_ExpeditionResult/Suc_Set/Spt_ItemImg").GetComponent<TweenScale>();
		m_kTweenSucPosition = GameObject.Find("UI/Popup_ExpeditionResult/Suc_Set/Spt_ItemImg 1").GetComponent<TweenPosition>();

		m_kObjFailSet = GameObject.Find("UI/Popup_ExpeditionResult/Fail_Set");
		m_kBtnFailSetClose = GameObject.Find("UI/Popup_ExpeditionResult/Fail_Set/Btn_Close").GetComponent<UIButton>();
		m_kTweenFailScale = GameObject.Find("UI/Popup_ExpeditionResult/Fail_Set/Spt_ItemImg").GetComponent<TweenScale>();
		m_kTweenFailPosition = GameObject.Find("UI/Popup_ExpeditionResult/Fail_Set/Spt_ItemImg 1").GetComponent<TweenPosition>();

        m_kSptItemImage = GameObject.Find("UI/Popup_ExpeditionResult/Suc_Set/ExpeditionitemGet/Spt_ItemImg").GetComponent<UISprite>();
        m_kLabelItemDesc = GameObject.Find("UI/Popup_ExpeditionResult/Suc_Set/ExpeditionitemGet/Spt_BG/Lbl_ItemDesc").GetComponent<UILabel>();
        m_kLabelItemName = GameObject.Find("UI/Popup_ExpeditionResult/Suc_Set/ExpeditionitemGet/Spt_BG/Lbl_ItemName").GetComponent<UILabel>();

		m_kBtnQuit = GameObject.Find("UI/Popup_ExpeditionResult/Spt_Case/BtnClose").GetComponent<UIButton>();

		// Each button gets an EventDelegate naming an AUI_Game method, and parameters[0].value is
		// the argument passed on click; here it is this window, so the handler knows what to
		// close.
		EventDelegate kDelegate = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "ClickCloseSelfOnlyExped");
		kDelegate.parameters[0] = new EventDelegate.Parameter();
		kDelegate.parameters[0].value = this;
		EventDelegate.Add(m_kBtnQuit.onClick, kDelegate);
		
		// Both set close buttons share ClosedExpeditionEffect but pass their own set object, so
		// one handler can hide whichever set was shown.
		kDelegate = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "ClosedExpeditionEffect");
		kDelegate.parameters[0] = new EventDelegate.Parameter();
		kDelegate.parameters[0].value = m_kObjSucSet;
		EventDelegate.Add(m_kBtnSucSetClose.onClick, kDelegate);

		kDelegate = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "ClosedExpeditionEffect");
		kDelegate.parameters[0] = new EventDelegate.Parameter();
		kDelegate.parameters[0].value = m_kObjFailSet;
		EventDelegate.Add(m_kBtnFailSetClose.onClick, kDelegate);

		return this;
    }

	/// <summary>
	/// Fills the skill panel for expedition m_iCurrentExpdNum with the new level and experience,
	/// and also activates this popup through the AUI_Game singleton while hiding the expedition
	/// window's effect camera.
	/// </summary>
	void SetSkillExp(int iSkillLevel, int iSkillExp)
    {
        int iNum = m_iCurrentExpdNum;
		AUI_Game.instance.m_kWND_ExpeditionResult.VSetActive(true);
		AUI_Game.instance.m_kWND_Expedition.m_kObjEffectCamera.SetActive(false);

		// The skill panel is left hidden here, so the success or fail set is what appears first.
		m_kWindow.SetActive(false);
        string szKey;
        // Keys are padded to two digits: index 0 gives exped_01, index 9 gives exped_10.
        if (iNum + 1 < 10)
        {
            szKey = string.Format("exped_0{0}", iNum + 1);
        }
        else
        {
            szKey = string.Format("exped_{0}", iNum + 1);
        }
        m_kSptSkillImage.spriteName = szKey;

        if (iNum + 1 < 10)
        {
            szKey = string.Format("skill_0{0}", iNum + 1);
        }
        else
        {
            szKey = string.Format("skill_{0}", iNum + 1);
        }
        // UI_POP_EXSKILL is used as a format string that takes the localized skill name.
        m_kLabelSkillName.text = string.Format(AMainInstance.GetString("UI_POP_EXSKILL"), AMainInstance.GetString(szKey));

        if (iNum + 1 < 10)
        {
            szKey = string.Format("skill_0{0}_desc", iNum + 1);
        }
        else
        {
            szKey = string.Format("skill_{0}_desc", iNum + 1);
        }

        // The level-up sprite shows only when the new level is above the stored one.
        if(m_iCurrentSkillLevel < iSkillLevel)
        {
            m_kSptSkillLevelUp.gameObject.SetActive(true);
        }
        else
        {
            m_kSptSkillLevelUp.gameObject.SetActive(false);
        }

        // Each Common_db stat column for this expedition row adds level times its value when that
        // value is above zero; columns at or below zero add nothing. With level 3 and an attack
        // value of 5, sz becomes "15".
        string sz = string.Empty;
        int valueTemp = ANativePlugIn.CSVInt((int)ANativePlugIn.eTableIdx.Common_db, iNum + 1, (int)ANativePlugIn.eCommon_db.AttSkill_Value, -1);
        if (valueTemp > 0)
        {
            sz += (iSkillLevel * valueTemp).ToString();
        }
        valueTemp = ANativePlugIn.CSVInt((int)ANativePlugIn.eTableIdx.Common_db, iNum + 1, (int)ANativePlugIn.eCommon_db.DefSkill_Value, -1);
        if (valueTemp > 0)
        {
            sz += (iSkillLevel * valueTemp).ToString();
        }
        valueTemp = ANativePlugIn.CSVInt((int)ANativePlugIn.eTableIdx.Common_db, iNum + 1, (int)ANativePlugIn.eCommon_db.MaxHpSkill_Value, -1);
        if (valueTemp > 0)
        {
            sz += (iSkillLevel * valueTemp).ToString();
        }
        valueTemp = ANativePlugIn.CSVInt((int)ANativePlugIn.eTableIdx.Common_db, iNum + 1, (int)ANativePlugIn.eCommon_db.CriSkill_Value, -1);
        if (valueTemp > 0)
        {
            sz += (iSkillLevel * valueTemp).ToString();
        }
        valueTemp = ANativePlugIn.CSVInt((int)ANativePlugIn.eTableIdx.Common_db, iNum + 1, (int)ANativePlugIn.eCommon_db.AvdSkill_Value, -1);
        if (valueTemp > 0)
        {
            sz += (iSkillLevel * valueTemp).ToString();
        }
        // The digits are wrapped in NGUI colour tags, red here, and inserted into the localized
        // description, and the whole text is then tinted 3C321E.
        sz = "[ff0000]" + sz + "[-]";
        string szTemp = string.Format(AMainInstance.GetString(szKey), sz);
        m_kLabelSkillDesc.text = string.Format("[3C321E]{0}", szTemp);
        m_kLabelSkillLevel.text = string.Format("Lv.{0}", iSkillLevel);

        // The bar maximum grows with the square of level plus one: level 2 gives 3*3*15 = 135, so
        // 27 experience fills 0.2 of the bar and reads 20.00%.
        int iLevelAndExp = 1 + (iSkillLevel);
		int iMaxExp = iLevelAndExp * iLevelAndExp * 15;
        
        // After a level-up the old-progress bar is drawn at zero instead of the stored experience
        // over the new maximum.
        if (m_iCurrentSkillLevel < iSkillLevel)
        {
    
            m_kBarComplete.value = 0.0f;
        }
        else
        {
            m_kBarComplete.value = ((float)m_iCurrentSkillExp / iMaxExp);
        }

		// The current bar and the percentage label both use the new experience; the "0.00%" format
		// multiplies the fraction by 100.
		m_kBarCompleteCur.value = ((float)iSkillExp / iMaxExp);
        m_kLabelComplete.text = ((float)iSkillExp / (float)iMaxExp).ToString("0.00%");
    }

	/// <summary>
	/// Negative codes show nothing. The low four bits (0xff &gt;&gt; 4 is 0x0f) give the outcome
	/// and the bits from 8 up give the skill level, while bits 4 to 7 are ignored. For 0x301 the
	/// outcome is 1, a success, and the level is 3.
	/// </summary>
	public void RewardShow(int iResultValue, int iExpedExp, int iUserExp, int iItemNum, int iSkillExp)
    {
        if (iResultValue < 0)
            return;

		int iResult = iResultValue & (0xff >> 4);
		int iLevel = iResultValue >> 8;
		SetSkillExp(iLevel, iSkillExp);

		// Outcome zero is a failure; any other outcome is handled as a success.
		if (iResult == 0)
		{
			m_kObjFailSet.gameObject.SetActive(true);
			m_kObjSucSet.gameObject.SetActive(false);
			m_kLabelName.text = AMainInstance.GetString("UI_POP_EXFAIL");

			// Tweens are reset before playing so they replay from their start on each result.
			m_kTweenFailScale.ResetToBeginning();
			m_kTweenFailScale.Play(true);
			m_kTweenFailPosition.ResetToBeginning();
			m_kTweenFailPosition.Play(true);

			AMainInstance.Play2DSound(AResManager.eAudioClip.eSND_DEFEAT);
		}
		else
		{
	        AMainInstance.Play2DSound(AResManager.eAudioClip.eSND_HERO_FANFARE);

			m_kTweenSucScale.ResetToBeginning();
			m_kTweenSucScale.Play(true);
			m_kTweenSucPosition.ResetToBeginning();
			m_kTweenSucPosition.Play(true);

            // A new level-up effect is created and parented to the success set on every success,
            // scaled to 200 in x and y.
            GameObject kObjLevelEffect = AResManager.instance.CreateEffectObject(Const.EFFECT.eLevelup, true);
            kObjLevelEffect.transform.parent = m_kObjSucSet.transform;
            kObjLevelEffect.transform.localScale = new Vector3(200.0f, 200.0f, 1.0f);

			m_kObjFailSet.gameObject.SetActive(false);
			m_kObjSucSet.gameObject.SetActive(true);
			m_kLabelName.text = AMainInstance.GetString("UI_POP_EXSUC");
			
			// The icon name from GetEquipItemIcon serves as both the localization key for the item
			// name and the sprite name.
			string szItemName = AResManager.GetEquipItemIcon(iItemNum);
			m_kLabelItemName.text = AMainInstance.GetString(szItemName);
	        m_kSptItemImage.spriteName = szItemName;

            m_kLabelItemDesc.text = string.Empty;
            // iHp, iAtt and iDef are passed by ref to the Servants_db lookup, with iAtt starting
            // as the item number; the values left after the call decide which description lines
            // appear.
            int iHp = 0;
            int iAtt = iItemNum;
            int iDef = 1;
            ANativePlugIn.GetValue((int)ANativePlugIn.eTableIdx.Servants_db, ref iHp, ref iAtt, ref iDef, null);
            // The attack line comes first, and a newline is added only when an HP line will
            // follow, so a single line has no trailing break.
            if (iAtt > 0)
            {
                m_kLabelItemDesc.text = string.Format("{0} {1}", AMainInstance.GetString("UI_POP_ACK"), iAtt);
				if (iHp > 0)
					m_kLabelItemDesc.text += "\n";
            }

			if (iHp > 0)
			{
	            m_kLabelItemDesc.text += string.Format("{0} {1}", AMainInstance.GetString("UI_POP_HP"), iHp);
			}
		}
    }	
}
