/*
 * Builds the game screen's windows and routes their buttons and notices. Awake gives every window
 * object its widgets from the UI root and binds HUD and popup buttons by method name to this
 * component's public handlers. It then hides each popup. Update redraws the top bar and the floor,
 * camp, unlock and camps-list windows every frame, and Escape toggles the quit window. A caller
 * opens a notice with Notice_CashCheck and a type number. The notice's OK comes back to
 * Notice_CashCheck_Suc, which acts on that type and may open a further window or notice.
 */
using UnityEngine;
using System;

/// <summary>
/// The game's UI on the UI root: builds every window once with its Init, wires the HUD buttons,
/// shows and hides windows, and owns the handlers that the windows' EventDelegates name, most of
/// which hand on to the window that owns the work.
/// </summary>
public class AUI_Game : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and null before it; the static roots below are filled at the same time.
	/// </summary>
	public static AUI_Game		instance	= null;
	public static GameObject	kRootUI;
	/// <summary>
	/// GameObject.Find only returns active objects, so this is null if UI/UnitUI is inactive when
	/// Awake runs.
	/// </summary>
	public static GameObject	kRootUnitUI;

	/// <summary>
	/// The top and bottom bars are left out of m_kPopups, so neither Awake nor ClickCloseWindow
	/// hides them.
	/// </summary>
	public tagUI_Top				m_kUI_Top;
	public tagUI_Bottom				m_kUI_Bottom;
	public tagUI_FloorInfo			m_kUI_FloorMenu			= new tagUI_FloorInfo();
	public tagWND_ArtefactInfo		m_kUI_RuinsMenu			= new tagWND_ArtefactInfo();
	public tagWND_CharUnlock		m_kUI_RuinsLock			= new tagWND_CharUnlock();
	public tagWND_Barracks			m_kWND_UnitList			= new tagWND_Barracks();
	public tagUI_Notice				m_kDialog				= new tagUI_Notice();
	public tagUI_ResManage			m_kWND_ResManage		= new tagUI_ResManage();
	public tagWND_Resles			m_kWND_Resles			= new tagWND_Resles();
	public tagWND_Store				m_kWND_Store			= new tagWND_Store();
	public tagWND_Achieve			m_kWND_Achieve			= new tagWND_Achieve();
	public tagWND_Option			m_kWND_Option			= new tagWND_Option();
	/// <summary>
	/// Also left out of m_kPopups: Awake hides Popup_Quit by path, and it opens only through
	/// Escape.
	/// </summary>
	public tagWND_Quit				m_kWND_Quit;
	public tagWND_MonInfo			m_kWND_MonInfo			= new tagWND_MonInfo();
	public tagWND_ItemManage		m_kWND_ItemManage		= new tagWND_ItemManage();
	public tagWND_ExpeditionResult	m_kWND_ExpeditionResult	= new tagWND_ExpeditionResult();
	public tagWND_Expedition		m_kWND_Expedition		= new tagWND_Expedition();
	public tagWND_ExpeditionInfo	m_kWND_ExpeditionInfo	= new tagWND_ExpeditionInfo();

	/// <summary>Set while a notice opened from the camps list is up, so the list stays open once.</summary>
	public bool		m_bDontCloseBarrackUI;
	/// <summary>The camp whose training ran short, trained again after the shortfall window's OK.</summary>
	public ARuins	m_kReslessRuins;

	/// <summary>
	/// Every window that a touch on the world should close; a new popup must be added in Awake to
	/// be hidden at start and closed by ClickCloseWindow.
	/// </summary>
	tagWND_BASE[]	m_kPopups;

	void Awake()
	{
		instance	= this;
		kRootUI		= gameObject;
		kRootUnitUI	= GameObject.Find( "UI/UnitUI" );

		// The windows look their widgets up while everything is still active, then close.
		m_kUI_Top.Init( gameObject );
		m_kUI_Bottom.Init( gameObject );
		m_kUI_FloorMenu.Init( gameObject );
		m_kUI_RuinsMenu.Init( gameObject );
		m_kUI_RuinsLock.Init( gameObject );
		m_kWND_UnitList.Init( gameObject );
		m_kDialog.Init( gameObject );
		m_kWND_ResManage.Init( gameObject );
		m_kWND_Resles.Init( gameObject );
		m_kWND_Store.Init( gameObject );
		m_kWND_Achieve.Init( gameObject );
		m_kWND_Option.Init( gameObject );
		m_kWND_Quit.Init();
		m_kWND_MonInfo.Init( gameObject );
		m_kWND_ItemManage.Init( gameObject );
		m_kWND_ExpeditionResult.Init( gameObject );
		m_kWND_Expedition.Init( gameObject );
		m_kWND_ExpeditionInfo.Init( gameObject );

		// Must come before the popups are hidden, because Button looks buttons up with
		// GameObject.Find, which skips inactive objects; buttons inside popups would otherwise log
		// "no button" and stay unbound.
		WireHUD();

		m_kPopups = new tagWND_BASE[] { m_kUI_FloorMenu, m_kUI_RuinsMenu, m_kUI_RuinsLock, m_kWND_UnitList, m_kDialog, m_kWND_ResManage,
			m_kWND_Resles, m_kWND_Store, m_kWND_Achieve, m_kWND_Option, m_kWND_MonInfo, m_kWND_ItemManage, m_kWND_ExpeditionResult,
			m_kWND_Expedition, m_kWND_ExpeditionInfo };
		foreach( tagWND_BASE kWnd in m_kPopups )
		{
			kWnd.m_kObjRoot.SetActive( false );
		}
		// The language list sits inside the option window and is hidden on its own, so the option
		// window opens without it.
		m_kWND_Option.m_kObj_WindowSelectLanguage.SetActive( false );
		// Found by path while still active, since the quit window is not in m_kPopups.
		GameObject.Find( "/UI/Popup_Quit" ).SetActive( false );
	}

	/// <summary>
	/// Binds the button at stPath to the handler named stHandler on this component. If that handler
	/// takes a parameter, its first parameter is fixed to kValue, so Btn_Lang3 calls
	/// OnClickLanguage(3). A missing object is logged and skipped.
	/// </summary>
	void Button( string stPath, string stHandler, object kValue = null )
	{
		GameObject kObj = GameObject.Find( stPath );
		if( null == kObj )
		{
			Debug.LogError( "AUI_Game: no button " + stPath );
			return;
		}
		UIButton kButton = kObj.GetComponent< UIButton >();
		EventDelegate kDelegate = new EventDelegate( this, stHandler );
		if( kDelegate.parameters.Length > 0 )
		{
			kDelegate.parameters[ 0 ] = new EventDelegate.Parameter();
			kDelegate.parameters[ 0 ].value = kValue;
		}
		EventDelegate.Add( kButton.onClick, kDelegate );
	}

	void WireHUD()
	{
		Button( "/UI/Bottom_Controls/Btn_Totop", "OnClickScrollTop" );
		Button( "/UI/Bottom_Controls/Btn_Tobottom", "OnClickScrollBottom" );
		Button( "/UI/Bottom_Controls/Btn_MAlarm", "OnClickMonsterAlarm" );
		Button( "/UI/Bottom_Controls/Btn_FAlarm", "OnClickDungeonAlarm" );
		Button( "/UI/Bottom_Controls/Btn_Achieve", "OnClickAchieve" );
		Button( "/UI/Bottom_Controls/Btn_Expedition", "OnClickExpedition" );
		Button( "/UI/Bottom_Controls/Btn_Store", "OnClickStore" );
		Button( "/UI/Bottom_Controls/Btn_Option", "OnClickOption" );
		Button( "/UI/Bottom_Controls/Btn_FreeCash", "OnClickFreeCash" );
		// The close buttons pass their own window, so Close can choose the floor window's own
		// SetActive.
		Button( "/UI/Popup_Option/BtnClose", "ClickCloseSelfOnly", m_kWND_Option );
		Button( "/UI/Popup_Option/Lbl_SelectL", "OnClickSelectLanguage" );
		// Btn_Lang0 to Btn_Lang5, each passing its index as the language.
		for( int i = 0; i < 6; ++i )
		{
			Button( "/UI/Popup_Option/Pup_opt_SelectL/Btn_Lang" + i, "OnClickLanguage", i );
		}
		Button( "/UI/Popup_Store/BtnClose", "ClickCloseSelfOnly", m_kWND_Store );
		Button( "/UI/Popup_Achieve/BtnClose", "ClickCloseSelfOnly", m_kWND_Achieve );
		Button( "/UI/Popup_MonInfo/BtnClose", "ClickCloseSelfOnly", m_kWND_MonInfo );
		Button( "/UI/Popup_MonInfo/Btn_Battle", "OnClickBattleStart" );
		Button( "/UI/Popup_FloorInfo/BtnClose", "ClickCloseSelfOnly", m_kUI_FloorMenu );
		Button( "/UI/Popup_ArtefactInfo/BtnClose", "ClickCloseSelfOnly", m_kUI_RuinsMenu );
		Button( "/UI/Popup_ArtefactInfo/Unit_Set/Btn_Creation", "OnClickTrainUnit" );
		Button( "/UI/Popup_ArtefactInfo/Unit_Set/Btn_Remove", "OnClickCancelTrain" );
		Button( "/UI/Popup_Unlock/BtnClose", "ClickCloseSelfOnly", m_kUI_RuinsLock );
		Button( "/UI/Popup_Unlock/Btn_Unlock", "OnClickUnlock" );
		Button( "/UI/Popup_ExpeditionInfo/Btn_Start", "OnClickExpeditionStart" );
		Button( "/UI/Popup_ExpeditionInfo/Btn_Next", "OnClickExpeditionNext" );
		Button( "/UI/Popup_ExpeditionInfo/BtnClose", "ClickCloseSelfOnly", m_kWND_ExpeditionInfo );
		Button( "/UI/Popup_Quit/Btn_Yes", "OnClickQuit" );
		Button( "/UI/Popup_Quit/Btn_No", "OnClickQuitCancel" );
	}

	void Update()
	{
		// The top bar waits for the game to report loaded; the other four windows refresh every
		// frame regardless.
		if( null != AGameMain.instance && AGameMain.instance.IsLoaded() )
		{
			m_kUI_Top.Refresh();
		}
		m_kUI_FloorMenu.Refresh();
		m_kUI_RuinsMenu.Refresh();
		m_kUI_RuinsLock.Refresh();
		m_kWND_UnitList.Refresh();

		// the Android back key
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			// Toggles rather than opens, so a second press closes the quit window again.
			m_kWND_Quit.ToggleActive();
		}
	}

	//------------------------------------------------------------------------------------------
	#region Windows
	/// <summary>Shows or hides a window, with the open or close sound.</summary>
	public void iTweenActivate( GameObject kObj, bool bValue )
	{
		// Returning when nothing would change keeps the sound from replaying for a window already
		// in that state.
		if( null == kObj || kObj.activeSelf == bValue )
		{
			return;
		}
		kObj.SetActive( bValue );
		if( bValue )
		{
			// Opening starts at 0.9 scale and grows to full size over 0.15 seconds; closing hides
			// at once.
			kObj.transform.localScale = Vector3.one * 0.9f;
			TweenScale.Begin( kObj, 0.15f, Vector3.one );
		}
		AMainInstance.Play2DSound( bValue ? AResManager.eAudioClip.eSND_UI_OPEN : AResManager.eAudioClip.eSND_UI_CLOSE );
	}

	/// <summary>Closes the open windows when the world is touched; the camps list stays once after a training notice.</summary>
	public void ClickCloseWindow()
	{
		foreach( tagWND_BASE kWnd in m_kPopups )
		{
			// The notice is left to its own OK and close handlers.
			if( !kWnd.m_kObjRoot.activeSelf || kWnd == m_kDialog )
			{
				continue;
			}
			// The flag covers one touch only: the first touch clears it and keeps the camps list,
			// the next closes the list.
			if( kWnd == m_kWND_UnitList && m_bDontCloseBarrackUI )
			{
				m_bDontCloseBarrackUI = false;
				continue;
			}
			Close( kWnd );
		}
	}

	/// <summary>
	/// The floor window closes through its own SetActive, every other window through VSetActive.
	/// </summary>
	void Close( tagWND_BASE kWnd )
	{
		if( kWnd == m_kUI_FloorMenu )
		{
			m_kUI_FloorMenu.SetActive( false );
		}
		else
		{
			kWnd.VSetActive( false );
		}
	}

	/// <summary>Shows the cash price of skipping the given seconds; true while there is time left to skip.</summary>
	public bool RefreshCashUseButton( UILabel kLabel, double dSeconds )
	{
		// The seconds are cut to whole ones before the price is asked for, so 59.9 is priced as
		// 59. The label is set even at zero, but the button is then reported as having nothing to
		// skip.
		kLabel.text = ANativePlugIn.Action( (int)Const.ACTION.eGET_NEED_CASH_COUNT, (int)dSeconds ).ToString();
		return dSeconds > 0;
	}
	#endregion

	//------------------------------------------------------------------------------------------
	#region Notice
	public void Notice_CashCheck( int iType, int iValue = 0, int iGold = 0, int iOil = 0 )
	{
		m_kDialog.OkSet_CashCheck( iType, iValue, iGold, iOil );
	}

	/// <summary>The notice's OK: carries out what the notice of that type asked for.</summary>
	public void Notice_CashCheck_Suc( int iType, int iValue, int iGold, int iOil )
	{
		// Cases that return have already closed or replaced the notice, so they skip the closing
		// check at the end.
		switch( iType )
		{
		case 0:		// collect every floor for one cash
		{
			// The core takes the cash and returns the total collected. On a cash shortfall a new
			// notice of that result opens instead, and its OK leads to the store.
			int iTotal = ANativePlugIn.Action( (int)Const.ACTION.eUSE_CASH_TO_COLLECT_RES, 0, 0 );
			if( ANativePlugIn.eRESULT_CASHLESS == iTotal )
			{
				Notice_CashCheck( iTotal );
				return;
			}
			foreach( ARuins kRuins in AGameMain.instance.m_kListRuins )
			{
				// Floor depths start at 1, so a ruins with no completed depth collects nothing.
				for( int f = 1; f <= kRuins.m_iCompletedKm; ++f )
				{
					AGameMain.instance.GetRuinsFloor( kRuins.m_iRuinsNum1Base, f ).OnPickingResouceBundle( 0 );
				}
			}
			AResManager.instance.CreateScrollMessage( 0, "+" + iTotal, true );
			if( m_kDialog.m_flagCloseWindow )
			{
				m_kDialog.VSetActive( false );		// its close sound first, so it does not cut the collect sound off
			}
			AMainInstance.Play2DSound( AResManager.eAudioClip.eSND_CALLECT_ALL );
			break;
		}
		case 1:		// finish training for cash: 0 the camp window's, else the camps list's slot
			// For example, iValue 3 finishes m_kComs[2].
			if( 0 == iValue ) m_kUI_RuinsMenu.UseCashItem();
			else m_kWND_UnitList.m_kComs[ iValue - 1 ].DoFinish();
			break;
		case 2:		// finish an unlock for cash
			m_kUI_RuinsLock.UseCashItem();
			break;
		case 3:		// heal the hero for cash
			m_kUI_RuinsMenu.UseCashItem();
			break;
		case 4:		// the cash upgrade
			m_kWND_ItemManage.OnClickEquipOrUpgrade( 1 );
			break;
		case 5:		// a hero's item, bought for cash
			m_kWND_ItemManage.OnClickEquipOrUpgrade( 2 );
			break;
		case 10:	// send the expedition
			// On failure the top bar shows the shortfall text; the notice still closes below if
			// its flag is set.
			if( !m_kWND_ExpeditionInfo.StartExpedition() )
			{
				m_kUI_Top.TopInfoString( AMainInstance.GetString( "UI_POP_RESLESS" ) );
			}
			break;
		case 7:
		case 8:		// to the refill window; the refill window's own OK collects every floor, as notice 0
			if( m_kWND_ResManage.m_kObjRoot.activeSelf )
			{
				if( m_kWND_ResManage.m_flagCloseWindow ) m_kWND_ResManage.VSetActive( false );
				goto case 0;
			}
			// When the refill window is not open yet, the notice closes and the window opens with
			// the same type and value.
			m_kDialog.VSetActive( false );
			m_kWND_ResManage.Show( iType, iValue );
			return;
		case 12:	// to the floor where the hero fights
			m_kDialog.VSetActive( false );
			// For this type the value fields carry the floor: iValue is the ruins number and iGold
			// the depth.
			AGameMain.instance.ClickFloor( AGameMain.instance.GetRuinsFloor( iValue, iGold ), false );
			return;
		case ANativePlugIn.eRESULT_CASHLESS:	// to the store
			m_kDialog.VSetActive( false );
			m_kWND_Store.SetActive( true, true );
			return;
		case 101:	// watch an ad for cash
		{
			AUM_Ads.instance.ShowUnityAds( iValue );
			// The 64-bit tick count is kept as two ints: the high 32 bits in ms_iADLastTime_1 and
			// the low 32 in ms_iADLastTime_2. Reading it back needs ((long)_1 << 32) | (uint)_2.
			long lNow = DateTime.Now.Ticks;
			AMainInstance.ms_iADLastTime_1 = (int)( lNow >> 32 );
			AMainInstance.ms_iADLastTime_2 = (int)lNow;
			AMainInstance.instance.SaveOption();
			break;
		}
		}
		if( m_kDialog.m_flagCloseWindow )
		{
			m_kDialog.VSetActive( false );
		}
	}
	#endregion

	//------------------------------------------------------------------------------------------
	#region Handlers named by the windows
	public void ClickCloseSelfOnly( tagWND_BASE kWnd )
	{
		Close( kWnd );
	}

	public void ClickCloseSelfOnly2( GameObject kObj )
	{
		// Hides a plain object with no sound and no window logic.
		kObj.SetActive( false );
	}

	public void ClickCloseSelfOnlyExped( tagWND_BASE kWnd )
	{
		kWnd.VSetActive( false );
		// The expedition effect camera goes down with the window.
		m_kWND_Expedition.m_kObjEffectCamera.SetActive( false );
	}

	public void ClosedExpeditionEffect( GameObject kObjSet )
	{
		kObjSet.SetActive( false );
		// Closing the effect set reveals the result window beneath it.
		m_kWND_ExpeditionResult.m_kWindow.SetActive( true );
	}

	public void ClosedUpgradeEffect( GameObject kObjEffect )
	{
		// The effect object is destroyed rather than hidden, then the camp window is redrawn.
		Destroy( kObjEffect );
		m_kUI_RuinsMenu.ReShow();
	}

	public void OnClickGoogleRanking()
	{
		AUM_GameService.instance.ShowLeaderBoards();
	}

	public void onClickGoogleAchieve()
	{
		AUM_GameService.instance.ShowAchievement();
	}

	public void OnClickTabJoyShow()
	{
		ATapjoy.instance.ShowOffers();
	}

	public void OnClickBuyItem( int iIndex )
	{
		AUM_Billing.instance.BuyItem( iIndex );
	}

	public void onClickShowVIPDesc( int iIndex )
	{
		m_kWND_Store.onChangeValueVIPDesc( iIndex );
	}

	/// <summary>Hires a worker on the floor shown; a shortfall opens the shortfall window.</summary>
	public void OnClickUpgradeFloor()
	{
		AFloor kFloor = m_kUI_FloorMenu.m_kScrFloor;
		if( null == kFloor )
		{
			return;
		}
		// A positive return is the price paid; anything else means the hire did not happen, and
		// the shortfall is worked out below.
		int iCost = ANativePlugIn.Action( (int)Const.ACTION.eLEVEL_UP_FLOOR, kFloor.m_iRuinsNum1Base, kFloor.m_iDepth1Base );
		if( iCost > 0 )
		{
			m_kUI_FloorMenu.ResetInfo( true );
			AGameMain.instance.ResetRuinsUI( kFloor.m_iRuinsNum1Base, false );
			AMainInstance.Play2DSound( AResManager.eAudioClip.eSND_CONSUME_COINS );
			return;
		}
		int iR = kFloor.m_iRuinsNum1Base, iF = kFloor.m_iDepth1Base, iIncome = 0;
		// iR and iF are passed by ref to the core. Its return, less what is held of the floor
		// window's resource type, is the shortfall. For example, 500 asked with 320 held leaves
		// 180; zero or less opens nothing.
		int iNeed = ANativePlugIn.GetValue( (int)Const.eValueType.eFLOOR_INFO, ref iR, ref iF, ref iIncome ) - AGameMain.instance.m_iCurRes[ m_kUI_FloorMenu.m_iResType ];
		if( iNeed > 0 )
		{
			int[] iNeeds = new int[ 3 ];
			iNeeds[ m_kUI_FloorMenu.m_iResType ] = iNeed;
			// The names line up with iNeeds by index. Passing eLEVEL_UP_FLOOR makes
			// onClickReslessOK call OnClickUpgradeFloor again after buying.
			m_kWND_Resles.Show( new string[] { "money", "resource_0", "resource_1" }, iNeeds, (int)Const.ACTION.eLEVEL_UP_FLOOR );
		}
	}

	/// <summary>Buys one of the six refills: index / 2 picks 1,000, 10,000 or 50,000, index % 2 money or resource_0.</summary>
	public void onClickResCharge( int iIndex )
	{
		int[] iAmounts = { 1000, 10000, 50000 };
		// iIndex must be 0 to 5. For example, 3 gives 3 / 2 = 1, which is 10,000, and 3 % 2 = 1,
		// which puts it in the second slot, resource_0.
		int iAmount = iAmounts[ iIndex / 2 ];
		int iResult = 0 == iIndex % 2 ? AGameMain.instance.ExchangeCashToGameItems( iAmount, 0, 0 )
									  : AGameMain.instance.ExchangeCashToGameItems( 0, iAmount, 0 );
		// A result of zero or less means the cash fell short, so the store notice opens instead.
		if( iResult <= 0 )
		{
			Notice_CashCheck( ANativePlugIn.eRESULT_CASHLESS );
			return;
		}
		AMainInstance.Play2DSound( AResManager.eAudioClip.eSND_BUY_RESOURCE );
		m_kWND_ResManage.Refresh();
	}

	/// <summary>Buys the missing resources for cash, then tries again what ran short.</summary>
	public void onClickReslessOK( int iType )
	{
		// Whether or not the purchase succeeds, the shortfall window closes; only a success goes
		// on to retry.
		if( !m_kWND_Resles.DoExchangeCashItem() )
		{
			m_kWND_Resles.VSetActive( false );
			Notice_CashCheck( ANativePlugIn.eRESULT_CASHLESS );
			return;
		}
		m_kWND_Resles.VSetActive( false );
		AMainInstance.Play2DSound( AResManager.eAudioClip.eSND_BUY_RESOURCE );
		// iType names what ran short. Money retries the unlock, eUNIT_TRAIN_ADD retrains
		// m_kReslessRuins and eLEVEL_UP_FLOOR retries the hire. Any other value is passed to the
		// item window as its equip or upgrade type.
		switch( iType )
		{
		case (int)ANoticeManager.eUnit.Money:
			OnClickUnlock();
			break;
		case (int)Const.ACTION.eUNIT_TRAIN_ADD:
			if( null != m_kReslessRuins ) m_kReslessRuins.TrainNewUnit();
			break;
		case (int)Const.ACTION.eLEVEL_UP_FLOOR:
			OnClickUpgradeFloor();
			break;
		default:
			m_kWND_ItemManage.OnClickEquipOrUpgrade( iType );
			break;
		}
	}

	public void ToggleBGM()
	{
		m_kWND_Option.ToggleBGMOnOFF();
	}

	public void ToggleSoundEffect()
	{
		m_kWND_Option.ToggleEffectOnOFF();
	}

	public void ToggleExitSave()
	{
		m_kWND_Option.ToggleExitSave();
	}

	public void OnClickShowEquipItem( int iSlotNum )
	{
		// Opens the item window for the camp the camp window shows, at the given slot.
		m_kWND_ItemManage.Show( m_kUI_RuinsMenu.m_kScrRuins, iSlotNum );
	}

	public void ClickEquipOrUpgrade( int iType )
	{
		m_kWND_ItemManage.OnClickEquipOrUpgrade( iType );
	}

	/// <summary>The cash upgrade asks first (notice 4).</summary>
	public void LuckyHandResless()
	{
		// The OK of notice 4 then calls OnClickEquipOrUpgrade(1).
		Notice_CashCheck( 4 );
	}

	public void BuyUnitItem()
	{
		m_kWND_ItemManage.BuyUnitItem();
	}

	public void BuyUnitItemCount( int iType )
	{
		m_kWND_ItemManage.BuyUnitItemCount( iType );
	}
	#endregion

	//------------------------------------------------------------------------------------------
	#region HUD
	/// <summary>Up to the ruins' building.</summary>
	public void OnClickScrollTop()
	{
		// Depth 0, scrolled over half a second; the tutorial is told only if one is running.
		AGameMain.instance.ScrollTo( CurRuins(), 0, 0.5f );
		if( null != ATutorial.instance ) ATutorial.instance.WhenClickMoveUpButton();
	}

	/// <summary>Down to the deepest floor reached.</summary>
	public void OnClickScrollBottom()
	{
		int iRuins = CurRuins();
		// GetRuinsMaxKM gives the deepest depth for that ruins.
		AGameMain.instance.ScrollTo( iRuins, AGameMain.instance.GetRuinsMaxKM( iRuins ), 0.5f );
		if( null != ATutorial.instance ) ATutorial.instance.WhenClickMoveDownButton();
	}

	int CurRuins()
	{
		AFloor kFloor = AGameMain.instance.GetSelectedFloor();
		// With no floor selected, ruins 1 is used.
		return null == kFloor ? 1 : kFloor.m_iRuinsNum1Base;
	}

	public void OnClickMonsterAlarm()
	{
		m_kUI_Bottom.OnClickMonsterAlarm();
	}

	public void OnClickDungeonAlarm()
	{
		m_kUI_Bottom.OnClickDungeonAlarm();
	}

	public void OnClickAchieve()
	{
		// The list is reset before showing, so the window opens on current progress.
		m_kWND_Achieve.ResetAchievement();
		m_kWND_Achieve.Show();
	}

	/// <summary>Expeditions open from level 10; below it notice 110 says so.</summary>
	public void OnClickExpedition()
	{
		// Level 9 gets notice 110; level 10 and above opens the window.
		if( AGameMain.instance.GetUserLevel() < 10 )
		{
			Notice_CashCheck( 110 );
			return;
		}
		m_kWND_ExpeditionInfo.Show();
	}

	public void OnClickExpeditionStart()
	{
		m_kWND_ExpeditionInfo.OnClickStart();
	}

	public void OnClickExpeditionNext()
	{
		m_kWND_ExpeditionInfo.NextExpedition();
	}

	public void OnClickStore()
	{
		m_kWND_Store.SetActive( true, true );
	}

	public void OnClickOption()
	{
		m_kWND_Option.VSetActive( true );
	}

	public void OnClickSelectLanguage()
	{
		m_kWND_Option.OpenSelectLPopup();
	}

	public void OnClickLanguage( int iLang )
	{
		// The option window is shown again after the language is set, and the language list
		// closes.
		AMainInstance.instance.SetLanguage( iLang );
		m_kWND_Option.VSetActive( true );
		m_kWND_Option.CloseSelectLPopup();
	}

	/// <summary>The free cash button: a Unity ad watched to its end gives one cash.</summary>
	public void OnClickFreeCash()
	{
		// The button is hidden only when ShowUnityAds reports the ad as shown; otherwise it stays
		// for another try.
		if( AUM_Ads.instance.ShowUnityAds( 1 ) )
		{
			GameObject.Find( "/UI/Bottom_Controls/Btn_FreeCash" ).SetActive( false );
		}
	}

	public void OnClickBattleStart()
	{
		m_kWND_MonInfo.OnClickBattleStart();
	}

	public void OnClickTrainUnit()
	{
		if( null != m_kUI_RuinsMenu.m_kScrRuins ) m_kUI_RuinsMenu.m_kScrRuins.TrainNewUnit();
	}

	public void OnClickCancelTrain()
	{
		if( null != m_kUI_RuinsMenu.m_kScrRuins )
		{
			// The camp's number is passed to the core, then the camp is refreshed so its window
			// shows the new count.
			ANativePlugIn.Action( (int)Const.ACTION.eUNIT_TRAIN_SUB, m_kUI_RuinsMenu.m_kScrRuins.m_iRuinsNum1Base, 0 );
			m_kUI_RuinsMenu.m_kScrRuins.Refresh();
		}
	}

	/// <summary>Starts the unlock and redraws the window, which then shows its timer and the cash finish.</summary>
	public void OnClickUnlock()
	{
		m_kUI_RuinsLock.UnlockStart();
		ARuins kRuins = AGameMain.instance.GetRuins( m_kUI_RuinsLock.GetRuinsNum() );
		kRuins.Refresh();
		// A nonzero open time means a timer now runs, so the unlock window is redrawn for that
		// ruins; at zero it is left as it is.
		if( 0 != kRuins.m_lTimeToOpen )
		{
			m_kUI_RuinsLock.SetActive( true, kRuins.m_iRuinsNum1Base, false );
		}
	}

	public void OnClickQuit()
	{
		// Application.Quit has no effect inside the Unity editor.
		Application.Quit();
	}

	public void OnClickQuitCancel()
	{
		// Only the quit window is hidden; the game goes on as before.
		m_kWND_Quit.SetActive( false );
	}
	#endregion
}
