/*
 * Shows a popup listing up to three lacking resource amounts and the cash price to cover them, and
 * performs that exchange. Init binds the OK button to onClickReslessOK through the shared m_kParam
 * and the close button to ClickCloseSelfOnly. Show fills the slots, positions the visible ones and
 * stores the counts that DoExchangeCashItem later spends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class tagWND_Resles : tagWND_BASE
{
	private UIButton m_kBtnOK;
	private UILabel m_kLabelOKCash;
	private UIButton m_kBtnQuit;

	private int m_iType;
	/// <summary>
	/// The OK delegate holds this same Parameter object, so setting its value in Show changes the
	/// argument onClickReslessOK receives; the value given in Init is replaced on every Show.
	/// </summary>
	private EventDelegate.Parameter m_kParam;

	private int m_iNeedCashItemCount;

	private List<GameObject> m_listSptRes;
	private UISprite[] m_kSprRes = new UISprite[3];
	private UILabel[] m_kLabelRes = new UILabel[3];
	private int[] m_iNeedResCount = new int[3];

	public tagWND_BASE Init(GameObject kObjParent)
    {
        m_kObjRoot = GameObject.Find("/UI/Popup_Resless");
		m_kSprRes[0] = GameObject.Find("UI/Popup_Resless/Spt_Resource0").GetComponent<UISprite>();
		m_kSprRes[1] = GameObject.Find("UI/Popup_Resless/Spt_Resource1").GetComponent<UISprite>();
		m_kSprRes[2] = GameObject.Find("UI/Popup_Resless/Spt_Resource2").GetComponent<UISprite>();

        m_kLabelRes[0] = GameObject.Find("UI/Popup_Resless/Spt_Resource0/Lbl_Resource").GetComponent<UILabel>();
		m_kLabelRes[1] = GameObject.Find("UI/Popup_Resless/Spt_Resource1/Lbl_Resource").GetComponent<UILabel>();
		m_kLabelRes[2] = GameObject.Find("UI/Popup_Resless/Spt_Resource2/Lbl_Resource").GetComponent<UILabel>();
		m_kBtnOK = GameObject.Find("UI/Popup_Resless/Btn_Ok").GetComponent<UIButton>();
        m_kBtnQuit = GameObject.Find("UI/Popup_Resless/BtnClose").GetComponent<UIButton>();

		EventDelegate kDelegate = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "onClickReslessOK");
		m_kParam = new EventDelegate.Parameter();
		kDelegate.parameters[0] = m_kParam;
        kDelegate.parameters[0].value = m_iType;
        EventDelegate.Add(m_kBtnOK.onClick, kDelegate);

		kDelegate = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "ClickCloseSelfOnly");
		kDelegate.parameters[0] = new EventDelegate.Parameter();
		kDelegate.parameters[0].value = this;
		EventDelegate.Add(m_kBtnQuit.onClick, kDelegate);

        m_kLabelOKCash = GameObject.Find("UI/Popup_Resless/Btn_Ok/Lbl_Resource").GetComponent<UILabel>();

		return this;
    }

	/// <summary>
	/// Reads the first three entries of szrestype and ires. Zero counts hide their slot; the rest
	/// are shown and collected in order, and the switch lays them out by how many there are. With
	/// none visible no case matches and positions stay as they were.
	/// </summary>
	public void Show(string[] szrestype, int[] ires, int iType)
	{
		m_listSptRes = new List<GameObject>();

		m_iType = iType;
		m_kParam.value = iType;
		VSetActive(true);
		for (int i=0; i<3; ++i)
		{
			m_iNeedResCount[i] = ires[i];
			if(ires[i] == 0)
			{
				NGUITools.SetActive(m_kSprRes[i].gameObject, false);
			}
			else
			{
				m_listSptRes.Add(m_kSprRes[i].gameObject);
				NGUITools.SetActive(m_kSprRes[i].gameObject, true);
				
				m_kSprRes[i].spriteName = szrestype[i];
	            m_kLabelRes[i].text = ires[i].ToString();
			}
		}

		switch(m_listSptRes.Count)
		{
		case 1:
            m_listSptRes[0].gameObject.transform.localPosition = new Vector3(-57.0f, 265.0f, 0.0f);
			break;
		case 2:
            m_listSptRes[0].gameObject.transform.localPosition = new Vector3(-160.0f, 265.0f, 0.0f);
            m_listSptRes[1].gameObject.transform.localPosition = new Vector3(39.0f, 265.0f, 0.0f);
			break;
		case 3:
            m_listSptRes[0].gameObject.transform.localPosition = new Vector3(-241.4f, 265.0f, 0.0f);
            m_listSptRes[1].gameObject.transform.localPosition = new Vector3(-57.0f, 265.0f, 0.0f);
            m_listSptRes[2].gameObject.transform.localPosition = new Vector3(126.8f, 265.0f, 0.0f);
			break;
		}

        // The cash cost is computed from all three counts, zeros included.
        m_iNeedCashItemCount = AGameMain.instance.GetNeedCashItemCounts(ires[0], ires[1], ires[2]);

        m_kLabelOKCash.text = m_iNeedCashItemCount.ToString();
	}

	/// <summary>
	/// Uses the counts and cost stored by the last Show. Returns false when cash is below the cost
	/// or when the exchange returns zero or less.
	/// </summary>
	public bool DoExchangeCashItem()
	{
        if (AGameMain.instance.m_iCash < m_iNeedCashItemCount)
            return false;

        int result = AGameMain.instance.ExchangeCashToGameItems(m_iNeedResCount[0], m_iNeedResCount[1], m_iNeedResCount[2]);
		if (result <= 0)
			return false;
		return true;
	}
}
