/*
 * Drives one reusable popup that either asks the player to confirm a cash spend or shows a notice.
 * Init finds the widgets and wires the OK button to AUI_Game.Notice_CashCheck_Suc with four
 * parameter objects kept in m_kParam1 to m_kParam4. It also wires the close button to
 * ClickCloseSelfOnly with this window. OkSet_CashCheck restores the default layout and writes its
 * arguments into those parameter objects, so the next OK click passes them on. It then fills
 * title, description and price according to the type and shows the dialog. Init must run before
 * OkSet_CashCheck, because the parameter fields are null until then.
 */
using UnityEngine;

public class tagUI_Notice : tagWND_BASE
{
    /// ///////////////////////////////////////////////////////////
    /// ObjRoot
    /// / Bg_YNSet
    /// / Lbl_Notice
    /// / Lbl_Content
    /// / BtnClose
    /// / Bg_OkSet
    /// / / Btn_Ok
    /// / / Lbl_Ok
    /// ///////////////////////////////////////////////////////////

    // event handler
    private GameObject kObjEventHandler;

    /// <summary>
    /// Reset to true on every OkSet_CashCheck call; only type eRESULT_CASHLESS clears it.
    /// </summary>
    public bool m_flagCloseWindow = true;

    /// ///////////////////////////////////////////////////////////
    GameObject m_kObj_YNSet;

    /// <summary>
    /// Title and body text of the popup, rewritten per type by OkSet_CashCheck.
    /// </summary>
    UILabel    m_kLabelTitle;
    UILabel    m_kLabelDesc;

    /// <summary>
    /// Price shown on the OK button. It is hidden for types that show m_kLabelBtnDesc instead.
    /// </summary>
    UILabel    m_kLabelCash;
    UILabel    m_kLabelBtnDesc;
    UIButton   m_kBtnCheck;
    UIButton   m_kBtnClose;
    /// <summary>
    /// Index 0 and 1 show the first and second stored resource amounts, and are visible only for
    /// type 0.
    /// </summary>
    UILabel[]  m_kLabelResource = new UILabel[2];

    /// <summary>
    /// These are the same objects as the OK delegate's parameter array, so setting .value here
    /// changes the arguments of the next OK click without rebuilding the delegate. In order they
    /// carry type, value, gold and oil.
    /// </summary>
    EventDelegate.Parameter m_kParam1, m_kParam2, m_kParam3, m_kParam4;


