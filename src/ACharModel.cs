/*
 * Builds and drives the floating UI and the animation of one character model. Initialize creates a
 * per-character UI root under the game's unit-UI root and may attach an HP bar prefab.
 * CreateTextBox adds a speech box under that same root, so Initialize must run first.
 * SetNameNLevel stores a name key and a level, and OnLocalize rebuilds the name label from them.
 * PlayAni records the clip and wrap mode that ContinueAni later queues again, and the On*Event
 * methods forward to the owning ACharBase recorded by SetParent.
 */
using UnityEngine;

public class ACharModel : MonoBehaviour {
	[System.Serializable]
	public struct tagEvent {
		public AnimationClip	m_AniClip;
		public float			m_Time;
	} ;

	public GameObject	m_kObjUIRoot_HP		= null;
	public GameObject	m_kObjUIRoot_TB		= null;
	public ACharBase	m_kScrChar			= null;

	public GameObject	m_kObjUIRoot = null;
	private UISlider[]	m_kSliders = null;
	private UISprite[]	m_kSprites = null;

	private UILabel m_kLabelName		= null;
	private UISprite m_kSptCrown		= null;
	/// <summary>
	/// -1 means no level has been set yet; OnLocalize only rewrites the name label once a positive
	/// level is stored.
	/// </summary>
	private int m_iLevel = -1;

	private UISprite m_kSptBox	= null;
	private UILabel m_kLabelText= null;

	/// <summary>
	/// Last clip and wrap mode passed to PlayAni; ContinueAni queues them again after its
	/// interrupting clip.
	/// </summary>
	private string m_stAniName;
	private WrapMode m_eAniWrapMode;

	/// <summary>
	/// Set by HideUnitUIObject; once it is true, CreateTextBox returns without doing anything.
	/// </summary>
	private bool m_bHideUnitUI		= false;

	public void SetUIScale( float fScale ) {
		Vector3 kScale = Vector3.one;
		kScale.x = 1.0f / fScale;
		kScale.y = 1.0f / fScale;
		kScale.z = 1.0f / kScale.z;
		kScale.x = 7.5f;
		kScale.y = 7.5f;

		m_kObjUIRoot_HP.transform.localScale = kScale;

		Vector3 kPos = Vector3.zero;
		kPos.y = 4.0f;
		kPos.z = 0.0f;

		// With a CapsuleCollider under the parent, y = height + radius + 1.1, so height 2 and
		// radius 0.5 give 3.6; without a collider y stays 4.
		CapsuleCollider collider = transform.parent.GetComponentInChildren<CapsuleCollider>();

		if( null != collider )
		{
			kPos.y = collider.height + collider.radius + 1.1f;
		}
		m_kObjUIRoot_HP.transform.localPosition = kPos;

		// The text box is raised above the bar by 1.5 times the collider height: height 2 gives
		// 3.6 + 3 = 6.6.
		if( m_kObjUIRoot_TB != null )
		{
			// Without a CapsuleCollider under the parent the text box sits at the bar's height.
			m_kObjUIRoot_TB.transform.localPosition = new Vector3( kPos.x, kPos.y + ( null != collider ? collider.height * 1.5f : 0.0f ), 0.0f);
		}
	}

	public void Initialize( Transform kParent, int iHPType ) {
		// The UI root is made once per model and kept across calls. It is named "*" plus the model
		// name, parented under AUI_Game.kRootUnitUI rather than under the character, and its
		// AAdjustTextBox is given this transform.
		if( null == m_kObjUIRoot ) {
			m_kObjUIRoot = new GameObject( "*" + name );
			m_kObjUIRoot.transform.parent = AUI_Game.kRootUnitUI.transform;
			AAdjustTextBox kScrViewUnitUI = m_kObjUIRoot.AddComponent< AAdjustTextBox >();
			kScrViewUnitUI.m_kTransform = transform;
		}

		// iHPType 0 leaves only the root; 1 builds the plain HP bar but leaves it inactive; values
		// above 1 build the named bar and show it.
		if( 0 == iHPType ) {
			return;
		}

		GameObject kPrefab;
		if( iHPType > 1 ) {
			kPrefab = AGameMain.instance.m_kPrefabNameHPBar;
		} else {
			kPrefab = AGameMain.instance.m_kPrefabHPBar;
		}


		if( null == kPrefab ) {
			return;
		}

		m_kObjUIRoot_HP = Instantiate( kPrefab ) as GameObject;

		Vector3 kPos = transform.position;
		kPos.y = 2.0f;
		kPos.z = 0.0f;

		// Here the collider is searched under this model itself, using the same height + radius +
		// 1.1 rule with 2 as the fallback; x keeps the model's world x.
		CapsuleCollider collider = transform.GetComponentInChildren<CapsuleCollider>();

		if( null != collider )
		{
			kPos.y = collider.height + collider.radius + 1.1f;
		}

		m_kObjUIRoot_HP.transform.parent = m_kObjUIRoot.transform;
		m_kObjUIRoot_HP.transform.localPosition = kPos;
		
	   	// Each slider's first child holds its fill sprite, which is stored at the same index in
	   	// m_kSprites.
	   	m_kSliders = m_kObjUIRoot_HP.GetComponentsInChildren<UISlider>();
		if( null != m_kSliders && m_kSliders.Length > 0 ) {
			m_kSprites = new UISprite[m_kSliders.Length];
			for( int i = 0; i < m_kSliders.Length; ++i ) {
				Transform kTrmFore = m_kSliders[i].transform.GetChild(0);
				m_kSprites[i] = kTrmFore.GetComponentInChildren<UISprite>();
			}
		}

		// The name and crown children are optional; when they are absent their fields stay null,
		// and SetNameNLevel and OnLocalize then cannot be used.
		Transform kTrmName = m_kObjUIRoot_HP.transform.FindChild("name");
		if( null != kTrmName ) {
			m_kLabelName = kTrmName.GetComponent< UILabel >();
		}
		kTrmName = m_kObjUIRoot_HP.transform.FindChild("crown");
		if( null != kTrmName ) {
			m_kSptCrown = kTrmName.GetComponent< UISprite >();
		}

		m_kObjUIRoot_HP.SetActive( iHPType > 1 );

	}

