/*
 * Drives one ruins button: Init binds it either to a ruins object from the game main or, for a
 * non-positive number, to a bare button number with no ruins. The click handlers turn that binding
 * into native plug-in actions, expedition price refreshes or cash notices, and four of the six
 * read m_kRuins without a null check.
 */
using UnityEngine;

public class AUI_BtnBattle : MonoBehaviour {
	/// <summary>
	/// Holds the absolute value of a non-positive Init argument, so -2 becomes 2, or else the
	/// positive ruins number itself.
	/// </summary>
	int					m_iButtonNum;
	public 	ARuins		m_kRuins;

	public ARuins Init(int iRuinsNum) {
		if (iRuinsNum <= 0) {
			// 새유닛 트레이닝 버튼의 경우 maintance에서 정보를 가져오지 못한다. 음수로 넘어온 값을 기억해둔다.
			m_iButtonNum = System.Math.Abs(iRuinsNum);
			m_kRuins = null;
			return null;
		} else {
			m_iButtonNum = iRuinsNum;

			if (null == m_kRuins) {
				// 실제 클릭하는 시점에 데이터를 받아올 수 있기 때문에, null일때만 체크한다.
				m_kRuins =  AGameMain.instance.GetRuins(iRuinsNum);				
			}
			return m_kRuins;
		}
	} // Init()


	public void	onClickInsert() {
		AFloor kFloor = AGameMain.instance.GetSelectedFloor();
		if (null == kFloor) {
			// 선택된게 없다.
			return;
		}
		// 올라오는중이 아니면 성공.
		int iResult = ANativePlugIn.Action((int)Const.ACTION.eUNIT_TO_FLOOR, kFloor.m_iRuinsNum1Base, kFloor.m_iDepth1Base, (System.IntPtr)m_kRuins.m_iRuinsNum1Base);
		if (0 > iResult) {
			if (-1 == iResult) {
				// A result of exactly -1 shows a top message for ruins 3 and 6 only and returns
				// silently for others.
				if (3 == m_kRuins.m_iRuinsNum1Base || 
					6 == m_kRuins.m_iRuinsNum1Base) {
					AUI_Game.instance.m_kUI_Top.TopInfoString(AMainInstance.GetString("UI_TOP_DESC3"));
				}
				return;
			}
			// Other negative results are negated and split into a ruins part and a floor part.
			int iRuinsNum = AGameMain.GetRuinsNum(-iResult);
			int iFloorNum = AGameMain.GetFloorNum(-iResult);
			if (0 == iFloorNum) {
				AUI_Game.instance.m_kUI_Top.TopInfoString(AMainInstance.GetString("UI_POP_HEROHPFULL"));
			}
			if (0 != iRuinsNum && 0 != iFloorNum) {
				AUI_Game.instance.Notice_CashCheck(12, iRuinsNum, iFloorNum, 0);
			}
		}
	}

	public void	onClickExpeditionPlus() {
		// 여러번 여기로 들어와 계산을 그만큼 하지않도록..
		if (m_kRuins != null) {
			// Subtracting one turns the 1-based ruins number into the index this refresh takes;
			// the bare button number below goes unchanged.
			AUI_Game.instance.m_kWND_ExpeditionInfo.RatePriceRefresh(m_kRuins.m_iRuinsNum1Base - 1, true);	
		}
		else {
			int 		iCount	 =	AUI_Game.instance.m_kWND_ExpeditionInfo.RatePriceRefresh(m_iButtonNum ,true);
			ARepeatButton[]	kObjs	=	this.gameObject.GetComponentsInChildren<ARepeatButton>();

			// Repeats speed up as the returned count grows: a count of 4 gives 0.3 - 0.1 = 0.2 s,
			// and 11 or more hits the 0.025 s floor.
			float 	fInterval = 0.3f - iCount * 0.025f;
			if (fInterval < 0.025) {
				fInterval = 0.025f;
			}
			for (int i = 0 ; i < kObjs.Length ; ++i) {
				kObjs[i].SetInterval(fInterval);
			}
		}
	}
	public void	onClickExpeditionMinus() {
		if (m_kRuins != null) {				
			AUI_Game.instance.m_kWND_ExpeditionInfo.RatePriceRefresh(m_kRuins.m_iRuinsNum1Base - 1, false);
		}
		else {
			int 		iCount	 =	AUI_Game.instance.m_kWND_ExpeditionInfo.RatePriceRefresh(m_iButtonNum, false);
			ARepeatButton[]	kObjs	=	this.gameObject.GetComponentsInChildren<ARepeatButton>();

			float 	fInterval = 0.3f - iCount * 0.025f;
			if (fInterval < 0.025) {
				fInterval = 0.025f;
			}
			for (int i = 0 ; i < kObjs.Length ; ++i) {
				kObjs[i].SetInterval(fInterval);
			}
		}
	}

	public void		onClickInfo() {		
		m_kRuins.TrainNewUnit();
	}

	public void	DoFinish() {
		int	iSec = 0;
		System.DateTime	kNow = System.DateTime.Now;
		// The end time is pushed back by each queued unit after the current one: ending 30 s from
		// now with 3 units of 60 s gives 30 + 120 = 150 s. With none training iSec stays 0.
		if (0 < m_kRuins.m_iTrainingUnitCount) {
			// 트레이닝 중인 유니트가 있다면,
			kNow = m_kRuins.m_kEndTrainTime;
			int	iExtraSec = m_kRuins.m_iTrainUnitTime * (m_kRuins.m_iTrainingUnitCount - 1);
			if (0 < iExtraSec) {
				kNow = kNow.AddSeconds(iExtraSec);
			}
			System.TimeSpan	kDuration = kNow - System.DateTime.Now;
			iSec = (int)kDuration.TotalSeconds;
		}
		// Heroes spend cash to recover and others to train; only the train result is checked.
		if (m_kRuins.IsHero()) {
			ANativePlugIn.Action((int)Const.ACTION.eUSE_CASH_TO_RECOVER, m_kRuins.m_iRuinsNum1Base, iSec, (System.IntPtr)0);
		}
		else {
			int		iResult = ANativePlugIn.Action((int)Const.ACTION.eUSE_CASH_TO_TRAIN, m_kRuins.m_iRuinsNum1Base, iSec, (System.IntPtr)0);
			if (ANativePlugIn.eRESULT_CASHLESS == iResult) {
				// 인벤토리 부족.
				AUI_Game.instance.Notice_CashCheck(ANativePlugIn.eRESULT_CASHLESS, 0, 0, 0);
			}
			if (0 < iResult && null != ATutorial.instance) {
				ATutorial.instance.WhenClickCashTrainUnit(m_kRuins.m_iRuinsNum1Base);
			}
		}
	} // DoFinish()

	public void	onClickFinish() {
		AUI_Game.instance.Notice_CashCheck(1, m_kRuins.m_iRuinsNum1Base, 0, 0);
	}
} // Class: AUI_BtnBattle