    public tagWND_BASE Init(GameObject kObjParent)
    {
        kObjEventHandler = kObjParent;
        
        // Found once with GameObject.Find, so the popup and all child paths below must exist and
        // be active when Init runs.
        m_kObjRoot = GameObject.Find("UI/Popup_Notice");
        m_kObj_YNSet = GameObject.Find("UI/Popup_Notice/Bg_YNSet");

        m_kLabelTitle = GameObject.Find("UI/Popup_Notice/Lbl_Notice").GetComponent<UILabel>();
        m_kLabelDesc = GameObject.Find("UI/Popup_Notice/Lbl_Content").GetComponent<UILabel>();
        m_kLabelCash = GameObject.Find("UI/Popup_Notice/Bg_OkSet/Btn_Ok/Lbl_Resource").GetComponent<UILabel>();
        m_kLabelBtnDesc = GameObject.Find("UI/Popup_Notice/Bg_OkSet/Btn_Ok/Lbl_Ok").GetComponent<UILabel>();
        m_kBtnCheck = GameObject.Find("UI/Popup_Notice/Bg_OkSet/Btn_Ok").GetComponent<UIButton>();
        m_kBtnClose = GameObject.Find("UI/Popup_Notice/BtnClose").GetComponent<UIButton>();

        m_kLabelResource[0] = GameObject.Find("UI/Popup_Notice/Bg_OkSet/Lbl_Resource0").GetComponent<UILabel>();
        m_kLabelResource[1] = GameObject.Find("UI/Popup_Notice/Bg_OkSet/Lbl_Resource1").GetComponent<UILabel>();

        // An OK click before any OkSet_CashCheck call passes type -1 with zero value, gold and
        // oil.
        EventDelegate kEventOnClick = new EventDelegate(kObjEventHandler.GetComponent<AUI_Game>(), "Notice_CashCheck_Suc");
        kEventOnClick.parameters[0] = new EventDelegate.Parameter();
        kEventOnClick.parameters[0].value = -1;
        m_kParam1 = kEventOnClick.parameters[0];
        kEventOnClick.parameters[1] = new EventDelegate.Parameter();
        kEventOnClick.parameters[1].value = 0;
        m_kParam2 = kEventOnClick.parameters[1];
        kEventOnClick.parameters[2] = new EventDelegate.Parameter();
        kEventOnClick.parameters[2].value = 0;
        m_kParam3 = kEventOnClick.parameters[2];
        kEventOnClick.parameters[3] = new EventDelegate.Parameter();
        kEventOnClick.parameters[3].value = 0;
        m_kParam4 = kEventOnClick.parameters[3];
        
        EventDelegate.Add(m_kBtnCheck.onClick, kEventOnClick);

        // kEventOnClick is reused for a new delegate; the OK delegate already added keeps its own
        // parameter objects.
        kEventOnClick = new EventDelegate(kObjEventHandler.GetComponent<AUI_Game>(), "ClickCloseSelfOnly");
        kEventOnClick.parameters[0] = new EventDelegate.Parameter();
        // Passing this window lets the handler close only this popup.
        kEventOnClick.parameters[0].value = this;
        EventDelegate.Add(m_kBtnClose.onClick, kEventOnClick);

        return this;
    }

