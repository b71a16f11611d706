/*
 * Wraps the quit popup at /UI/Popup_Quit, showing or hiding it through AUI_Game.iTweenActivate
 * when AUI_Game.instance exists and through plain SetActive otherwise.
 */
using UnityEngine;


public struct tagWND_Quit
{
    GameObject m_kObj_WindowQuit;
    /// <summary>
    /// Must run first, because the other members dereference the object found here.
    /// </summary>
    public void Init()
    {
        m_kObj_WindowQuit = GameObject.Find("/UI/Popup_Quit");
    }

    public void SetActive(bool bValue)
    {
        if (AUI_Game.instance != null)
        {
            AUI_Game.instance.iTweenActivate(m_kObj_WindowQuit, bValue);
        }
        else
        {
            m_kObj_WindowQuit.SetActive(bValue);
        }
    }
    public bool ToggleActive()
    {
        bool bValue = !m_kObj_WindowQuit.activeSelf;
        SetActive(bValue);
        return bValue;
    }
    public bool IsVisible()
    {
        return m_kObj_WindowQuit.activeSelf;
    }
}
