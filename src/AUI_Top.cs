/*
 * Provides two UI helpers: a window base that shows or hides one root object, tweening through
 * AUI_Game when it exists, and the top bar struct, which finds its widgets by scene path in Init.
 * SetResLable sets resource targets that repeated Refresh calls count toward, TopInfoString stacks
 * fading messages cleaned up through callbacks into OnCallBackResult, and SetUserLevel fills the
 * level widgets and posts a leaderboard score. Init creates the arrays, list and widget references
 * that the other members use, so it runs first.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public abstract class tagWND_BASE
{
	public 	GameObject		m_kObjRoot;
	
	//==================================================
	// Public
	//==================================================
	virtual public		void		VSetActive(bool bValue)		{
		// Returning early skips a tween on a window already in the wanted state.
		if (bValue == m_kObjRoot.activeSelf) {
			return;
		}
		if (AUI_Game.instance) {
			AUI_Game.instance.iTweenActivate(m_kObjRoot, bValue);
		}
		else {
			m_kObjRoot.SetActive(bValue);
		}
	}
	virtual public		void		VToggleActive()			{ VSetActive(!m_kObjRoot.activeSelf); }
	
	
	/// <summary>
	/// Unlike VSetActive this shows at once with no tween, resetting alpha and scale so the window
	/// appears whole even if they were changed.
	/// </summary>
	virtual public		void		VShow() 			{ 
		UIPanel	kPanel = m_kObjRoot.GetComponent<UIPanel>();
		if (null != kPanel) { 
			kPanel.alpha = 1.0f;
		}
		m_kObjRoot.transform.localScale = Vector3.one;
		m_kObjRoot.SetActive(true); 
	}
	virtual public		void		Vhide()				{ m_kObjRoot.SetActive(false); }	// 숨김의 개념은 자유롭게 디자인 해주세요.
	virtual public		bool		VIsVisible()			{ return m_kObjRoot.activeSelf; }
	
}; // Class: tagWND_BASE

//################################################################################################
// Top
//

public struct tagUI_Top
{
	public GameObject		m_kObjTOPUI;
	GameObject				m_kObjInfo;
	public	UISprite[]		m_kSptRes;
	public  UILabel[]		m_kLabelRes;					// 0 : GameMoney, 1 : Gem0, 2 : Gem1, 3 : Cash

	int[]					m_iCurResCounts;			// 현재 보여주는 숫자.
	int[]					m_iMaxResCounts;			// 서버에서 받아오는 최종 수치.

	UILabel 				m_kLabelUserLevel;
	UISlider				m_kBarUserExp;
	UILabel 				m_kLabelUserExp;
	
	UIButton				m_kBtnUserRank;
	
	/// <summary>
	/// Messages still on screen, oldest first; each new one pushes the others up and callback 9998
	/// removes one.
	/// </summary>
	List<GameObject>		m_listObjInfo;
	public	GameObject		m_kPrefabInfo;
	//==================================================
	// Method
	//==================================================
	
	
	public void	Init(GameObject kObjParent) {		
		m_listObjInfo = new List<GameObject>();
		
		m_kLabelRes = new UILabel[4];
		m_kSptRes = new UISprite[3];
		m_iCurResCounts = new int[4];
		m_iMaxResCounts = new int[4];
		
		m_kObjTOPUI = GameObject.Find("/UI/Top_Controls");
		m_kObjInfo	= GameObject.Find("/UI/Top_Controls/Lbl_Info");
		
		
		
		m_kSptRes[0] = GameObject.Find("/UI/Top_Controls/Lbl_GameMoney_Amount/Spt_GameMoney_icon").GetComponent<UISprite>();
		m_kSptRes[1] = GameObject.Find("/UI/Top_Controls/Lbl_Gem0_Amount/Spt_Gem0_icon").GetComponent<UISprite>();
		m_kSptRes[2] = GameObject.Find("/UI/Top_Controls/Lbl_Gem1_Amount/Spt_Gem1_icon").GetComponent<UISprite>();
		
		m_kLabelRes[3] = GameObject.Find("/UI/Top_Controls/Lbl_Cash_Amount").GetComponent<UILabel>();		
		
		m_kLabelRes[0] = GameObject.Find("/UI/Top_Controls/Lbl_GameMoney_Amount").GetComponent<UILabel>();
		m_kLabelRes[1] = GameObject.Find("/UI/Top_Controls/Lbl_Gem0_Amount").GetComponent<UILabel>();
		m_kLabelRes[2] = GameObject.Find("/UI/Top_Controls/Lbl_Gem1_Amount").GetComponent<UILabel>();

		for (int i = 0 ; i < m_kLabelRes.Length ; ++i) {					// 4번재는 Cash.Amount
			m_kLabelRes[i].text = "0";
			m_iCurResCounts[i] = 0;
			// -1 means no server value yet: SetResLable shows the first value directly and Refresh
			// skips the slot until then.
			m_iMaxResCounts[i] = -1;
		}
		
		m_kLabelUserLevel = GameObject.Find("/UI/Top_Controls/Spt_UserLevel/Lbl_UserLevel").GetComponent<UILabel>();
		m_kBarUserExp = GameObject.Find("/UI/Top_Controls/Spt_UserLevel/Bar_Exp").GetComponent<UISlider>();
		m_kLabelUserExp = GameObject.Find("/UI/Top_Controls/Spt_UserLevel/Lbl_Exp").GetComponent<UILabel>();
		
		m_kBtnUserRank = GameObject.Find("/UI/Top_Controls/Spt_UserLevel").GetComponent<UIButton>();
		// Clicking the level sprite calls OnClickGoogleRanking on the AUI_Game component of the
		// object passed to Init.
		EventDelegate kEvent = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "OnClickGoogleRanking");
		EventDelegate.Add(m_kBtnUserRank.onClick, kEvent);
		
		
		m_kPrefabInfo = (GameObject)Resources.Load("Prefabs/UI_Lbl_Info");
		
		m_iNewLevel		= 0;
		m_iNewCurExp	= 0;
		m_iNewMaxExp	= 0;
		
		m_iViewLevel	= 0;
		m_iViewCurExp	= 0;
		m_iViewMaxExp	= 0;
	}
	
	public void TopInfoString(string szText)
	{
		GameObject pObj = (GameObject)GameObject.Instantiate(m_kPrefabInfo);
		pObj.transform.parent = m_kObjInfo.transform;
		pObj.transform.localScale = Vector3.one;
		// Each message starts at 50 and each earlier one moves 35 higher, so after three messages
		// the oldest sits at 120.
		pObj.transform.localPosition = new Vector3(0.0f,50.0f,0.0f);
		m_listObjInfo.Add(pObj);
		UILabel pInfo = pObj.GetComponent<UILabel>();
		pInfo.text = szText;
		//다른 Info 애니메이션 처리
		for(int i = 0; i < m_listObjInfo.Count - 1; i++)
		{
			m_listObjInfo[i].transform.localPosition = new Vector3(0.0f, m_listObjInfo[i].transform.localPosition.y + 35 , 0.0f);
		}
		//사라지기
		TweenAlpha.Begin(pObj, 3.0f, 0.0f);
		// Both cleanups get the fade's 3.0 value. Since this is a struct, this.OnCallBackResult
		// binds to a boxed copy, which still edits the same list because the list is a shared
		// reference.
		CreateDelegateObj(9998, pObj, this.OnCallBackResult, 3.0f);
		CreateDelegateObj(9999, pObj, this.OnCallBackResult, 3.0f);
	}
	public void OnCallBackResult(int nID, Object pObject)
	{
		switch(nID)
		{
		case 9998:
			m_listObjInfo.Remove((GameObject)pObject);
			break;
		case 9999:
			GameObject.Destroy(pObject);
			break;
		}
		
	}
	public GameObject CreateDelegateObj(int nValue, Object pObject, TweenCallBack pCallBack, float fTime = 1.0f)
	{
		GameObject pDlgObj = new GameObject("DeleteObj");
		if(pObject != null) pDlgObj.name = "DeleteObj_" + pObject.name;
		DelegateObject pDeleteObj = pDlgObj.AddComponent<DelegateObject>();
		pDeleteObj.SetUp(nValue,pObject,pCallBack,fTime);
		return pDlgObj;
	}
	
	// iOS 네이티브 코드로부터 호출되어 지는 함수.
	public void SetResLable(int iIndex, int iValue) {
		// Until the first value the label jumps straight to it; afterwards only the target
		// changes.
		if (m_iMaxResCounts[iIndex] < 0) {
			m_iCurResCounts[iIndex] = iValue;
			System.Text.StringBuilder sbTemp = AMainInstance.ms_sbTemp;
			// The shared builder is cleared before reuse; N0 adds group separators, giving
			// 1,234,567 under a culture that uses commas.
			sbTemp.Remove(0, sbTemp.Length);
			sbTemp.AppendFormat("{0:N0}", iValue);
			m_kLabelRes[iIndex].text = sbTemp.ToString();
		}		
		m_iMaxResCounts[iIndex] = iValue;
	}
	
	public void SetLocation(string stRuinsName) {
	}

	public void SetRuinsInfo(int iLevel, int iDepth, int iMaxDepth, int iPieceCount) {
		// 사용하지 않는 함수.
	}
	
	// 유저 레벨.
	int						m_iNewLevel;
	int						m_iNewCurExp;
	int						m_iNewMaxExp;
	int						m_iViewLevel;
	int						m_iViewCurExp;
	int						m_iViewMaxExp;

	public void	SetUserLevel(int iUserLevel, int iCurExp, int iMaxExp) {
		// The float cast keeps the fraction: 30/120 gives 0.25 rather than integer 0.
		float	fCurExpNorm = iCurExp / (float)iMaxExp;
		
		m_kLabelUserExp.text = iCurExp.ToString() + "/" + iMaxExp.ToString();
		m_iViewLevel = iUserLevel;
		m_iViewCurExp = iCurExp;
		m_iViewMaxExp = iMaxExp;
		
		m_kLabelUserLevel.text = iUserLevel.ToString();
		m_kBarUserExp.value = fCurExpNorm;
		
		m_iNewLevel = iUserLevel;
		m_iNewCurExp = iCurExp;
		m_iNewMaxExp = iMaxExp;
		
		// 구글게임서비스(GameService)에 설정된  랭킹 리스트의 랭킹 조회 시 보여지는 소숫점 포함 다섯 자리의 숫자.
		long	lRankValue = (iUserLevel - 1) * 100 + (int)(fCurExpNorm * 100.0f); 
		
		// Level 5 with 30/120 exp gives (5 - 1) * 100 + 25 = 425, computed in int and then widened
		// to long.
		AUM_GameService.instance.UpdateLeaderBoard((int)AUM_GameService.eLeaderBoard.eLB_SCORE, lRankValue);
	} // SetUserLevel()

	public void Refresh() {
		System.Text.StringBuilder sbTemp = AMainInstance.ms_sbTemp;
		for (int i = 0 ; i < m_iMaxResCounts.Length ; ++i) {
			// A slot still at the -1 marker has no server value to count toward yet.
			if (m_iCurResCounts[i] == m_iMaxResCounts[i] || m_iMaxResCounts[i] < 0) {
				continue;
			}

			// Each step is at most the gap, so the count never overshoots: 0 to 1234 takes three
			// steps of 100 to 300, 84 of 10 to 1140, then 94 of 1, 181 calls in all.
			int iDiff = m_iMaxResCounts[i] - m_iCurResCounts[i];

			// Gaps of 10,000,000 or more move by 1,000,000 a frame.
			if (iDiff < 0) {
				// 뺄 수치만 사용
				if (iDiff > -100) {
					m_iCurResCounts[i]--;
				}
				else if (iDiff > -1000) {
					m_iCurResCounts[i] -= 10;
				}
				else if (iDiff > -10000) {
					m_iCurResCounts[i] -= 100;					
				}
				else if (iDiff > -100000) {
					m_iCurResCounts[i] -= 1000;					
				}
				else if (iDiff > -1000000) {
					m_iCurResCounts[i] -= 10000;					
				}
				else if (iDiff > -10000000) {
					m_iCurResCounts[i] -= 100000;					
				}
				else {
					m_iCurResCounts[i] -= 1000000;					
				}
			} else {
				// 적어지는것과 많아지는 것을 분리할 필요가 없다.
				if (iDiff < 100) {
					m_iCurResCounts[i]++;
				}
				else if (iDiff < 1000) {
					m_iCurResCounts[i] += 10;
				}
				else if (iDiff < 10000) {
					m_iCurResCounts[i] += 100;					
				}
				else if (iDiff < 100000) {
					m_iCurResCounts[i] += 1000;					
				}
				else if (iDiff < 1000000) {
					m_iCurResCounts[i] += 10000;					
				}
				else if (iDiff < 10000000) {
					m_iCurResCounts[i] += 100000;					
				}
				else {
					m_iCurResCounts[i] += 1000000;					
				}
			}

			// Only slots that moved this call have their labels rewritten.
			sbTemp.Remove(0, sbTemp.Length);
			sbTemp.AppendFormat("{0:N0}", m_iCurResCounts[i]);
			m_kLabelRes[i].text = sbTemp.ToString();
		} // for (i)
	} // Refresh()
} // Struct: tagUI_Top
