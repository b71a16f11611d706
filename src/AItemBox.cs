using UnityEngine;

/// <summary>
/// The reward box a won battle leaves on its floor; tapping it takes the reward.
/// </summary>
public class AItemBox : MonoBehaviour
{
	public int		m_iRuinsNum;
	public int		m_iFloorNum;

	/// <summary>
	/// Removes the box and the battle alarm it raised.
	/// </summary>
	public void Destroy()
	{
		AUI_Game.instance.m_kUI_Bottom.PopBattleAlaram( m_iRuinsNum, m_iFloorNum );
		Destroy( gameObject );
	}
}
