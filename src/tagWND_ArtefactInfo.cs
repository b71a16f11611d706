/*
 * Drives a popup that shows one ruin's unit or hero: portrait, name, attack and HP bars, eight
 * item slots, and either a troop training queue with resource costs or a hero's heal progress.
 * Init must run first, since it binds every widget by scene path and wires the finish, heal and
 * item buttons to AUI_Game handlers. SetActive picks the ruin, fills the fixed parts and shows or
 * hides the root. m_kScrRuins stays null unless a ruin is shown, and then GetRuinsNum returns 0
 * while SetUnitCount, Refresh and UseCashItem return early. SetUnitCount stores the end times that
 * Refresh and UseCashItem later read.
 */
using UnityEngine;
using System;

public class tagWND_ArtefactInfo : tagWND_BASE
{
  /// <summary>
  /// Ruin being shown. SetActive clears it on every call and sets it only when showing with an
  /// AUI_Game instance, so it is null while the popup is hidden.
  /// </summary>
  public ARuins m_kScrRuins;

  /// <summary>
  /// Up to three training-cost icons, one per cost entry 0 to 2 of the eUNIT_TRAIN_RES query. Their
  /// amount labels are in m_kLabelRes at the same index.
  /// </summary>
  private UISprite[] m_kSprRes = new UISprite[3];

  private UISprite m_kSprCharPic;

  private UILabel[] m_kLabelRes = new UILabel[3];

  private UILabel m_kLabelAtt;

  private UILabel m_kLabelHp;

  private UISlider m_kSliderAtt;

  private UISlider m_kSliderHp;

  private UILabel m_kLabelName;

  private UISprite m_kSprRank;

  private UILabel m_kLabelTrainingQue;

  private UILabel m_kLabelCreationAmount;

  private UILabel m_kLabelCreationTime;

  private UILabel m_kLabelTotaltime;

  /// <summary>
  /// Static, so every instance shares this label, and the latest Init call decides which scene
  /// label it points to.
  /// </summary>
  public static UILabel m_kLabelFinishFee;

  private UILabel m_kLabelRecoverlyTime;

  /// <summary>
  /// Static like m_kLabelFinishFee. Holds the heal cost: SetUnitCount sets it to "1", and Refresh
  /// rewrites it through RefreshCashUseButton.
  /// </summary>
  public static UILabel m_kLabelRecoverlyFinishFee;

  private UIButton m_kBtnUpgrade;

  public UIButton m_kBtnCreation;

  public UIButton m_kBtnFinish;

  private UIButton m_kBtnNextRuin;

  private UIButton m_kBtnPrevRuin;

  private UIButton m_kBtnCancelCreation;

  private UISlider m_kSliderCreation;

  private UISlider m_kSliderRecoverly;

  private UIButton m_kBtnHealFinish;

  private UILabel m_kLabelHPFull;

  private UILabel m_kLabelCurHP;

  private GameObject m_kObjUnitSet;

  private GameObject m_kObjHeroSet;

  /// <summary>
  /// Slots 0 to 5 are equipment under the shared item group. Slots 6 and 7 sit under the hero set
  /// and are only filled for heroes. The index is also the value passed to OnClickShowEquipItem.
  /// </summary>
  private UIButton[] m_kBtnItem = new UIButton[8];

  private UISprite[] m_kSptItemPic = new UISprite[8];

  private UILabel[] m_kLabItemState = new UILabel[8];

  private UILabel[] m_kLabItemGrade = new UILabel[8];

  public UIButton m_kBtnClose;

  /// <summary>
  /// End of the whole training queue: the current unit's end plus one per-unit time for every other
  /// queued unit.
  /// </summary>
  private DateTime m_kTotTrainTime;

  /// <summary>
  /// End of the current unit's training or of the hero's heal. Refresh counts down to it.
  /// </summary>
  private DateTime m_kEndTrainTime;

  /// <summary>
  /// Per-unit training seconds, used as the denominator of the creation bar.
  /// </summary>
  private int m_iTotalNeedTime;

  /// <summary>
  /// Queued unit count from the last SetUnitCount. Refresh resets the bar only when this is zero or
  /// less.
  /// </summary>
  private int m_iTraningCount;

  /// <summary>
  /// Value last passed to SetActive. Refresh hands it to GetUnitInfo.
  /// </summary>
  private int iCurRuinsNum;

  public tagWND_ArtefactInfo()
  {
  }

