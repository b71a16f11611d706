using UnityEngine;

namespace Const
{
	/// <summary>
	/// Positions in AResManager's etc list: the three lamps, the item box, the boss light and the
	/// tombstone.
	/// </summary>
	public enum PF_ETC
	{
		OBJ_LAMP_BOSS0	= 0,
		eITEM_BOX		= 3,
		eBOSS_LAMP		= 4,
		eTOMB_STONE		= 5,
		OBJ_TOMBSTONE	= 5,
	};
}
