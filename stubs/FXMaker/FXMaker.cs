// Stand-in for the FXMaker effect package: NcParticleSystem only carries the start lifetime rate
// that effect prefabs give it, and NgConvert turns text into numbers.
using UnityEngine;

public class NcParticleSystem : MonoBehaviour
{
	public float m_fStartLifeTimeRate = 1f;
}

public static class NgConvert
{
	/// <summary>The number written in st, or nDefault when st is not a whole number.</summary>
	public static int ToInt(string st, int nDefault)
	{
		int i;
		return int.TryParse(st, out i) ? i : nDefault;
	}
}
