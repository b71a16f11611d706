/*
 * Loads and hands out the game's assets, including sound clips, floor, character, effect and misc
 * prefabs, resource bundles, CSV tables and per-unit speech lines. The constructor runs Awake,
 * which publishes the static instance and allocates the speech lists. LoadResources is a coroutine
 * that fills every prefab list, dictionary and table across many frames and sets the completion
 * flag last. Callers poll IsAllLoaded and only then use the Create and Get methods, which index
 * into the filled lists or read the CSV tables through ANativePlugIn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AResManager
{
	// Define..
	const int eRES_PER_FLOOR = 4;


	// Values..
	public static AResManager instance;

	GameObject 					m_kPfPopUpMessage;
	/// <summary>
	/// Filled from a null-terminated path list in LoadResources; GetFloorPrefab wraps table wall
	/// types into this list with a modulo, so its length is the wrap size.
	/// </summary>
	List <GameObject> 			m_kPfFloors = new List <GameObject> ();	// this could go over 9.
	GameObject 					m_kPfFloorDummy;
	GameObject 					m_kPfFloorLast;
	List<GameObject> 			m_kPfGoblins = new List<GameObject>();
	List <GameObject>			m_kPfEtcs = new List<GameObject>();
	List<GameObject> 			m_kPfEffects = new List<GameObject> ();

	bool						m_bLoadCompleted;

	/// <summary>
	/// First index is the resource type (0 or 1), second the step (0 to 3); a slot stays null when
	/// its "Prefabs/res/res{type}_{step}" asset is absent.
	/// </summary>
	GameObject [,] 				m_kPFResBundle = new GameObject[2, eRES_PER_FLOOR];	// iron over eRUBBLE. 

	Dictionary <string , GameObject> 			m_kPfCharModels = new Dictionary<string , GameObject> ();
	/// <summary>
	/// One list per speech unit slot, indexed by the eSpeechUnitType value minus one; the 13 slots
	/// match the 13 enum members.
	/// </summary>
	List<tagSpeech>[] 			m_kListChats = new List<tagSpeech>[13];


	public delegate void ResLoader ();

	public AResManager ()
	{
		// The class is a plain object rather than a component, so Awake is run here by hand and
		// the singleton is set as soon as it is constructed.
		Awake ();
	}

	//
	#region Audio ----------------
	public enum eAudioClip : int
	{
		eSND_MUSIC_MENU					= 0,
		eSND_MUSIC_GAME					, //1
		eSND_RUINS_MOVE					, //2
		eSND_UI_OPEN					, //3
		eSND_UI_CLOSE					, //4
		eSND_BTN_TOUCH					, //5
		eSND_REWARD						, //6
		eSND_RUINS_LEVELUP				, //7
		eSND_MONSTER_SPAWN				, //8
		eSND_WORKER_1_DIG				, //9
		eSND_WORKER_DIG					, //10
		eSND_HERO_FIRE					, //11
		eSND_HERO_INSERT				, //12
		eSND_ERROR						, //13
		eSND_MONSTER_DIE				, //14
		eSND_HERO_DIE					, //15
		eSND_MONSTER_MADNESS			, //16
		eSND_HITTED						, //17,
		eSND_CONSUME_COINS				, //18
		eSND_DISABLE_BUTTON_TOUCH		, //19	
		eSND_VICTORY					, //20	
		eSND_DEFEAT						, //21	
		eSND_CHEER						, //22
		eSND_BOSS_APPEAR				, //23	
		eSND_HERO_FANFARE				, //24
		eSND_ITEM_EQUIP					, //25
		eSND_NORMAL_ENCHANT				, //26
		eSND_CALLECT_ALL				, //27
		eSND_CASH_ENCHANT				, //28
		eSND_OIL_GET					, //29
		eSND_BOX_TOUCH					, //30
		eSND_BUY_RESOURCE				, //31
		eSND_BUY_CREATE					, //32

		eMAX
	}

	/// <summary>
	/// Static and filled in enum order by LoadResources, so a clip's position must equal its
	/// eAudioClip value.
	/// </summary>
	static List <AudioClip> ms_kAudioClip = new List <AudioClip> ();

	public static AudioClip GetAudioClip(eAudioClip eIndex)
	{
		int iIndex = (int) eIndex;
		// Covers both calls made before loading finishes and eMAX itself, for example eMAX = 33
		// against 33 loaded clips, by returning null instead of throwing.
		if (iIndex >= ms_kAudioClip.Count)
		{
			return null;
		}

		return ms_kAudioClip [iIndex];
	}

	public static void PlaySound (AudioSource kSource, eAudioClip eIndex, bool bCheckDup=false)
	{
		// A zero or negative global sound setting silences every request before the source is
		// touched.
		if (AMainInstance.ms_iSoundOnOff <= 0)
		{
			return;
		}

		if (null != kSource)
		{
			if (true == bCheckDup)
			{	// if early played..
				// With bCheckDup, a request for the clip that is already playing is dropped so
				// repeated triggers don't restart it from the beginning.
				if (true == kSource.isPlaying 	&& kSource.clip == GetAudioClip (eIndex))
				{
					return; 
				}
			}
			
			kSource.clip = GetAudioClip (eIndex);
			kSource.Play();
			
			// The volume is set on every call because the source is shared; without the reset to
			// 1.0, a defeat sound would leave later clips at 0.7.
			if (eIndex == eAudioClip.eSND_DEFEAT)
			{
				kSource.volume = 0.7f;
			}
			else
			{
				kSource.volume = 1.0f;
			}
		}
	}
	#endregion

	//
	#region Util
	public static string GetCommaNumber (int iValue)
	{
		// N0 adds group separators with no decimals using the current culture, e.g. 1234567 gives
		// "1,234,567" under an English culture.
		return string.Format( "{0:N0}", iValue);
	}

	public static string GetResourceIcon (int iResNum)
	{
		// Resource numbers 0 to 3 map to these icon names in order; for example 2 gives
		// "resource_1".
		string [] kResIcons = new string[]{ "money", "resource_0", "resource_1", "cash"};
		if (iResNum < 0 || iResNum >= kResIcons.Length)
		{
			return null;
		}

		return kResIcons [iResNum];
	}

	public static string GetEquipItemIcon (int iItemNum)
	{
		return ANativePlugIn.CSVStr (Const.CConst.eTABLE_ITEM, iItemNum, (int)Const.tblITEM.eS_KEY);
	}
	#endregion

	// 꼬멘트
	// 각 캐릭터에 대한 Speach를 모아 놓은 곳이다.
	// m_kListChats[캐릭터 타입] 에 캐릭터의 Speach 저장테이블 이 존재한다.

	// data getter
	public string GetSpeech (eSpeechUnitType eUnitType, eSpeechType eShowType)
	{
		// The speech unit enum starts at 1, so eUnit01 maps to list 0 and eMonBoAll (13) to list
		// 12.
		int iUnitType = (int) eUnitType - 1;	// 실제 Enum값에 -1 값을 빼주어야 유효한 값이 된다. 
		if (iUnitType < 0 || iUnitType >= m_kListChats.Length)
		{
			return string.Empty;
		}

		// random start and end..
		int iTotalRow = m_kListChats [iUnitType].Count;
		// Unity's integer Random.Range excludes the maximum, so with 5 rows the start is 0 to 3;
		// the two loops then scan from the start to the end and wrap from 0, e.g. start 3 checks
		// rows 3, 4, 0, 1, 2.
		int iIndex  = Random.Range (0, iTotalRow - 1);

		for (int iChat = iIndex ; iChat < iTotalRow; iChat ++)
		{
			tagSpeech kSpeech = m_kListChats [iUnitType][iChat];

			// A positive level limit hides the line once the user level passes it; a limit of 0 or
			// less never hides it.
			if (kSpeech.m_iLevelLimit > 0 && AGameMain.instance.GetUserLevel () > kSpeech.m_iLevelLimit)
			{
				continue;
			}

			if (kSpeech.m_iShowType == (int) eShowType)
			{
				string stLocalizedKey = kSpeech.m_stKey;
				return AMainInstance.GetString (stLocalizedKey);
			}
		}

		// Second half of the wrap-around scan, covering rows before the random start so each row
		// is checked once.
		for (int iChat = 0 ; iChat < iIndex ; iChat ++)
		{
			tagSpeech kSpeech = m_kListChats [iUnitType][iChat];
			if (kSpeech.m_iLevelLimit > 0 && AGameMain.instance.GetUserLevel () > kSpeech.m_iLevelLimit)
			{
				continue;
			}

			if (kSpeech.m_iShowType == (int) eShowType)
			{
				string stLocalizedKey = kSpeech.m_stKey;
				return AMainInstance.GetString (stLocalizedKey);
			}
		}

		// Reached when no row has the requested show type within the level limit, including when
		// the unit's list is empty.
		return string.Empty;
	}

	#region Res Creations


	// helper functions..

	public GameObject CreateScrollMessage (int iIconIndex, string stMessage)
	{
		// UI or not..
		GameObject kObj = Object.Instantiate (m_kPfPopUpMessage);
		// Assigning parent this way keeps the world scale, so local scale is reset to 1 right
		// after to match the UI root.
		kObj.transform.parent = AUI_Game.kRootUI.transform;
		kObj.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		kObj.SetActive (true);

		AUI_TextMessage kTextIC = kObj.GetComponent <AUI_TextMessage>();
		// The popup prefab must carry an AUI_TextMessage component; this overload passes only the
		// icon and message text.
		kTextIC.SetScrollMessage (iIconIndex, stMessage);

		return kObj;
	}
	
	public GameObject CreateScrollMessage (int iIconIndex, string stMessage, bool flagAllRes)
	{
		// UI or not..
		GameObject kObj = Object.Instantiate (m_kPfPopUpMessage);
		kObj.transform.parent = AUI_Game.kRootUI.transform;
		kObj.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		kObj.SetActive (true);
		
		AUI_TextMessage kTextIC = kObj.GetComponent <AUI_TextMessage>();
		// Same setup as the two-argument overload, but the extra flag is forwarded to the text
		// component.
		kTextIC.SetScrollMessage (iIconIndex, stMessage, flagAllRes);
		
		return kObj;
	}	


	// "mom" behaviour will have related ./
	public GameObject CreateResourceBundleObject (int iResType, int iStep)
	{
		// A missing bundle asset leaves its slot null at load time, so callers must handle a null
		// result here.
		if (null == m_kPFResBundle [iResType, iStep])
		{
			return null;
		}
		
		return Object.Instantiate (m_kPFResBundle [iResType, iStep]) as GameObject;
	}

	public GameObject GetFloorPrefab (int iZeroBaseIndex, int iRuinsNum)
	{
		// Ruins number 0 or below uses the base floor, and 999 or above uses the final floor; only
		// numbers in between read the table.
		if (iRuinsNum <= 0)
		{	// dummy floor..
			return m_kPfFloorDummy;
		}
		else if (iRuinsNum >= 999)
		{
			return m_kPfFloorLast;
		}

		int iBaseDepth =  ANativePlugIn.CSVInt (Const.CConst.eTABLE_UNDERGROUND, iZeroBaseIndex, (int)Const.tblFLOOR.eWALL_TYPE, iRuinsNum);
		// Wraps the table's wall type into the loaded floors; with four floors, wall type 6 gives
		// 6 % 4 = 2, the Mine_bg02 prefab.
		iBaseDepth %= m_kPfFloors.Count; // temp limit..

		return m_kPfFloors [iBaseDepth];
	}

	public GameObject CreateGoblinModelObject (int iIndex)
	{
		// With a single goblin path loaded, every index wraps to 0.
		iIndex %= m_kPfGoblins.Count;
		GameObject kPf = m_kPfGoblins [iIndex];
		return (GameObject)UnityEngine.Object.Instantiate (kPf);
	}
	
	public GameObject CreateCharModelObject (int iCharNum)		// "mom" behaviour will have related ./
	{
		// The name read from the unit table must match a key built at load time, such as "hero_01",
		// "unit_05" or "b_monster_12".
		string stName = ANativePlugIn.CSVStr (Const.CConst.eTABLE_UNIT, iCharNum, (int)Const.tblUNIT.eS_MODEL_ID);

		if (!m_kPfCharModels.ContainsKey (stName))
		{
		}

		// The dictionary indexer throws KeyNotFoundException when the model id was never loaded.
		GameObject kPfs =  m_kPfCharModels [stName];

		return (GameObject)UnityEngine.Object.Instantiate (kPfs);
	}

	public GameObject CreateEffectObject (Const.EFFECT eIndex, bool bAutoDestroy = true)
	{
		// The effect enum value is the position in the load list, so enum order and the effect
		// path list must match.
		GameObject kPf = m_kPfEffects [(int)eIndex];
		GameObject kObj = (GameObject) Object.Instantiate (kPf);

		// auto destroy..
		if (true == bAutoDestroy)
		{
			// The lifetime becomes the longest of all particle start lifetimes, particle durations
			// and the root animation clip length; e.g. durations 1.5 and 2.0 with a 1.0 clip give
			// 2.0 seconds.
			float fAutoDestroyTime = 0.0f;

			// particle..
			NcParticleSystem [] kPc = kObj.GetComponentsInChildren <NcParticleSystem> ();
			for (int iC = 0; iC < kPc.Length; iC ++)
			{
				float fTime = kPc [iC].m_fStartLifeTimeRate;
				if (fTime > fAutoDestroyTime)
				{
					fAutoDestroyTime =  fTime;
				}
			}

			// unity particle system
			ParticleSystem [] kPs = kObj.GetComponentsInChildren <ParticleSystem> ();
			for (int iC = 0; iC < kPs.Length; iC ++)
			{
				float fTime = kPs [iC].duration;
				if (fTime > fAutoDestroyTime)
				{
					fAutoDestroyTime = fTime;
				}
			}

			// animation..
			if (null != kObj.GetComponent<Animation> ())
			{
				if (kObj.GetComponent<Animation> ().clip.length > fAutoDestroyTime)
				{
					fAutoDestroyTime = kObj.GetComponent<Animation> ().clip.length;
				}
			}

			//..
			switch (eIndex)
			{
			// Per-effect overrides: some get a fixed lifetime in place of the measured one, and
			// the effects that return early are never auto-destroyed, leaving their removal to the
			// caller.
			case Const.EFFECT.OBJ_BOSS_FOOTPIECE:
				fAutoDestroyTime = 3.7f;
				break;
			case Const.EFFECT.OBJ_ANOINT:
				return kObj;
			case Const.EFFECT.OBJ_ELF:
				return kObj;
			case Const.EFFECT.OBJ_REWARD:
				return kObj;
			case Const.EFFECT.OBJ_HERO_PLACEMENT:
				fAutoDestroyTime = 2.0f;
				break;
			case Const.EFFECT.OBJ_ARROW:
				return kObj;
			case Const.EFFECT.OBJ_FIRST_CHAPTER:
				return kObj;
			case Const.EFFECT.OBJ_HERO_FINISH:
				fAutoDestroyTime = 2.0f;
				break;
			case Const.EFFECT.OBJ_TOUCH:
				fAutoDestroyTime = 5.0f;
				break;
			default:
				break;
			}

			// does have life time?
			if (fAutoDestroyTime > 0.0f)
			{
				Object.Destroy (kObj, fAutoDestroyTime);
			}
		}

		return kObj;
	}

	public GameObject CreateTextEffect (Vector3 kPosition, int iDamage, int iType)
	{
		// Text effects sit at effect positions 2 and 3 in the load list, so iType 0 uses
		// DamageText and 1 uses ExpText.
		GameObject kPf = m_kPfEffects [2+iType];
		GameObject kObj = (GameObject) Object.Instantiate (kPf);
		TextMesh kText = kObj.GetComponentInChildren <TextMesh>();

		if (iType == 0)
		{
			kText.text = iDamage.ToString ();
		}
		else
		{
			kText.text = "Exp+"+iDamage.ToString ();
		}

		// life time?
		float fAutoDestroyTime = 0.0f;
		// The text object is destroyed after its animation length, read from the animation on the
		// root object.
		if (null != kObj.GetComponent<Animation> ())
		{
			if (kObj.GetComponent<Animation> ().clip.length > fAutoDestroyTime)
			{
				fAutoDestroyTime = kObj.GetComponent<Animation> ().clip.length;
			}
		}

		kObj.transform.localPosition = Vector3.zero;
		kObj.transform.localScale = Vector3.one;
		// Local position and scale are reset before the world position is set, so the final world
		// position is always kPosition.
		kObj.transform.position = kPosition;

		Object.Destroy (kObj, fAutoDestroyTime);

		return kObj;
	}

	public GameObject CreateEtcObject (Const.PF_ETC eIndex)
	{
		GameObject kPf = m_kPfEtcs [(int)eIndex];
		return (GameObject) Object.Instantiate (kPf);
	}

	public GameObject CreateLampObject (int iRuinsNum, int iDepth1Base)
	{
		int iBaseIndex = (int)Const.tblFLOOR.eI_LAMP_TYPE;

		// Table rows are zero-based, so the one-based depth is reduced by one before the lookup.
		int iLampIndex = ANativePlugIn.CSVInt (Const.CConst.eTABLE_UNDERGROUND, iDepth1Base - 1,  iBaseIndex, iRuinsNum);
		// A lamp type of 0 or less means the floor has no lamp.
		if (iLampIndex <= 0)
		{
			return null;
		}
		// Lamp types are one-based offsets from OBJ_LAMP_BOSS0 in the misc prefab list; lamp type
		// 2 selects OBJ_LAMP_BOSS0 + 1.
		int iResultIndex = (int) Const.PF_ETC.OBJ_LAMP_BOSS0 + iLampIndex - 1;
		GameObject kPf = m_kPfEtcs [iResultIndex];

		return (GameObject) Object.Instantiate (kPf);
	}
	
	public Color GetLampColor (int iRuinsNum, int iDepth1Base)
	{
		int iBaseIndex = (int)Const.tblFLOOR.eI_LAMP_COLOR;
		
		int iValueColor = ANativePlugIn.CSVInt (Const.CConst.eTABLE_UNDERGROUND, iDepth1Base - 1,  iBaseIndex, iRuinsNum);
		// The table packs color as decimal RRGGBB with each part 0 to 99 scaled by 1/100; e.g.
		// 501020 gives R 0.50, G 0.10, B 0.20.
		float fR = (iValueColor / 10000) / 100.0f;
		float fG = ((iValueColor % 10000) / 100) / 100.0f;
		float fB = (iValueColor % 100) / 100.0f;
		return new Color (fR, fG, fB);
	}

	public int GetLampPositionNum (int iRuinsNum, int iDepth1Base, int iOffset)
	{
		// Lamp positions sit in consecutive columns starting at eI_LAMP_POS0, one per offset.
		int iBaseIndex = (int)Const.tblFLOOR.eI_LAMP_POS0 + iOffset;
		
		// The depth is made zero-based here, as in the other lamp lookups.
		return ANativePlugIn.CSVInt (Const.CConst.eTABLE_UNDERGROUND, iDepth1Base - 1,  iBaseIndex, iRuinsNum);
	}
	#endregion


	// main routines..
	public IEnumerator LoadResources ()
	{
		// load Sounds ------------------------
		string stSoundDir = "sound/";
		// The loop reads eMAX names by position, so this list needs at least that many entries, in
		// enum order.
		string [] stSoundFile = new string[]{"StartBGM", "MainBGM", "01-C_hangeover", "02-UIWindowOpen", "03-UIWindowClose", 
			"04-ButtonTouch", 
			"06-coins_to_moneybag", "07-LevelUp", "08-MonsterGrunt", "09-1-dig", "09-dig", 
			"11-HeroFire", "12-HeroPlacement", "13-OrderError", "16-MonsterDie", "17-HeroDie", 
			"18-MonsterOutrage", "19-Hit", "21-coins_to_counter", "24-DisAbleButtonTouch", "25-Victory", 
			"26-Defeat",	"27-Cheer", "28-BossAppear", "29-HeroFanfare", "30-ItemEquip", "31-NormalEnchant", 
			"32-CollectAll",	"33-CashEnchant", "34-OilGet", "35-BoxTouch", "36-BuyResource", "37-BoxCreate"}; //script에서 enum과 동일해야 한다. 
		 
		int iC = 0;
		for (iC = 0; iC < (int) eAudioClip.eMAX; iC ++)
		{
			// check raw data is OK..
			AudioClip kAudioClip = Resources.Load(stSoundDir + stSoundFile[iC], typeof(AudioClip)) as AudioClip;
			ms_kAudioClip.Add (kAudioClip);
			
			// Each load yields one frame so the long load stays spread across frames instead of
			// stalling a single one.
			yield return null;
		}

		m_kPfPopUpMessage = Resources.Load <GameObject> ("Prefabs/UI_Message");
		
		// load image and table..
		// floors..
		string [] stFloors = new string[]{ "Prefabs/Background/Mine_bg00", "Prefabs/Background/Mine_bg01", "Prefabs/Background/Mine_bg02", "Prefabs/Background/Mine_bg03",  null};

		m_kPfFloorDummy = Resources.Load <GameObject> ("Prefabs/Background/Mine_base");
		// Components are added to the loaded prefab asset itself, so every later instance already
		// carries AFloor.
		AFloor kFloorCom = m_kPfFloorDummy.GetComponent <AFloor>();
		if (null == kFloorCom)
		{
			m_kPfFloorDummy.AddComponent <AFloor>();
		}
		
		m_kPfFloorLast = Resources.Load <GameObject> ("Prefabs/Background/bg_final");
		
		iC = 0;
		// Path lists end in null, and each while loop stops at that marker.
		while (stFloors [iC] != null)
		{
			GameObject kPrefabFloor = Resources.Load <GameObject>(stFloors [iC]);
			kPrefabFloor.tag = "floor";
			
			kFloorCom = kPrefabFloor.GetComponent <AFloor>();
			if (null == kFloorCom)
			{
				kPrefabFloor.AddComponent <AFloor>();
			}
			
			m_kPfFloors.Add (kPrefabFloor);
			yield return null;
			iC ++;
		}
		
		// goblin dummy..
		string [] stGoblins = new string[]{"Prefabs/Goblin/unit_01_1",  null};
		
		iC = 0;
		while (stGoblins [iC] != null)
		{
			GameObject kPrefabChar = Resources.Load(stGoblins [iC]) as GameObject;
			kPrefabChar.tag = "worker";
			kPrefabChar.layer = 0;
			
			ACharModel kCharCom = kPrefabChar.GetComponent <ACharModel>();
			if (null == kCharCom)
			{
				kPrefabChar.AddComponent <ACharModel>();
			}
			
			m_kPfGoblins.Add (kPrefabChar);
			yield return null;
			iC ++;
		}
		
		for (int iR = 0; iR < 2; iR++)
		{
			for (int iS = 0; iS < eRES_PER_FLOOR; iS++)
			{
				string stName = string.Format("Prefabs/res/res{0}_{1}",iR, iS);		
				
				m_kPFResBundle [iR, iS] = Resources.Load(stName) as GameObject;
				
				if (null != m_kPFResBundle [iR, iS])
				{
					m_kPFResBundle [iR, iS].tag = "res_bundle";
					m_kPFResBundle [iR, iS].layer = 10; //rays only..
				}
				
				yield return null;
			}
		}
		
		
		// Chars..
		for (iC = 1; iC <= 2; iC ++)
		{
			// The two-digit format makes keys such as "hero_01", the form the unit table's model
			// ids must use.
			string stName = "hero_" + string.Format("{0:00}", iC);
			string stFullName = "Prefabs/Hero/" + stName;
			
			GameObject kPrefabChar = Resources.Load(stFullName) as GameObject;
			kPrefabChar.tag = "hero";
			kPrefabChar.layer = 0;
			
			ACharModel kCharCom = kPrefabChar.GetComponent <ACharModel>();
			if (null == kCharCom)
			{
				kPrefabChar.AddComponent <ACharModel>();
			}
			
			// Dictionary.Add throws on a duplicate key, so hero, unit, monster and boss names must
			// not collide.
			m_kPfCharModels.Add (stName, kPrefabChar);
			yield return null;
		}
		
		for (iC = 1; iC <= 5; iC ++)
		{	// UNIT is same as hero though.. same class will be used.
			string stName = "unit_" + string.Format("{0:00}", iC);
			string stFullName = "Prefabs/Unit/" + stName;
			
			GameObject kPrefabChar = Resources.Load(stFullName) as GameObject;
			kPrefabChar.tag =  "hero";
			kPrefabChar.layer = 0;
			
			ACharModel kCharCom = kPrefabChar.GetComponent <ACharModel>();
			if (null == kCharCom)
			{
				kPrefabChar.AddComponent <ACharModel>();
			}
			
			m_kPfCharModels.Add (stName, kPrefabChar);
			yield return null;
		}
		
		for (iC = 1; iC <= 10; iC ++)
		{
			string stName = "monster_" + string.Format("{0:00}", iC);
			string stFullName = "Prefabs/Mon/" + stName ;
			
			GameObject kPrefabChar = Resources.Load(stFullName) as GameObject;
			kPrefabChar.tag = "monster"; 
			kPrefabChar.layer = 0;
			
			ACharModel kCharCom = kPrefabChar.GetComponent <ACharModel>();
			if (null == kCharCom)
			{
				kPrefabChar.AddComponent <ACharModel>();
			}
			
			m_kPfCharModels.Add (stName, kPrefabChar);
			yield return null;
		}
		
		// for boss
		for (iC = 1; iC <= 35; iC ++)
		{
			string stName = "b_monster_" + string.Format("{0:00}", iC);
			string stFullName = "Prefabs/Mon/" + stName ;
			
			GameObject kPrefabChar = Resources.Load(stFullName) as GameObject;
			kPrefabChar.tag = "monster"; 
			kPrefabChar.layer = 0;
			
			ACharModel kCharCom = kPrefabChar.GetComponent <ACharModel>();
			if (null == kCharCom)
			{
				kPrefabChar.AddComponent <ACharModel>();
			}
			
			m_kPfCharModels.Add (stName, kPrefabChar);
			yield return null;
		}
		
		
		// etc..
		string [] stEtcs = new string[]{"Prefabs/Background/Ramp0", "Prefabs/Background/Ramp1", "Prefabs/Background/Ramp2", 
			"Prefabs/Building/item_box1", "Prefabs/Background/Mine_bosslight", "Prefabs/Unit/tombstone", null};
		
		iC = 0;
		while (stEtcs [iC] != null)
		{
			GameObject kPrefabEtc = Resources.Load(stEtcs [iC]) as GameObject;
			// A missing asset is logged but null is still added, so later entries keep their
			// PF_ETC positions.
			if (null == kPrefabEtc)
			{
				Debug.LogError (stEtcs [iC]);
			}
			m_kPfEtcs.Add (kPrefabEtc);
			yield return null;
			iC ++;
		}
		// Runs after the loop because the tombstone is looked up by its PF_ETC position in the
		// filled list.
		ATombStone kScrTS = m_kPfEtcs [(int)Const.PF_ETC.OBJ_TOMBSTONE].GetComponent <ATombStone>();
		if (null == kScrTS)
		{
			m_kPfEtcs [(int)Const.PF_ETC.OBJ_TOMBSTONE].AddComponent <ATombStone>();
		}
		
		string [] stEffects = new string[]{"Prefabs/Effect/Effect_miningSparks", "Prefabs/Background/Mine_tapecut",
			"Prefabs/DamageText", "Prefabs/ExpText",
			"Prefabs/Effect/attack_monster",
			"Prefabs/Effect/attack_warrior",
			"Prefabs/Effect/attack_archer",
			"Prefabs/Effect/attack_wizard",
			"Prefabs/Effect/levelup",
			"Prefabs/Effect/goldget",
			"Prefabs/Effect/oilget",
			"Prefabs/Effect/itemget",
			"Prefabs/Effect/upgradeSuc",
			"Prefabs/Effect/upgradefail",
			"Prefabs/Effect/userlevelup",
			"Prefabs/Effect/HeroPlacement",
			"Prefabs/Effect/fire",
			"Prefabs/Effect/explosion 1",
			"Prefabs/Effect/earthquake",
			"Prefabs/Effect/lightning",
			"Prefabs/Effect/faint", //super
			"Prefabs/Effect/touch",
			"Prefabs/Effect/levelup",//full
			"Prefabs/Effect/touch_effect",
			null};
		
		iC = 0;
		while (stEffects [iC] != null)
		{
			GameObject kPrefabEffect = Resources.Load(stEffects [iC]) as GameObject;
			
			if (null == kPrefabEffect)
			{
				// As with the misc prefabs, a null is kept in the list so every later effect stays
				// at its enum position.
				Debug.LogWarning ("\t\t\t null == " + stEffects [iC]);
			}
			
			m_kPfEffects.Add (kPrefabEffect);
			yield return null;
			iC ++;
		}
		
		// The prefab at the OBJ_ARROW position receives ATapeCutting if it lacks one.
		GameObject kObjTape = m_kPfEffects [(int)Const.EFFECT.OBJ_ARROW];	// arrow tape..
		ATapeCutting kScrTape = kObjTape.GetComponent <ATapeCutting>();
		if (null == kScrTape)
		{
			kObjTape.AddComponent <ATapeCutting>();
		}
		
		string [] szTables = new string[]{
			"csv/new/building",
			"csv/new/underground",
			"csv/new/unit",
			"csv/new/item",			//Const.eTABLE_ITEM
			"csv/new/achievement",			//Const.eTABLE_ARCHIEVE
			"csv/new/speech",	// spaech
			"csv/new/Map",
			"csv/new/countrycode",
			null }; // string array를 null로 마치는 것은 이전 테이블 로딩 서식과 동일하게 하기 위해서...이다.

		// Each table's position in the list is the id passed to LoadCSV, so reordering the paths
		// changes which id every table gets.
		int iT = 0;
		while (szTables [iT] != null)
		{	// check raw data is OK..
			// loading raw data..
			
			TextAsset kBinData = Resources.Load(szTables [iT]) as TextAsset;
			byte[] pbyData = kBinData.bytes;
			yield return null;
			
			// A load failure is only logged and loading goes on, so later lookups on that table
			// run against whatever the plugin holds.
			if (null == pbyData || false == ANativePlugIn.LoadCSV (pbyData, pbyData.Length, iT))
			{
				Debug.LogError ("!!!! raw data file loading error..." + szTables [iT]);
			}
			yield return null;
			

			iT ++;
		}

		// Speech (new/speech)
		int iRowCount = ANativePlugIn.CSVRowCount(Const.CConst.eTABLE_SPEECH);
		// Row 0 is skipped; scanning starts at row 1.
		for (iC = 1 ; iC < iRowCount; iC ++)
		{
			int iUnitType = ANativePlugIn.CSVInt (Const.CConst.eTABLE_SPEECH, iC, (int)Const.tblSPEECH.eI_UNIT_TYPE, -1);
			string stKey = ANativePlugIn.CSVStr (Const.CConst.eTABLE_SPEECH, iC, (int)Const.tblSPEECH.eS_KEY);

			if (string.Empty != stKey)
			{
				//
				if (iUnitType >= 21)
				{	// 몬스터.
					if (iUnitType >= 31)
					{	// boss..
						iUnitType = iUnitType - 31 + 11;
					}
					else
					{	// enumy..
						iUnitType =  iUnitType - 21 + 8;
					}
				}

				tagSpeech kSpeech;
				kSpeech.m_stKey = stKey;
				kSpeech.m_iShowType = ANativePlugIn.CSVInt (Const.CConst.eTABLE_SPEECH, iC, (int)Const.tblSPEECH.eI_SHOW_TYPE, -1);
				kSpeech.m_iLevelLimit = ANativePlugIn.CSVInt (Const.CConst.eTABLE_SPEECH, iC, (int)Const.tblSPEECH.eI_LEVEL_LIMIT, -1);

				// Stored at the folded type minus one, the same offset GetSpeech applies to the
				// enum.
				m_kListChats [iUnitType-1].Add (kSpeech);
			}
		}
		
		// Set only after every asset and table step has finished, so IsAllLoaded turns true once
		// all loading is done.
		m_bLoadCompleted = true;
	}

	public bool IsAllLoaded ()
	{
		return m_bLoadCompleted;
	}

	void Awake ()
	{
		Debug.Log (">>>> AResManager::Awake()");
		// Any later construction replaces the static instance with the newest object.
		instance = this;	// init singleton
		
		// The lists must exist before LoadResources adds speech rows to them.
		for (int iC = 0; iC < m_kListChats.Length; iC ++)
		{
			m_kListChats [iC] = new List<tagSpeech>();
		}

		Debug.Log ("<<<< AResManager::Awake()");
	}

	/// <summary>
	/// Values are compared against the show type column of the speech table, starting at 1.
	/// </summary>
	public enum eSpeechType : int
	{
		eWHEN_SPAWN = 1,
		eWHEN_ANYTIME,
		eWHEN_FIGHTTIME,
	}


	/// <summary>
	/// Starts at 1, which is why GetSpeech and the load step both subtract one to reach a list
	/// index.
	/// </summary>
	public enum eSpeechUnitType : int
	{
		eUnit01 = 1,
		eUnit02,
		eUnit03,
		eUnit04,
		eUnit05,
		eUnit06,
		eUnit07,
		eUnitAll,
		eHeroAll,
		eWorkerAll,
		eMonsterAll,
		eBossAll,
		eMonBoAll
	}
	
	// data structure ..
	struct tagSpeech
	{
		public string m_stKey;
		public int m_iShowType;
		public int m_iLevelLimit;
	}
}
