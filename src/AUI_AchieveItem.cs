/*
 * Drives one achievement row in an NGUI list. Init stores the achievement index and calls Awake,
 * which finds the row's child widgets by name and hooks the reward button to OnClickRewardGet.
 * Refresh reads the achievement key, per-tier goals and per-tier rewards from the native CSV
 * table, and the completion bitmask and accumulated value from AGameMain. It then sets the stars,
 * progress bar, description, reward labels and reward button to match. Init must run before
 * Refresh, because Refresh indexes the tables and AGameMain arrays by the stored number.
 */
using UnityEngine;
using System;

public class AUI_AchieveItem : MonoBehaviour {
	UIButton m_kBtnAchieveItem;
	UILabel m_kLabelExp;
	UISlider m_kBarExp;
	UIButton m_kBtnRewardOK;
	UISprite m_kSptRewardBG;
	UILabel m_kLabelTitle;
	UILabel m_kLabelDesc;
	UILabel m_kLabelRewardExp;
	UILabel m_kLabelRewardCash;
	UILabel m_kLabelAllSuc;
	
	/// <summary>
	/// There is one lit and one unlit sprite per tier, and index i pairs with bit i of the
	/// completion flags.
	/// </summary>
	UISprite[] m_kSprStaron = new UISprite[3];
	UISprite[] m_kSprStaroff = new UISprite[3];	
	
