/*
 * Routes taps on the game world. Each frame, Update takes the short touches from the base tap
 * controller and sends each one either to the tutorial or to Picking, then calls base.Update.
 * Picking casts a ray into layers 8 to 10 and chooses a case by the hit object's tag. Collecting
 * and opening reward boxes go through ANativePlugIn.Action, and clicks on ruins and floors go to
 * AGameMain. VTouchBegin places a touch effect once every resource has loaded.
 */
using UnityEngine;
using System;

/// <summary>
/// Routes touches on the world: in the tutorial's mode short touches go to ATutorial.ProcTouch,
/// otherwise a short touch picks what it hit: a resource pile, a ribbon, a ruins, a reward box, a
/// monster or a floor.
/// </summary>
public class AInputManager : ATapController
{
	public static AInputManager instance = null;

	public bool m_bTutorialMode;

	void Awake()
	{
		instance = this;
	}

	/// <summary>A touch leaves its mark where it landed.</summary>
	protected override void VTouchBegin()
	{
		Camera kCamera = Camera.main;
		// CreateEffectObject depends on AResManager, so nothing is drawn until it reports that all
		// resources are loaded.
		if( null == kCamera || null == AResManager.instance || !AResManager.instance.IsAllLoaded() )
		{
			return;
		}
		Vector3 kPos = Input.mousePosition;
		// A depth of 10 places the effect ten units in front of the camera; a depth of 0 would put
		// it at the camera itself.
		kPos.z = 10.0f;
		GameObject kEffect = AResManager.instance.CreateEffectObject( Const.EFFECT.OBJ_TOUCH, true );
		kEffect.transform.position = kCamera.ScreenToWorldPoint( kPos );
	}

	/// <summary>
	/// This hides the base Update rather than overriding it, so the base's work runs only through
	/// the explicit call at the end.
	/// </summary>
	new void Update()
	{
		ATouched[] kTouches = GetTouches();
		if( null != kTouches )
		{
			foreach( ATouched kTouch in kTouches )
			{
				if( !kTouch.IsShortTouch() )
				{
					continue;
				}
				if( m_bTutorialMode && null != ATutorial.instance )
				{
					ATutorial.instance.ProcTouch( kTouch );
				}
				else
				{
					Picking();
				}
			}
		}
		base.Update();
	}

	void Picking()
	{
		if( null == AGameMain.instance || !AGameMain.instance.IsLoaded() )
		{
			return;
		}
		// Mask 0x700 (256 + 512 + 1024) hits only layers 8, 9 and 10.
		int iLayer = ( 1 << 8 ) | ( 1 << 9 ) | ( 1 << 10 );
		Transform kPick = AUnity3D.MousePickingObject( 1000f, iLayer );
		if( null == kPick )
		{
			return;
		}
		int iTag = kPick.tag.GetHashCode();
		if( Const.HashCode.eHASH_RES_BUNDLE == iTag )
		{
			AFloor kFloor = kPick.parent.GetComponent<AFloor>();
			int iAmount = ANativePlugIn.Action( (int)Const.ACTION.eCOLLECT_RESOURCE, kFloor.m_iRuinsNum1Base, kFloor.m_iDepth1Base, IntPtr.Zero );
			// The action returns 0 when the floor has stored nothing, so the floor is told only
			// about a real amount.
			if( iAmount > 0 )
			{
				kFloor.OnPickingResouceBundle( iAmount );
			}
		}
		else if( Const.HashCode.eHASH_TAPE == iTag )
		{
			ARuins kRuins = kPick.GetComponentInParent<ARuins>();
			// The floor to open is the one after the ruins' deepest completed floor, for example
			// floor 4 when 3 are completed.
			kPick.GetComponentInParent<ATapeCutting>().CutTapes( kRuins.m_iRuinsNum1Base, kRuins.m_iCompletedKm + 1 );
		}
		else if( Const.HashCode.eHASH_RUINS == iTag )
		{
			AGameMain.instance.ClickRuins( kPick.GetComponentInParent<ARuins>().m_iRuinsNum1Base );
		}
		else if( Const.HashCode.eHASH_ITEM_BOX == iTag )
		{
			AItemBox kBox = kPick.GetComponent<AItemBox>();
			int iItem = ANativePlugIn.Action( (int)Const.ACTION.eREWARD_FLOOR_BATTLE, kBox.m_iRuinsNum, kBox.m_iFloorNum, IntPtr.Zero );
			// A positive item number means the floor's box was claimed; only then is the box
			// removed.
			if( iItem > 0 )
			{
				kBox.Destroy();
				AMainInstance.Play2DSound( AResManager.eAudioClip.eSND_BOX_TOUCH );
				AUI_Game.instance.m_kUI_Top.TopInfoString( AMainInstance.GetString( AResManager.GetEquipItemIcon( iItem ) ) );
			}
		}
		else if( Const.HashCode.eHASH_MONSTER == iTag )
		{
			ACharBase kChar = kPick.GetComponentInParent<ACharBase>();
			// Tapping a monster counts as a click on the floor where it stands.
			AGameMain.instance.ClickFloor( AGameMain.instance.GetRuinsFloor( kChar.m_iRuinsNum1Base, kChar.m_iDepth1Base ), false );
		}
		else if( null != kPick.parent )
		{
			// a floor's collider; one on layer 9 sits a level deeper
			Transform kParent = 9 == kPick.gameObject.layer ? kPick.parent.parent : kPick.parent;
			AFloor kFloor = null == kParent ? null : kParent.GetComponent<AFloor>();
			if( null != kFloor && kFloor.IsVisibleFloor() )
			{
				AGameMain.instance.ClickFloor( kFloor, false );
			}
		}
	}
}
