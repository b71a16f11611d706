/*
 * Binds the option popup's widgets by fixed scene paths, hooks their click and change events to
 * handlers on the parent's AUI_Game component, and fills the toggles from AMainInstance's stored
 * settings each time the popup is shown. Init must run before VSetActive or the toggle methods,
 * since it fills every field they read. The toggle methods copy the current toggle value back into
 * AMainInstance and then save the options.
 */
using UnityEngine;

public class tagWND_Option : tagWND_BASE
{
    public GameObject m_kObj_WindowSelectLanguage;
    public UISprite  m_kSpt_Flag;

    UIToggle m_kTogExitSave;
    UIButton m_kBtnClose;

    /// <summary>
    /// Index 0 is the BGM toggle and index 1 the sound-effect toggle.
    /// </summary>
    private UIToggle[] m_kTogSound = new UIToggle[2];

    public tagWND_Option()
    {
    }
    public tagWND_BASE Init(GameObject kObjParent)
    {
        m_kObjRoot = GameObject.Find("UI/Popup_Option");
        m_kObj_WindowSelectLanguage = GameObject.Find("UI/Popup_Option/Pup_opt_SelectL");
        m_kSpt_Flag = GameObject.Find("UI/Popup_Option/Lbl_SelectL/Spt_Flag_Case/Spt_Flag").GetComponent<UISprite>();

        m_kTogSound[0] = GameObject.Find("UI/Popup_Option/Ckb_BGM").GetComponent<UIToggle>();
        m_kTogSound[1] = GameObject.Find("UI/Popup_Option/Ckb_SoundEffect").GetComponent<UIToggle>();

        m_kTogExitSave = GameObject.Find("UI/Popup_Option/Ckb_ExitSave").GetComponent<UIToggle>();
        m_kBtnClose = GameObject.Find("UI/Popup_Option/Pup_opt_SelectL/BtnClose").GetComponent<UIButton>();

        // The delegate gets the language sub-window as its first parameter.
        EventDelegate kDelegate = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "ClickCloseSelfOnly2");
        kDelegate.parameters[0] = new EventDelegate.Parameter();
        kDelegate.parameters[0].value = m_kObj_WindowSelectLanguage;
        EventDelegate.Add(m_kBtnClose.onClick, kDelegate);

        kDelegate = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "ToggleBGM");
        EventDelegate.Add(m_kTogSound[0].onChange, kDelegate);
        kDelegate = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "ToggleSoundEffect");
        EventDelegate.Add(m_kTogSound[1].onChange, kDelegate);
        kDelegate = new EventDelegate(kObjParent.GetComponent<AUI_Game>(), "ToggleExitSave");
        EventDelegate.Add(m_kTogExitSave.onChange, kDelegate);

        return this;
    }
    public virtual void VSetActive(bool bValue)
    {
        this.SetActive(bValue);

        // The user language index selects the flag sprite name, so a value outside 0 to 5 throws
        // IndexOutOfRangeException.
        string[] szLang = new string[] { "Korean", "English", "Japanes", "Chinease", "German", "French" };
        m_kSpt_Flag.spriteName = szLang[AMainInstance.ms_iUserLang];

        // Any nonzero stored setting shows its toggle as checked.
        if (AMainInstance.ms_iMusicOnOff == 0)
            m_kTogSound[0].value = false;
        else m_kTogSound[0].value = true;

        if (AMainInstance.ms_iSoundOnOff == 0)
            m_kTogSound[1].value = false;
        else m_kTogSound[1].value = true;

        if (AMainInstance.ms_iExitSave == 0)
            m_kTogExitSave.value = false;
        else m_kTogExitSave.value = true;
    }

    private void SetActive(bool bValue)
    {
        // When an AUI_Game instance exists, the language sub-window is hidden first and the root
        // is shown or hidden through iTweenActivate; otherwise the root is switched directly, if
        // it was found.
        if (AUI_Game.instance)
        {
            this.m_kObj_WindowSelectLanguage.SetActive(false);
            AUI_Game.instance.iTweenActivate(this.m_kObjRoot, bValue);
        }
        else if (null != m_kObjRoot)
            this.m_kObjRoot.SetActive(bValue);
    }

    public void OpenSelectLPopup()
    {
        this.m_kObj_WindowSelectLanguage.SetActive(true);
    }
    
    public void CloseSelectLPopup()
    {
        this.m_kObj_WindowSelectLanguage.SetActive(false);
    }

    public void ToggleBGMOnOFF()
    {
        // Reads the toggle's current value, then saves so the change persists.
        AMainInstance.instance.SetMusicOn(m_kTogSound[0].value);
        AMainInstance.instance.SaveOption();
    }

    public void ToggleEffectOnOFF()
    {
        AMainInstance.instance.SetSoundOn(m_kTogSound[1].value);
        AMainInstance.instance.SaveOption();
    }

    public void ToggleExitSave()
    {
        // Stores 1 or 0, which VSetActive reads back as checked or unchecked.
        if (m_kTogExitSave.value)
            AMainInstance.ms_iExitSave = 1;
        else  AMainInstance.ms_iExitSave = 0;

        Debug.Log("게임 종료 시 자동 백업: " + m_kTogExitSave.value);

        AMainInstance.instance.SaveOption();
    }
}
