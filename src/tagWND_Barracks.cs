/*
 * Runs a barracks popup with seven fixed character rows, each tied to one ruins entry. Init finds
 * every row's widgets by scene path, makes sure each row has an AUI_BtnBattle, and sends close
 * clicks to the parent's AUI_Game. Show wires the click handlers only once, because the guard flag
 * is static. After that, each call to Show resets which widgets are visible. Refresh then updates
 * trained counts, training progress, finish cost and hero HP, but only while the window is active.
 * The order must be Init, then Show; Refresh does nothing before Show has run.
 */
using UnityEngine;

public class tagWND_Barracks : tagWND_BASE
{
	public UIButton		m_kBtnClose;
	/// <summary>
	/// In every seven-element array, index i is the row object Btn_Char{i}, and Show maps that row
	/// to ruins number i + 1.
	/// </summary>
	public UIButton[]       m_kBtnChar = new UIButton[7];
	public UIButton[]	m_kBtnCharInfo = new UIButton[7];
	public UIButton[]	m_kBtnFinishs = new UIButton[7];
	private UILabel[]	m_kLabelCharAmounts = new UILabel[7];
	private UISprite[]      m_kSprCharPics = new UISprite[7];
	private UISlider[]	m_kBarCharCreateHP = new UISlider[7];
	private UILabel[]	m_kLabelCharCreateAmounts = new UILabel[7];
	private UILabel[]	m_kLabelFinishCash = new UILabel[7];
	/// <summary>
	/// Show fills these only for non-hero rows, so a null entry marks a row with no repeat buttons.
	/// </summary>
	private ARepeatButton[] m_kRPButtons1 = new ARepeatButton[7];
	private ARepeatButton[] m_kRPButtons2 = new ARepeatButton[7];
	
	public AUI_BtnBattle[] m_kComs = new AUI_BtnBattle[7];
	
	Color		m_kDarkGray = new Color( 0.35f, 0.35f, 0.35f, 1.0f);
	
	/// <summary>
	/// The name can be a slash path, as the Btn_Finish/Lbl_FinishCash lookup uses. A missing child
	/// gives default(T), which is null here, and that is why some of these widgets are null-checked
	/// later.
	/// </summary>
	T   GetChildWidget<T>(Transform kParent, string stName)
	{
		Transform kTransform = kParent.FindChild( stName);
		if( null != kTransform)
			return kTransform.GetComponent<T>();
		return default(T);
	}
	
	public tagWND_BASE	Init( GameObject kObjParent)
	{
		m_kObjRoot = GameObject.Find("UI/Popup_Barracks");
		for( int i = 0; i < 7; i++)
		{
			string stPath = string.Format("UI/Popup_Barracks/Spt_AchieveCase/ScrollView/UIGrid/Btn_Char{0}", i);
			// GameObject.Find returns only active objects, so each row must be active in the scene
			// when Init runs.
			m_kBtnChar[i] = GameObject.Find( stPath).GetComponent<UIButton>();
			m_kBtnCharInfo[i] = GetChildWidget<UIButton>( m_kBtnChar[i].transform, "Btn_CharInfo");
			m_kBtnFinishs[i] = GetChildWidget<UIButton>( m_kBtnChar[i].transform, "Btn_Finish");
			m_kLabelCharAmounts[i] = GetChildWidget<UILabel>( m_kBtnChar[i].transform, "Lbl_CharAmount");
			m_kSprCharPics[i] = GetChildWidget<UISprite>( m_kBtnChar[i].transform, "Spt_CharPic");
			m_kBarCharCreateHP[i] = GetChildWidget<UISlider>( m_kBtnChar[i].transform, "Bar_CrrCreate");
			m_kLabelCharCreateAmounts[i] = GetChildWidget<UILabel>( m_kBtnChar[i].transform, "Lbl_CreateAmount");
			m_kLabelFinishCash[i] = GetChildWidget<UILabel>( m_kBtnChar[i].transform, "Btn_Finish/Lbl_FinishCash");
		}
		
		for( int i = 0; i < 7; i++)
		{
			// An AUI_BtnBattle already on the row is reused instead of a second one being added.
			m_kComs[i] = m_kBtnChar[i].gameObject.GetComponent<AUI_BtnBattle>();
			if( null == m_kComs[i])
				m_kComs[i] = m_kBtnChar[i].gameObject.AddComponent<AUI_BtnBattle>();
		}
		m_kBtnClose = GameObject.Find("UI/Popup_Barracks/BtnClose").GetComponent<UIButton>();
		// The close button calls ClickCloseSelfOnly on the parent's AUI_Game and passes this
		// window as its one argument.
		EventDelegate kDelegate = new EventDelegate( kObjParent.GetComponent<AUI_Game>(), "ClickCloseSelfOnly");
		kDelegate.parameters[0] = new EventDelegate.Parameter();
		kDelegate.parameters[0].value = this;
		EventDelegate.Add( m_kBtnClose.onClick, kDelegate);
		return this;
	}
	
