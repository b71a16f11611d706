/// <summary>
/// One ranking row: rank, country flag sprite and name, player name and score, as TestCell shows them.
/// </summary>
public class ItemCellData : IReuseCellData
{
	public string		m_kLabelRank;
	public string		m_kSptCountry;
	public string		m_kLabelCountry;
	public string		m_kLabelName;
	public string		m_kLabelScore;
}
