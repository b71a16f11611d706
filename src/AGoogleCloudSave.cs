using UnityEngine;

/// <summary>
/// Started once the player has connected to the game service: on exit, when the exit-save option is
/// on, it keeps a backup copy of the game's saved state under the PlayerPrefs key CLOUD_SAVE.
/// </summary>
public class AGoogleCloudSave
{
	public static AGoogleCloudSave instance = null;

	const string eCLOUD_KEY = "CLOUD_SAVE";

	public void Awake()
	{
		instance = this;
	}

	public void Start()
	{
		Debug.Log( "Cloud save ready" + ( PlayerPrefs.HasKey( eCLOUD_KEY ) ? ": a copy is kept" : "" ) );
	}

	public void OnDestroy()
	{
		if( 0 == AMainInstance.ms_iExitSave )
		{
			return;
		}
		PlayerPrefs.SetString( eCLOUD_KEY, ANativePlugIn.SaveState() );
		PlayerPrefs.Save();
		Debug.Log( "Cloud save: the game was backed up" );
	}
}