	public	AUI_BtnBattle   GetButtonCom( int iIndex)
	{
		return m_kComs[iIndex];
	}

	public	string		GetFinishCrystalCount( int iIndex)
	{
		return m_kLabelFinishCash[iIndex].text;
	}
	
	/// <summary>
	/// This flag is static, so the wiring block below runs once for all instances, not once per
	/// window.
	/// </summary>
	static bool ms_bInit = false;
	
	public void Show()
	{
		if( false == ms_bInit)
		{
			ms_bInit = true;
			for( int i = 0; i < 7; i++)
			{
				ARuins kRuins = AGameMain.instance.GetRuins(i + 1);
				//name -> icon
				m_kComs[i].Init(kRuins.m_iRuinsNum1Base);
				// The sprite name comes from m_kComs[i].m_kRuins, which is read right after Init
				// on the same component.
				m_kSprCharPics[i].spriteName = m_kComs[i].m_kRuins.m_stUnitKey;

				EventDelegate kDelegateA = new EventDelegate( m_kComs[i], "onClickInsert");
				EventDelegate kDelegateB = new EventDelegate( m_kComs[i], "onClickInfo");
				EventDelegate.Add( m_kBtnChar[i].onClick, kDelegateA);
				EventDelegate.Add( m_kBtnCharInfo[i].onClick, kDelegateB);

				// Hero rows lose any repeat-button components. Other rows get the finish button
				// wired and repeat buttons added. Both repeat buttons target the row button's
				// object, so the info repeat also reaches onClickInfo on the row's AUI_BtnBattle.
				ARepeatButton kRP1 = m_kBtnChar[i].gameObject.GetComponent<ARepeatButton>();
				ARepeatButton kRP2 = m_kBtnCharInfo[i].gameObject.GetComponent<ARepeatButton>();
				if( kRuins.m_iUnitType == (int)ERuinsType.HERO)
				{
					if( null != kRP1)	Object.Destroy(kRP1);
					if( null != kRP2)	Object.Destroy(kRP2);	
				}
				else
				{
					EventDelegate kDelegateC = new EventDelegate( m_kComs[i], "onClickFinish");
					EventDelegate.Add( m_kBtnFinishs[i].onClick, kDelegateC);

					if( null == kRP1) kRP1 = m_kBtnChar[i].gameObject.AddComponent<ARepeatButton>();
					kRP1.m_kObjTarget	= m_kBtnChar[i].gameObject;
					kRP1.m_stCallBack	= "onClickInsert";
					if( null == kRP2) kRP2 = m_kBtnCharInfo[i].gameObject.AddComponent<ARepeatButton>();
					kRP2.m_kObjTarget	= m_kBtnChar[i].gameObject;
					kRP2.m_stCallBack	= "onClickInfo";
					m_kRPButtons1[i] = kRP1;
					m_kRPButtons2[i] = kRP2;
				}
			}
		}
		
		// This runs on every Show. A row is clickable and shows its info button only when its
		// ruins has m_iCompletedKm > 0. The progress widgets start hidden until Refresh decides.
		for( int i = 0; i < 7; i++)
		{
			var kRuins = AGameMain.instance.GetRuins(i + 1);
			if( kRuins.m_iCompletedKm > 0)
			{
				m_kBtnChar[i].state = UIButtonColor.State.Normal;
				m_kBtnChar[i].enabled = true;
				NGUITools.SetActiveSelf( m_kBtnCharInfo[i].gameObject, true);
			}
			else
			{
				m_kBtnChar[i].state = UIButtonColor.State.Disabled;
				m_kBtnChar[i].enabled = false;
				NGUITools.SetActiveSelf( m_kBtnCharInfo[i].gameObject, false);
			}
			
			NGUITools.SetActiveSelf( m_kBarCharCreateHP[i].gameObject, false);
			// Only the create-amount label is checked. Rows that lack it skip hiding the amount
			// label and the finish button here.
			if( null != m_kLabelCharCreateAmounts[i])
			{
				NGUITools.SetActiveSelf( m_kLabelCharAmounts[i].gameObject, false);
				NGUITools.SetActiveSelf( m_kLabelCharCreateAmounts[i].gameObject, false);
				NGUITools.SetActiveSelf( m_kBtnFinishs[i].gameObject, false);
			}
			
			if( null != m_kRPButtons1[i])
			{
				m_kRPButtons1[i].OnShow();
				m_kRPButtons2[i].OnShow();
			}
		}
		
		// 창 활성화
		VSetActive( true);
	}
	
