/*
 * Turns UICamera press and drag callbacks into a list of ATouched records, one per finger, that
 * subclasses poll through GetTouches and IsTouched. OnPress adds a Began record or marks the
 * matching one Ended. OnDrag moves a record to Moved and logs its early positions. Update drops
 * Ended records. The array from GetTouches is a snapshot that is rebuilt after presses and
 * removals. It holds the same record objects, so drag changes show in it at once, and an Ended
 * record stays visible until Update removes it.
 */
using UnityEngine;
using System;

#region Controller

public class ATouched
{
	public Vector2		m_kPosBegin;

	public	int			fingerID;
	public	TouchPhase	phase;
	public	Vector2		position;
	public	Vector2		deltaPosition;
	
	public	bool		m_bDragging;
	/// <summary>
	/// Set when the record is created, which is at the press, so GetDeltaTime measures how long the
	/// finger has been down.
	/// </summary>
	public	float		m_fTimeBegin		= Time.time;
	public	float		m_fTimeLastDrag;

	/// <summary>
	/// Filled only by OnDrag, and only during the first 0.25 s after the press.
	/// </summary>
	public System.Collections.Generic.List< Vector2 >		m_kListDragPos = new System.Collections.Generic.List<Vector2>();

	public float	GetDeltaTime() { return ( Time.time - m_fTimeBegin ); }

	public bool		IsStationary() 
	{
		// Example: pressed at 1.0 and checked at 1.3 gives 0.3, and with no drag or release yet
		// the phase is still Began, so the result is true.
		if ( 0.25f >= GetDeltaTime() )
			return false;

		return ( TouchPhase.Began == phase );
	}

	public bool		IsShortTouch() 
	{
		if ( TouchPhase.Ended != phase )
			return false;

		// A drag that starts after the first 0.25 s adds no samples, so that touch still counts as
		// short.
		return ( 0 >= m_kListDragPos.Count );
	}

	/// <summary>
	/// Time.time stays the same within a frame, so this is true only in the frame of the last
	/// OnDrag.
	/// </summary>
	public bool		IsDragging() { if (TouchPhase.Moved != phase) return false; return (0f == (Time.time - m_fTimeLastDrag)); }
	public bool		IsThrow() 
	{
		if ( TouchPhase.Ended != phase )
			return false;

		// With no drag ever, m_fTimeLastDrag stays 0, so this is true only while Time.time is at
		// most 0.1.
		float fDeltaTime = Time.time - m_fTimeLastDrag;
		return ( 0.1f >= fDeltaTime ); 
	}

	public Vector2	GetDeltaPosition() { return ( position - m_kPosBegin ); }
}


public abstract class ATapController : MonoBehaviour
{
	private ATouched[] m_kArrayToched;
	private System.Collections.Generic.List< ATouched > m_kListTouched = new System.Collections.Generic.List<ATouched>();

    protected bool m_bBlockInput;

	/// <summary>
	/// The fallthrough object gets the UICamera events that no other UI object takes.
	/// </summary>
	void OnEnable() { UICamera.fallThrough = this.gameObject; }
	void OnDisable() { UICamera.fallThrough = null; }
	

	void OnPress( bool pressed )
	{
        // Presses and releases are dropped while blocked; OnDrag does not check this flag.
        if (m_bBlockInput)
            return;

		Vector2 kPosition = UICamera.currentTouch.pos;
		int iTouchID = UICamera.currentTouchID;

		// begin
		if ( pressed )
		{
			// Runs before the new record is added to the list.
			VTouchBegin();

			ATouched kTouch = new ATouched();
			kTouch.fingerID			= iTouchID;
			kTouch.phase			= TouchPhase.Began;
			kTouch.m_kPosBegin		= kPosition;
			kTouch.position			= kPosition;
			kTouch.deltaPosition	= Vector2.zero;

			m_kListTouched.Add( kTouch );

            AUI_Game.instance.ClickCloseWindow();
		}
		else
		{
			foreach( ATouched kEach in m_kListTouched )
			{ 
				// Only the first record with this id is ended.
				if ( kEach.fingerID == iTouchID )
				{
					kEach.deltaPosition		= UICamera.currentTouch.delta;
					kEach.position			= kPosition;
					kEach.m_bDragging		= false;
					
					kEach.phase				= TouchPhase.Ended;
					break;
				}
			}
		}

		// Refresh the snapshot so pollers see the new or ended touch.
		m_kArrayToched = m_kListTouched.ToArray();
	}

	
	void OnDrag( Vector2 delta )
	{
		int iTouchID = UICamera.currentTouchID;

		foreach( ATouched kEach in m_kListTouched )
		{
			if ( kEach.fingerID == iTouchID )
			{
				kEach.fingerID		= iTouchID;
				kEach.phase			= TouchPhase.Moved;
				kEach.position		= UICamera.currentTouch.pos;
				kEach.deltaPosition	= delta;
				
				kEach.m_fTimeLastDrag	= Time.time;

				// The 0.25 s window matches the one IsStationary uses.
				if ( 0.25f >= kEach.GetDeltaTime() )
				{
					kEach.m_kListDragPos.Add( kEach.position );
				}

				break;
			}
		}
	}

    protected abstract void VTouchBegin();

	void Awake() 
	{
	}

	void Start()
	{
		ResetStates();
	}

	public void	ResetStates()
	{
		m_kListTouched.Clear();
        m_kArrayToched		= null;
	}


    public bool IsTouched() 
    { 
        return ( null != m_kArrayToched && 0 < m_kArrayToched.Length ); 
    }

    public ATouched[] GetTouches() 
    { 
        return m_kArrayToched; 
    }

    public void DeleteTouch(int iFingerID)
    {
        for ( int i = 0; i < m_kListTouched.Count; i++ )
        {
            ATouched kEachTouch = m_kListTouched[ i ];
            if ( kEachTouch.fingerID == iFingerID )
            {
                m_kListTouched.RemoveAt( i );
                return;
            }
        }
    }

	/// <summary>
	/// Checks the live list, not the snapshot.
	/// </summary>
	public bool	IsTouched( int iFingerID )
	{
		foreach ( ATouched kTouch in m_kListTouched )
		{
			if ( iFingerID == kTouch.fingerID )
			{
				return true;
			}
		}

		return false;
	}


	public string GetString()
	{
		string st = "Touches: \n";
		if ( null != m_kArrayToched )
		{
			foreach( ATouched touch in m_kArrayToched )
			{
				string str = string.Format( "\t\t{0} : ( {1}, {2} ) --> ( {3}, {4} ) \n", 
					touch.fingerID, 
					touch.m_kPosBegin.x, touch.m_kPosBegin.y, 
					touch.position.x, touch.position.y );

				st += str;
			}
		}
		else
		{
			st += "\t\t(none)";
		}

		return st;
	}

	
	protected void Update()
	{
		bool bRemove = false;
		bool bRemoved = false;

		do 
		{
			bRemove = false;

			// The list cannot change during a foreach, so each removal breaks out and the scan
			// starts again until a pass finds no Ended record.
			foreach( ATouched kEach in m_kListTouched )
			{
				if ( TouchPhase.Ended == kEach.phase )
				{
					DeleteTouch( kEach.fingerID );
					bRemove = true;
					bRemoved = true;
					break;
				}
			}
		}
		while ( bRemove );

		
		if ( bRemoved )
		{
			// The snapshot is rebuilt only when something was removed.
			m_kArrayToched = m_kListTouched.ToArray();
		}
	}
}
#endregion
