/*
 * Keeps the bottom toolbar of the game screen in step with game state. Init looks up every widget
 * once, and setters then update the expedition button, the stored-resource fill bar and the
 * achievement badge. Two queues of ruins and floor positions drive the monster and floor alarm
 * buttons. Push methods append a position and refresh the count label, Pop methods remove a match
 * and keep a cycling cursor valid, and the OnClick methods jump to the floor at the cursor and
 * advance it. Init must run first because the lists are created there. Because this is a struct,
 * Init and every cursor update must act on the stored variable, not a copy, or their field changes
 * are lost.
 */
using System.Collections.Generic;
using UnityEngine;

public struct tagUI_Bottom
{
    /// ///////////////////////////////////////////////////////////
    /// Bottom_Controls
    /// / Btn_Totop
    /// / Btn_Tobottom
    /// / Btn_MAlarm
    /// / - Lbl_Alram_Count
    /// / Btn_FAlarm
    /// / - Lbl_Alram_Count
    /// ///////////////////////////////////////////////////////////
    public GameObject m_kObjBOTUI;
    public UIButton m_kBtnTotop;
    public UIButton m_kBtnTobot;
    public UIButton m_kBtnMAlarm;
    public UIButton m_kBtnFAlarm;

    UILabel m_kLabelMonsterAlarmCount;
    UILabel m_kLabelFloorAlarmCount;

    UISprite m_kSptAlarm;
    UILabel m_kLabelAlarm;
    public GameObject m_kObjGoogleGroup;

    /// <summary>
    /// Pending monster alarm positions in arrival order. It can hold duplicates because
    /// PushMonsterAlarm does not check for them.
    /// </summary>
    private List<tagPosFloor> m_kListMonster;
    /// <summary>
    /// Pending floor alarm positions. PushDungeonAlaram appends without checking, while
    /// PushBattleAlaram skips a ruins and floor pair that is already present.
    /// </summary>
    private List<tagPosFloor> m_kListDungeon;

    /// <summary>
    /// Cursor for the next OnClickDungeonAlarm. It may run past the end of the list, and the click
    /// then wraps it back to 0.
    /// </summary>
    private int m_iNextDungeon;
    private int m_iNextMonster;

    private UIButton m_kBtnGetAllRes;
    public UILabel m_kLabelPrice;

    UISlider m_kBarAllRes;
    UILabel m_kLabelAllRes;

    UIButton m_kBtnExpedition;
    UISprite m_kSptExLimit;

    UISprite m_kExpeditionAlarm;

    /// <summary>
    /// Read by SetExpeditionAlarm, where any value above 0 shows the expedition badge. It is reset
    /// to 0 in Init and otherwise set from outside this struct.
    /// </summary>
    public int m_iCurExpeditionCount;

    // public
    public void Init(GameObject kObjParent)
    {
        m_iCurExpeditionCount = 0;

        m_iNextDungeon = 0;
        m_iNextMonster = 0;
        m_kListMonster = new List<tagPosFloor>();
        m_kListDungeon = new List<tagPosFloor>();
        
        // GameObject.Find only returns active objects, so every path below must exist and be
        // active when Init runs; otherwise GetComponent is called on null and throws.
        m_kObjBOTUI = GameObject.Find("UI/Bottom_Controls");
        m_kBtnTotop = GameObject.Find("UI/Bottom_Controls/Btn_Totop").GetComponent<UIButton>();
        m_kBtnTobot = GameObject.Find("UI/Bottom_Controls/Btn_Tobottom").GetComponent<UIButton>();
        m_kBtnMAlarm = GameObject.Find("UI/Bottom_Controls/Btn_MAlarm").GetComponent<UIButton>();
        m_kBtnFAlarm = GameObject.Find("UI/Bottom_Controls/Btn_FAlarm").GetComponent<UIButton>();
        m_kLabelMonsterAlarmCount = GameObject.Find("UI/Bottom_Controls/Btn_MAlarm/Lbl_Alram_Count").GetComponent<UILabel>();
        m_kLabelFloorAlarmCount = GameObject.Find("UI/Bottom_Controls/Btn_FAlarm/Lbl_Alram_Count").GetComponent<UILabel>();

        m_kSptAlarm = GameObject.Find("/UI/Bottom_Controls/Btn_Achieve/Spt_Alarm").GetComponent<UISprite>();
        m_kLabelAlarm = GameObject.Find("/UI/Bottom_Controls/Btn_Achieve/Spt_Alarm/Label").GetComponent<UILabel>();
                
        m_kObjGoogleGroup = GameObject.Find("/UI/Bottom_Controls/Spt_VIPIcon/GoogleGroup");
        m_kObjGoogleGroup.SetActive(false);

        // Both counts start at "0" to match the empty lists created above.
        m_kLabelMonsterAlarmCount.text = "0";
        m_kLabelFloorAlarmCount.text = "0";

        m_kBtnGetAllRes = GameObject.Find("/UI/Bottom_Controls/Btn_GetAllRes").GetComponent<UIButton>();
        m_kLabelPrice = GameObject.Find("/UI/Bottom_Controls/Btn_GetAllRes/Lbl_Prise").GetComponent<UILabel>();

        m_kBarAllRes = GameObject.Find("/UI/Bottom_Controls/Btn_GetAllRes/Bar_AllResPer").GetComponent<UISlider>();
        m_kLabelAllRes = GameObject.Find("/UI/Bottom_Controls/Btn_GetAllRes/Bar_AllResPer/Lbl_AllResPer").GetComponent<UILabel>();

        // Clicking the collect-all button calls Notice_CashCheck on the parent's AUI_Game
        // component with the single argument 0.
        EventDelegate kEventOnClick = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "Notice_CashCheck");
        kEventOnClick.parameters[0] = new EventDelegate.Parameter();
        kEventOnClick.parameters[0].value = 0;
        EventDelegate.Add(m_kBtnGetAllRes.onClick, kEventOnClick);
        
