using UnityEngine;

/// <summary>
/// The expedition's effect view: the camera object that shows an expedition leaving, hidden again
/// when its result is closed.
/// </summary>
public class tagWND_Expedition : tagWND_BASE
{
	public GameObject	m_kObjEffectCamera;

	public tagWND_BASE Init( GameObject kObjParent )
	{
		m_kObjRoot			= GameObject.Find( "UI/Popup_Expedition" );
		m_kObjEffectCamera	= GameObject.Find( "UI/Popup_Expedition/EffectCamera" );
		return this;
	}
}
