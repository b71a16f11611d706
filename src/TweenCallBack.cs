using UnityEngine;

/// <summary>
/// Called by a DelegateObject when its time is up, with the value and object it was set up with.
/// </summary>
public delegate void TweenCallBack( int nID, Object pObject );