	public void CreateTextBox( Transform kParent, string szKey, Const.UNIT eUnitType ) {

		// No text box is shown while a tutorial instance exists or after HideUnitUIObject has run.
		if( null != ATutorial.instance ) {
			return;
		}
		if( m_bHideUnitUI ) {
			return;
		}
		GameObject kPrefab = AGameMain.instance.m_kPrefabTextBox;

		if( null == kPrefab || null == m_kObjUIRoot ) {
			return;
		}

		// The AAdjustTextBox invoke on the root is cancelled before the text changes and restarted
		// at the end.
		m_kObjUIRoot.GetComponent<AAdjustTextBox>().CancelInvoke();

		// The box is built only once; later calls reuse it and only replace the text and resize
		// it.
		if( null == m_kObjUIRoot_TB ) {
			m_kObjUIRoot_TB = Instantiate( kPrefab ) as GameObject;
			m_kObjUIRoot.GetComponent<AAdjustTextBox>().m_kObjUIRoot_TB = m_kObjUIRoot_TB;


			Vector3 kPos = transform.position;
			kPos.x = 0.0f;
			kPos.y = 4.0f;
			kPos.z = -3.0f;
			m_kObjUIRoot_TB.transform.parent = m_kObjUIRoot.transform;
			m_kObjUIRoot_TB.transform.localPosition = kPos;
			m_kObjUIRoot_TB.transform.localScale = new Vector3(6.0f, 6.0f, 0.0f);
			m_kSptBox = m_kObjUIRoot_TB.GetComponentInChildren<UISprite>();
			m_kLabelText = m_kObjUIRoot_TB.GetComponentInChildren<UILabel>();

			// The default offset is y 4, z -3; riders, monsters and bosses override y to 3, 4.5
			// and 5.5, with z -3.1, -2.9 and -2.9.
			if( eUnitType == Const.UNIT.eRIDER ) {
				kPos.z = -3.1f;
				kPos.y = 3f;
				m_kObjUIRoot_TB.transform.localPosition = kPos;
			}
			if( eUnitType == Const.UNIT.eMONSTER ) {
				kPos.z = -2.9f;
				kPos.y = 4.5f;
				m_kObjUIRoot_TB.transform.localPosition = kPos;
			}
			if( eUnitType == Const.UNIT.eBOSS ) {
				kPos.z = -2.9f;
				kPos.y = 5.5f;
				m_kObjUIRoot_TB.transform.localPosition = kPos;
			}
		}

		m_kObjUIRoot_TB.SetActive( true );
		m_kLabelText.text = szKey;
		// The box is padded 30 by 15 around the label: a 100 by 20 label gives a 130 by 35 box.
		m_kSptBox.width = (int)m_kLabelText.localSize.x + 30;
		m_kSptBox.height = (int)m_kLabelText.localSize.y + 15;

		m_kObjUIRoot.GetComponent<AAdjustTextBox>().StartInvoke();

	}

	public void HideUnitUIObject() {
		m_bHideUnitUI = true;
		if( m_kObjUIRoot != null )
		{
			m_kObjUIRoot.SetActive(false);
		}
	}


