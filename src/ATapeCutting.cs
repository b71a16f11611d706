/*
 * Shows a ribbon-cutting effect on a ruins floor. SetVisible places it on the floor above the
 * highest one reached and plays the opening clip. CutTapes, once a native action check returns
 * above zero, starts ShowFanfare. ShowFanfare plays the cut clip and victory sound, waits for the
 * trumpet animators to finish, then hides the object. It then reports the cut, deletes that
 * floor's units, resets the ruins UI, and may show a rating dialog or a cash notice.
 * m_bFanfareVisible blocks a second cut while this runs, and SetVisible(true) clears it.
 */
using UnityEngine;
using System.Collections;

public class ATapeCutting : MonoBehaviour 
{
	private bool	m_bVisible = false;
	private bool	m_bFanfareVisible = false;
	


	void Start() 
	{
		gameObject.layer		= 10;	// Fx
		gameObject.tag			= "tape";
	}
	
	
	private IEnumerator ShowFanfare(int iRuinsNum1Base, int iFloorNum)
	{
		m_bFanfareVisible = true;
		

		for( int iC=0; iC<transform.childCount; iC++ )
		{
			Transform child = transform.GetChild(iC);
			if( child.name == "Trumpet" )
			{
				child.gameObject.SetActive(true);
			}
			else if( child.name == "Tapecut" )
			{
			child.GetComponent<Animation>().Play("Tapecut");
				AMainInstance.Play2DSound(AResManager.eAudioClip.eSND_VICTORY, false);
			}
		}
	
		Animator[] kAnims	= transform.GetComponentsInChildren<Animator>(true);
		// Polls once per frame and counts each Trumpet animator that has any layer with
		// normalizedTime below 1. The loop ends when that count is zero, so with no Trumpet
		// animators it ends at once.
		while( true )
		{
			int iCount		= 0;
			foreach( Animator kAni in kAnims )
			{
				if( kAni.gameObject.name == "Trumpet" )
				{
					for( int iL=0; iL<kAni.layerCount; iL++ )
					{
						if( kAni.GetCurrentAnimatorStateInfo(iL).normalizedTime < 1.0f )	// 재생되고 있는 중이면
						{
							iCount++;
							break;
						}
					}
				}
			}

			if( iCount <= 0 )
				break;

			yield return null;
		}

		for( int iC=0; iC<transform.childCount; iC++ )
		{
			Transform child	= transform.GetChild(iC);
			if( child.name == "Trumpet" )
			{
				child.gameObject.SetActive(false);
			}
		}
		
		m_bFanfareVisible	= false;
		// No yield follows, so the remaining steps still run in this same step after the object is
		// deactivated.
		gameObject.SetActive(false);


		if( ANativePlugIn.Action((int)Const.ACTION.eCUT_TAPE, iRuinsNum1Base
						, 1, (System.IntPtr)0) > 0 )
		{
			
		}	// End if( ANativePlugIn.Action((int)Const.ACTION.eCUT_TAPE, iRuinsNum1Base, 1, (System.IntPtr)0) > 0 )

			
		//=====================================================
		// AI 영역 삭제
		ACharManager.instance.DeleteUnits(iRuinsNum1Base, iFloorNum);
			
		//=====================================================
		
			bool bSkipADs	= false;
		
		
		// 유적지 ui 리셋
		AGameMain.instance.ResetRuinsUI(iRuinsNum1Base, true);


		
		// 앱 평가 요청
		if( iRuinsNum1Base >= 2 )
		{
			bSkipADs	= AMainInstance.instance.ShowAppRateDialog();
		}
		
		
		
		
		if( null != ATutorial.instance ) // 튜토리얼과 특정 유적지의 끼어드는 광고 방지
		{
			ATutorial.instance.WhenClickVictory();
			bSkipADs= true;
		}
		
		if(!bSkipADs)
		{
			// Rebuilds a tick count from two ints. The low half goes through uint so a negative
			// value such as -1 becomes 4294967295 instead of filling the high 32 bits with ones.
			long lPrev			= (uint)AMainInstance.ms_iADLastTime_2;
			lPrev				|= ((long)AMainInstance.ms_iADLastTime_1 << 32);
			
			long lNow			= System.DateTime.Now.Ticks ;
			long lTime			= lNow-lPrev;
			System.TimeSpan span= new System.TimeSpan(lTime);
			
			Debug.Log("spanValue.Minutes : " + (int)span.TotalMinutes);
		
			
			//=====================================================
			if(span.TotalMinutes >= 4 &&
				null == ATutorial.instance&&
				AUM_Ads.instance.IsAdvertismentReady()	)
			{
				// The integer Random.Range excludes its maximum, so this yields 1 to 99, and 40 of
				// those 99 values pass.
				int iRandomValue	= Random.Range(1, 100);
				if( iRandomValue <= 40 )
				{
				
					// With the exclusive maximum this is always 1.
					int		iAmount			= Random.Range(1, 2);
					AUI_Game.instance.Notice_CashCheck(
							101,
							iAmount,
							0,
							0
							);
				
				}
			}
		
		}
		
		
		//=====================================================
	}	// End IEnumerator ShowFanfare() 

	public void CutTapes(int iRuinsNum1Base, int iFloorNum)
	{
		// Ignored while a fanfare is running; the native action is queried here with 0, and
		// ShowFanfare sends it with 1 after hiding.
		if(!m_bFanfareVisible)
		{
		if( ANativePlugIn.Action((int)Const.ACTION.eCUT_TAPE, iRuinsNum1Base
			, 0, (System.IntPtr)0) > 0 )
		{
			StartCoroutine( ShowFanfare(iRuinsNum1Base, iFloorNum) );
		}
		}
	}
	
	

	
	public void SetVisible(int iRuinsNum1Base, bool bVisible)
	{
		if( bVisible )
		{
			// A repeated show does nothing, while hiding always runs.
			if( m_bVisible ) return;
			m_bVisible	= true;
			
			Transform kParent		= transform.parent;
			int iFloorNum			= AGameMain.instance.GetRuinsMaxKM(iRuinsNum1Base) +1;	// 최상층에 붙는다.
			AFloor kFloor			= AGameMain.instance.GetRuinsFloor(iRuinsNum1Base, iFloorNum);
			if( kFloor )
			{
				// Parenting to the floor and zeroing localPosition puts the tape at the floor's
				// origin; the parent setter keeps world position, so restoring kParent leaves it
				// there.
				transform.parent		= kFloor.transform;
				transform.localPosition	= Vector3.zero;
				
				
				transform.parent		= kParent;
				
				kFloor.SetOpenState(true);
			}
			
			
			gameObject.SetActive(true);
			for( int iC=0; iC<transform.childCount; iC++ )
			{
				Transform child = transform.GetChild(iC);
				if( child.name == "Trumpet" )
				{
					child.gameObject.SetActive(false);
				}
				else if( child.name == "Tapecut" )
				{
					child.GetComponent<Animation>().Play("Tapecut_open");
				}
			}
			
			m_bFanfareVisible	= false;
		}
		else
		{
			m_bVisible	= false;
			
			gameObject.SetActive(false);
		}
		
	}	// End public void SetVisible(int iRuinsNum1Base, bool bVisible)

}	// End public class ATapeCutting : MonoBehaviour 
