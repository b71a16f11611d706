/*
 * Hides its object at start, then every 10 seconds counts up, showing it every fifth tick and
 * hiding it on the next.
 */
using UnityEngine;

public class AFreeCash : MonoBehaviour 
{
	int m_iCount = 2;
	void Start () 
	{
		gameObject.SetActive( false );
		InvokeRepeating( "Show", 0, 10 );
	}

	void Show()
	{
		if( null != ATutorial.instance )
		{
			return;
		}

		m_iCount ++;
		// The count starts at 2, so the first show comes on the fourth call and lasts one
		// interval. Counting pauses while a tutorial exists.
		int iChk = m_iCount % 5;
		if( 0 == iChk )
		{
			gameObject.SetActive( true );
		}else if( 1 == iChk )
		{
			gameObject.SetActive( false );
		}
	}
}
