/*
 * Keeps a UI object positioned over a world-space target each frame. Start resolves the target's
 * game camera, this object's UI camera and the target's renderer. LateUpdate then projects the
 * target position plus offset through the game camera's viewport into the UI camera's world space.
 * Visibility comes from the renderer when one exists, otherwise from the projected point, and
 * child widgets are toggled only when that state changes. The object destroys itself once its
 * target is gone.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to your unit will make an NGUI panel follow it around.
/// </summary>
[AddComponentMenu("NGUI/Examples/NGUI HUD")]
public class ANGUI_HUD : MonoBehaviour {
	public Transform 		m_kTarget;
	public Vector3			m_kOffset;

	UnityEngine.Renderer 	m_kMeshRender;

	Transform 		mTrans;
	Camera 			mGameCam;
	Camera 			mUICam;
	Vector3 		mPos;
	UIWidget[] 		m_kWidgets;
    bool 			mVisible = true;

	void Start () {
		if(m_kTarget == null) { Destroy(gameObject); return; }

        mTrans = transform;
		mGameCam = NGUITools.FindCameraForLayer(m_kTarget.gameObject.layer);
		mUICam = NGUITools.FindCameraForLayer(gameObject.layer);

		InitTargetRender();

		m_kWidgets = gameObject.GetComponentsInChildren<UIWidget>();
    }

	private void InitTargetRender() {
		m_kMeshRender = m_kTarget.GetComponentInChildren<SkinnedMeshRenderer>();
		if(null == m_kMeshRender) {
			// A skinned mesh renderer is preferred and a plain mesh renderer is the fallback; both
			// may be missing, leaving the field null.
			m_kMeshRender = m_kTarget.GetComponentInChildren<MeshRenderer>();
		}
	}

	public void SetTarget(Transform kTrans) {
		m_kTarget = kTrans;
		InitTargetRender();
	}

	void LateUpdate() {
		if(m_kTarget == null) { Destroy(gameObject); return; }

		Vector3 kTargetPos = m_kTarget.position;
		kTargetPos += m_kOffset;

		mPos = mGameCam.WorldToViewportPoint(kTargetPos);

		// Update the visibility state
		bool bIsVisible;
		if(null != m_kMeshRender) {
			bIsVisible = m_kMeshRender.isVisible;
		}
		else {
			InitTargetRender();
			// Without a renderer, the point counts as visible only in front of the camera (z > 0)
			// and strictly inside the 0..1 viewport square; e.g. (0.5, 1.2, 10) is hidden.
			// InitTargetRender is retried each frame so a renderer added later is picked up.
			bIsVisible = mPos.z > 0f && mPos.x > 0f && mPos.x < 1f && mPos.y > 0f && mPos.y < 1f;
		}

		if (mVisible != bIsVisible) {
			mVisible = bIsVisible;

			foreach(UIWidget widget in m_kWidgets){
				widget.enabled = mVisible;
			}
		}

		// Update the position if this object is visible
		if (mVisible) {
			mPos = mUICam.ViewportToWorldPoint(mPos);
			mPos.z = 0f;
			mTrans.position = mPos;
		}
	}
}
