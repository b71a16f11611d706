/*
 * Base behaviour for every unit. It takes over a model object, applies HP and AI state pushed in
 * through an IntPtr handle and UpdateAI, and plays animations, hit effects, floating damage
 * numbers and speech bubbles. SetModel must run before anything that touches m_kScrModel or
 * m_kObjModel, because it wires up the model script and moves the model's capsule collider onto
 * this object. SetAI changes animation only when the state changes. FixedUpdate times random
 * speech while HP is above zero, and once HP reaches zero and the current motion has ended it
 * switches to the death state. Subclasses supply the unit type, the level setup and the reaction
 * to motion events.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;

public abstract class ACharBase : MonoBehaviour
{
	//공격 타입
	public enum eSKILL {
		eNONE = 0,
		eDEC_ATK_POW = 1,
		eSTUN = 2,
		eDAMAGE = 3,
	};

	/// <summary>
	/// Set by VAttack and read by CreateAttackEffect.
	/// </summary>
	protected eSKILL m_eCurSkill = eSKILL.eNONE;
	/// <summary>
	/// A zero handle makes SetPtr retag the model as "Untagged".
	/// </summary>
	protected IntPtr m_pkChar;
	protected GameObject	m_kObjModel;
	public ACharModel	m_kScrModel;
	protected Transform m_kTrmEffectPoint;

    private int m_iIndex;
	public int  m_iCharNum;
	public Const.UNIT m_eUnitType;

	//[유닛 공통] 현재 HP
	public int m_iCurHP;
	/// <summary>
	/// Paired with m_iDepth1Base to find this unit's floor through GetFloor; HideCharacter sets
	/// both to 0.
	/// </summary>
	public int	m_iRuinsNum1Base;
	public int	m_iCurExp;		//캐릭터에서 모은 total exp

	//[유닛 공통]
	public int m_iAttackType; //현재 무기 타입
	public GameObject m_kEffectObj;

	// 유닛 공통
	// 공격 타겟
	Transform m_kTrmTarget;
	public int m_iPosSlot;	//슬롯상의 위치 저장

	/// <summary>
	/// eAI_MAX means no state has been chosen yet. Start tests it, and SetAI skips a request for
	/// the state already held.
	/// </summary>
	protected eAI m_eCurAI = eAI.eAI_MAX;

	[HideInInspector]
	public	int	m_iLevel = 1;		// 1Base
	[HideInInspector]
	public	int m_iDepth1Base = 1;
	/// <summary>
	/// Stays int.MaxValue until VSetHP receives a positive maximum.
	/// </summary>
	public  int m_iMaxHP = int.MaxValue;
	public	int	m_iMaxExp = int.MaxValue;
	/// <summary>
	/// Only monster and boss speech read this: 1 picks anytime lines and 2 picks fight lines. Any
	/// other value leaves the speech empty, so no bubble appears.
	/// </summary>
	public  int	flagMonFight = 0; //현재 몬스터에서만 사용하는 거라...

	/// <summary>
	/// Set in Awake with the integer overload of Random.Range, so the first speech comes after 10
	/// to 29 whole seconds.
	/// </summary>
	private float			m_fNextSpeechTime	= 0.0f;
	/// <summary>
	/// Adds up fixed-step time while HP is above zero and returns to zero each time the speech
	/// timer fires.
	/// </summary>
	private float			m_fElapsedTime		= 0.0f;

	//공격 애니메이션 갯수
	private int				m_iAttackAniCount	= 1;

    //static
	public static Vector3 ms_kDirBack	= new Vector3(	0, 180, 0	);
	public static Vector3 ms_kDirLeft	= new Vector3(	0, 90, 0	);
	public static Vector3 ms_kDirRight	= new Vector3(	0, -90, 0	);

	// 현재 캐릭터의 종류를 가져옴 
	public abstract Const.UNIT VGetType();

	// 캐릭터의 레벨에 따른 초기화 -> 가변적인 것에 대한 세팅
	public abstract void VInitLevel();

	//motion 에 삽입된 함수
	public abstract void VOnMotionWorkEvent();

	public int GetIndex()
	{
		return m_iIndex;
	}

	public string GetKey()
	{
		// Reads the key from row m_iCharNum of the unit table. GetName localizes it as is, and
		// GetDesc localizes it with "_DESC" appended.
		return ANativePlugIn.CSVStr(Const.CConst.eTABLE_UNIT, m_iCharNum, (int)Const.tblUNIT.eS_KEY);
	}

	public string GetName()
	{
		string szKey = GetKey();
		return Localization.Get(szKey);
	}

	public string GetDesc()
	{
		string szKey = GetKey();
		szKey += "_DESC";
		return Localization.Get(szKey);
	}

    public void UpdateNameNLevel(Color kColor)
    {
        m_kScrModel.SetNameNLevel(GetKey(), m_iLevel, kColor);
    }
	
	// Use this for initialization
	protected void Awake ()
	{
		m_fNextSpeechTime = UnityEngine.Random.Range(10, 30);
	}

	protected void Start()
	{
		// A state set before Start, for example by VInitLevel inside SetModel, is kept, and idle
		// is applied only when nothing was set.
		if (m_eCurAI == eAI.eAI_MAX)
		{
			SetAI(eAI.eAI_IDLE);
		}		
	}

	public void SetScale(float fScale)
	{
		transform.localScale = new Vector3(fScale, fScale, fScale);
		m_kScrModel.SetUIScale(fScale);
	}

    /// <summary>
    /// On the first call this runs VInitLevel. On later calls it destroys the previous model and
    /// skips level setup. The model's capsule is copied onto this object scaled by the model's x
    /// scale, so a radius of 0.5 at scale 2 becomes 1.0. The model's collider and rigidbody are
    /// then removed, leaving only the root's collider.
    /// </summary>
    public void SetModel(int iIndex, GameObject kObjModel, int iHPType, int iAttackAniCount)
    {
		// 이미 모델이 있다면 삭제
		bool bFirst = true;
		if (m_kObjModel)
		{
			Destroy(m_kObjModel);
			bFirst = false;
		}

		//공격 애니메이션 갯수
		m_iAttackAniCount	= iAttackAniCount;

        m_iIndex    = iIndex;

		// 모델 지정
        m_kObjModel = kObjModel;

		//모델스크립트 & 부모 지정
        m_kScrModel = m_kObjModel.GetComponent<ACharModel>();
        // The parent link is set before Initialize.
        m_kScrModel.SetParent( this );
		
		//모델 초기화
        m_kScrModel.Initialize(transform, iHPType);

		//효과 지점
		GameObject kEffectPointObj = AUnity3D.FindChildObject(m_kObjModel, "Effectpoint");
		// Without an "Effectpoint" child, the field keeps its earlier value.
		if (null != kEffectPointObj)
		{
			m_kTrmEffectPoint = kEffectPointObj.transform;
		}

		//여기서 리지드바디 지움
		Rigidbody kGoblinRd = kObjModel.GetComponent<Rigidbody>();
		DestroyImmediate(kGoblinRd);

		//컬리더 이동시킴
		CapsuleCollider kColModel = kObjModel.GetComponent<CapsuleCollider>();
		CapsuleCollider kColMain = gameObject.GetComponent<CapsuleCollider>();
		if (null == kColMain)
		{
			kColMain = gameObject.AddComponent<CapsuleCollider>();
		}

		kColMain.isTrigger	= false;
		kColMain.material	= kColModel.material;
		kColMain.direction	= kColModel.direction;
		kColMain.radius		= kColModel.radius * kObjModel.transform.localScale.x;
		kColMain.height		= kColModel.height * kObjModel.transform.localScale.x;
		Vector3 kPos = kColModel.center;
		// Only the y of the center is scaled; x and z are copied as they are.
		kPos.y *= kObjModel.transform.localScale.x;
		kColMain.center		= kPos;

		kColMain.enabled = true;

		DestroyImmediate(kColModel);

		// bFirst is false only when a previous model was replaced.
		if (bFirst)
		{
			VInitLevel();
		}
    }

	public IntPtr GetPtr()
    {
        return m_pkChar;
    }

	public void SetPtr(IntPtr pkChar)
    {
        m_pkChar = pkChar;
        if (pkChar == IntPtr.Zero)
	    {
		    m_kScrModel.gameObject.tag = "Untagged";
	    }
    }
	
	public void SetActive(bool bValue)
	{
		gameObject.SetActive(bValue);
	}

	/// <summary>
	/// Fades the alpha of every child renderer's material colour from 1 to 0 over fOutTime, one
	/// step per fixed update. It then moves the unit under the earth object, clears its floor,
	/// deactivates it and restores white.
	/// </summary>
	private IEnumerator HideCharacter(float fOutTime)
	{
		Renderer[] kRenders = gameObject.GetComponentsInChildren<Renderer>();
		if (kRenders != null)
		{
			Color kColor = Color.white;
			
			float fAccTime = 0.0f;
			float fLerp = 0.0f;
			do
			{
				// For example, with fOutTime 2 and 0.5 s elapsed, alpha is 1 - 0.25 = 0.75.
				fLerp = Mathf.Lerp(1.0f, 0.0f, (fAccTime / fOutTime));
				kColor.a = fLerp;
				for(int iR = 0; iR < kRenders.Length; ++iR)
				{
					kRenders[iR].material.color = kColor;
				}
				yield return new WaitForFixedUpdate();
				fAccTime += Time.deltaTime;
			} while(fAccTime < fOutTime);
		}
		else
		{
			yield return new WaitForSeconds(fOutTime);
		}

		transform.parent = AGameMain.ms_kObjEarth.transform;
		transform.localPosition = Vector3.zero;

        SetFloor(0, 0);			//사용하는 층 무효화
        SetActive(false);
		// Restoring opaque white means a reactivated unit is not drawn faded.
		if (kRenders != null)
		{
			for(int iR = 0; iR < kRenders.Length; ++iR)
			{
				kRenders[iR].material.color = Color.white;
			}
		}
	}
	
	public void HideToList( float fSecond )
	{
		// A coroutine cannot be started on an inactive object, so an already hidden unit is left
		// alone.
		if (gameObject.activeSelf)	//활성화 되어 있다면)
		{
			StartCoroutine(HideCharacter(fSecond));	//HideCharacter()루틴 시작)
		}
	}

	public AFloor GetFloor()
	{
		return AGameMain.instance.GetRuinsFloor(m_iRuinsNum1Base, m_iDepth1Base);
	}

   public void SetFloor(int iRuins, int iDepth)
   {
		m_iRuinsNum1Base	= iRuins;
		m_iDepth1Base		= iDepth;
   }

    public void SetVisibleHP( bool bVisible )
    {
        m_kScrModel.m_kObjUIRoot_HP.SetActive(bVisible);
    }

    /// <summary>
    /// An iMax of zero or less keeps the previous maximum. For example, VSetHP(30) after a maximum
    /// of 100 sets the slider to 30/100.
    /// </summary>
    public virtual void VSetHP(int iCur, int iMax = -1)
    {
        m_iCurHP = iCur;

        if (iMax > 0)
        {
            m_iMaxHP = iMax;
        }
        
        m_kScrModel.SetSliderValue(iCur, m_iMaxHP, 0);
    }

    /// <summary>
    /// In the attack state, iHP is the new HP of the character that GetChar returns for iProvoke,
    /// and this unit's own HP is untouched. In any other state, iHP is this unit's own HP.
    /// </summary>
    public void UpdateAI(int iAIType, int iHP, int iProvoke, IntPtr pvTarget)
    {
        //AI 변경
        SetAI((eAI)iAIType);

        //공격하는 상대방의 HP를 갱신
        if (m_eCurAI == eAI.eAI_ATTACK)
        {
            ACharBase kTarget = ACharManager.instance.GetChar(VGetType(), iProvoke);
            if (null != kTarget)
            {
                // Damage is measured before VSetHP overwrites the HP: going from 50 to 38 gives
                // 12. A heal or no change gives zero or less, so no number or effect appears.
                int iDamage = kTarget.m_iCurHP - iHP;
                kTarget.VSetHP(iHP);
    
				if (kTarget.transform.position.x < transform.position.x)
				{
					m_kObjModel.transform.localEulerAngles = ms_kDirLeft;
				}
				else
				{
					m_kObjModel.transform.localEulerAngles = ms_kDirRight;
				}

                if (iDamage > 0)
                {
					//텍스트 출력
                    AResManager.instance.CreateTextEffect(kTarget.transform.position, iDamage, 0);

					//몬스터면 불꽃 등 맞는 이펙트 
					GameObject kEffectObj = null;
					if (VGetType() == Const.UNIT.eMONSTER)
					{
						kEffectObj = AResManager.instance.CreateEffectObject(Const.EFFECT.eATK_MONSTER, true);
					}
					else
					{
						// The effect is chosen arithmetically from the weapon type: type 1 gives
						// effect value 5 and type 2 gives 6.
						int iWeapon = 5 + (m_iAttackType - 1);
						kEffectObj	= AResManager.instance.CreateEffectObject((Const.EFFECT)iWeapon, true);
					}
					if (null != kEffectObj)
					{
						Vector3 kNewPos = kTarget.transform.position;
						kEffectObj.transform.position = kNewPos;
					}
                }

			}

			// The integer Random.Range excludes its upper bound, so a count of 3 picks one of
			// Attack1 to Attack3.
			if (m_iAttackAniCount > 1)
			{
				//공격 모션 재생
				string szAni = "Attack" + UnityEngine.Random.Range(1, m_iAttackAniCount + 1).ToString();	//랜덤 하게 suffix 만들어줌!
				m_kScrModel.PlayAni(szAni, WrapMode.Once);
			}
			else
			{
				//공격 모션 재생
				m_kScrModel.PlayAni("Attack1", WrapMode.Once);
			}
		}

        //아니면 체력만 갱신
        else
        {
            VSetHP(iHP);
        }
    }

	/// <summary>
	/// Needs the target stored by VAttack and returns early without one. The effect is one of four
	/// consecutive values starting at eATK_MONSTER, placed at the target and moved back along z by
	/// 40% of the target's capsule radius; a radius of 0.5 gives a shift of 0.2.
	/// </summary>
	protected void CreateAttackEffect()
	{
		if (null == m_kTrmTarget)
		{
			return;
		}

		GameObject kEffectObj = null;

		int iRand = 0;
		if (m_eCurSkill == eSKILL.eNONE)
		{
			iRand = (int)Const.EFFECT.eATK_MONSTER + UnityEngine.Random.Range(0, 4);
		}
		else
		{
			iRand = (int)Const.EFFECT.eATK_MONSTER + UnityEngine.Random.Range(0, 4);
		}
		kEffectObj	= AResManager.instance.CreateEffectObject((Const.EFFECT)iRand, true);

		if (null != kEffectObj)
		{
			Vector3 kNewPos = m_kTrmTarget.transform.position;

			CapsuleCollider kTargetCol = m_kTrmTarget.GetComponentInChildren<CapsuleCollider>();
			if (null != kTargetCol)
			{
				kNewPos.z -= kTargetCol.radius * 0.4f;
			}

			kEffectObj.transform.position = kNewPos;
		}
	}

	/// <summary>
	/// Stores the target and the skill. For a skill, and only when kTrmThis carries an
	/// ACharMonster, it spawns the skill effect parented at that object's origin and shows the
	/// skill name in a bubble. It then switches to the attack state and plays an attack motion.
	/// </summary>
	public virtual void VAttack(Transform kTrmThis, Transform kTrmTarget, eSKILL eSkillType)
	{
		m_kTrmTarget = kTrmTarget;

		m_eCurSkill = eSkillType;
		if (m_eCurSkill != eSKILL.eNONE)
		{
			//스킬이라면 이펙트 생성하고. . 
			ACharBase kChar = kTrmThis.gameObject.GetComponent<ACharMonster>();

			if (null != kChar)
			{
				GameObject kEffectObj = null;
				switch (eSkillType)
				{
					case eSKILL.eDEC_ATK_POW:
						kEffectObj = AResManager.instance.CreateEffectObject(Const.EFFECT.eEarthquake, true);	//굉음 이펙트
						kEffectObj.transform.parent			= kTrmThis.transform;
						kEffectObj.transform.localPosition	= Vector3.zero;
						kChar.TextBoxToggle(AMainInstance.GetString("SKILL_EARTHQUAKE"));
						break;

					case eSKILL.eSTUN:
						kEffectObj = AResManager.instance.CreateEffectObject(Const.EFFECT.eLightning, true);	//번개 이펙트
						kEffectObj.transform.parent			= kTrmThis.transform;
						kEffectObj.transform.localPosition	= Vector3.zero;

						// The same skill shows a different name for monsters and for other units.
						if (kChar.m_eUnitType == Const.UNIT.eMONSTER)
						{
							kChar.TextBoxToggle(AMainInstance.GetString("SKILL_LIGHTNINGBOLT"));
						}
						else
						{
							kChar.TextBoxToggle(AMainInstance.GetString("SKILL_ELECTRICBOLT"));
						}
						break;

					case eSKILL.eDAMAGE:
						kEffectObj = AResManager.instance.CreateEffectObject(Const.EFFECT.eFire, true);		//화염 이펙트
						kEffectObj.transform.parent			= kTrmThis.transform;
						kEffectObj.transform.localPosition	= new Vector3(0, 0, 0);

						if (kChar.m_eUnitType == Const.UNIT.eMONSTER)
						{
							kChar.TextBoxToggle(AMainInstance.GetString("SKILL_FIREBALL"));
						}
						else
						{
							kChar.TextBoxToggle(AMainInstance.GetString("SKILL_HELLFIRE"));
						}
						break;
				}
			}
		}

		// AI상태 전환
		SetAI(eAI.eAI_ATTACK);

		//공격 모션 재생		
		if (m_iAttackAniCount > 1)
		{
			//공격 모션 재생
			string szAni = "Attack" + UnityEngine.Random.Range(1, m_iAttackAniCount + 1).ToString();	//랜덤 하게 suffix 만들어줌!
			m_kScrModel.PlayAni(szAni, WrapMode.Once, true);
		}
		else
		{
			//공격 모션 재생
			m_kScrModel.PlayAni("Attack1", WrapMode.Once, true);
		}
	}

    // 모션 등의 변화
	public void SetAI(eAI eAiType, bool bFirst = false)
	{
		// With bFirst set, the state is applied again even if unchanged, and the death sound is
		// not played.
		if (bFirst == false && m_eCurAI == eAiType)
			return;
		m_eCurAI = eAiType;

		// States without a case only update m_eCurAI, leaving animation and rotation alone.
		switch (eAiType)
		{
			case eAI.eAI_IDLE:
			case eAI.eAI_WAIT:
				m_kScrModel.PlayAni("Idle", WrapMode.Loop);
				m_kObjModel.transform.localEulerAngles = Vector3.zero;
				break;

			case eAI.eAI_DIE:
				m_kScrModel.PlayAni("Die", WrapMode.Once);
				m_kScrModel.HideUnitUIObject();
				m_kObjModel.transform.localEulerAngles = Vector3.zero;

				if (m_kScrModel.m_kScrChar.m_kEffectObj != null)
				{
					Destroy(m_kScrModel.m_kScrChar.m_kEffectObj);
				}
				if (!bFirst)
				{
					switch (VGetType())
					{
						case Const.UNIT.eMONSTER:
						{
							AMainInstance.Play3DSound(gameObject, AResManager.eAudioClip.eSND_MONSTER_DIE);
							break;
						}

						case Const.UNIT.eHERO:
						{
							AMainInstance.Play3DSound(gameObject, AResManager.eAudioClip.eSND_HERO_DIE);
							break;
						}
					}					
				}

				// Removing the iTween component on death halts any movement tween on this object.
				iTween kActive = gameObject.GetComponent<iTween>();
				if (null != kActive)
				{
					Destroy(kActive);
				}
				break;

			case eAI.eAI_VICTORY:
				m_kScrModel.HideUnitUIObject();
		        m_kScrModel.PlayQueuedAni("Cheer", WrapMode.Loop);
				break;
		}
	}

	public void TextBoxToggle(string stSpeech)
	{
		m_kScrModel.CreateTextBox(transform, stSpeech, m_eUnitType);
	}

	protected void FixedUpdate()
	{
		if(m_iCurHP > 0)
		{
			m_fElapsedTime += Time.fixedDeltaTime;		//마지막 말말하고 지난 시간 체크
			if(m_fElapsedTime >= m_fNextSpeechTime)		//경과시간이 정해진 시간보다 클때
			{
				m_fElapsedTime		= 0.0f;				//리셋
				string stSpeech		= string.Empty;

				switch (m_eUnitType)
				{
					case Const.UNIT.eWORKER:
						stSpeech	= AResManager.instance.GetSpeech(AResManager.eSpeechUnitType.eWorkerAll, AResManager.eSpeechType.eWHEN_ANYTIME);
						// Workers speak only from slot 1 and only while no iTween component is
						// moving them.
						if(string.Empty != stSpeech && m_iPosSlot == 1 && gameObject.GetComponent<iTween>() == null)
						{
							TextBoxToggle(stSpeech);
						}
						break;
		
					case Const.UNIT.eHERO:
						// The integer range gives 1 to 3, so one time in three a shared hero line
						// is chosen; otherwise the line is keyed by casting m_iCharNum.
						int iRandom = UnityEngine.Random.Range(1, 4);
						if (iRandom == 1)
						{
							stSpeech = AResManager.instance.GetSpeech(AResManager.eSpeechUnitType.eHeroAll, AResManager.eSpeechType.eWHEN_FIGHTTIME);
							// Only units in slots 1 and 4 show a bubble.
							if(string.Empty != stSpeech && (m_iPosSlot == 1 || m_iPosSlot == 4))
							{
								TextBoxToggle(stSpeech);
							}
						}
						else
						{
							stSpeech = AResManager.instance.GetSpeech((AResManager.eSpeechUnitType)m_iCharNum, AResManager.eSpeechType.eWHEN_FIGHTTIME);
							if(string.Empty != stSpeech && (m_iPosSlot == 1 || m_iPosSlot == 4))
							{
								TextBoxToggle(stSpeech);
							}
						}
						break;

					case Const.UNIT.eSOLDIER:
						int iRandomEtc = UnityEngine.Random.Range(1, 4);
						if (iRandomEtc == 1)
						{
							stSpeech = AResManager.instance.GetSpeech(AResManager.eSpeechUnitType.eUnitAll, AResManager.eSpeechType.eWHEN_FIGHTTIME);
							if(string.Empty != stSpeech && (m_iPosSlot == 1 || m_iPosSlot == 4))
							{
								TextBoxToggle(stSpeech);
							}
						}
						else
						{
							stSpeech = AResManager.instance.GetSpeech((AResManager.eSpeechUnitType)m_iCharNum, AResManager.eSpeechType.eWHEN_FIGHTTIME);
							if(string.Empty != stSpeech && (m_iPosSlot == 1 || m_iPosSlot == 4))
							{
								TextBoxToggle(stSpeech);
							}
						}
						break;

					case Const.UNIT.eMONSTER:
						if(flagMonFight == 1)
							stSpeech = AResManager.instance.GetSpeech(AResManager.eSpeechUnitType.eMonsterAll, AResManager.eSpeechType.eWHEN_ANYTIME);
						else if(flagMonFight == 2)
							stSpeech = AResManager.instance.GetSpeech(AResManager.eSpeechUnitType.eMonsterAll, AResManager.eSpeechType.eWHEN_FIGHTTIME);
						
						if(string.Empty != stSpeech)
						{
							TextBoxToggle(stSpeech);
						}
						break;

					case Const.UNIT.eBOSS:
						if(flagMonFight == 1)
							stSpeech = AResManager.instance.GetSpeech(AResManager.eSpeechUnitType.eBossAll, AResManager.eSpeechType.eWHEN_ANYTIME);
						else if(flagMonFight == 2)
							stSpeech = AResManager.instance.GetSpeech(AResManager.eSpeechUnitType.eBossAll, AResManager.eSpeechType.eWHEN_FIGHTTIME);

						if(string.Empty != stSpeech)
						{
							TextBoxToggle(stSpeech);
						}
						break;

					default:
						//스피치 없음
						break;	
				}

				// The delay is rolled again after every firing, even when nothing was said.
				m_fNextSpeechTime = UnityEngine.Random.Range(10, 30);	//다음 말하기는 10~30사이의 랜덤한 시간 후에
			}
		}

		// Death waits until the current motion has finished, and the eAI_DIE check makes this
		// block run once.
		if(m_iCurHP <= 0 && m_eCurAI != eAI.eAI_DIE && m_kScrModel.IsMotionOver())
		{
			SetAI(eAI.eAI_DIE);
			
			if (m_kScrModel.m_kObjUIRoot != null )
			{
				Destroy(m_kScrModel.m_kObjUIRoot);
			}

		    if (VGetType() == Const.UNIT.eMONSTER)
		    {
				// A monster's death calls CheersUnits for its own ruins and depth; other units
				// only hide their HP bar.
				ACharManager.instance.CheersUnits(m_iRuinsNum1Base, m_iDepth1Base);
					
				if(null != ATutorial.instance)
				{
					ATutorial.instance.WhenMonsterDie();
				}
		    }
		    else
		    {
				SetVisibleHP(false);
		    }
		}
	}

	/// <summary>
	/// Hands out model indices: each read of eLAYER_MODEL gives the next number, so the index a unit
	/// gets in SetModel names that unit alone and GetChar can find it again.
	/// </summary>
	public static class eLAYER
	{
		static int ms_iNextIndex = 0;
		public static int eLAYER_MODEL { get { return ++ms_iNextIndex; } }
	}

	/// <summary>
	/// The order matters: ACharGoblin uses (int)m_eCurAI to index its motion names, so the first
	/// six values map to Idle through Die.
	/// </summary>
	public enum eAI
	{
		eAI_IDLE = 0,
		eAI_MOVE,
		eAI_WAIT,
		eAI_WORK,
		eAI_REST,	//휴식
		eAI_DIE,	//죽음
		eAI_PROVOKE,
		eAI_MADNESS,	//폭주
		eAI_VICTORY,
		eAI_ATTACK_READY,
		eAI_ATTACK,
		eAI_MAX,
	}
};
