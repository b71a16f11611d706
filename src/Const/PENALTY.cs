using UnityEngine;

namespace Const
{
	/// <summary>
	/// A floor's penalty state; WAIT, the default, is the state in which its monsters are reported.
	/// </summary>
	public enum PENALTY
	{
		WAIT = 0,
	};
}
