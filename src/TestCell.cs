/*
 * A reusable scroll-view row that copies rank, country sprite name, country, name and score
 * strings from an ItemCellData into its widgets on each UpdateData call.
 */
using UnityEngine;


public class TestCell : UIReuseScrollViewCell
{
	public UILabel			m_kLabelRank;
	public UISprite			m_kSptCountry;
	public UILabel			m_kLabelCountry;
	public UILabel			m_kLabelName;
	public UILabel			m_kLabelScore;

	int						m_iRankNum;


	// Use this for initialization
	public void Init(int iNum){

		m_iRankNum = iNum;
	}

	public override void UpdateData(IReuseCellData CellData){

		// Null or non-ItemCellData input gives null here, so the cell keeps showing its previous
		// contents.
		ItemCellData kData = CellData as ItemCellData;
		if (kData == null)
			return;

		m_kLabelRank.text					= kData.m_kLabelRank;
		m_kSptCountry.spriteName			= kData.m_kSptCountry;
		m_kLabelCountry.text				= kData.m_kLabelCountry;
		m_kLabelName.text					= kData.m_kLabelName;
		m_kLabelScore.text					= kData.m_kLabelScore;
	}
}
