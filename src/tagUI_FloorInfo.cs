/*
 * Drives a floor-info popup for one AFloor, plus a holder for the bottom-floor bar's widgets. Init
 * looks up the popup's widgets by scene path and routes the hire button to the game UI's
 * OnClickUpgradeFloor. When SetActive opens the popup it stores the floor and calls ResetInfo.
 * ResetInfo can raise the floor level, fills the labels and worker sprites, and asks the native
 * plugin for the level-up cost, income and resource type. Refresh later recolours the fee using
 * the cost and resource index that ResetInfo left in fields.
 */
using UnityEngine;
using System.Text;

public class	tagUI_FloorInfo : tagWND_BASE
{
	/// <summary>
	/// Floor being shown. It is replaced on every SetActive call, and set to null when that call
	/// omits the second argument.
	/// </summary>
	public	AFloor	m_kScrFloor;

	private	    UILabel	m_kLabelFloorNumber;
	private	    UILabel	m_kLabelFloorIncome;
	private	    UILabel	m_kLabelHireFee;
	private     UISprite[]	m_kSprWorkerActive;

	private     UISprite	m_kSptResIcon;
	private     UISprite	m_kSptAllResIcon;

	public     UIButton	m_kBtnHireWorker;
    public     UIButton    m_kBtnClose;

    /// <summary>
    /// Index into AGameMain.instance.m_iCurRes that Refresh compares against the cost; ResetInfo
    /// sets it.
    /// </summary>
    public		int			m_iResType;
	/// <summary>
	/// Cost returned by the plugin in ResetInfo; a negative value means the hire button was hidden.
	/// </summary>
	private		int			m_iLevelUpCost;

	/// <summary>
	/// Every widget is found by an absolute scene path, so the popup hierarchy must already exist.
	/// kObjParent must carry an AUI_Game component, which receives the hire button's click.
	/// </summary>
	public	tagWND_BASE	Init( GameObject kObjParent )
	{
		m_kSprWorkerActive = new UISprite[ 5 ];

		this.m_kObjRoot = GameObject.Find( "UI/Popup_FloorInfo/" );
		
		this.m_kLabelFloorNumber                = GameObject.Find("UI/Popup_FloorInfo/Lbl_Title_FloorInfo").GetComponent<UILabel>();
        this.m_kLabelFloorIncome                = GameObject.Find("UI/Popup_FloorInfo/Lbl_Income/").GetComponent<UILabel>();
		this.m_kLabelHireFee                    = GameObject.Find("UI/Popup_FloorInfo/Spt_InfoCase/Btn_HireWorker/Lbl_HireFee").GetComponent<UILabel>();

		this.m_kSprWorkerActive[0] = GameObject.Find( "UI/Popup_FloorInfo/Spt_InfoCase/Spt_WorkerDeactive0/Spt_WorkerActive" ).GetComponent< UISprite >();
		this.m_kSprWorkerActive[1] = GameObject.Find( "UI/Popup_FloorInfo/Spt_InfoCase/Spt_WorkerDeactive1/Spt_WorkerActive" ).GetComponent< UISprite >();
		this.m_kSprWorkerActive[2] = GameObject.Find( "UI/Popup_FloorInfo/Spt_InfoCase/Spt_WorkerDeactive2/Spt_WorkerActive" ).GetComponent< UISprite >();
		this.m_kSprWorkerActive[3] = GameObject.Find( "UI/Popup_FloorInfo/Spt_InfoCase/Spt_WorkerDeactive3/Spt_WorkerActive" ).GetComponent< UISprite >();
		this.m_kSprWorkerActive[4] = GameObject.Find( "UI/Popup_FloorInfo/Spt_InfoCase/Spt_WorkerDeactive4/Spt_WorkerActive" ).GetComponent< UISprite >();

		this.m_kSptResIcon = GameObject.Find( "UI/Popup_FloorInfo/Spt_InfoCase/Btn_HireWorker/Spt_Money" ).GetComponent< UISprite >();
		this.m_kSptAllResIcon = GameObject.Find( "UI/Popup_FloorInfo/Lbl_Income/Spt_Money" ).GetComponent< UISprite >();

		this.m_kBtnHireWorker = GameObject.Find( "UI/Popup_FloorInfo/Spt_InfoCase/Btn_HireWorker" ).GetComponent< UIButton >();

		EventDelegate	kDelegate = new EventDelegate( kObjParent.GetComponent<AUI_Game>(), "OnClickUpgradeFloor" );
		EventDelegate.Add( this.m_kBtnHireWorker.onClick, kDelegate );

        this.m_kBtnClose = GameObject.Find("UI/Popup_FloorInfo/BtnClose").GetComponent< UIButton >();

		return	this;
	}

