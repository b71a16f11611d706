using UnityEngine;

/// <summary>
/// One unit slot of a floor: its local position and the unit standing there. A value type, so
/// callers copy it out of AFloor.m_kListUnitPos, change it and write it back.
/// </summary>
public struct tagUnitPos
{
	public Vector3		m_kPos;
	public ACharBase	m_kScrChar;
}
