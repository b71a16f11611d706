/*
 * Runs one floor of a ruins shaft: Awake finds the floor mesh and builds its info UI, then Init
 * places the floor by depth, gives it a light layer so its lamps light only that layer, collects
 * unit positions and reads the floor's output resource type from the underground table.
 * CreateLamps opens the floor and fills the shared light list that SetLightType recolours and
 * LateUpdate flickers every frame. UpdateStoredResBundle adds this floor's stored resources into
 * AGameMain's totals and shows a bundle object sized by fill level, which OnPickingResouceBundle
 * later destroys. Blick pulses the floor mesh while this floor stays selected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AFloor : MonoBehaviour 
{
	// Lamp layers are 20 to 29.
	const int eLIGHT_LAYER0 = 20;

	/// <summary>
	/// Only GetLevel and SetLevel use this here; it starts at 1.
	/// </summary>
	int m_iLevel = 1;

	public int m_iWorkerCount;
	public int m_iRuinsNum1Base;
	public int m_iDepth1Base;
	/// <summary>
	/// Init puts a zero placeholder at index 0, so entry n holds the position of the child named
	/// "pn".
	/// </summary>
	public List<tagUnitPos> m_kListUnitPos = new List<tagUnitPos>();

	int m_iMaxStoreResCount;
	int m_iCurStoreResCount;
	/// <summary>
	/// -1 means no bundle step is shown; any real step from UpdateStoredResBundle is 0 to 3, so the
	/// first update always counts as a change.
	/// </summary>
	int m_iResBundleStep = -1;

	GameObject m_kUI_Root;
	GameObject m_kObjItemBox;
	GameObject m_kObjBossLamp;
	public GameObject m_kObjResBundle;
	/// <summary>
	/// Zero selects the EF_REWARD_G effect, the reward sound and a yellow normal light; any other
	/// value selects the oil effect, sound and a blue light.
	/// </summary>
	int m_iOutputResType;

	/// <summary>
	/// Holds every light that SetLightType recolours and LateUpdate flickers, from the boss lamp or
	/// from the regular lamps.
	/// </summary>
	List<Light> m_kListLights = new List<Light>();

	UILabel m_kLabelDepth;
	UISprite m_kSprIcon;
	GameObject m_kObjBossInfo;
	UIButton m_kBtnFinish;
	/// <summary>
	/// Set only by CreateLamps and never cleared here, so a floor opens once.
	/// </summary>
	bool m_bOpen;
	bool m_bVisible;

	public enum eLightType
	{
		eNORMAL,
		eDANGER,
	};

	Const.PENALTY m_ePenalty;

	/// <summary>
	/// Children with a BoxCollider or UIPanel are skipped along with their whole subtree, so those
	/// objects keep their own layers.
	/// </summary>
	static void SetLayerRecursively( GameObject obj, int newLayer )  
	{
		if( null == obj )
		{
			return;
		}
		
		obj.layer = newLayer;
		
		foreach( Transform child in obj.transform )
		{
			if(null == child)
			{
				continue;
			}
			if( null != child.GetComponent<BoxCollider>() )
			{
				continue;
			}
			if( null != child.GetComponent<UIPanel>() )
			{
				continue;
			}
			SetLayerRecursively( child.gameObject, newLayer );
		}
	}

	GameObject m_kObjMesh;
	Renderer m_kRootRender;
	bool m_bBliking;

	/// <summary>
	/// With no renderer found on the mesh, the floor counts as visible, so effects still spawn.
	/// </summary>
	public bool IsVisible()
	{
		if( null == m_kRootRender )
		{
			return true;
		}
		return m_kRootRender.isVisible;
	}
	
	/// <summary>
	/// Destroys the bundle and resets the step to -1 even when the amount is zero; Unity's null
	/// check then treats the destroyed reference as null.
	/// </summary>
	public void OnPickingResouceBundle( int iAmount = 0 )
	{
		if( null != m_kObjResBundle )
		{
			GameObject kEffect = null;
			Const.EFFECT eSlot = (m_iOutputResType == 0) ? Const.EFFECT.EF_REWARD_G : Const.EFFECT.EF_REWARD_OIL;

			bool bIsVisible = IsVisible();
			if( bIsVisible )
			{
				// One effect per step: step 2 spawns three effects, step -1 spawns none.
				for( int i = 0; i <= m_iResBundleStep; ++i )
				{
					kEffect = AResManager.instance.CreateEffectObject( eSlot, true );
					kEffect.transform.localPosition = new Vector3( m_kObjResBundle.transform.position.x, m_kObjResBundle.transform.position.y+1.0f, 0 );
				}
			}

			if( iAmount > 0 )
			{
				AResManager.instance.CreateScrollMessage( m_iOutputResType, "+" + iAmount.ToString() );
				AUM_Ads.instance.ShowGoogleAds(10);
				if( m_iOutputResType == 0 )
				{
					AMainInstance.Play2DSound( AResManager.eAudioClip.eSND_REWARD, false );
				}else{
					AMainInstance.Play2DSound( AResManager.eAudioClip.eSND_OIL_GET, false );
				}
			}
			DestroyImmediate( m_kObjResBundle );
		}
		m_iResBundleStep = -1;
	}

	public bool IsOpenFloor()
	{
		return m_bOpen;
	}

	public bool IsVisibleFloor()
	{
		return m_bVisible;
	}

	/// <summary>
	/// Reports false unless the penalty is WAIT; GetMonster has no such check.
	/// </summary>
	public bool HaveMonster( bool bLive )
	{
		if( m_ePenalty != Const.PENALTY.WAIT )
		{
			return false;
		}
		return ACharManager.instance.HaveMonster( m_iRuinsNum1Base, m_iDepth1Base, bLive );
	}

	public ACharMonster GetMonster( bool bLive )
	{
		return ACharManager.instance.GetMonster( m_iRuinsNum1Base, m_iDepth1Base, bLive );
	}

	public int GetHeroCount()
	{
		return ACharManager.instance.GetHeroCount( m_iRuinsNum1Base, m_iDepth1Base );
	}

	public int GetDepth()
	{
		return m_iDepth1Base;
	}
	
	/// <summary>
	/// Awake has already built the UI, so m_kUI_Root is set here if the UI prefab exists.
	/// </summary>
	public void Init( int iRuinsNum1Base, int iDepth, int iLimitDepth )
	{
		m_iRuinsNum1Base = iRuinsNum1Base;
		m_iDepth1Base = iDepth;
		Vector3 kPos = Vector3.zero;
		// Floors stack 8.5 units apart: depth 1 sits at y 0, depth 3 at y -17.
		kPos.y = -((m_iDepth1Base - 1) * 8.5f);
		transform.localPosition = kPos;
		transform.localScale = Vector3.one;

		// Depth 13 gets layer 23; depths 3 and 13 share a layer.
		int newLayer	= eLIGHT_LAYER0 + (iDepth % 10);
		SetLayerRecursively( gameObject, newLayer );

		// The "B n" name and label are set only for depths within the limit.
		if( iDepth <= iLimitDepth )
		{
			if( null != m_kLabelDepth )
			{
				gameObject.name = "B " + m_iDepth1Base;
				m_kLabelDepth.text = gameObject.name;
			}
		}

		tagUnitPos kUnitPos;
		kUnitPos.m_kPos = Vector3.zero;
		kUnitPos.m_kScrChar = null;
		m_kListUnitPos.Add( kUnitPos );
		
		Transform kParent = transform.Find( "Unitposition" );
		if( null != kParent )
		{
			int i = 1;
			// Reads p1, p2 and so on, stopping at the first missing name; a child after a gap is
			// never read.
			for( ; ; )
			{
				string kStr	= "p" + i.ToString();
				Transform kTr = kParent.Find( kStr );

				if( null == kTr )
				{
					break;
				}
				
				kUnitPos.m_kPos = kTr.localPosition;
				m_kListUnitPos.Add( kUnitPos );
				i++;
			}
		}
		
		// Table rows are zero-based, so depth 1 reads row 0.
		m_iOutputResType = ANativePlugIn.CSVInt( Const.CConst.eTABLE_UNDERGROUND, m_iDepth1Base-1, (int)Const.tblFLOOR.eI_OUTPUT_RES_NUM, m_iRuinsNum1Base );

		if( null != m_kUI_Root )
		{
			// The UI stays hidden until SetOpenState(true).
			m_kUI_Root.SetActive( false );
			// m_kSprIcon is set in InitFloorUI alongside m_kUI_Root, so a non-null root means the icon
			// was found.
			m_kSprIcon.spriteName = AResManager.GetResourceIcon( m_iOutputResType );
		}
	}

	/// <summary>
	/// Opening hides the "Mine_base" cover; closing reactivates it with all its children. m_bOpen
	/// is left unchanged.
	/// </summary>
	public void SetOpenState( bool bOpen )
	{
		GameObject kObj = AUnity3D.FindChildObject( gameObject, "Mine_base" );
		if( null != kObj )
		{
			if( bOpen )
			{
				kObj.SetActive( false );
			}else{
				kObj.SetActiveRecursively( true );
			}
		}

		// open UI.
		if( null != m_kUI_Root )
		{
			m_kUI_Root.SetActive( bOpen );
		}

		m_bVisible	= bOpen;
	}

	public int GetLevel()
	{
		return m_iLevel;
	}

	public void SetLevel( int iLevel )
	{
		m_iLevel	= iLevel;
	}

	public void RewardCompleted()
	{
		AMainInstance.Play2DSound( AResManager.eAudioClip.eSND_REWARD, false );
	}

	/// <summary>
	/// Creates at most one item box per floor, on layer 10 with tag "item_box", centred on the
	/// floor, and raises the battle alarm on the bottom UI.
	/// </summary>
	public void CreateItemBox()
	{
		if( null == m_kObjItemBox )
		{
			m_kObjItemBox = AResManager.instance.CreateEtcObject( Const.PF_ETC.eITEM_BOX );
			AMainInstance.Play2DSound( AResManager.eAudioClip.eSND_BUY_CREATE, false );

			AItemBox kItemBox = m_kObjItemBox.GetComponent< AItemBox >();

			if( null == kItemBox )
			{
				kItemBox	= m_kObjItemBox.AddComponent< AItemBox >();
			}
			kItemBox.m_iRuinsNum	= m_iRuinsNum1Base;
			kItemBox.m_iFloorNum	= m_iDepth1Base;

			m_kObjItemBox.layer	= 10;
			m_kObjItemBox.tag	= "item_box";

			m_kObjItemBox.transform.parent = transform;
			m_kObjItemBox.transform.localPosition =	Vector3.zero;
			AUI_Game.instance.m_kUI_Bottom.PushBattleAlaram( m_iRuinsNum1Base, m_iDepth1Base );
		}
	}

	/// <summary>
	/// Purple lights limited to this floor's layer join the shared light list; CreateLamps later
	/// destroys the lamp and clears the list.
	/// </summary>
	public void CreateBossLamps()
	{
		if( null != m_kObjBossLamp )
		{
			return;
		}

		m_kObjBossLamp	= AResManager.instance.CreateEtcObject( Const.PF_ETC.eBOSS_LAMP );
		int newLayer = eLIGHT_LAYER0 + (m_iDepth1Base % 10);
		Color kBossColor = new Color( 178.0f/255.0f, 0.0f, 242.0f/255.0f );
		Light[] kAllLight = m_kObjBossLamp.GetComponentsInChildren<Light>();
		if( null != kAllLight )
		{
			int iLight = 0;
			for( ; iLight < kAllLight.Length; ++iLight )
			{
				kAllLight[iLight].color = kBossColor;
				kAllLight[iLight].cullingMask = 1 << newLayer;
				m_kListLights.Add( kAllLight[ iLight ] );
			}
		}
		m_kObjBossLamp.transform.parent = transform;
		m_kObjBossLamp.transform.localPosition	= Vector3.zero;
		m_kObjBossLamp.transform.localRotation	= Quaternion.identity;
	}

	/// <summary>
	/// Danger red overrides the resource colour; only lights already in the list change, so lights
	/// added later keep their own colour.
	/// </summary>
	public void SetLightType( eLightType eType )
	{
		Color kColor;
		if( eType == eLightType.eDANGER )
		{
			kColor	= new Color( 227.0f / 255.0f, 0.0f / 255.0f, 0.0f / 255.0f );
		}else{
			if( m_iOutputResType == 0 )
			{
				kColor = new Color( 255.0f/255.0f, 237.0f/255.0f, 0.0f/255.0f );
			}else{
				kColor = new Color( 51.0f/255.0f, 94.0f/255.0f, 255.0f/255.0f );			
			}
		}

		int iCount = m_kListLights.Count;
		for( int i = 0; i < iCount; ++i )
		{
			m_kListLights[i].color = kColor;
		}
	}

	/// <summary>
	/// Runs once per floor: it marks the floor open, shows its UI, and swaps any boss lamp for up
	/// to three regular lamps.
	/// </summary>
	public void CreateLamps()
	{
		if( m_bOpen )
		{
			return;
		}
		m_bOpen = true;
		SetOpenState( true );

		m_kListLights.Clear();
		if( null != m_kObjBossLamp )
		{
			DestroyImmediate( m_kObjBossLamp );
			m_kObjBossLamp	= null;
		}

		int newLayer	= eLIGHT_LAYER0 + (m_iDepth1Base % 10);

		List< GameObject > kListLampPos	= new List<GameObject>();
		{
			string kPath;
			// Missing slots Ramp_p1 to Ramp_p6 are stored as null to keep the list index equal to
			// the slot number minus one.
			for( int i = 1; i <= 6; ++i )
			{
				kPath = "Ramp_p" + i.ToString();
				GameObject kObj	= AUnity3D.FindChildObject( gameObject, kPath );
				kListLampPos.Add( kObj );
			}
		}

		Color kColor;
		kColor = AResManager.instance.GetLampColor( m_iRuinsNum1Base, m_iDepth1Base );

		int iLampPosNo;
		// Position numbers are one-based: 4 selects Ramp_p4, while 0 or 7 are skipped. A null lamp
		// object ends the loop, so no later lamps are placed.
		for( int i = 0; i < 3; ++i )
		{
			iLampPosNo = AResManager.instance.GetLampPositionNum( m_iRuinsNum1Base, m_iDepth1Base, i );

			if( ( 0 < iLampPosNo ) && ( iLampPosNo <= kListLampPos.Count ) )
			{
				GameObject kLampPos	= kListLampPos[ iLampPosNo - 1 ];
				if( null != kLampPos )
				{
					GameObject kObject = AResManager.instance.CreateLampObject( m_iRuinsNum1Base, m_iDepth1Base );

					if( null == kObject )
					{
						break;
					}

					Light kLight = kObject.GetComponentInChildren<Light>();
					if( null != kLight )
					{
						kLight.color = kColor;
						kLight.cullingMask	= 1 << newLayer;
						m_kListLights.Add( kLight );
					}
					else
					{
						Debug.Log( "lamp is null....." );
					}

					kObject.transform.parent	= kLampPos.transform;
					kObject.transform.localPosition	= Vector3.zero;
					kObject.transform.localRotation	= Quaternion.identity;
				}
			}
		}
	}

	/// <summary>
	/// First waits, one fixed step at a time, until the object is active, then moves the lerp by
	/// fIncLerp each fixed step, bouncing between 0 and 1. With 0.05 each sweep takes 20 steps.
	/// </summary>
	IEnumerator Blinking( GameObject kObject, Color kTargetColor, float fIncLerp )
	{
		for(;;)
		{
			if( kObject.activeSelf )
			{
				break;
			}
			yield return new WaitForFixedUpdate();
		}

		Renderer[] kRenders = kObject.GetComponentsInChildren<Renderer>();
		if( null	!= kRenders )
		{
			m_bBliking	= true;
			float fAccTime = 0;
			bool bPlus = true;

			float fLerp = 0;

			for(;;)
			{
				if( bPlus )
				{
					fLerp += fIncLerp;
					if( fLerp >= 1.0f )
					{
						fLerp = 1.0f;
						bPlus = false;
					}
				}else{
					fLerp -= fIncLerp;
					if( fLerp <= 0 )
					{
						fLerp = 0;
						bPlus = true;
					}
				}

				// Blick passes white times 4, so the colour goes past 1 and brightens the mesh.
				Color kColor = Color.Lerp( Color.white, kTargetColor, fLerp );
				for( int i = 0; i < kRenders.Length; ++i )
				{
					kRenders[ i ].material.color = kColor;
				}

				yield return new WaitForFixedUpdate();

				fAccTime += Time.deltaTime;

				// The pulse stops once another floor is selected, and the renderers are reset to
				// white.
				if( AGameMain.instance.GetSelectedFloor() != this )
				{
					break;
				}
			}
			for( int i = 0; i < kRenders.Length; ++i )
			{
				kRenders[ i ].material.color = Color.white;
			}
		}
		m_bBliking	= false;
	}

	/// <summary>
	/// The m_bBliking flag keeps a second pulse from starting while one runs; the ruins are made
	/// visible first.
	/// </summary>
	public void Blick()
	{
		if( false == m_bBliking )
		{
			if( null != m_kObjMesh )
			{
				ARuins kRuins = AGameMain.instance.GetRuins( m_iRuinsNum1Base );
				kRuins.SetVisible( true );
				StartCoroutine( Blinking( m_kObjMesh, Color.white * 4.0f, 0.05f ) );
			}
		}
	}

	void Awake()
	{
		// Prefers the "Dungeon_0" child and falls back to "Dungeon_1".
		m_kObjMesh	= AUnity3D.FindChildObject( gameObject, "Dungeon_0" );
		if( null == m_kObjMesh )
		{
			m_kObjMesh	= AUnity3D.FindChildObject( gameObject, "Dungeon_1");
		}
		if( null != m_kObjMesh )
		{
			m_kRootRender	= m_kObjMesh.GetComponent<Renderer>();
		}
		InitFloorUI();
	}

	void InitFloorUI()
	{
		GameObject kFloorUI = AGameMain.instance.m_kPrefabFloorUI;
		if( kFloorUI != null )
		{
			// The UI takes this floor's world x at Awake time, with world y 1 and z -3. Being
			// parented, it follows when Init moves the floor.
			m_kUI_Root = (GameObject)Instantiate( kFloorUI );
			Transform kTrTemp = m_kUI_Root.transform;
			Vector3 kPos = transform.position;
			kPos.y = 1.0f;
			kPos.z = -3.0f;
			m_kUI_Root.transform.parent = transform;
			m_kUI_Root.transform.position = kPos;
			m_kUI_Root.transform.localScale = new Vector3( 0.02f, 0.02f, 1 );
			
			m_kLabelDepth = kTrTemp.FindChild( "UI_Info/Lbl_Depth" ).GetComponent<UILabel>();
			m_kSprIcon		= kTrTemp.FindChild( "UI_Info/SprIcon" ).GetComponent<UISprite>();
			m_kObjBossInfo	= kTrTemp.FindChild( "UI_BossInfo" ).gameObject;
			m_kBtnFinish	= kTrTemp.FindChild( "UI_BossInfo/Btn_Finish" ).GetComponent<UIButton>();

			// 종료 버튼.
			EventDelegate kDelegate = new EventDelegate( this, "OnClickFinishWait" );
			// The click handler is bound by method name, so renaming OnClickFinishWait breaks it.
			EventDelegate.Add( m_kBtnFinish.onClick, kDelegate );

			m_kObjBossInfo.SetActive( false );
		}
	}

	public void OnClickFinishWait()
	{

	}

	/// <summary>
	/// The floor's previous counts are taken out of AGameMain's per-resource totals and the new
	/// counts put in, so those totals stay the sum over all floors.
	/// </summary>
	public void UpdateStoredResBundle( int iCur, int iMax )
	{
		if( ( m_iCurStoreResCount == iCur ) && ( m_iMaxStoreResCount == iMax ) )
			return;

		if( m_iMaxStoreResCount > 0 )
		{
			AGameMain.instance.m_iCurStoredRes[ m_iOutputResType ] -= m_iCurStoreResCount;
			AGameMain.instance.m_iMaxStoreRes[ m_iOutputResType ] -= m_iMaxStoreResCount;
		}

		m_iCurStoreResCount	= iCur;
		m_iMaxStoreResCount	= iMax;

		AGameMain.instance.m_iCurStoredRes[ m_iOutputResType ]	+= m_iCurStoreResCount;
		AGameMain.instance.m_iMaxStoreRes[ m_iOutputResType ]	+= m_iMaxStoreResCount;

		// Fill step is five times the fill ratio, capped at 3: 30 of 100 gives 1, and 100 of 100
		// gives 5, capped to 3.
		int i = (int)( ( 5 * m_iCurStoreResCount ) / (float)( m_iMaxStoreResCount ) );
		if( i > 3 )
		{
			i = 3;
		}

		if( i != m_iResBundleStep )
		{
			// When the count drops to zero the old bundle stays and the step is left unchanged.
			if( ( null != m_kObjResBundle )	&& ( m_iCurStoreResCount > 0 ) )
			{
				DestroyImmediate( m_kObjResBundle );
				m_kObjResBundle	= null;
			}

			if( m_iCurStoreResCount > 0 )
			{
				m_iResBundleStep	= i;
				m_kObjResBundle		= AResManager.instance.CreateResourceBundleObject( m_iOutputResType, i );
				if( null != m_kObjResBundle )
				{
					m_kObjResBundle.transform.parent		= transform;
					m_kObjResBundle.transform.localPosition	= ACharManager.instance.m_kPosResBundle;
				}
			}
		}
	}

	void LateUpdate()
	{
		for( int i = 0; i < m_kListLights.Count; ++i )
		{
			// Each frame every listed light gets a random intensity from 2.5 to 3.5.
			m_kListLights[i].intensity	= Random.Range( 2.5f, 3.5f );
		}
	}
}