	/// <summary>
	/// Returns false without touching any widget when there is no floor or the floor is not open,
	/// and SetActive then refuses to open. With bLevelUp true, the level is raised by one and
	/// written back to the floor before anything is drawn.
	/// </summary>
	public	bool	ResetInfo( bool	bLevelUp	)
	{
		if ( null == this.m_kScrFloor || ! m_kScrFloor.IsOpenFloor() )
		{
			return	false;
		}

		int iDepth;
		int iFloorLevel;

		iDepth = m_kScrFloor.m_iDepth1Base;
		iFloorLevel = m_kScrFloor.GetLevel();

		if( bLevelUp == true )
		{
			iFloorLevel++;
			m_kScrFloor.SetLevel( iFloorLevel );
		}


		// Depth 3, for example, gives the title "B 3F".
		this.m_kLabelFloorNumber.text = string.Format( "B {0}F", iDepth );


		// i is shared by both loops. At level 2, sprites 0 and 1 are shown, then the second loop
		// continues at 2 and hides sprites 2 to 4.
		int	i;
		for ( i = 0;
			  i < m_kScrFloor.GetLevel();
			  ++i )
		{
			m_kSprWorkerActive[ i ].gameObject.SetActive( true );
		}
		
		for ( ; i < m_kSprWorkerActive.Length; ++i )
		{
			m_kSprWorkerActive[ i ].gameObject.SetActive( false );
		}

		int	iRuinsNum	= 0;
		int	iFloorNum	= 0;

		iRuinsNum	= m_kScrFloor.m_iRuinsNum1Base;
		iFloorNum	= m_kScrFloor.m_iDepth1Base;

		int		iResourceIncomeValue	= 0;

		// The ruins number and depth are passed by reference. Afterwards iFloorNum is read as the
		// resource type and iResourceIncomeValue as the floor's income.
		m_iLevelUpCost	= ANativePlugIn.GetValue( (int)Const.eValueType.eFLOOR_INFO, 
													ref iRuinsNum, 
													ref iFloorNum, 
													ref iResourceIncomeValue, 
													null );

		// A negative cost hides the button and returns early, so the resource icons and the income
		// label keep whatever the previous call set.
		if ( m_iLevelUpCost < 0 )
		{
			NGUITools.SetActiveSelf( m_kBtnHireWorker.gameObject, false );
			return	true;
		}

		// There are five worker sprites, so at level 5 or above the hire button is hidden.
		if ( 5 <= m_kScrFloor.GetLevel() )
		{
			NGUITools.SetActiveSelf( m_kBtnHireWorker.gameObject, false );
		}
		else
		{
			NGUITools.SetActiveSelf( m_kBtnHireWorker.gameObject, true );
			this.m_kLabelHireFee.text = AResManager.GetCommaNumber( this.m_iLevelUpCost );
		}

		int	iResourceType	= iFloorNum;
		int	iIncomeValue	= iResourceIncomeValue;

		// Resource type 0 shows the resource_0 icon on the fee but stores index 1 for Refresh; any
		// other type shows money and stores index 0.
		if ( 0 == iResourceType )
		{
			m_kSptResIcon.spriteName = "resource_0";
            this.m_iResType = 1;
		}
		else
		{
			m_kSptResIcon.spriteName = "money";
            this.m_iResType = 0;
		}
	
		this.m_kSptAllResIcon.spriteName	= AResManager.GetResourceIcon( iResourceType );
		this.m_kLabelFloorIncome.text		= AResManager.GetCommaNumber( iIncomeValue );

		return	true;
	}

