/*
 * Runs a popup that reports how full resource storage is and offers a confirm button and six
 * charge buttons. Init finds the widgets by scene path and registers clicks on the parent's
 * AUI_Game. The confirm button calls Notice_CashCheck_Suc with two parameters whose objects are
 * kept in fields. The close button calls ClickCloseSelfOnly with this popup, and each charge
 * button calls onClickResCharge with a number from 0 to 5. Show closes the current window, opens
 * the popup and writes its type and value into the kept parameters. It then fills in the storage
 * text and the charge costs.
 */
using UnityEngine;

public class tagUI_ResManage : tagWND_BASE
{


    /// <summary>
    /// GameObject whose AUI_Game component receives every click registered in Init.
    /// </summary>
    private GameObject kObjEventHandler;

    private UILabel[] m_kLabelResource = new UILabel[2];	//@ 2

    private UILabel m_kLabelDesc;

    private UILabel m_kLabelCash;

    private UIButton m_kBtnCheck;

    private UIButton m_kBtnClose;

    private UIButton[] m_kBtnCharge1 = new UIButton[2];	//@ 2

    private UILabel[] m_kLabelCharge1 = new UILabel[2];	//@ 2

    private UIButton[] m_kBtnCharge10 = new UIButton[2];//@ 2

    private UILabel[] m_kLabelCharge10 = new UILabel[2];//@ 2

    private UIButton[] m_kBtnCharge50 = new UIButton[2];//@ 2

    private UILabel[] m_kLabelCharge50 = new UILabel[2];//@ 2




    /// <summary>
    /// These are the same objects placed in the confirm delegate's parameter list. Show assigns
    /// their value to change the arguments without registering the click again.
    /// </summary>
    private EventDelegate.Parameter m_kParam1;
    private EventDelegate.Parameter m_kParam2;

    public bool m_flagCloseWindow = true;

    /// <summary>
    /// kObjParent must hold an AUI_Game component. All paths are absolute, so the Popup_ResManage
    /// hierarchy has to exist when this runs.
    /// </summary>
    public tagWND_BASE Init(GameObject kObjParent)
    {
        this.kObjEventHandler = kObjParent;

        this.m_kObjRoot = GameObject.Find("UI/Popup_ResManage");

        this.m_kLabelDesc = GameObject.Find("UI/Popup_ResManage/Lbl_Content").GetComponent<UILabel>();

        this.m_kLabelCash = GameObject.Find("UI/Popup_ResManage/Bg_OkSet/Btn_Ok/Lbl_Resource").GetComponent<UILabel>();

        this.m_kBtnCheck = GameObject.Find("UI/Popup_ResManage/Bg_OkSet/Btn_Ok").GetComponent<UIButton>();

        this.m_kBtnClose = GameObject.Find("UI/Popup_ResManage/BtnClose").GetComponent<UIButton>();

        this.m_kLabelResource[0] = GameObject.Find("UI/Popup_ResManage/Bg_OkSet/Lbl_Resource0").GetComponent<UILabel>();


        this.m_kLabelResource[1] = GameObject.Find("UI/Popup_ResManage/Bg_OkSet/Lbl_Resource1").GetComponent<UILabel>();


        this.m_kBtnCharge1[0] = GameObject.Find("UI/Popup_ResManage/Charge_1000/Lbl_Resource0/Btn_Ok").GetComponent<UIButton>();
        this.m_kBtnCharge1[1] = GameObject.Find("UI/Popup_ResManage/Charge_1000/Lbl_Resource1/Btn_Ok").GetComponent<UIButton>();
        this.m_kLabelCharge1[0] = GameObject.Find("UI/Popup_ResManage/Charge_1000/Lbl_Resource0/Btn_Ok/Lbl_Resource").GetComponent<UILabel>();
        this.m_kLabelCharge1[1] = GameObject.Find("UI/Popup_ResManage/Charge_1000/Lbl_Resource1/Btn_Ok/Lbl_Resource").GetComponent<UILabel>();

        this.m_kBtnCharge10[0] = GameObject.Find("UI/Popup_ResManage/Charge_10000/Lbl_Resource0/Btn_Ok").GetComponent<UIButton>();
        this.m_kBtnCharge10[1] = GameObject.Find("UI/Popup_ResManage/Charge_10000/Lbl_Resource1/Btn_Ok").GetComponent<UIButton>();
        this.m_kLabelCharge10[0] = GameObject.Find("UI/Popup_ResManage/Charge_10000/Lbl_Resource0/Btn_Ok/Lbl_Resource").GetComponent<UILabel>();
        this.m_kLabelCharge10[1] = GameObject.Find("UI/Popup_ResManage/Charge_10000/Lbl_Resource1/Btn_Ok/Lbl_Resource").GetComponent<UILabel>();

        this.m_kBtnCharge50[0] = GameObject.Find("UI/Popup_ResManage/Charge_50000/Lbl_Resource0/Btn_Ok").GetComponent<UIButton>();
        this.m_kBtnCharge50[1] = GameObject.Find("UI/Popup_ResManage/Charge_50000/Lbl_Resource1/Btn_Ok").GetComponent<UIButton>();
        this.m_kLabelCharge50[0] = GameObject.Find("UI/Popup_ResManage/Charge_50000/Lbl_Resource0/Btn_Ok/Lbl_Resource").GetComponent<UILabel>();
        this.m_kLabelCharge50[1] = GameObject.Find("UI/Popup_ResManage/Charge_50000/Lbl_Resource1/Btn_Ok/Lbl_Resource").GetComponent<UILabel>();


        EventDelegate kDelegate;

        kDelegate = new EventDelegate(kObjEventHandler.GetComponent<AUI_Game>(), "Notice_CashCheck_Suc");
        kDelegate.parameters[0] = new EventDelegate.Parameter();
        // The starting arguments are -1 and 0 until Show overwrites them.
        kDelegate.parameters[0].value = -1; m_kParam1 = kDelegate.parameters[0];
        kDelegate.parameters[1] = new EventDelegate.Parameter();
        kDelegate.parameters[1].value = 0; m_kParam2 = kDelegate.parameters[1];

        EventDelegate.Add(this.m_kBtnCheck.onClick, kDelegate);


        // The close handler receives this popup object as its argument.
        kDelegate = new EventDelegate(kObjEventHandler.GetComponent<AUI_Game>(), "ClickCloseSelfOnly");
        kDelegate.parameters[0] = new EventDelegate.Parameter();
        kDelegate.parameters[0].value = this;
        EventDelegate.Add(this.m_kBtnClose.onClick, kDelegate);

        // One delegate object is reused for all six charge buttons. Before each Add, its first
        // parameter is replaced with a new object. The two 1000 buttons get 0 and 1, the 10000
        // buttons get 2 and 3, and the 50000 buttons get 4 and 5, with the even number on each
        // Resource0 button.
        kDelegate = new EventDelegate(kObjEventHandler.GetComponent<AUI_Game>(), "onClickResCharge");
        kDelegate.parameters[0] = new EventDelegate.Parameter();
        kDelegate.parameters[0].value = 0;
        EventDelegate.Add(this.m_kBtnCharge1[0].onClick, kDelegate);

        kDelegate.parameters[0] = new EventDelegate.Parameter();
        kDelegate.parameters[0].value = 1;
        EventDelegate.Add(this.m_kBtnCharge1[1].onClick, kDelegate);

        kDelegate.parameters[0] = new EventDelegate.Parameter();
        kDelegate.parameters[0].value = 2;
        EventDelegate.Add(this.m_kBtnCharge10[0].onClick, kDelegate);

        kDelegate.parameters[0] = new EventDelegate.Parameter();
        kDelegate.parameters[0].value = 3;
        EventDelegate.Add(this.m_kBtnCharge10[1].onClick, kDelegate);

        kDelegate.parameters[0] = new EventDelegate.Parameter();
        kDelegate.parameters[0].value = 4;
        EventDelegate.Add(this.m_kBtnCharge50[0].onClick, kDelegate);

        kDelegate.parameters[0] = new EventDelegate.Parameter();
        kDelegate.parameters[0].value = 5;
        EventDelegate.Add(this.m_kBtnCharge50[1].onClick, kDelegate);

        return this;
    }

