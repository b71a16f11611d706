/*
 * Runs the virtual VRun on a new thread, which the constructor starts when bStart is true.
 */
using UnityEngine;
using System.Threading;


public class AThread
{
	private Thread			m_hThread;
	
	public AThread( bool bStart )
	{
		m_hThread		= new Thread( new ThreadStart( VRun ) );
		if ( bStart )
			m_hThread.Start();
	}
	
	public void				Abort() { m_hThread.Abort(); }
	public virtual void		VRun() {}
}
