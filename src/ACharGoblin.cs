using UnityEngine;

public class ACharGoblin : ACharBase
{
	/// <summary>
	/// 1-based: used in the path name "way" plus m_iSeq and as m_kPosWorkers[m_iSeq - 1].
	/// </summary>
	public int					m_iSeq					= 1;	//연출한 Local순서. Level에 근거하지 않음.
	private float				m_fOnceMotionPlayTime	= 9999;		// 모션의 한 사이클 재생 시간
	private int					m_iMotionRepeat			= 0;	// 한번 재생 후 모션 재생 횟수
	private float				m_fTotalMotionPlayTime;		// 재생할 총 시간
	public AnimationState		m_kAnimStat				= null;	// 재생 중인 모션 스테이트 객체
	private string				m_stTweeningName		= null; //Tween Name

	private static string[] ms_szMotions = { "Idle", "Move", "Wait", "Work1", "Rest", "Die" };

	public override Const.UNIT VGetType()
	{
		return Const.UNIT.eWORKER;
	}

	// 재생 속도 조절
	public void SetAniSpeed(float fSpeed)
	{
		m_kAnimStat.speed = fSpeed;
	}

	// 애니메이션 갱신
	// bSwipe : 종료되는 Wait Motion에 Smash 모션을 추가해야 하는 경우 활성화
    private void UpdateMotion(bool bSwipe)
    {
        float fSpeed = 1.0f;
        // Valid only for the first six states. Later states fall outside ms_szMotions.
        string szMotionName = ms_szMotions[(int)m_eCurAI];
        
		if (bSwipe)
		{
			m_kScrModel.PlayAni("Smash", WrapMode.Once);
			// With bSwipe, Smash plays first and the state motion is queued after it. It plays
			// once if the goblin is dead.
			m_kAnimStat = m_kScrModel.GetComponent<Animation>().PlayQueued(szMotionName, QueueMode.CompleteOthers);
			m_kAnimStat.wrapMode = (m_iCurHP > 0) ? WrapMode.Loop : WrapMode.Once;
		}
		else
		{
			m_kScrModel.PlayAni(szMotionName, WrapMode.Loop);
			m_kAnimStat = m_kObjModel.GetComponent<Animation>()[szMotionName];
		    m_kAnimStat.wrapMode = WrapMode.Loop;
		}
		
        switch (m_eCurAI)
        {
            case eAI.eAI_WORK:
                // Higher levels dig faster. Level 1 gives 1.5 s per cycle and level 3 gives 1.0 s.
                // A 1.2 s clip at level 1 plays at speed 0.8.
                m_fOnceMotionPlayTime = 6.0f / ( m_iLevel + 3);
                 fSpeed = m_kAnimStat.clip.length / m_fOnceMotionPlayTime;
                break;
            default:
                //최초 애니메이션의 강제 재생 시간을 설정
                m_fOnceMotionPlayTime = m_kAnimStat.clip.length;
                break;
        }

        m_fTotalMotionPlayTime = m_fOnceMotionPlayTime;
        if (m_iMotionRepeat > 0)
            m_fTotalMotionPlayTime += m_fOnceMotionPlayTime * m_iMotionRepeat;
        if (bSwipe)
            m_fTotalMotionPlayTime += m_kObjModel.GetComponent<Animation>()["Smash"].clip.length;

		m_kAnimStat.speed = fSpeed;
		m_kScrModel.SetSliderValue(m_iCurHP, m_iMaxHP, 0);
    }

	// 에니메이션 설정값 초기화
	public override void VInitLevel()
	{ 
		// Set directly rather than through SetAI, so Idle is not played and the work motion comes
		// from UpdateMotion instead.
		m_eCurAI = eAI.eAI_WORK;
		m_iMotionRepeat = 0;

		UpdateMotion(false);
	}

	public override void VOnMotionWorkEvent()
	{ 
		GameObject effectObj = AResManager.instance.CreateEffectObject(Const.EFFECT.eMINE_SPARK, true);

		if (null != m_kTrmEffectPoint)
		{
			// Sparks fall back to the root position when the model has no Effectpoint.
			effectObj.transform.position = m_kTrmEffectPoint.position;
		}
		else
		{
			effectObj.transform.position = transform.position;
		}
	}

	// Use this for initialization
	void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		base.Start();
	}

	public void RunAway(bool bStart)
	{
		if (bStart)
		{
			m_kScrModel.PlayAni("Move", WrapMode.Loop);

			//이동 tween. runaway
			string szTargetPath = "way" + m_iSeq.ToString();
			Vector3[] path = iTweenPath.GetPath(szTargetPath);
			
			// 층 위치 오프셋 적용
			Vector3 vOffset = AGameMain.instance.GetFloorPos(m_iRuinsNum1Base, m_iDepth1Base);
			for (int i = 0; i < path.Length; ++i)
			{
				path[i] += vOffset;
			}

			// The tween is named so it can be stopped by name when the run ends.
			m_stTweeningName = string.Format("twG{0}_{1}_{2}", m_iRuinsNum1Base, m_iDepth1Base, m_iSeq);  //twG_1_2 : 1층 2번째 고블린" 별도로 지정하는 이유는 이거 중간에 끊야하기때문에
			iTween.MoveTo(gameObject, iTween.Hash("name", m_stTweeningName, "time", 3.0f ,"path", path, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop,"orienttopath", true, "movetopath", false, "oncomplete",  "OnCompletedTweening"));
		}
		else
		{
			iTween kTween = gameObject.GetComponent<iTween>();

			// A running tween finishes its current lap, and OnCompletedTweening then restores the
			// work spot. Without one, the goblin is stopped and reset at once.
			if (null != kTween)
				kTween.loopType = iTween.LoopType.none;
			else if (m_stTweeningName != null)
			{
				iTween.StopByName(gameObject, m_stTweeningName);
				ResetWorkPosition();
                // Gives 1 or 2, so Work1 or Work2.
                int iRand = UnityEngine.Random.Range(1, 3);			//Work 루틴 랜덤하게 돌기
                string szRand = "Work" + iRand.ToString();
				m_kScrModel.PlayAni(szRand, WrapMode.Loop);
			}
		}
	}

	// (Tweening 종료 시 콜백)
	void OnCompletedTweening()
    {
		iTween kTween = gameObject.GetComponent<iTween>();

		if (null != kTween && kTween.loopType == iTween.LoopType.none)
		{
			ResetWorkPosition();
			int iRand = UnityEngine.Random.Range(1, 3);			//Work 루틴 랜덤하게 돌기
			string szRand = "Work" + iRand.ToString();
			m_kScrModel.PlayAni(szRand, WrapMode.Loop);
		}
	}

	// 작업 위치 조정
	public void ResetWorkPosition()
	{
        transform.localPosition = Vector3.zero;			//트윈 지난거리 초기화. . 이거 안해주면 tween으로 이동된 위치에서부터 이동되니...까
		transform.position		= AGameMain.instance.GetFloorPos(m_iRuinsNum1Base, m_iDepth1Base) + ACharManager.instance.m_kPosWorkers[m_iSeq - 1].position;
		transform.localRotation = ACharManager.instance.m_kPosWorkers[m_iSeq - 1].rotation; //값 복사
		// Turns the goblin to face the opposite way from the slot's rotation.
		transform.Rotate(Vector3.up, 180.0f);
	}
}