  /// <summary>
  /// Binds widgets by absolute scene path, so the popup must exist under UI/Popup_ArtefactInfo when
  /// this runs. kObjParent must carry an AUI_Game component for the button handlers. Returns this
  /// so the caller can keep it as a tagWND_BASE.
  /// </summary>
  public tagWND_BASE Init(GameObject kObjParent)
  {
    m_kObjRoot = GameObject.Find("UI/Popup_ArtefactInfo");

    m_kLabelAtt = GameObject.Find("UI/Popup_ArtefactInfo/Lbl_Att").GetComponent<UILabel>();
    m_kLabelHp = GameObject.Find("UI/Popup_ArtefactInfo/Lbl_Hp").GetComponent<UILabel>();
    m_kLabelName = GameObject.Find("UI/Popup_ArtefactInfo/Lbl_Name").GetComponent<UILabel>();
    m_kSliderAtt = GameObject.Find("UI/Popup_ArtefactInfo/Lbl_Att/Bar_Att").GetComponent<UISlider>();
    m_kSliderHp = GameObject.Find("UI/Popup_ArtefactInfo/Lbl_Hp/Bar_Hp").GetComponent<UISlider>();
    m_kSprCharPic = GameObject.Find("UI/Popup_ArtefactInfo/Spt_Char_Pic").GetComponent<UISprite>();

    m_kSprRes[0] = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Spt_Resource0").GetComponent<UISprite>();
    m_kSprRes[1] = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Spt_Resource1").GetComponent<UISprite>();
    m_kSprRes[2] = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Spt_Resource2").GetComponent<UISprite>();

    m_kLabelRes[0] = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Spt_Resource0/Lbl_Resource").GetComponent<UILabel>();
    m_kLabelRes[1] = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Spt_Resource1/Lbl_Resource").GetComponent<UILabel>();
    m_kLabelRes[2] = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Spt_Resource2/Lbl_Resource").GetComponent<UILabel>();

    m_kLabelTrainingQue = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Lbl_TrainingQue").GetComponent<UILabel>();
    m_kLabelCreationAmount = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Lbl_CreationAmount").GetComponent<UILabel>();
    m_kLabelCreationTime = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Lbl_CreationTime").GetComponent<UILabel>();
    m_kLabelTotaltime = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Lbl_TotalTime").GetComponent<UILabel>();
    m_kLabelFinishFee = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Btn_Finish/Lbl_FinishFee").GetComponent<UILabel>();

    m_kLabelRecoverlyTime = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set/Btn_HealFinish/Bar_Creation/Lbl_Unlock").GetComponent<UILabel>();
    m_kLabelRecoverlyFinishFee = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set/Btn_HealFinish/Lbl_FinishFee").GetComponent<UILabel>();

    m_kBtnCreation = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Btn_Creation").GetComponent<UIButton>();
    m_kBtnFinish = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Btn_Finish").GetComponent<UIButton>();
    m_kBtnNextRuin = GameObject.Find("UI/Popup_ArtefactInfo/Btn_NextRuin").GetComponent<UIButton>();
    m_kBtnPrevRuin = GameObject.Find("UI/Popup_ArtefactInfo/Btn_PrevRuin").GetComponent<UIButton>();
    m_kBtnCancelCreation = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Btn_Remove").GetComponent<UIButton>();
    m_kSliderCreation = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set/Bar_Creation").GetComponent<UISlider>();

    m_kSliderRecoverly = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set/Btn_HealFinish/Bar_Creation").GetComponent<UISlider>();

    m_kBtnItem[0] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item0").GetComponent<UIButton>();
    m_kBtnItem[1] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item1").GetComponent<UIButton>();
    m_kBtnItem[2] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item2").GetComponent<UIButton>();
    m_kBtnItem[3] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item3").GetComponent<UIButton>();
    m_kBtnItem[4] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item4").GetComponent<UIButton>();
    m_kBtnItem[5] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item5").GetComponent<UIButton>();

    m_kBtnItem[6] = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set/Btn_Item_Group/Btn_Item6").GetComponent<UIButton>();
    m_kBtnItem[7] = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set/Btn_Item_Group/Btn_Item7").GetComponent<UIButton>();

    m_kSptItemPic[0] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item0/Spt_Item").GetComponent<UISprite>();
    m_kSptItemPic[1] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item1/Spt_Item").GetComponent<UISprite>();
    m_kSptItemPic[2] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item2/Spt_Item").GetComponent<UISprite>();
    m_kSptItemPic[3] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item3/Spt_Item").GetComponent<UISprite>();
    m_kSptItemPic[4] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item4/Spt_Item").GetComponent<UISprite>();
    m_kSptItemPic[5] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item5/Spt_Item").GetComponent<UISprite>();

    m_kSptItemPic[6] = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set/Btn_Item_Group/Btn_Item6/Spt_Item").GetComponent<UISprite>();
    m_kSptItemPic[7] = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set/Btn_Item_Group/Btn_Item7/Spt_Item").GetComponent<UISprite>();

    m_kLabItemState[0] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item0/Lbl_Text").GetComponent<UILabel>();
    m_kLabItemState[1] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item1/Lbl_Text").GetComponent<UILabel>();
    m_kLabItemState[2] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item2/Lbl_Text").GetComponent<UILabel>();
    m_kLabItemState[3] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item3/Lbl_Text").GetComponent<UILabel>();
    m_kLabItemState[4] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item4/Lbl_Text").GetComponent<UILabel>();
    m_kLabItemState[5] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item5/Lbl_Text").GetComponent<UILabel>();

    m_kLabItemState[6] = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set/Btn_Item_Group/Btn_Item6/Lbl_Text").GetComponent<UILabel>();
    m_kLabItemState[7] = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set/Btn_Item_Group/Btn_Item7/Lbl_Text").GetComponent<UILabel>();

    m_kLabItemGrade[0] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item0/Lbl_ItemLevel").GetComponent<UILabel>();
    m_kLabItemGrade[1] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item1/Lbl_ItemLevel").GetComponent<UILabel>();
    m_kLabItemGrade[2] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item2/Lbl_ItemLevel").GetComponent<UILabel>();
    m_kLabItemGrade[3] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item3/Lbl_ItemLevel").GetComponent<UILabel>();
    m_kLabItemGrade[4] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item4/Lbl_ItemLevel").GetComponent<UILabel>();
    m_kLabItemGrade[5] = GameObject.Find("UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item5/Lbl_ItemLevel").GetComponent<UILabel>();

    m_kLabItemGrade[6] = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set/Btn_Item_Group/Btn_Item6/Lbl_ItemLevel").GetComponent<UILabel>();
    m_kLabItemGrade[7] = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set/Btn_Item_Group/Btn_Item7/Lbl_ItemLevel").GetComponent<UILabel>();

    m_kBtnHealFinish = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set/Btn_HealFinish").GetComponent<UIButton>();
    m_kLabelHPFull = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set/Lbl_HPFull").GetComponent<UILabel>();
    m_kLabelCurHP = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set/Btn_HealFinish/Lbl_CurHP").GetComponent<UILabel>();

    m_kObjUnitSet = GameObject.Find("UI/Popup_ArtefactInfo/Unit_Set");
    m_kObjHeroSet = GameObject.Find("UI/Popup_ArtefactInfo/hero_Set");

    m_kBtnClose = GameObject.Find("UI/Popup_ArtefactInfo/BtnClose").GetComponent<UIButton>();

    // The finish button calls Notice_CashCheck with 1 and the heal button with 3. UseCashItem
    // calls it separately with the plugin result when cash is short.
    EventDelegate tmpEvent = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "Notice_CashCheck");
    tmpEvent.parameters[0] = new EventDelegate.Parameter();
    tmpEvent.parameters[0].value = 1;
    EventDelegate.Add(m_kBtnFinish.onClick, tmpEvent);