    public void Refresh()
    {
        // The ratio uses the summed current and maximum stores of both resources. When the maximum
        // total is 0, the division is skipped and every label keeps its old text.
        int iMaxResource = AGameMain.instance.m_iMaxStoreRes[0] + AGameMain.instance.m_iMaxStoreRes[1];

        if (iMaxResource > 0)
        {
            // The cast to float avoids integer division. For example, 300 + 200 stored against
            // 1000 + 1000 gives 0.25, which "0.00%" formats as 25.00%.
            float fStorageRatio = (AGameMain.instance.m_iCurStoredRes[0] + AGameMain.instance.m_iCurStoredRes[1]) / (float)iMaxResource;

            this.m_kLabelDesc.text = string.Format(AMainInstance.GetString("UI_POP_CASHCHECK_1"), fStorageRatio.ToString("0.00%"));

            this.m_kLabelCash.text = "1";
            this.m_kLabelResource[0].text = AGameMain.instance.m_iCurStoredRes[0].ToString();
            this.m_kLabelResource[1].text = AGameMain.instance.m_iCurStoredRes[1].ToString();
        }

    }



    /// <summary>
    /// The open window is closed first, then the popup is activated, its parameters are set and
    /// Refresh runs before the cost labels are filled. iType is returned unchanged.
    /// </summary>
    public int Show(int iType, int iValue = 0)
    {



        AUI_Game.instance.ClickCloseWindow();
        m_flagCloseWindow = true;


        AUI_Game.instance.m_kWND_ResManage.VSetActive(true);
        m_kLabelCash.gameObject.SetActive(true);


        // Writing through the kept parameter objects changes what the confirm button passes on its
        // next click.
        m_kParam1.value = iType;
        m_kParam2.value = iValue;


        this.m_kLabelResource[0].gameObject.SetActive(true);
        this.m_kLabelResource[1].gameObject.SetActive(true);


        Refresh();
        int iResult = 0;
        // Each call asks how many cash items one amount of a single resource needs: the amount
        // goes in the first argument for Resource0 buttons and in the second for Resource1
        // buttons.
        iResult = AGameMain.instance.GetNeedCashItemCounts(1000, 0, 0);
        this.m_kLabelCharge1[0].text = iResult.ToString();
        iResult = AGameMain.instance.GetNeedCashItemCounts(0, 1000, 0);
        this.m_kLabelCharge1[1].text = iResult.ToString();
        iResult = AGameMain.instance.GetNeedCashItemCounts(10000, 0, 0);
        this.m_kLabelCharge10[0].text = iResult.ToString();
        iResult = AGameMain.instance.GetNeedCashItemCounts(0, 10000, 0);
        this.m_kLabelCharge10[1].text = iResult.ToString();
        iResult = AGameMain.instance.GetNeedCashItemCounts(50000, 0, 0);
        this.m_kLabelCharge50[0].text = iResult.ToString();
        iResult = AGameMain.instance.GetNeedCashItemCounts(0, 50000, 0);
        this.m_kLabelCharge50[1].text = iResult.ToString();

        return iType;
    }
}