	public void	Refresh()
	{
		if( false == m_kObjRoot.activeSelf || false == ms_bInit)
			return;
		
		for( int i = 0; i < 7; i++)
		{
			int iMaxUnitNum = m_kComs[i].m_kRuins.GetMaxUnitCount();
			int iTrained = m_kComs[i].m_kRuins.m_iTrainedUnitCount;
			int iTraining = m_kComs[i].m_kRuins.m_iTrainingUnitCount;
			// Equality is tested, not >=. For example, with a max of 10, 7 trained and 3 training,
			// the info button is disabled.
			if( iTrained + iTraining == iMaxUnitNum)
			{
				m_kBtnCharInfo[i].state = UIButtonColor.State.Disabled;
				m_kBtnCharInfo[i].enabled = false;
			}
			else
			{
				m_kBtnCharInfo[i].state = UIButtonColor.State.Normal;
				m_kBtnCharInfo[i].enabled = true;
			}
		}

		for( int i = 0; i < 7; i++)
		{
			// Rows with a create-amount label show training state. Rows without one fall to the
			// hero HP bar, but only after some completed km.
			if( null != m_kLabelCharCreateAmounts[i])
			{
				int iTrained = m_kComs[i].m_kRuins.m_iTrainedUnitCount;
				if( iTrained > 0)
				{
					NGUITools.SetActiveSelf( m_kLabelCharAmounts[i].gameObject, true);

					int iMaxUnit = m_kComs[i].m_kRuins.GetMaxUnitCount();
					m_kLabelCharAmounts[i].text = string.Format( "{0}/{1}", iTrained, iMaxUnit);
				}
				else
					NGUITools.SetActiveSelf( m_kLabelCharAmounts[i].gameObject, false);
				
				int iTraining = m_kComs[i].m_kRuins.m_iTrainingUnitCount;
				if( iTraining > 0)
				{
					// The label, bar and finish button are switched on only when the label was
					// hidden. This means the switch happens when training starts, not on every
					// refresh.
					if( false == m_kLabelCharCreateAmounts[i].gameObject.activeSelf)
					{
						NGUITools.SetActiveSelf( m_kLabelCharCreateAmounts[i].gameObject, true);
						NGUITools.SetActiveSelf( m_kBarCharCreateHP[i].gameObject, true);
						if( null != m_kBtnFinishs[i])
							NGUITools.SetActiveSelf( m_kBtnFinishs[i].gameObject, true);
					}
					m_kLabelCharCreateAmounts[i].text = string.Format( "+{0}", iTraining);

					System.TimeSpan kTime = m_kComs[i].m_kRuins.m_kEndTrainTime - System.DateTime.Now;
					int iSec = (int)kTime.TotalSeconds;
					// The bar tracks only the unit currently in training. For example, with 15 s
					// left of a 60 s unit, the value is 1 - 15/60 = 0.75.
					m_kBarCharCreateHP[i].value = 1.0f - (float)(kTime.TotalSeconds / (float)m_kComs[i].m_kRuins.m_iTrainUnitTime);
					
					// Each queued unit after the current one adds a full unit time. For example, 3
					// in training with 15 s left and a 60 s unit time gives 15 + 2*60 = 135 s,
					// which goes to RefreshCashUseButton.
					if( iTraining > 1)
						iSec += (iTraining - 1) * m_kComs[i].m_kRuins.m_iTrainUnitTime;

					// continue skips only the finish label for this row. Any later rows are still
					// processed.
					if( m_kLabelFinishCash[i]	== null)	continue;
					bool	bFinish = AUI_Game.instance.RefreshCashUseButton( m_kLabelFinishCash[i], iSec);
					NGUITools.SetActiveSelf( m_kLabelFinishCash[i].gameObject, bFinish);
				}
				else
				{
					NGUITools.SetActiveSelf( m_kLabelCharCreateAmounts[i].gameObject, false);
					NGUITools.SetActiveSelf( m_kBarCharCreateHP[i].gameObject, false);
					if( null != m_kBtnFinishs[i])
						NGUITools.SetActiveSelf( m_kBtnFinishs[i].gameObject, false);
				}
			}
			else if( m_kComs[i].m_kRuins.m_iCompletedKm > 0)
			{
				if( false == m_kBarCharCreateHP[i].gameObject.activeSelf)
				{
					NGUITools.SetActiveSelf( m_kBarCharCreateHP[i].gameObject, true);
				}
				// The bar shows the hero's HP ratio. For example, 30 of 120 HP gives 0.25.
				m_kBarCharCreateHP[i].value = (float)m_kComs[i].m_kRuins.m_iHeroCurHP / (float)m_kComs[i].m_kRuins.m_iHeroMaxHP;
			}
		}
	}
}