	public	override	void	VSetActive( bool	bValue )
	{
	}

	/// <summary>
	/// With a live AUI_Game, the popup tweens open or closed. The call is skipped when the popup is
	/// already in the requested state, and the popup stays closed when ResetInfo fails. Without
	/// AUI_Game, the root is toggled directly and ResetInfo is not run.
	/// </summary>
	public	void	SetActive( bool bValue, AFloor	kScrFloor = null )
	{
		this.m_kScrFloor = kScrFloor;

		if ( (bool)AUI_Game.instance )
		{
			if ( m_kObjRoot.activeSelf == bValue )
			{
				return;
			}

			if ( bValue )
			{
				if ( ! this.ResetInfo( false ) )
				{
					return;
				}
			}
			else if( null != ATutorial.instance )
            {
                // On closing, the tutorial, if one exists, is told before the tween starts.
                ATutorial.instance.WhenCloseUI( this, bValue );
            }

			AUI_Game.instance.iTweenActivate( m_kObjRoot, bValue );

		}
		else
		{
			m_kObjRoot.SetActive( bValue );
		}
	}

	/// <summary>
	/// Does nothing while hidden or with no floor. Otherwise it colours the fee red when the amount
	/// held at m_iResType is below m_iLevelUpCost, for example 1,200 held against a cost of 1,500.
	/// </summary>
	public	void	Refresh()
	{
		if ( ! m_kObjRoot.activeSelf )
		{
			return;
		}

		if ( null == m_kScrFloor )
		{
			return;
		}

		// Skipped when the hire button is hidden, as happens for a negative cost or at level 5 and
		// above.
		if ( m_kBtnHireWorker.gameObject.activeSelf )
		{
			if ( AGameMain.instance.m_iCurRes[ m_iResType ] < m_iLevelUpCost )
			{
				this.m_kLabelHireFee.color	= Color.red;
			}
			else
			{
				this.m_kLabelHireFee.color	= Color.white;
			}
		}
	}
}



// 파밍 층 연출용 하단 UI
public struct tagUI_BotFloor
{
	private		GameObject	m_kObj_BotFloor;
	private		GameObject	m_kObj_FloorWaiting;
	private		GameObject	m_kObj_FloorInProgress;

	private		UILabel		m_kLabelMoneyRequest;
	private		UILabel		m_kLabelCashRequest;
	private		UISlider	m_kSliderReMainedTime;
	private		UILabel		m_kLabelReMainedTime;
	
	private		StringBuilder	m_sbTemp;

	/// <summary>
	/// Finds the bottom-floor bar, its waiting and in-progress panels, and their labels and slider
	/// by scene path. Because this is a struct, these references and the new StringBuilder exist
	/// only in the copy that Init is called on.
	/// </summary>
	public	void	Init()
	{
		m_sbTemp = new StringBuilder();

		this.m_kObj_BotFloor		= GameObject.Find( "UI/UI_Bottom_Floor" );
		this.m_kObj_FloorWaiting	= GameObject.Find( "UI/UI_Bottom_Floor/Bg_Waiting" );
		this.m_kObj_FloorInProgress	= GameObject.Find( "UI/UI_Bottom_Floor/Bg_InProgress" );

		this.m_kLabelMoneyRequest		= GameObject.Find( "UI/UI_Bottom_Floor/Bg_Waiting/Lbl_Money_Request" ).GetComponent< UILabel >();
		this.m_kLabelCashRequest		= GameObject.Find( "UI/UI_Bottom_Floor/Bg_InProgress/Lbl_Cash_Request" ).GetComponent< UILabel >();
		this.m_kSliderReMainedTime		= GameObject.Find( "UI/UI_Bottom_Floor/Bg_InProgress/Pb_Progress Bar" ).GetComponent< UISlider >();
		this.m_kLabelReMainedTime		= GameObject.Find( "UI/UI_Bottom_Floor/Bg_InProgress/Pb_Progress Bar/Lbl_Remained_Time" ).GetComponent< UILabel >();
	}

	public	void	SetVisible( bool	bVisible )
	{
    }
}