	int m_iAchieveNum;
	/// <summary>
	/// After Refresh this flag always equals the reward button's visibility.
	/// </summary>
	public bool m_flagRewardOK;
	public void Init(int iNum) {
		m_iAchieveNum = iNum;
		// Awake is called directly so that the widget lookups and the click hook are in place as
		// soon as the index is set.
		Awake ();
	}
	void Awake() {
		m_kSprStaron[0] = AUnity3D.FindChildObject(gameObject, "Spt_Star0").GetComponent<UISprite>();
		m_kSprStaron[1] = AUnity3D.FindChildObject(gameObject, "Spt_Star1").GetComponent<UISprite>();
		m_kSprStaron[2] = AUnity3D.FindChildObject(gameObject, "Spt_Star2").GetComponent<UISprite>();
		m_kSprStaroff[0] = AUnity3D.FindChildObject(gameObject, "Spt_Star0_off").GetComponent<UISprite>();
		m_kSprStaroff[1] = AUnity3D.FindChildObject(gameObject, "Spt_Star1_off").GetComponent<UISprite>();
		m_kSprStaroff[2] = AUnity3D.FindChildObject(gameObject, "Spt_Star2_off").GetComponent<UISprite>();
		m_kLabelExp = AUnity3D.FindChildObject(gameObject, "Lbl_AchieveExp").GetComponent<UILabel>();
		m_kBarExp = AUnity3D.FindChildObject(gameObject, "Bar_AchieveExp").GetComponent<UISlider>();
		m_kBtnRewardOK = AUnity3D.FindChildObject(gameObject, "Btn_RewardOk").GetComponent<UIButton>();
		m_kLabelTitle = AUnity3D.FindChildObject(gameObject, "Lbl_AchieveTitle").GetComponent<UILabel>();
		m_kLabelDesc = AUnity3D.FindChildObject(gameObject, "Lbl_AchieveDesc").GetComponent<UILabel>();
		m_kLabelRewardExp = AUnity3D.FindChildObject(gameObject, "Lbl_RewardEXP").GetComponent<UILabel>();
		m_kLabelRewardCash = AUnity3D.FindChildObject(gameObject, "Lbl_RewardCash").GetComponent<UILabel>();
		m_kSptRewardBG = AUnity3D.FindChildObject(gameObject, "Spt_RewardBG").GetComponent<UISprite>();
		m_kLabelAllSuc = AUnity3D.FindChildObject(gameObject, "Lbl_AchieveReward").GetComponent<UILabel>();

		EventDelegate kEvt;
		// The target method is found by its name string, so renaming OnClickRewardGet would break
		// the button.
		kEvt = new EventDelegate(gameObject.GetComponent<AUI_AchieveItem>(), "OnClickRewardGet");
		EventDelegate.Add(m_kBtnRewardOK.onClick, kEvt);
	}
	public void OnClickRewardGet() {
		// A positive result from the native action counts as a granted reward. Refresh is not
		// called here.
		if(ANativePlugIn.Action((int)Const.ACTION.eREWARD_ACHIVEMENT, m_iAchieveNum, 0, IntPtr.Zero) > 0) {
			AGameMain.instance.UpdateAchivementRewardReady();
		}
	}
	public void Refresh() {
		string strKey = ANativePlugIn.CSVStr(Const.CConst.eTABLE_ACHIEVEMENT, m_iAchieveNum, (int)Const.tblACHIEVEMENT.eS_KEY);
		string strDesc = strKey + "_DESC";
		
		// Bit i set means tier i is complete. For example, 3 (binary 011) lights stars 0 and 1.
		int iFlag = AGameMain.instance.m_iAchiveCompltedFlags[m_iAchieveNum];
		int iMax = 0;
		
		int iAcc = AGameMain.instance.m_iAchiveAccValues[m_iAchieveNum];
		m_kLabelTitle.text = AMainInstance.GetString(strKey);
		// Tiers are checked in order, and the first unset bit decides the display and returns.
		// Later bits are never read, so flags 101 stop at tier 1 and show star 2 unlit.
		for(int i=0; i<3; ++i) {
			if((iFlag & (1 << i)) != 0) {
				NGUITools.SetActiveSelf(m_kSprStaron[i].gameObject, true);
				NGUITools.SetActiveSelf(m_kSprStaroff[i].gameObject, false);
				NGUITools.SetActiveSelf(m_kBtnRewardOK.gameObject, true);
				m_flagRewardOK = true;
				NGUITools.SetActiveSelf(m_kBarExp.gameObject, false);
				NGUITools.SetActiveSelf(m_kLabelAllSuc.gameObject, false);
				// If the last tier is complete, the description uses the third goal here, because
				// no unset tier will set it.
				if(i==2) {
					iMax = ANativePlugIn.CSVInt(Const.CConst.eTABLE_ACHIEVEMENT, m_iAchieveNum, (int)Const.tblACHIEVEMENT.eI_NEED_VALUE1 + i);
					m_kLabelDesc.text = string.Format(AMainInstance.GetString(strDesc), iMax);
				}
				continue;
			} else {
				NGUITools.SetActiveSelf(m_kSprStaron[i].gameObject, false);
				NGUITools.SetActiveSelf(m_kSprStaroff[i].gameObject, true);
				NGUITools.SetActiveSelf(m_kLabelAllSuc.gameObject, false);
				// This forces every star after the first unfinished tier to unlit.
				if(i==0) {
					NGUITools.SetActiveSelf(m_kSprStaron[i+1].gameObject, false);
					NGUITools.SetActiveSelf(m_kSprStaroff[i+1].gameObject, true);
					NGUITools.SetActiveSelf(m_kSprStaron[i+2].gameObject, false);
					NGUITools.SetActiveSelf(m_kSprStaroff[i+2].gameObject, true);
				}else if(i==1) {
					NGUITools.SetActiveSelf(m_kSprStaron[i+1].gameObject, false);
					NGUITools.SetActiveSelf(m_kSprStaroff[i+1].gameObject, true);
				}

				// The goal columns for tiers 0 to 2 follow eI_NEED_VALUE1 in order, and the reward
				// columns below follow the same pattern. For example, acc 20 and goal 50 hide the
				// button, fill the bar to 0.4 and show "20/50".
				iMax = ANativePlugIn.CSVInt(Const.CConst.eTABLE_ACHIEVEMENT, m_iAchieveNum, (int)Const.tblACHIEVEMENT.eI_NEED_VALUE1 + i);
				if(iAcc >= iMax) {
					NGUITools.SetActiveSelf(m_kBtnRewardOK.gameObject, true);
					m_flagRewardOK = true;
					NGUITools.SetActiveSelf(m_kBarExp.gameObject, false);
				}else{
					NGUITools.SetActiveSelf(m_kBtnRewardOK.gameObject, false);
					m_flagRewardOK = false;
					NGUITools.SetActiveSelf(m_kBarExp.gameObject, true);
					m_kLabelExp.text= iAcc.ToString() + "/" + iMax.ToString();
					m_kBarExp.value = (float)iAcc/(float)iMax;
				}
				m_kLabelDesc.text = string.Format(AMainInstance.GetString(strDesc), iMax);

				int iReward = ANativePlugIn.CSVInt(Const.CConst.eTABLE_ACHIEVEMENT, m_iAchieveNum, (int)Const.tblACHIEVEMENT.eI_REWARD_EXP1 + i);
				m_kLabelRewardExp.text = iReward.ToString();
				iReward = ANativePlugIn.CSVInt(Const.CConst.eTABLE_ACHIEVEMENT, m_iAchieveNum, (int)Const.tblACHIEVEMENT.eI_REWARD_GEM1 + i);
				m_kLabelRewardCash.text = iReward.ToString();
				return;
			}
		}
		// This is reached only when all three bits are set. It shows the all-complete label and
		// hides the bar, the button and the reward background.
		NGUITools.SetActiveSelf(m_kLabelAllSuc.gameObject, true);
		NGUITools.SetActiveSelf(m_kBarExp.gameObject, false);
		NGUITools.SetActiveSelf(m_kBtnRewardOK.gameObject, false);
		m_flagRewardOK = false;
		NGUITools.SetActiveSelf(m_kSptRewardBG.gameObject, false);
	}
}
