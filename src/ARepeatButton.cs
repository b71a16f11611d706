using UnityEngine;

/// <summary>
/// While the button is held, sends m_stCallBack to m_kObjTarget again and again, every interval
/// seconds after a first wait of one interval; the caller may shorten the interval as it goes.
/// </summary>
public class ARepeatButton : MonoBehaviour
{
	const float eDEFAULT_INTERVAL = 0.3f;

	public GameObject	m_kObjTarget;
	public string		m_stCallBack;

	float	m_fInterval	= eDEFAULT_INTERVAL;
	float	m_fNextTime;
	bool	m_bPressed;

	public void SetInterval( float fInterval )
	{
		m_fInterval	= fInterval;
	}

	/// <summary>
	/// Called when the window holding the button opens: the interval starts slow again.
	/// </summary>
	public void OnShow()
	{
		m_bPressed	= false;
		m_fInterval	= eDEFAULT_INTERVAL;
	}

	void OnPress( bool bPressed )
	{
		m_bPressed	= bPressed;
		if( bPressed )
		{
			m_fInterval	= eDEFAULT_INTERVAL;		// each press starts slow
			m_fNextTime	= Time.time + m_fInterval;
		}
		else
		{
			m_fInterval	= eDEFAULT_INTERVAL;
		}
	}

	void Update()
	{
		if( !m_bPressed || null == m_kObjTarget )
		{
			return;
		}
		while( Time.time >= m_fNextTime )
		{
			m_kObjTarget.SendMessage( m_stCallBack, SendMessageOptions.DontRequireReceiver );
			m_fNextTime	+= m_fInterval;
		}
	}
}