	public void OnLocalize() {
		if( m_iLevel > 0 ) {
			// The UILocalize component is removed so the label keeps this composed text instead of
			// the localized value of its own key.
			UILocalize kUILocalize = m_kLabelName.gameObject.GetComponent< UILocalize >();
			if( null != kUILocalize ) {
				Destroy( kUILocalize );
			}
			// The level is prefixed in NGUI colour markup, so level 3 gives "[ff0000]Lv.3 [-]"
			// followed by the localized name.
			m_kLabelName.text = string.Format( "[ff0000]Lv.{0} [-]", m_iLevel ) + AMainInstance.GetString( m_stNameKey );   

			// Bosses get the first slider stretched 1.5 times in x and the crown shown; other
			// units get normal scale and a hidden crown.
			if( m_kScrChar.m_eUnitType == Const.UNIT.eBOSS ) {
				m_kSliders[0].gameObject.transform.localScale = new Vector3( 1.5f, 1f, 1f );
				m_kSptCrown.gameObject.SetActive( true );
			}else {
				m_kSliders[0].gameObject.transform.localScale = Vector3.one;
				m_kSptCrown.gameObject.SetActive( false );
			}
		}
	}

	string m_stNameKey;
	/// <summary>
	/// Needs the "name" label found by Initialize; the colour is set before OnLocalize rebuilds the
	/// text.
	/// </summary>
	public void SetNameNLevel( string stKey, int iLevel, Color kNameColor ) {
		m_stNameKey = stKey;
		m_iLevel = iLevel;
		m_kLabelName.color = kNameColor;
		OnLocalize();
	}

	/// <summary>
	/// Attaches the model at the character's origin with no rotation, and records the character for
	/// the event forwarders.
	/// </summary>
	public void SetParent( ACharBase kScrChar ) {
		m_kScrChar = kScrChar;
		transform.parent = kScrChar.transform;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}

	public void SetSliderValue( int iCur, int iMax, int iIndex ) {
		if( null != m_kSliders && iIndex < m_kSliders.Length ) {
			// This is float division, so 30 of 120 gives 0.25; an iMax of 0 raises no exception
			// but yields an infinite or NaN value.
			float fValue = (float)iCur/(float)iMax;
			m_kSliders[iIndex].value = fValue;
		}
	}



	/// <summary>
	/// Returns true when there is no Animation, nothing plays, Idle plays or the default wrap mode
	/// is Loop. It returns false only while a non-Idle, non-looping motion runs.
	/// </summary>
	public bool IsMotionOver() {
		Animation kAni = GetComponent< Animation >();
		if( kAni == null || kAni.isPlaying == false ) {
			return true;
		}

		if( kAni.IsPlaying("Idle") ) {
			return true;
		}

		if( kAni.wrapMode == WrapMode.Loop ) {
			return true;
		}
		return false;
	}

	public void PlayAni( string stAni, WrapMode eMode, bool bAfterIdleAni = false ) {
		m_stAniName = stAni;
		m_eAniWrapMode = eMode;

		Animation kAni = GetComponent<Animation>();
		kAni.CrossFade( stAni );
		kAni.wrapMode = eMode;

		// Idle is queued to start after the current clips finish, and it then loops.
		if( bAfterIdleAni ) {
			AnimationState AniState = GetComponent<Animation>().PlayQueued( "Idle", QueueMode.CompleteOthers );
			AniState.wrapMode = WrapMode.Loop;
		}


	}


	public void PlayQueuedAni( string stAni, WrapMode eMode ) {
		// PlayNow starts the queued copy at once; the wrap mode set here is the component default.
		GetComponent< Animation >().PlayQueued( stAni, QueueMode.PlayNow );
		GetComponent< Animation >().wrapMode = eMode;
	}

	/// <summary>
	/// Plays stAni once, then queues the clip from the last PlayAni with its wrap mode, so the
	/// earlier motion resumes.
	/// </summary>
	public void ContinueAni( string stAni ) {
		GetComponent<Animation>().CrossFade( stAni );
		GetComponent<Animation>().wrapMode = WrapMode.Once;
		AnimationState aniState = GetComponent<Animation>().PlayQueued( m_stAniName, QueueMode.CompleteOthers );
		aniState.wrapMode = m_eAniWrapMode;

	}

	public void OnMotionWorkEvent() {
		// Forwards only when the character has no floor or its floor is visible.
		if( m_kScrChar.GetFloor() == null || m_kScrChar.GetFloor().IsVisible() ) {
			m_kScrChar.VOnMotionWorkEvent();
		}
	}
	public void OnMotionEvent() {
		if ( null != m_kScrChar ) {
			if( m_kScrChar.GetFloor()== null || m_kScrChar.GetFloor().IsVisible() ) {
				m_kScrChar.VOnMotionWorkEvent();
			}
		}
	}
	/// <summary>
	/// Asks ACharManager to create a tombstone for the owning character.
	/// </summary>
	public void OnDieEvent() {
		if ( null != m_kScrChar ) {
			ACharManager.instance.CreateTombStone( m_kScrChar );
		}
	}

}
