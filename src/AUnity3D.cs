using UnityEngine;

/// <summary>
/// Scene helpers: finding a child anywhere below an object, and picking what the pointer touches.
/// </summary>
public class AUnity3D
{
	/// <summary>
	/// The first object named stName below kObjParent, depth first, inactive ones included.
	/// </summary>
	public static GameObject FindChildObject( GameObject kObjParent, string stName )
	{
		if( null == kObjParent )
		{
			return null;
		}
		foreach( Transform kChild in kObjParent.transform )
		{
			if( kChild.name == stName )
			{
				return kChild.gameObject;
			}
			GameObject kFound = FindChildObject( kChild.gameObject, stName );
			if( null != kFound )
			{
				return kFound;
			}
		}
		return null;
	}

	/// <summary>
	/// What a ray from the main camera through the pointer hits first on the given layers, or null.
	/// </summary>
	public static Transform MousePickingObject( float fDistance, int iLayerMask )
	{
		Camera kCamera = Camera.main;
		if( null == kCamera )
		{
			return null;
		}
		RaycastHit kHit;
		Ray kRay = kCamera.ScreenPointToRay( Input.mousePosition );
		if( Physics.Raycast( kRay, out kHit, fDistance, iLayerMask ) )
		{
			return kHit.transform;
		}
		return null;
	}
}