    //구역 방어 회복 아이템.
    tmpEvent = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "Notice_CashCheck");
    tmpEvent.parameters[0] = new EventDelegate.Parameter();
    tmpEvent.parameters[0].value = 3;
    EventDelegate.Add(m_kBtnHealFinish.onClick, tmpEvent);


    // Each delegate gets its own Parameter holding the slot index, so each button reports which
    // slot was clicked.
    for (int i = 0; i < 8; i++)
    {
      tmpEvent = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "OnClickShowEquipItem");
      tmpEvent.parameters[0] = new EventDelegate.Parameter();
      tmpEvent.parameters[0].value = i;
      EventDelegate.Add(m_kBtnItem[i].onClick, tmpEvent);
    }

    return this;
  }

  /// <summary>
  /// Takes a progress update. For troops, iTraned is the number already trained, iTraining the
  /// queue length and lEndTime the current unit's end in Unix seconds. For heroes, the two counts
  /// form the heal bar, and an lEndTime of 0 means healing is done.
  /// </summary>
  public void SetUnitCount(int iRuinsNum, int iTraned, int iTraining, long lEndTime)
  {
    // Updates for another ruin, or arriving while nothing is shown, are dropped.
    if (null == m_kScrRuins ||
        iRuinsNum != m_kScrRuins.m_iRuinsNum1Base)
    {
      return;
    }

    //영웅 상태인경우 회복 갱신
    if (m_kScrRuins.IsHero())
    {
      // Heroes take the heal end from the ruin itself. In this branch lEndTime only signals
      // completion.
      m_kEndTrainTime = m_kScrRuins.m_kEndTrainTime;

      int iLevel = m_kScrRuins.GetLevel();

      int iDefHP = 0;
      int iMaxHP = 0;

      int iDefAttack = 0;

      int iTrainTime = 0;
      
      ACharManager.GetUnitInfo(iRuinsNum, 0, iLevel, m_kScrRuins.m_iUnitType,
          ref iDefHP, ref iMaxHP, ref iDefAttack, ref iTrainTime);

      int iTmpDefHP = 0;
      int iTmpMaxHP = 0;
      
      int iTmpDefAttack = 0;

      // Level 999 returns the bonus values. The HP label shows them in parentheses after max HP,
      // as SetActive does.
      ACharManager.GetUnitInfo(iRuinsNum, 0, 999, m_kScrRuins.m_iUnitType,
          ref iTmpDefHP, ref iTmpMaxHP, ref iTmpDefAttack, ref iTrainTime);
      
      m_kLabelHp.text =
        string.Format("{0}(+{1})", iMaxHP, iTmpMaxHP);
      
      // Example: 30 of 60 gives a half-full heal bar.
      m_kSliderRecoverly.value = (float)iTraned / (float)iTraining;

      //회복 완료
      if (0 == lEndTime)
      {
        m_kSliderRecoverly.value = 1;

        NGUITools.SetActiveSelf(m_kBtnHealFinish.gameObject, false);
        NGUITools.SetActiveSelf(m_kLabelHPFull.gameObject, true);

        // Asks the plugin where the hero is. Floor 0 means home and gets the full-HP text; any
        // other floor formats the fight text with the ruin number and floor.
        int iTargetRuin = ANativePlugIn.Action((int)Const.ACTION.eGET_HERO_POSITON, m_kScrRuins.m_iRuinsNum1Base,
            0, (IntPtr)0);

        int iFloorNum = AGameMain.GetFloorNum(iTargetRuin);

        //본진.
        if (0 == iFloorNum)
        {
          m_kLabelHPFull.text = AMainInstance.GetString("UI_POP_HEROHPFULL");
        }
        else
        {
          int iRuinNum = AGameMain.GetRuinsNum(iTargetRuin);
          m_kLabelHPFull.text = string.Format(AMainInstance.GetString("UI_POP_HEROFIGHT"), 
                                              iRuinNum, 
                                              iFloorNum);
        }
      }
      //아직 진행 중.
      else
      {
        // While healing, the cost label is reset to 1. Refresh later rewrites it.
        m_kLabelRecoverlyFinishFee.text = "1";

        TimeSpan tsQueTime = m_kEndTrainTime - DateTime.Now;

        m_kLabelRecoverlyTime.text = AMainInstance.GetDiffTimeStr(tsQueTime);
      }

      return;
    }

    /////////////////////////// 영웅이 아닌경우 병력 ///////////
    m_iTraningCount = iTraining;

    int iChasuMax = m_kScrRuins.GetMaxUnitCount();

    int iChasuCur = iTraned;

    // Reuses a shared StringBuilder, so it is emptied first and its text is copied out with
    // ToString straight after formatting.
    System.Text.StringBuilder strTemp = AMainInstance.ms_sbTemp;
    strTemp.Remove(0, strTemp.Length);
    strTemp.AppendFormat("{0} / {1}", iChasuCur, iChasuMax);
    m_kLabelTrainingQue.text = strTemp.ToString();

    m_iTotalNeedTime = m_kScrRuins.m_iTrainUnitTime;

    DateTime kUtcTime = new System.DateTime(1970, 1, 1, 0,0,0,0, System.DateTimeKind.Utc);    

    // lEndTime counts seconds since the Unix epoch in UTC. Converting to local time lets it be
    // compared with DateTime.Now.
    m_kEndTrainTime = kUtcTime.AddSeconds(lEndTime).ToLocalTime();

    if (iTraining > 0)
    {
      m_kLabelCreationAmount.text = iTraining.ToString() + "x";

      TimeSpan tsQueTime = m_kEndTrainTime - System.DateTime.Now;

      m_kLabelCreationTime.text = AMainInstance.GetDiffTimeStr(tsQueTime);

      // Bar shows progress of the current unit. With 60 seconds per unit and 15 left, 1 - 15/60 =
      // 0.75.
      m_kSliderCreation.value = 1.0f - ((float)tsQueTime.TotalSeconds / (float)m_iTotalNeedTime);

      // Each queued unit after the current one adds a full unit time. Three queued at 60 seconds
      // each end 120 seconds after lEndTime.
      m_kTotTrainTime = kUtcTime.AddSeconds(lEndTime + m_iTotalNeedTime * (iTraining - 1)).ToLocalTime();

      tsQueTime = m_kTotTrainTime - System.DateTime.Now;
      m_kLabelTotaltime.text = AMainInstance.GetDiffTimeStr(tsQueTime);
      m_kBtnFinish.gameObject.SetActive(true);
      m_kBtnCancelCreation.gameObject.SetActive(true);
    }
    else
    {
      // With nothing queued, the end is set to now, so the remaining time Refresh computes is not
      // positive. The finish and cancel buttons are hidden.
      m_kEndTrainTime = System.DateTime.Now;
      m_kLabelCreationAmount.text = string.Empty;
      // The idle label shows the raw per-unit time number, not a formatted duration.
      m_kLabelCreationTime.text = m_kScrRuins.m_iTrainUnitTime.ToString();
      m_kSliderCreation.value = 0f;
      m_kBtnFinish.gameObject.SetActive(false);
      m_kBtnCancelCreation.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Showing always opens the ruin numbered by GetRuins(0). Hiding passes 0, which SetActive stores
  /// but does not look up.
  /// </summary>
  public override void VSetActive(bool bValue)
  {
    int iTempUnitNum = 0;
    if (bValue)
    {
      iTempUnitNum = AGameMain.instance.GetRuins(0).m_iRuinsNum1Base;
    }

    SetActive(bValue, iTempUnitNum);
  }

  /// <summary>
  /// Sets the icon tint and hint text of one item slot from the ruin's equipped grade, so
  /// m_kScrRuins must be set. A grade of 0 means the slot is empty and greys the icon.
  /// </summary>
  void UpdateItemStateStr(int iSlotNum)
  {
    m_kSptItemPic[iSlotNum].color = Color.white;

    bool bIsShowText = false;

    //장비가 없는 경우
    if (0 == m_kScrRuins.m_iEquipItemGrades[iSlotNum])
    {
      //회색조로
      m_kSptItemPic[iSlotNum].color = Color.gray;     
    }

    //방어구류
    if (iSlotNum < 6)
    {
      // Inventory count of the item this slot takes, indexed by the slot's item number.
      int iCnt = AGameMain.instance.m_iInvenItemCounts[m_kScrRuins.m_iEquipItemNums[iSlotNum]];

      //장비가 없는 경우
      if (0 == m_kScrRuins.m_iEquipItemGrades[iSlotNum])
      {
        //장착하거나
        if (iCnt > 0)
        {
          bIsShowText = true;
          m_kLabItemState[iSlotNum].text = AMainInstance.GetString("UI_POP_DOEQUIP");
        }

        //강화는 안보이도록
        m_kLabItemGrade[iSlotNum].text = string.Empty;
      }
      else
      {
        //장비가 있는 경우
        m_kLabItemGrade[iSlotNum].text = "Lv." + m_kScrRuins.m_iEquipItemGrades[iSlotNum].ToString();

        // The upgrade hint needs at least as many items in the inventory as the current grade.
        // Grade 3 with 3 owned shows it, and with 2 owned hides it. A hidden label keeps its old
        // text.
        if (iCnt >= m_kScrRuins.m_iEquipItemGrades[iSlotNum])
        {
          bIsShowText = true;
          //강화 가능
          m_kLabItemState[iSlotNum].text = AMainInstance.GetString("UI_POP_DOITEMUD");
        }
      }

      NGUITools.SetActiveSelf(m_kLabItemState[iSlotNum].gameObject, bIsShowText);
    }
    //구역 방어 회복
    else
    {
      m_kLabItemGrade[iSlotNum].text = string.Empty;

      // Slots 6 and 7 always show their label: empty when the grade is 1, otherwise the buy
      // prompt.
      bIsShowText = true;

      if (1 == m_kScrRuins.m_iEquipItemGrades[iSlotNum])
      {
        m_kLabItemState[iSlotNum].text = string.Empty;
      }
      else
      {
        m_kLabItemState[iSlotNum].text = AMainInstance.GetString("UI_POP_DOBUY");
      }
    }

    NGUITools.SetActiveSelf(m_kLabItemState[iSlotNum].gameObject, bIsShowText);
  }

  /// <summary>
  /// Rebuilds the popup for the ruin at index iRuinsNum of m_kListRuins and shows or hides it. With
  /// bTweening, both showing and hiding go through iTweenActivate. Without it, showing calls VShow
  /// directly and hiding changes nothing visible. With no AUI_Game instance, only the root's active
  /// state is set.
  /// </summary>
  public void SetActive(bool bValue, int iRuinsNum, bool bTweening = true)
  {
    // Cleared first, so a hide or a missing AUI_Game leaves no ruin selected.
    m_kScrRuins = null;

    iCurRuinsNum = iRuinsNum;

    if (AUI_Game.instance)
    {
      if (bValue)
      {
        //핑크정찰병 임시
        AUI_Game.instance.m_kUI_RuinsLock.Vhide();

        m_kScrRuins = AGameMain.instance.m_kListRuins[iRuinsNum];

        int iUnitLevel = m_kScrRuins.GetLevel();

        int iType = 0;
        int iLevel = 0;
        int iCount = 0;

        string strUnitName;

        // The unit's model id from the unit table serves as the sprite base name, with _s
        // appended, and as the string key for its name.
        strUnitName = ANativePlugIn.CSVStr(Const.CConst.eTABLE_UNIT, m_kScrRuins.m_iTrainUnitTarget, (int)Const.tblUNIT.eS_MODEL_ID);

        m_kSprCharPic.spriteName = strUnitName + "_s";

        m_kLabelName.text = AMainInstance.GetString(strUnitName);

        //장비슬롯
        for (int i = 0; i < 6; i++)
        {
          //장비칸은 항상 보이도록
            string strTmp = AResManager.GetEquipItemIcon(m_kScrRuins.m_iEquipItemNums[i]);

            m_kSptItemPic[i].spriteName = strTmp;
            UpdateItemStateStr(i);
        }

        //영웅.
        if (m_kScrRuins.IsHero())
        {
          // The hero and unit sets are exclusive. Heroes show heal controls and two extra slots;
          // troops show the training queue and costs.
          m_kObjHeroSet.SetActive(true);
          m_kObjUnitSet.SetActive(false);

          ///아이템 구입창
          for (int i = 6; i < 8; i++)
          {
              string strTmp = AResManager.GetEquipItemIcon(m_kScrRuins.m_iEquipItemNums[i]);

              m_kSptItemPic[i].spriteName = strTmp;
              UpdateItemStateStr(i);
          }
        }
        //영웅이 아닌경우.
        else
        {
          m_kObjHeroSet.SetActive(false);
          m_kObjUnitSet.SetActive(true);

          for (int i = 0; i < 3; i++)
          {
            // All cost widgets are hidden first. The next loop shows only entries with a positive
            // amount.
            NGUITools.SetActiveSelf(m_kSprRes[i].gameObject, false);
            NGUITools.SetActiveSelf(m_kLabelRes[i].gameObject, false);
          }

          //제작시 요구사항
          for (int i = 0; i < 3; i++)
          {
            // Inputs are reloaded on every pass because the call overwrites iType and iLevel.
            iType = m_kScrRuins.m_iRuinsNum1Base;
            iLevel = m_kScrRuins.GetLevel();
            iCount = i;

            // eUNIT_TRAIN_RES overwrites the refs: iType comes back as a resource type and iLevel as the
            // amount needed. A non-positive amount means that cost entry is unused.
            ANativePlugIn.GetValue(
                (int)Const.eValueType.eUNIT_TRAIN_RES,
                ref iType,
                ref iLevel,
                ref iCount,
                null);

            if (iLevel > 0)
            {
              NGUITools.SetActiveSelf(m_kSprRes[i].gameObject, true);
              m_kSprRes[i].spriteName = AResManager.GetResourceIcon(iType);
              NGUITools.SetActiveSelf(m_kLabelRes[i].gameObject, true);
              m_kLabelRes[i].text = iLevel.ToString();
            }
            else
            {
              NGUITools.SetActiveSelf(m_kSprRes[i].gameObject, false);
              NGUITools.SetActiveSelf(m_kLabelRes[i].gameObject, false);
            }
          }
        }
        
        // iLevel and iCount here keep whatever the cost loop left in them. The values they hold
        // after eUNIT_TRAIN_INFO are not read afterwards.
        int iUnitType = m_kScrRuins.m_iUnitType;

        iType = m_kScrRuins.m_iRuinsNum1Base;
        ANativePlugIn.GetValue(
            (int)Const.eValueType.eUNIT_TRAIN_INFO,
            ref iType,
            ref iLevel,
            ref iCount,
            null);

        int iDefHP = 0;
        int iMaxHP = 0;
        //최대치일떈 아이템으로 증가된 값 안보이게 하고.
        int iDefAttack = 0;

        int iTrainTime = 0;

        ACharManager.GetUnitInfo(iRuinsNum, 0, iUnitLevel, iUnitType, 
                                 ref iDefHP, ref iMaxHP, ref iDefAttack,
                                 ref iTrainTime);
        
        int iTmpDefHP = 0;
        int iTmpMaxHP = 0;

        int iTmpDefAttack = 0;

        // Same call at level 999. Its HP and attack results are the bonus shown in parentheses and
        // taken off the bar.
        ACharManager.GetUnitInfo(iRuinsNum, 0, 999, iUnitType,
            ref iTmpDefHP, ref iTmpMaxHP, ref iTmpDefAttack, 
            ref iTrainTime);

        //영웅.
        if (m_kScrRuins.IsHero())
        {
          // Writes the HP just read back into the ruin, so the ruin's hero HP fields follow every
          // rebuild and Refresh.
          m_kScrRuins.m_iHeroCurHP = iDefHP;
          m_kScrRuins.m_iHeroMaxHP = iMaxHP;

          // The localized format takes current and max HP. The added {2} is a percentage with two
          // decimals: 450 of 600 gives 75.00%.
          m_kLabelCurHP.text =
          string.Format(AMainInstance.GetString("UI_POP_CURHPLABEL") + " ({2})", iDefHP, iMaxHP, string.Format("{0:0.00%}", (float)iDefHP / (float)iMaxHP));

          if (iTmpMaxHP > 0)
          {
            m_kLabelHp.text =
                string.Format("{0}(+{1})", iMaxHP, iTmpMaxHP);

            // The bar shows the base share of the total. Max 600 with a 150 bonus gives (600 -
            // 150) / 600 = 0.75.
            m_kSliderHp.value = (float)(iMaxHP - iTmpMaxHP) / (float)iMaxHP;
          }
          else
          {
            m_kLabelHp.text =
              string.Format("{0}", iMaxHP);

            m_kSliderHp.value = 1f;
          }
        }
          //병력.
        else
        {
          // Troops use base HP rather than max HP as the total, with the same bar rule.
          if (iTmpMaxHP > 0)
          {
            m_kLabelHp.text =
              string.Format("{0}(+{1})", iDefHP, iTmpMaxHP);

            m_kSliderHp.value = (float)(iDefHP - iTmpMaxHP) / (float)iDefHP;
          }
          else
          {
            m_kLabelHp.text =
            iDefHP.ToString();

            m_kSliderHp.value = 1f;
          }
        }

        //도시방어구 능력치.
        if (iTmpDefAttack > 0)
        {
          m_kLabelAtt.text =
            string.Format("{0}(+{1})", iDefAttack, iTmpDefAttack);

          // Attack uses the same rule for heroes and troops. Base 80 with a 20 bonus fills the bar
          // to 0.75.
          m_kSliderAtt.value = (float)(iDefAttack - iTmpDefAttack) / (float)iDefAttack;
        }
        else
        {
          m_kLabelAtt.text =
            iDefAttack.ToString();

          m_kSliderAtt.value = 1f;
        }

        // Without tweening the popup is shown at once. ReShow uses this to redraw an open popup.
        if (false == bTweening)
        {
          VShow();
        }
      }

      //tweening
      if (bTweening)
      {
        AUI_Game.instance.iTweenActivate(m_kObjRoot, bValue);
      }
    }
    //test
    else
    {
      m_kObjRoot.SetActive(bValue);
    }
  }

  /// <summary>
  /// Returns the shown ruin's number, or 0 when none is shown.
  /// </summary>
  public int GetRuinsNum()
  {
    if (null == m_kScrRuins)
    {
      return 0;
    }

    return m_kScrRuins.m_iRuinsNum1Base;
  }

  /// <summary>
  /// Redraws the hint text of every slot in use: 6 for troops, 8 for heroes. m_kScrRuins is read
  /// without a check, so it must be set.
  /// </summary>
  public void RefreshItemStatus()
  {
    int MaxCount = 6;
    if(m_kScrRuins.IsHero())
    {
      MaxCount = 8;
    }

    //장비슬롯
    for (int i = 0; i < MaxCount; i++)
    {
       UpdateItemStateStr(i);
    }
  }

  /// <summary>
  /// Keeps the open popup current. It rereads HP for heroes, counts down the end times set by
  /// SetUnitCount, updates the cash buttons and colours costs by what the player holds. It does
  /// nothing while hidden or with no ruin.
  /// </summary>
  public void Refresh()
  {
    if (false == m_kObjRoot.activeSelf || null == m_kScrRuins)
    {
      return;
    }

    int iType = m_kScrRuins.m_iUnitType;
    int iLevel = m_kScrRuins.GetLevel();

    int iDefHP = 0;
    int iMaxHP = 0;
    int iDefAttack = 0;

    int iTrainTime = 0;

    // Looks up by iCurRuinsNum, the value given to SetActive.
    ACharManager.GetUnitInfo(iCurRuinsNum, 0, iLevel, iType,
        ref iDefHP, ref iMaxHP, ref iDefAttack, ref iTrainTime);

    //영웅.
    if (m_kScrRuins.IsHero())
    {
      m_kScrRuins.m_iHeroCurHP = iDefHP;
      m_kScrRuins.m_iHeroMaxHP = iMaxHP;

      m_kLabelCurHP.text =
          string.Format(AMainInstance.GetString("UI_POP_CURHPLABEL") + " ({2})", iDefHP, iMaxHP, string.Format("{0:0.00%}",  (float)iDefHP / (float)iMaxHP));
    }


    TimeSpan tsQueTime;

    // Goes negative once the current unit or heal has ended. The else branch then runs until
    // SetUnitCount sets a new end time.
    tsQueTime = m_kEndTrainTime - System.DateTime.Now;

    //기본.
    if (null != m_kScrRuins &&
        tsQueTime.TotalSeconds >= 0)
    {
      if (m_kScrRuins.IsHero())
      {
        //Unlock Label
        m_kLabelRecoverlyTime.text = AMainInstance.GetDiffTimeStr(tsQueTime);
        
        bool bShow;

        // RefreshCashUseButton gets the seconds left, writes the fee label and returns whether the
        // heal-finish button should show.
        bShow = AUI_Game.instance.RefreshCashUseButton(m_kLabelRecoverlyFinishFee, tsQueTime.TotalSeconds);

        NGUITools.SetActiveSelf(m_kBtnHealFinish.gameObject, bShow);
        NGUITools.SetActiveSelf(m_kLabelHPFull.gameObject, false);
      }
      else
      {
        //Unlock Label
        m_kLabelCreationTime.text = AMainInstance.GetDiffTimeStr(tsQueTime);

        // Same bar rule as in SetUnitCount, applied to the live remaining time.
        m_kSliderCreation.value = 1.0f -
          ((float)tsQueTime.TotalSeconds / (float)m_iTotalNeedTime);

        tsQueTime = m_kTotTrainTime - System.DateTime.Now;
        m_kLabelTotaltime.text =
          AMainInstance.GetDiffTimeStr(tsQueTime);

        //즉시완료 표시
        bool bShow;

        // The troop fee is based on the time left for the whole queue, not only the current unit.
        bShow = AUI_Game.instance.RefreshCashUseButton(m_kLabelFinishFee, tsQueTime.TotalSeconds);

        NGUITools.SetActiveSelf(m_kBtnFinish.gameObject, bShow);
      }
    }
    else
    {
      // Past the end with nothing queued, the bar and total time are cleared. With units still
      // queued they keep their last values until the next SetUnitCount.
      if (m_iTraningCount <= 0)
      {
        m_kSliderCreation.value = 0f;
        m_kLabelTotaltime.text = string.Empty;
      }
    }

    for (int i = 0; i < 3; i++)
    {
      // Same cost query as in SetActive. Afterwards iType is the resource type and iLevel the
      // amount, so a cost turns red when the current stock of that type is below it.
      iType = m_kScrRuins.m_iRuinsNum1Base;
      iLevel = m_kScrRuins.GetLevel();
      int iCount = i;

      ANativePlugIn.GetValue(
          (int)Const.eValueType.eUNIT_TRAIN_RES,
          ref iType,
          ref iLevel,
          ref iCount,
          null);

      if (AGameMain.instance.m_iCurRes[iType] >= iLevel)
      {
        m_kLabelRes[i].color = Color.white;
      }
      else
      {
        m_kLabelRes[i].color = Color.red;
      }
    }
  }

  /// <summary>
  /// Spends cash to finish the hero's heal or the troop queue at once. The plugin receives the
  /// remaining whole seconds, truncated by the int cast.
  /// </summary>
  public void UseCashItem()
  {
    if (null == m_kScrRuins) { return; }

    TimeSpan tsQueTime;

    // Troops send the time left until m_kTotTrainTime, the end of the whole training queue.
    tsQueTime = m_kTotTrainTime - System.DateTime.Now;

    //영웅.
    if (m_kScrRuins.IsHero())
    {
      // A hero sends the heal time left.
      tsQueTime = m_kEndTrainTime - System.DateTime.Now;
      int iRet =
      ANativePlugIn.Action((int)Const.ACTION.eUSE_CASH_TO_RECOVER, m_kScrRuins.m_iRuinsNum1Base,
                           (int)tsQueTime.TotalSeconds/*남은시간*/, (IntPtr)0);
      //실패
      if (ANativePlugIn.eRESULT_CASHLESS == iRet)
      {
        // For heroes, only the cashless result is acted on.
        AUI_Game.instance.Notice_CashCheck(iRet, 0, 0, 0);
      }

    }
    //병력.
    else
    {
      int iRet = 
      ANativePlugIn.Action((int)Const.ACTION.eUSE_CASH_TO_TRAIN, m_kScrRuins.m_iRuinsNum1Base,
                           (int)tsQueTime.TotalSeconds/*남은시간*/, (IntPtr)0);

      //실패
      if (ANativePlugIn.eRESULT_CASHLESS == iRet)
      {
        AUI_Game.instance.Notice_CashCheck(iRet, 0, 0, 0);
      }
      else
      {
          // On any other troop result, the tutorial is told a cash training was used, if a
          // tutorial instance exists.
          if (null != ATutorial.instance )
          {
              ATutorial.instance.WhenClickCashTrainUnit(1);
          }
       }
    }

  }

  /// <summary>
  /// Rebuilds the open popup for the same ruin without tweening, passing m_iRuinsNum1Base as
  /// SetActive's list index.
  /// </summary>
  public void ReShow()
  {
    if (null != m_kScrRuins)
    {
      SetActive(true, m_kScrRuins.m_iRuinsNum1Base, false);
    }
  }
}
