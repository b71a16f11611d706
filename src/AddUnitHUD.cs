using UnityEngine;

/// <summary>
/// Simple script that adds an NGUI HUD to the entity that it's attached to.
/// </summary>
[AddComponentMenu("NGUI/Examples/Add NGUI HUD")]
public class AddUnitHUD : MonoBehaviour {
	public GameObject m_kNGUIPrefab;
	public Vector3 m_kOffset = Vector3.zero;

	void Start () {
		// Runs once. The component removes itself whether or not the HUD was added.
		if(m_kNGUIPrefab != null){
			// Locate the camera used for this layer
			UICamera uiCamera = UICamera.FindCameraForLayer(m_kNGUIPrefab.layer);

			if(uiCamera != null){
				// Find the attach point for the camera
				GameObject UIRoot = uiCamera.gameObject;
				UIAnchor UIAnchor = UIRoot.GetComponentInChildren<UIAnchor>();

				// If the camera has an anchor below it, the HUD is parented there and follows the
				// anchor's placement.
				if(UIAnchor != null){
					UIRoot = UIAnchor.gameObject;
				}

				// Instantiate the NGUI HUD
				GameObject NGUIHUD = GameObject.Instantiate(m_kNGUIPrefab) as GameObject;

				// Set it's hierarchy parent
				Transform NGUIHUDTransform = NGUIHUD.transform;
				// Setting parent keeps the world transform, so the local values are reset next.
				NGUIHUDTransform.parent = UIRoot.transform;

				// By default set the transform details to world 0, scale 1
				NGUIHUDTransform.localPosition = Vector3.zero;
				NGUIHUDTransform.localRotation = Quaternion.identity;
				NGUIHUDTransform.localScale    = Vector3.one;

				// Set the ANGUI_HUD to track this unit
				ANGUI_HUD AngUIHud = NGUIHUD.GetComponent<ANGUI_HUD>();

				// A prefab without ANGUI_HUD is still added, but it will not follow this unit.
				if(AngUIHud != null){
					AngUIHud.m_kTarget = transform;
					AngUIHud.m_kOffset = m_kOffset;
				}
			}
			else { // No UI camera found on this layer
				Debug.LogWarning( "No camera found for layer " + LayerMask.LayerToName( m_kNGUIPrefab.layer ), gameObject );
			}
		}
		// Trash this script as we no longer need it
		Destroy(this);
	}
}
