/*
 * Makes an idle monster roam on its own floor: FixedUpdate starts Wander once m_fNextAttackTime
 * has passed. Wander picks path way6 to way9, forward or reversed, shifts it by the floor position
 * and loops an iTween move along it. Attacking calls Wander(false), which makes the tween
 * non-looping so it stops at the path end, and puts off the next roam by 20 seconds. flagMonFight
 * is 1 while roaming and 2 once stopped.
 */
using UnityEngine;
using System.Collections.Generic;

public class ACharMonster : ACharBase
{
	bool m_bWander;
	string m_stTweeningName;
	/// <summary>
	/// Starting below zero means Time.time already exceeds it, so the first FixedUpdate begins
	/// wandering at once.
	/// </summary>
	float m_fNextAttackTime = -9.0f;

	/// <summary>
	/// 자신의 캐릭터 타입을 반환
	/// </summary>
	public override Const.UNIT VGetType()
	{
		return Const.UNIT.eMONSTER;
	}
	/// <summary>
	/// 레벨에 따라 몬스터별 능력치 수정
	/// </summary>
	public override void VInitLevel()
	{
	}
	/// <summary>
	/// 모션에 따른 이펙트 호출
	/// </summary>
	public override void VOnMotionWorkEvent()
	{
		// 몬스터는 스킬없이 무조건 타격
		CreateAttackEffect();
	}
	/// <summary>
	/// AI 수행
	/// </summary>
	public void Wander(bool bStart)
	{
		if (bStart)
		{
			m_bWander = true;
			flagMonFight = 1;
			m_kScrModel.PlayAni("Move", WrapMode.Loop, false);
			// The int overload excludes the upper bound, so iRnd is 6 to 9 and names way6 to way9.
			int iRnd = Random.Range(6, 10);
			string way = string.Format("way{0}", iRnd);
			Vector3[] path;
			if (Random.Range(0, 2) > 0)
			{
				path = iTweenPath.GetPath(way);
			}
			else
			{
				path = iTweenPath.GetPathReversed(way);
			}
			// floor 위치만큼 더해주기
			Vector3 vFloorPos = AGameMain.instance.GetFloorPos(m_iRuinsNum1Base, m_iDepth1Base);

			// path 에 더해주기
			for (int i=0; i<path.Length; ++i)
			{
				path[i] = path[i] + vFloorPos;
			}

			m_kScrModel.gameObject.transform.Rotate(Vector3.up, 180f);
			m_stTweeningName = string.Format("twM{0}_{1}_{2}", m_iRuinsNum1Base, m_iDepth1Base, iRnd);
			iTween.MoveTo(gameObject,
				iTween.Hash("name", m_stTweeningName,
					"time", 20, 
					"path", path,
					"easetype", iTween.EaseType.linear,
					"looptype", iTween.LoopType.loop,
					"orienttopath", true,
					"movetopath", false,
					"oncomplete", "OnCompletedTweening"));
			return;
		}
		if (m_bWander)
		{
			m_bWander = false;
			flagMonFight = 2;
			m_fNextAttackTime = Time.time + 20f;
			iTween tw = gameObject.GetComponent<iTween>();
			if (null != tw)
			{
				// Turning off looping lets the current pass finish, and its oncomplete then calls
				// OnCompletedTweening, which resets the monster.
				if (iTween.LoopType.none != tw.loopType)
				{
					tw.loopType = iTween.LoopType.none;
					tw.tweenArguments.Remove("orienttopath");
					tw.tweenArguments.Remove("looktarget");
					m_kScrModel.transform.localRotation = Quaternion.identity;
				}
			}
			else if (null != m_stTweeningName)
			{
				iTween.StopByName(gameObject, m_stTweeningName);
				ResetPosition();								
				m_kScrModel.PlayAni("Idle", WrapMode.Loop, false);
			}
		}
	}
	void OnCompletedTweening()
	{
		iTween tw = gameObject.GetComponent<iTween>();
		if (null != tw )
		{
			// This does nothing while the tween still loops, so it acts only after Wander(false)
			// has switched looping off.
			if (iTween.LoopType.none == tw.loopType)
			{
				// After a finished pass the next wander waits 10 seconds, not the 20 set when an
				// attack stops it.
				m_fNextAttackTime = Time.time + 10f;

				m_bWander = false;
				flagMonFight = 2;
				ResetPosition();
				m_kScrModel.PlayAni("Idle", WrapMode.Loop, false);
			}
		}
	}
	public void ResetPosition()
	{
		m_kScrModel.transform.localEulerAngles = ms_kDirBack;
		transform.localPosition = Vector3.zero;
		transform.position = AGameMain.instance.GetFloorPos(m_iRuinsNum1Base, m_iDepth1Base); // 캐릭터와 플로어는 항상 left bottom 구석
		m_kScrModel.transform.localRotation = Quaternion.identity;
	}
	public override void VAttack(Transform kTrmThis, Transform kTrmTarget, eSKILL eSkillType)
	{
		Wander(false);
		m_fNextAttackTime = Time.time + 20f;
		base.VAttack(kTrmThis, kTrmTarget, eSkillType);
	}
	void FixedUpdate()
	{
		base.FixedUpdate();
		if (false == m_bWander)
		{
			if (Time.time > m_fNextAttackTime)
			{
				Wander(true);
			}
		}
	}
}
