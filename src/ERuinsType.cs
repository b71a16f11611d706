/// <summary>
/// What a ruins' camp trains, as ARuins.m_iUnitType holds it: the unit table's type of its unit.
/// </summary>
public enum ERuinsType
{
	HERO	= Const.UNIT.eHERO,
}
