/*
 * Store entry whose Init fills the public label and sprite fields from named direct children of
 * its transform; until Init runs, those fields hold whatever the inspector assigned.
 */
using UnityEngine;

public class AUI_GameStoreItem : MonoBehaviour {
    public UILabel m_kLblPrice;
    public UILabel m_kLblAmount;
    public UILabel m_kLblBonus;
    public UISprite m_kSprIcon;
    public UISprite m_kSprType;

    public void Init(int iSeq) {
        m_kLblPrice     = transform.FindChild("Lbl_GoodsPrice").GetComponent<UILabel>();
        m_kLblAmount    = transform.FindChild("Lbl_Goods").GetComponent<UILabel>();
        m_kLblBonus     = transform.FindChild("Lbl_Bonus").GetComponent<UILabel>();
        m_kSprIcon      = transform.FindChild("Spt_GoodsPic").GetComponent<UISprite>();
    }
}