    /// <summary>
    /// Returns iType on every path. The meaning of iValue depends on the type: a 1-based unit list
    /// index for type 1, a ruins number for type 6, a shown amount for types 10, 11, 100 and 101,
    /// and a format argument, together with iGold, for type 12. Otherwise iGold and iOil are only
    /// forwarded to the OK handler.
    /// </summary>
    public int OkSet_CashCheck(int iType, int iValue = 0, int iGold = 0, int iOil = 0)
    {
        m_flagCloseWindow = true;

        // Set before any price check, so it stays set even when the cheap path below returns
        // without showing the popup.
        if (iType == 1 &&  iValue > 0)  // 부대 훈련 이면
        {
            AUI_Game.instance.m_bDontCloseBarrackUI = true;
        }
        
        // Types 100 and 101 move the root and the cash label, so each call first restores the
        // default positions. Without this, a later popup would keep the moved layout.
        m_kObjRoot.transform.localPosition = new Vector3(0f, -344.76f, 0f);
        
        m_kObj_YNSet.SetActive(false);

        // Only type 0 turns the two resource labels back on.
        m_kLabelResource[0].gameObject.SetActive(false);
        m_kLabelResource[1].gameObject.SetActive(false);

        // default
        m_kLabelCash.gameObject.SetActive(true);
        m_kLabelCash.gameObject.transform.localPosition = new Vector3(31f, 4.5f, 0f);
        m_kLabelBtnDesc.gameObject.SetActive(false);

        // Written before the switch so that both the type 1 early return and every shown popup
        // forward this call's arguments.
        m_kParam1.value = iType;
        m_kParam2.value = iValue;
        m_kParam3.value = iGold;
        m_kParam4.value = iOil;

        switch (iType)
        {
            case 0: //메달
                {
                    m_kLabelResource[0].gameObject.SetActive(true);
                    m_kLabelResource[1].gameObject.SetActive(true);

                    m_kLabelTitle.text = AMainInstance.GetString("achievement_05_title");

                    // Uses the same ratio as the bottom bar, e.g. 500 stored of 1000 gives
                    // "50.00%". With a summed max of 0, the description, price and resource labels
                    // keep the text from the previous popup while the resource labels are shown.
                    int iResourceMax = AGameMain.instance.m_iMaxStoreRes[0] + AGameMain.instance.m_iMaxStoreRes[1];
                    if (iResourceMax > 0)
                    {
                        float fPer = (float)(AGameMain.instance.m_iCurStoredRes[0] + AGameMain.instance.m_iCurStoredRes[1]) / (float)(iResourceMax);                        
                        m_kLabelDesc.text = string.Format(AMainInstance.GetString("UI_POP_CASHCHECK_1"), fPer.ToString("0.00%"));

                        m_kLabelCash.text = "1";
                        m_kLabelResource[0].text = AGameMain.instance.m_iCurStoredRes[0].ToString();
                        m_kLabelResource[1].text = AGameMain.instance.m_iCurStoredRes[1].ToString();                        
                    }
                }
                break;
            case 1:
                {
                    m_kLabelTitle.text = AMainInstance.GetString("UI_POP_TNEND");
                    m_kLabelDesc.text = AMainInstance.GetString("UI_POP_CASHCHECK_2");                    
                    if (iValue == 0)
                    {
                        // An iValue of 0 takes the finish fee already shown in
                        // tagWND_ArtefactInfo's static label.
                        m_kLabelCash.text = tagWND_ArtefactInfo.m_kLabelFinishFee.text;
                    }
                    else
                    {
                        // A non-zero iValue selects unit list entry iValue - 1, so 1 means the
                        // first entry.
                        m_kLabelCash.text = AUI_Game.instance.m_kWND_UnitList.GetFinishCrystalCount(iValue-1);                                       
                    
                        // 시간 계산
                        System.TimeSpan kTimeSpan = AUI_Game.instance.m_kWND_UnitList.m_kComs[iValue - 1].m_kRuins.m_kEndTrainTime - System.DateTime.Now;
                        // Remaining seconds for the unit now in training, truncated by the int
                        // cast. It is negative if the end time has already passed.
                        int iTime = (int)(kTimeSpan).TotalSeconds;
                        int iTrainingCount = AUI_Game.instance.m_kWND_UnitList.m_kComs[iValue - 1].m_kRuins.m_iTrainingUnitCount;
                        // Units queued behind the current one add their full train time, e.g. 120
                        // s left with 3 units at 60 s each gives 120 + 2 * 60 = 240 s.
                        if (iTrainingCount > 1)
                        {
                            iTime += (iTrainingCount - 1) * AUI_Game.instance.m_kWND_UnitList.m_kComs[iValue - 1].m_kRuins.m_iTrainUnitTime;
                        }

                        // The native plugin receives the cash-count action with the total seconds,
                        // and its result is compared as the price.
                        int iPrice = ANativePlugIn.Action((int)Const.ACTION.eGET_NEED_CASH_COUNT, iTime); // 코인 합산 계산.
                        // Below 6 the popup is never shown. The purchase handler runs directly
                        // with zero gold and oil, and the method returns, leaving the cash label
                        // text set above unseen.
                        if (iPrice < 6)
                        {
                            AUI_Game.instance.Notice_CashCheck_Suc(iType, iValue, 0, 0);
                            return iType;
                        }
                    }
                }
                break;
            case 2:
                {
                    // Types 2 to 5 copy a price already shown in another window's static label.
                    m_kLabelTitle.text = AMainInstance.GetString("UI_POP_UNITOPEN");
                    m_kLabelDesc.text = AMainInstance.GetString("UI_POP_CASHCHECK_3");                    
                    m_kLabelCash.text = tagWND_CharUnlock.m_kLabelFinishFee.text;
                }
                break;
            case 3:
                {
                    m_kLabelTitle.text = AMainInstance.GetString("UI_POP_HEALING");
                    m_kLabelDesc.text = AMainInstance.GetString("UI_POP_CASHCHECK_4");
                    m_kLabelCash.text = tagWND_ArtefactInfo.m_kLabelRecoverlyFinishFee.text;
                }
                break;
            case 4:
                {
                    m_kLabelTitle.text = AMainInstance.GetString("UI_POP_LUCKYHAND");
                    m_kLabelDesc.text = AMainInstance.GetString("UI_POP_CASHCHECK_5");
                    m_kLabelCash.text = tagWND_ItemManage.m_kLabel100Cash.text;
                }
                break;
            case 5:
                {
                    m_kLabelTitle.text = AMainInstance.GetString("UI_POP_ITEMBUY");
                    m_kLabelDesc.text = string.Format(AMainInstance.GetString("UI_POP_CASHCHECK_6"), tagWND_ItemManage.m_kLabelItemName.text);                    
                    m_kLabelCash.text = tagWND_ItemManage.m_kLabelItemPrice.text;
                }
                break;
            case 6:
                {
                    // iValue is a ruins number here, and the price label takes that ruins' boss
                    // summon price.
                    ARuins kRuins = AGameMain.instance.GetRuins(iValue);

                    m_kLabelTitle.text = AMainInstance.GetString("UI_POP_BOSSSPW");
                    m_kLabelDesc.text = AMainInstance.GetString("UI_POP_BOSSSPW_DESC");                    
                    m_kLabelCash.text = kRuins.GetSummonBossPrice();
                }
                break;
            case 7:
                {
                    m_kLabelTitle.text = AMainInstance.GetString("UI_POP_RESBUY");
                    m_kLabelDesc.text = AMainInstance.GetString("UI_POP_RESBUY_DESC");
                    m_kLabelBtnDesc.text = AMainInstance.GetString("UI_POP_DOBUY");
                                        
                    // For types 7, 8, 9 and 12, the button shows an action word instead of a
                    // price.
                    m_kLabelCash.gameObject.SetActive(false);
                    m_kLabelBtnDesc.gameObject.SetActive(true);
                }
                break;
            case 8:
                {                    
                    m_kLabelTitle.text = AMainInstance.GetString("UI_POP_RESLESS");
                    m_kLabelDesc.text = AMainInstance.GetString("UI_POP_RESBUY_MOVE");
                    m_kLabelBtnDesc.text = AMainInstance.GetString("UI_POP_MOVE");

                    m_kLabelCash.gameObject.SetActive(false);
                    m_kLabelBtnDesc.gameObject.SetActive(true);                                        
                }
                break;
            case 9:
                {
                    m_kLabelTitle.text = AMainInstance.GetString("UI_POP_BUYSUC");
                    m_kLabelDesc.text = AMainInstance.GetString("");                    
                    m_kLabelBtnDesc.text = AMainInstance.GetString("UI_POP_CONFIRM");

                    m_kLabelCash.gameObject.SetActive(false);
                    m_kLabelBtnDesc.gameObject.SetActive(true);
                }
                break;
            case 10:
                {
                    m_kLabelTitle.text = AMainInstance.GetString("UI_POP_EXSTART");
                    m_kLabelDesc.text = string.Empty;
                    // Types 10 and 11 show iValue itself as the price.
                    m_kLabelCash.text = iValue.ToString();
                }
                break;
            case 11:
                {
                    m_kLabelTitle.text = AMainInstance.GetString("UI_BTN_EXPED") + " " + AMainInstance.GetString("UILBFDONE");
                    m_kLabelDesc.text = string.Empty;
                    m_kLabelCash.text = iValue.ToString();
                }
                break;
            case 12:
                {                    
                    m_kLabelTitle.text = AMainInstance.GetString("UI_BOT_FIGHT");
                    // The description formats iValue and iGold as its two arguments, and iGold
                    // also reaches the OK handler through m_kParam3.
                    m_kLabelDesc.text = string.Format(AMainInstance.GetString("UI_POP_HEROFIGHT"), iValue, iGold);

                    m_kLabelBtnDesc.text = AMainInstance.GetString("UI_POP_MOVE");

                    m_kLabelCash.gameObject.SetActive(false);
                    m_kLabelBtnDesc.gameObject.SetActive(true);
                }
                break;
            case ANativePlugIn.eRESULT_CASHLESS:
                {
                    m_flagCloseWindow = false;

                    m_kLabelCash.gameObject.SetActive(false);
                    m_kLabelBtnDesc.gameObject.SetActive(true);

                    m_kLabelTitle.text = AMainInstance.GetString("UI_POP_CASHLESS");
                    m_kLabelDesc.text = AMainInstance.GetString("UI_POP_CASHLESS_DESC");
                    m_kLabelBtnDesc.text = AMainInstance.GetString("UI_POP_MOVE");                            
                }
                break;
            case 98: //상점 코인 구입 성공.
                {
                    m_kLabelCash.gameObject.SetActive(false);
                    m_kLabelBtnDesc.gameObject.SetActive(true);

                    m_kLabelTitle.text = AMainInstance.GetString("UI_POP_BUYSUC");
                    m_kLabelDesc.text = string.Format( AMainInstance.GetString("UI_POP_BUYSUC_DESC"));                    
                    m_kLabelBtnDesc.text = AMainInstance.GetString("UI_POP_CONFIRM");                    
                }
                break;
            case 99: //상점 코인 구입 실패.
                {
                    m_kLabelCash.gameObject.SetActive(false);
                    m_kLabelBtnDesc.gameObject.SetActive(true);

                    m_kLabelTitle.text = AMainInstance.GetString("UI_POP_BUYFAIL");
                    m_kLabelDesc.text = string.Format(AMainInstance.GetString("UI_POP_BUYFAIL_DESC"));
                    m_kLabelBtnDesc.text = AMainInstance.GetString("UI_POP_CONFIRM");
                }
                break;
            case 100: //해골캐쉬 습득 성공
            case 101:
                {
                    // Types 100 and 101 share this layout: the root is lowered to -644 and the
                    // cash label is raised to show a gain such as "+30" above the confirm text,
                    // which also stays visible. The reset at the top of the next call undoes both
                    // positions.
                    m_kObjRoot.transform.localPosition = new Vector3(0f, -644f, 0f);
                    
                    m_kLabelCash.gameObject.SetActive(true);
                    m_kLabelCash.gameObject.transform.localPosition = new Vector3(31f, 84.23f, 0f);
                    m_kLabelBtnDesc.gameObject.SetActive(true);

                    m_kLabelTitle.text = AMainInstance.GetString("UI_POP_CASHCATCH");
                    m_kLabelDesc.text = string.Format(AMainInstance.GetString("UI_POP_CASHCATCH_DESC"), iValue);                  
                    m_kLabelBtnDesc.text = AMainInstance.GetString("UI_POP_CONFIRM");
                    m_kLabelCash.text =  "+" + iValue.ToString();

                    m_kParam2.value = iValue;

                }
                break;
            case 110:
                {
                    // Types 110 and 120 are plain notices with a confirm button and no price.
                    m_kLabelCash.gameObject.SetActive(false);
                    m_kLabelBtnDesc.gameObject.SetActive(true);

                    m_kLabelTitle.text = AMainInstance.GetString("알림");
                    m_kLabelDesc.text = AMainInstance.GetString("원정대는 10레벨 이상부터 진행할 수 있습니다.");
                    m_kLabelBtnDesc.text = AMainInstance.GetString("UI_POP_CONFIRM");
                }
                break;
            case 120:
                {
                    m_kLabelCash.gameObject.SetActive(false);
                    m_kLabelBtnDesc.gameObject.SetActive(true);

                    m_kLabelTitle.text = AMainInstance.GetString("UI_TITLE_NOTICE");
                    m_kLabelDesc.text = AMainInstance.GetString("UI_POP_BACKUPLOAD");
                    m_kLabelBtnDesc.text = AMainInstance.GetString("UI_POP_CONFIRM");
                }
                break;
            // Any other type leaves title, description and price from the previous popup but still
            // shows the dialog with this call's parameters.
            default:
                break;
        }

        // Every path except the type 1 early return reaches this line, which shows the dialog.
        AUI_Game.instance.m_kDialog.VSetActive(true);

        return iType;        
    }
}
