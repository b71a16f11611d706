using UnityEngine;

/// <summary>
/// Calls a TweenCallBack once after a delay, then removes the object it sits on.
/// </summary>
public class DelegateObject : MonoBehaviour
{
	int				m_nValue;
	Object			m_pObject;
	TweenCallBack	m_pCallBack;

	public void SetUp( int nValue, Object pObject, TweenCallBack pCallBack, float fTime )
	{
		m_nValue	= nValue;
		m_pObject	= pObject;
		m_pCallBack	= pCallBack;
		Invoke( "CallBack", fTime );
	}

	void CallBack()
	{
		if( null != m_pCallBack )
		{
			m_pCallBack( m_nValue, m_pObject );
		}
		Destroy( gameObject );
	}
}
