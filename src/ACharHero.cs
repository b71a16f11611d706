/*
 * Hero unit that does no level setup, turns motion events into attack effects on its current
 * target, and copies every HP update into its ruins' hero HP fields.
 */
using UnityEngine;

public class ACharHero : ACharBase
{
	public ARuins m_kUnitBaseRuins;

	public override Const.UNIT VGetType()
	{
		return Const.UNIT.eHERO;
	}

	public override void VInitLevel()
	{
		// 히어로 캐릭터는 초기화 X
	}

	public override void VOnMotionWorkEvent()
	{
		CreateAttackEffect();
	}

	public override void VSetHP(int iCur, int iMax = -1)
	{
		base.VSetHP(iCur, iMax);

		//슬롯에서 HP갱신
		if (null != m_kUnitBaseRuins)
		{
			m_kUnitBaseRuins.m_iHeroCurHP	= iCur;
			m_kUnitBaseRuins.m_iHeroMaxHP	= m_iMaxHP;
		}
	}

	// Use this for initialization
	void Start()
	{
	}

    void FixedUpdate()
    {
        base.FixedUpdate();
    }
}
