/*
 * Declares storage window entry points for init, the upgrade popup, activation, resources, fill
 * rate and button refresh; every body is empty, so calls do nothing.
 */
using UnityEngine;

public class tagWND_Storage : tagWND_BASE
{
	public void Init(UnityEngine.GameObject kObjParent) 
	{
	}

	public void CloseUpgradePopup()
    {
    }

	public void OpenUpgradePopup()
    {
    }

	public void SetActive(bool bValue)
	{
	}

	public void ToggleActive()
	{
	}

	public void SetResource(int iResNum, int iCount, bool bReset = false)
    {
    }

	public void SetStorageRate(int iCur, int iMax)
    {
    }

	public void RefreshButtonStatus()
	{
	}
}
