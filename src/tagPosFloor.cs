/// <summary>
/// A floor by its ruins number and depth, as the bottom bar's alarm queues keep them.
/// </summary>
public struct tagPosFloor
{
	public int		m_iRuinsNum;
	public int		m_iFloorNum;
}
