/*
 * Holds four linear congruential generators that all start from one seed, each with its own state
 * and call counter. SetType picks which of them Get uses.
 */
using UnityEngine;


public class ARandom 
{
    public	const byte		MAX_RANDOM_FUNC = 4;
	const int       _2EXP16	= 65536;

	////////////////////////////////////
    uint           m_dwVcCallCnt;
    uint           m_dwBcCallCnt;
    uint           m_dwAcCallCnt;
    uint		   m_dwMyCallCnt;

	////////////////////////////////////
    int            m_iVcSeed;
    int            m_iBcSeed;
    int            m_iAcSeed;
    int 		   m_iMySeed;
	////////////////////////////////////
	
	////////////////////////////////////
	private byte	m_byType;

	/// <summary>
	/// Clears the sign bit, giving a state in 0 to 2^31-1.
	/// </summary>
	int _AND_2EXP31( int V )      { return ( V & 0x7FFFFFFF ); }
    /// <summary>
    /// Masking with all 32 bits leaves the value unchanged, so the BC state can be negative.
    /// </summary>
    int _AND_2EXP32( int V )      { return ( V & unchecked( (int)0xFFFFFFFF ) ); }
	
	public void			Init( uint dwSeed )
	{	
        m_dwVcCallCnt = 0;
        m_dwBcCallCnt = 0;
        m_dwAcCallCnt = 0;
        m_dwMyCallCnt = 0;

		m_iVcSeed    = ( int )dwSeed;
		m_iBcSeed    = ( int )dwSeed;
		m_iAcSeed	 = ( int )dwSeed;
		m_iMySeed	 = ( int )dwSeed;
	}



	/// <summary>
	/// Example: type 6 becomes 6 % 4 = 2, which selects R_MY.
	/// </summary>
	public void			SetType( byte byRandTYPE ) { m_byType = (byte)(byRandTYPE % MAX_RANDOM_FUNC); }
	public int			Get() 
	{
		switch ( m_byType )
		{
		case 0: return R_BC();
		case 1:	return R_AC();
		case 2:	return R_MY();
		default:
			// Type 3 is the only value left after the modulo.
			return R_VC();
		}
	}
	////////////////////////////////////
	
	
	//AC
	public int 	    R_AC() { ++m_dwAcCallCnt; m_iAcSeed = _AND_2EXP31( 1103515245 * m_iAcSeed + 12345 ); return m_iAcSeed; }
	//BC
	public int 	    R_BC() { ++m_dwBcCallCnt; m_iBcSeed = _AND_2EXP32( 134775813 * m_iBcSeed + 1 ); return m_iBcSeed / _2EXP16;}
    //VC
    public int      R_VC() { ++m_dwVcCallCnt; m_iVcSeed = _AND_2EXP31( 214013 * m_iVcSeed + 2531011 ); return m_iVcSeed / _2EXP16; } 
    //MY
    public int      R_MY() { ++m_dwMyCallCnt; m_iMySeed = m_iMySeed * 1103515245 + 12345; return m_iMySeed / _2EXP16; } 
} 
