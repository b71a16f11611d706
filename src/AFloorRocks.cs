/*
 * Keeps a floor's rock children and, as digging progresses, destroys random rocks until the share
 * left matches the remaining percentage.
 */
using UnityEngine;
using System.Collections.Generic;

public class AFloorRocks : MonoBehaviour 
{
	int m_iDefaultChildCount;
	List< GameObject > m_kListChids = new List< GameObject >();

	public void Dig( float fDigRate, bool bCreateEffect )
	{
		// With 20 rocks at the start and fDigRate 25, 15 remain; if 20 are still listed, 5 are
		// destroyed. Rocks are never restored when the rate drops.
		int iRemain	= (int)( m_iDefaultChildCount * ( 100.0f - fDigRate ) / 100.0f );

		int iDeleteCount	= m_kListChids.Count - iRemain;
		for( int i = 0; i < iDeleteCount; ++ i )
		{
			// The upper bound is exclusive, so every rock in the list can be picked.
			int iRandomSelect	= Random.Range( 0, m_kListChids.Count );
			GameObject kRock	= m_kListChids[ iRandomSelect ];
			m_kListChids.RemoveAt( iRandomSelect );
			Destroy( kRock );
		}
	}

	void Awake()
	{
		m_iDefaultChildCount	= transform.childCount;
		for( int i = 0; i < m_iDefaultChildCount; ++i )
		{
			Transform kTransform	= transform.GetChild( i );
			m_kListChids.Add( kTransform.gameObject );
		}
	}
}