        // The bar stays empty until SetGetAllResRer computes a ratio.
        m_kBarAllRes.value = 0f;
        m_kLabelAllRes.text = string.Empty;

        m_kBtnExpedition = GameObject.Find("/UI/Bottom_Controls/Btn_Expedition").GetComponent<UIButton>();
        m_kSptExLimit = GameObject.Find("/UI/Bottom_Controls/Btn_Expedition/Spt_Limit").GetComponent<UISprite>();
        
        m_kExpeditionAlarm = GameObject.Find("/UI/Bottom_Controls/Btn_Expedition/Spt_Alarm").GetComponent<UISprite>();
    }

    public void SetExpeditionLimit(int iLevel)
    {
        // At level 9 or below, the limit sprite is shown and both the visual state and the
        // component are disabled, so the button ignores clicks. Level 10 and above restores both.
        if (iLevel < 10)
        {
            m_kSptExLimit.gameObject.SetActive(true);
            m_kBtnExpedition.state = UIButtonColor.State.Disabled;
            m_kBtnExpedition.enabled = false;
        }
        else
        {
            m_kSptExLimit.gameObject.SetActive(false);
            m_kBtnExpedition.state = UIButtonColor.State.Normal;
            m_kBtnExpedition.enabled = true;
        }
    }   

    public void SetGetAllResRer()
    {
        // Sums both resource kinds, e.g. stored 300 + 200 against a max of 600 + 400 gives 500 /
        // 1000 = 0.5, shown as "50.00%". When the summed max is 0 or less, the division is skipped
        // and the bar and label keep their last values.
        int iResourceMax = AGameMain.instance.m_iMaxStoreRes[0] + AGameMain.instance.m_iMaxStoreRes[1];
        if (iResourceMax > 0)
        {
            float fPer = (float)(AGameMain.instance.m_iCurStoredRes[0] + AGameMain.instance.m_iCurStoredRes[1]) / (float)(iResourceMax);
            m_kBarAllRes.value = fPer;
            m_kLabelAllRes.text = fPer.ToString("0.00%");            
        }
    }

    public void SetAchivementAlarm(int iCount)
    {
        // The badge hides at 0, but its label is still rewritten so it shows the right count when
        // it appears again.
        NGUITools.SetActiveSelf(m_kSptAlarm.gameObject, iCount > 0);
        m_kLabelAlarm.text = iCount.ToString();
    }

    public void SetExpeditionAlarm()
    {      
        if(m_iCurExpeditionCount > 0)
            m_kExpeditionAlarm.gameObject.SetActive(true);
        else
            m_kExpeditionAlarm.gameObject.SetActive(false);
    }

    public void PushMonsterAlarm(int iRuinsNum, int iFloorNum)
    {        
        tagPosFloor kData;
        kData.m_iRuinsNum = iRuinsNum;
        kData.m_iFloorNum = iFloorNum;

        // No duplicate check here, so the same position pushed twice is counted twice.
        m_kListMonster.Add(kData);

        m_kLabelMonsterAlarmCount.text = m_kListMonster.Count.ToString();
    }

    public void PushDungeonAlaram(int iRuinsNum, int iFloorNum)
    {
        tagPosFloor kData;
        kData.m_iRuinsNum = iRuinsNum;
        kData.m_iFloorNum = iFloorNum;

        m_kListDungeon.Add(kData);

        m_kLabelFloorAlarmCount.text = m_kListDungeon.Count.ToString();        
    }

    public void PushBattleAlaram(int iRuinsNum, int iFloorNum)
    {
        // A matching ruins and floor pair means this alarm is already queued, so nothing is added
        // and the count label is left as is.
        for (int i = 0; i < m_kListDungeon.Count; i++)
        {
            if (m_kListDungeon[i].m_iRuinsNum == iRuinsNum)
            {
                if (m_kListDungeon[i].m_iFloorNum == iFloorNum)
                {                    
                    return;
                }
            }
        }

        tagPosFloor kData;
        kData.m_iRuinsNum = iRuinsNum;
        kData.m_iFloorNum = iFloorNum;

        m_kListDungeon.Add(kData);

        m_kLabelFloorAlarmCount.text = m_kListDungeon.Count.ToString();        
    }

    public void PopMonsterAlarm(int iRuinsNum, int iFloorNum)
    {
        // Only the first entry matching both numbers is removed, so a position pushed twice needs
        // two pops. With no match, neither the list nor the label changes.
        for (int i = 0; i < m_kListMonster.Count; i++)
        {
            if (m_kListMonster[i].m_iRuinsNum == iRuinsNum)
            {
                if (m_kListMonster[i].m_iFloorNum == iFloorNum)
                {
                    m_kListMonster.RemoveAt(i);
                    // Keeps the cursor on the same next entry after the list shifts left. Removing
                    // before the cursor moves it back one.
                    if (i < m_iNextMonster)
                        m_iNextMonster--;
                    m_kLabelMonsterAlarmCount.text = m_kListMonster.Count.ToString();
                    break;
                }
            }
        }
    }

    public void PopDungeonAlarm(int iRuinsNum, int iFloorNum)
    {
        // Dungeon and battle alarms share m_kListDungeon, so popping either kind goes through the
        // same removal.
        PopBattleAlaram(iRuinsNum, iFloorNum);
    }


    public void PopBattleAlaram(int iRuinsNum, int iFloorNum)
    {
        for (int i = 0; i < m_kListDungeon.Count; i++)
        {
            if (m_kListDungeon[i].m_iRuinsNum == iRuinsNum)
            {
                if (m_kListDungeon[i].m_iFloorNum == iFloorNum)
                {
                    m_kListDungeon.RemoveAt(i);
                    // Same cursor correction as the monster list: with the cursor at 2 and entry 0
                    // removed, old entry 2 now sits at index 1, so the cursor drops to 1.
                    if (i < m_iNextDungeon)
                        m_iNextDungeon--;
                    m_kLabelFloorAlarmCount.text = m_kListDungeon.Count.ToString();
                    break;
                }
            }
        }
    }    

    public void OnClickMonsterAlarm()
    {
        if( m_kListMonster.Count > 0)
        {
            // The cursor can point past the end after pops or after the last entry was visited,
            // and wrapping to 0 makes clicks cycle. With 3 entries, clicks visit 0, 1 and 2; the
            // cursor is then 3, and the next click restarts at 0.
            if (m_iNextMonster < 0 || m_iNextMonster >= m_kListMonster.Count)
                m_iNextMonster = 0;

            AFloor kFloor = AGameMain.instance.GetRuinsFloor(m_kListMonster[m_iNextMonster].m_iRuinsNum, m_kListMonster[m_iNextMonster].m_iFloorNum);
            // A position for which GetRuinsFloor returns null is not clicked, but it stays in the
            // list and the cursor still moves on.
            if (null != kFloor)
                AGameMain.instance.ClickFloor(kFloor, false);

            // The tutorial hook runs only while a tutorial instance exists.
            if (null != ATutorial.instance)
                ATutorial.instance.WhenClickMonsterAlaram();

            m_iNextMonster++;
        }
    }

    public void OnClickDungeonAlarm()
    {
        if(m_kListDungeon.Count > 0)
        {
            if (m_iNextDungeon < 0 || m_iNextDungeon >= m_kListDungeon.Count)
                m_iNextDungeon = 0;

            AFloor kFloor = AGameMain.instance.GetRuinsFloor(m_kListDungeon[m_iNextDungeon].m_iRuinsNum, m_kListDungeon[m_iNextDungeon].m_iFloorNum);
            if (null != kFloor)
                AGameMain.instance.ClickFloor(kFloor, false);
            // Advances even if no floor was found. The next click wraps once this passes the end.
            m_iNextDungeon++;
        }
    }
}
