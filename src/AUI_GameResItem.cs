/*
 * Row view for one resource in a list. Awake finds its labels, sell button and icon sprite by
 * child name and routes the button's click to OnClickSellResource. Init stores the resource
 * number, and SetName uses that number to choose the icon, so Init must run before SetName for the
 * icon to match.
 */
using UnityEngine;

public class AUI_GameResItem : MonoBehaviour {
    UILabel m_kLabelName;
    UILabel m_kLabelCount;
    UILabel m_kLabelPrice;
    UIButton m_kBtnSell;
    UISprite m_kSprIcon;

    int m_iResNum;

    public AUI_GameResItem() {
        ;
    }

    public void Init(int iResNum) {
        m_iResNum = iResNum;
    }

    public void SetName(string stName) {
        m_kLabelName.text = stName;

        m_kSprIcon.spriteName = AResManager.GetResourceIcon(m_iResNum);
    }

    public void SetCount(int iCount) {
        // "N0" adds group separators and drops decimals, e.g. 12345 shows as "12,345" under an
        // en-US culture.
        m_kLabelCount.text = string.Format("{0:N0}", iCount);
    }

    void Awake() {
        m_kLabelName    = AUnity3D.FindChildObject(gameObject, "Lbl_Stg_List_Name").GetComponent<UILabel>();
        m_kLabelCount   = AUnity3D.FindChildObject(gameObject, "Lbl_Stg_Amount").GetComponent<UILabel>();
        m_kLabelPrice   = AUnity3D.FindChildObject(gameObject, "Lbl_Stg_Sell_Money").GetComponent<UILabel>();
        m_kBtnSell      = AUnity3D.FindChildObject(gameObject, "Btn_Stg_List_Sell").GetComponent<UIButton>();
        m_kSprIcon      = AUnity3D.FindChildObject(gameObject, "Spr_Stg_List_Pic").GetComponent<UISprite>();

        EventDelegate kEvent = new EventDelegate(gameObject.GetComponent<AUI_GameResItem>(), "OnClickSellResource");
        EventDelegate.Add(m_kBtnSell.onClick, kEvent);
    }

    public void OnClickSellResource() {
    }
}
