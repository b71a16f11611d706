/*
 * A character whose work-motion event spawns a spark effect, and whose SetMotion uses a coroutine
 * to play a motion after an optional delay. That motion can be followed by a slowed, looping Work
 * clip. Start calls the base Start and then VInitLevel, which does nothing here.
 */
using UnityEngine;
using System.Collections;

public class ACharOgre : ACharBase 
{    
    /// <summary>
    /// Seconds that one loop of the queued Work clip is stretched to, through speed = clip length /
    /// this value.
    /// </summary>
    float   m_fCatchTime    = 9999f;
    
    public override Const.UNIT VGetType() 
    {
        return Const.UNIT.eHERO;
    }
    
    public override void VInitLevel() 
    {
    }

    public override void VOnMotionWorkEvent() 
    {
        GameObject fxEffect = AResManager.instance.CreateEffectObject(Const.EFFECT.eMINE_SPARK, true);
        
        // The spark is placed at the effect point when one is set, otherwise at the character's
        // position.
        if( null != m_kTrmEffectPoint )
        {
            fxEffect.transform.position = m_kTrmEffectPoint.position;
        }
        else
        {
            fxEffect.transform.position = transform.position;
        }
    }
    
    private IEnumerator StartMotion(float fDelay, string stMotion, WrapMode eMode, bool bNextWork)
    {
        // With no positive delay, the motion starts in the coroutine's first step without waiting.
        if (fDelay > 0f)
        {
            yield return new WaitForSeconds(fDelay);
        }
        m_kObjModel.GetComponent<Animation>().Play(stMotion);
        
        m_kObjModel.GetComponent<Animation>().wrapMode = eMode;
        if (bNextWork)
        {
            AnimationState kAnimStat = m_kObjModel.GetComponent<Animation>().PlayQueued( "Work", QueueMode.CompleteOthers );
            kAnimStat.wrapMode = WrapMode.Loop;
            // A 2-second clip gets speed 2 / 9999, so one loop lasts 9999 seconds.
            float fAniSpeed = kAnimStat.clip.length / m_fCatchTime;
            kAnimStat.speed = fAniSpeed;
        }
    }
    
    public void SetMotion(float fDelay, string stMotion, WrapMode eMode, bool bNextWork = false)
    {
        StartCoroutine(StartMotion(fDelay, stMotion, eMode, bNextWork));
    }
    
    void Awake() 
    {
        base.Awake();
    }
    
    void Start () {
        base.Start();
        VInitLevel();
    }
}
