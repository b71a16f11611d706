using UnityEngine;

namespace Const
{
	/// <summary>
	/// Unit kinds in the order the code compares them: workers, trained soldiers and heroes belong to
	/// the player (up to eHERO), monsters and bosses come after them. The unit table's type column
	/// holds these numbers.
	/// </summary>
	public enum UNIT
	{
		eWORKER = 0,
		eSOLDIER,
		eHERO,
		eMONSTER,
		eBOSS,
		eRIDER,
	};
}
