/*
 * Sets up the game on the main object and serves the other scripts. Awake first loads the options
 * from PlayerPrefs into the static fields, then adds two audio sources and creates the resource,
 * character, ad, billing and game-service managers, calling each one's Awake. Start then calls
 * each manager's Start, and OnDestroy passes shutdown to the game service and the ads. The option
 * fields are shared: AGoogleCloudSave reads ms_iExitSave on exit. Static helpers format time
 * texts, look up localized strings and play sounds through this instance.
 */
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// The start of the game, on the main object: reads the options, creates the managers (resources,
/// characters, ads, billing, game service) and calls their Awake and Start, and serves strings, time
/// texts and sounds to every script.
/// </summary>
public class AMainInstance : MonoBehaviour
{
	public static AMainInstance	instance		= null;
	public static StringBuilder	ms_sbTemp		= new StringBuilder();

	public static int	ms_iSoundOnOff		= 1;
	public static int	ms_iMusicOnOff		= 1;
	public static int	ms_iExitSave		= 0;
	public static int	ms_iUserLang		= 1;	// 0 Korean, 1 English, 2 Japanese, 3 Chinese, 4 German, 5 French
	public static int	ms_iADLastTime_1	= 0;	// the last ad's time in ticks: high and low 32 bits
	public static int	ms_iADLastTime_2	= 0;

	static readonly string[] ms_stLanguages = { "Korean", "English", "Japanese", "Chinese", "German", "French" };

	AResManager		m_kResManager;
	ACharManager	m_kCharManager;
	AUM_Ads			m_kAds;
	AUM_Billing		m_kBilling;
	AUM_GameService	m_kGameService;
	AudioSource		m_kAudio2D;
	AudioSource		m_kAudioMusic;

	void Awake()
	{
		instance = this;
		LoadOption();

		// The first source plays short 2D sounds; the second is kept for music and loops.
		m_kAudio2D		= gameObject.AddComponent<AudioSource>();
		m_kAudioMusic	= gameObject.AddComponent<AudioSource>();
		m_kAudioMusic.loop = true;

		// Every manager's Awake runs here and every Start runs later, so each manager has been
		// through Awake before any Start is called.
		m_kResManager	= new AResManager();
		m_kCharManager	= new ACharManager();
		m_kCharManager.Awake();
		m_kAds			= new AUM_Ads();
		m_kAds.Awake();
		m_kBilling		= new AUM_Billing();
		m_kBilling.Awake();
		m_kGameService	= new AUM_GameService();
		m_kGameService.Awake();
	}

	void Start()
	{
		m_kCharManager.Start();
		m_kAds.Start();
		m_kAds.LoadGoogleAds();
		m_kBilling.Start();
		m_kGameService.Start();
	}

	void OnDestroy()
	{
		m_kGameService.OnDestroy();
		m_kAds.OnDestroy();
	}

	void LoadOption()
	{
		ms_iSoundOnOff		= PlayerPrefs.GetInt( "SOUND", 1 );
		ms_iMusicOnOff		= PlayerPrefs.GetInt( "MUSIC", 1 );
		ms_iExitSave		= PlayerPrefs.GetInt( "EXIT_SAVE", 0 );
		ms_iUserLang		= PlayerPrefs.GetInt( "LANGUAGE", 1 );
		ms_iADLastTime_1	= PlayerPrefs.GetInt( "AD_TIME_1", 0 );
		ms_iADLastTime_2	= PlayerPrefs.GetInt( "AD_TIME_2", 0 );
		// The stored LANGUAGE value indexes the six names directly; SetLanguage clamps before
		// storing.
		Localization.language = ms_stLanguages[ ms_iUserLang ];
	}

	public void SaveOption()
	{
		PlayerPrefs.SetInt( "SOUND", ms_iSoundOnOff );
		PlayerPrefs.SetInt( "MUSIC", ms_iMusicOnOff );
		PlayerPrefs.SetInt( "EXIT_SAVE", ms_iExitSave );
		PlayerPrefs.SetInt( "LANGUAGE", ms_iUserLang );
		PlayerPrefs.SetInt( "AD_TIME_1", ms_iADLastTime_1 );
		PlayerPrefs.SetInt( "AD_TIME_2", ms_iADLastTime_2 );
		PlayerPrefs.Save();
	}

	public void SetLanguage( int iLang )
	{
		// Out-of-range values are pulled to the nearest end: 9 becomes 5 (French) and -1 becomes 0
		// (Korean).
		ms_iUserLang = Mathf.Clamp( iLang, 0, ms_stLanguages.Length - 1 );
		Localization.language = ms_stLanguages[ ms_iUserLang ];
		SaveOption();
	}

	public void SetMusicOn( bool bOn )
	{
		// Only the in-memory flag changes here; SaveOption writes it to PlayerPrefs.
		ms_iMusicOnOff = bOn ? 1 : 0;
		if( bOn )
		{
			m_kAudioMusic.clip = AResManager.GetAudioClip( AResManager.eAudioClip.eSND_MUSIC_GAME );
			m_kAudioMusic.Play();
		}
		else
		{
			m_kAudioMusic.Stop();
		}
	}

	public void SetSoundOn( bool bOn )
	{
		ms_iSoundOnOff = bOn ? 1 : 0;
	}

	/// <summary>Asks once for a rating of the app; true when it asked now.</summary>
	public bool ShowAppRateDialog()
	{
		if( 0 != PlayerPrefs.GetInt( "APP_RATE_ASKED", 0 ) )
		{
			return false;
		}
		// The flag is saved before the text is shown, so later calls return false.
		PlayerPrefs.SetInt( "APP_RATE_ASKED", 1 );
		PlayerPrefs.Save();
		Debug.Log( GetString( "UI_POP_APPRATE" ) );
		return true;
	}

	public static string GetString( string stKey )
	{
		return Localization.Get( stKey );
	}

	/// <summary>Seconds as h:mm:ss, or m:ss under an hour.</summary>
	public static string GetTimeStr( int iSeconds )
	{
		return GetDiffTimeStr( TimeSpan.FromSeconds( iSeconds ) );
	}

	public static string GetDiffTimeStr( TimeSpan kSpan )
	{
		// Zero or negative spans, such as a time already passed, show as "0:00".
		if( kSpan.TotalSeconds <= 0 )
		{
			return "0:00";
		}
		// A partial second rounds up: 59.2 s becomes 60 and shows "1:00", and 3725 s shows
		// "1:02:05".
		int iSeconds = (int)Math.Ceiling( kSpan.TotalSeconds );
		if( iSeconds >= 3600 )
		{
			return string.Format( "{0}:{1:00}:{2:00}", iSeconds / 3600, iSeconds / 60 % 60, iSeconds % 60 );
		}
		return string.Format( "{0}:{1:00}", iSeconds / 60, iSeconds % 60 );
	}

	/// <summary>Whole seconds left until kTime, 0 once it has passed.</summary>
	public static int GetRemainTime( DateTime kTime )
	{
		// Ceiling counts a fraction of a second left as a whole one, and Max turns a past time
		// into 0.
		return Math.Max( 0, (int)Math.Ceiling( ( kTime - DateTime.Now ).TotalSeconds ) );
	}

	public static void Play2DSound( AResManager.eAudioClip eClip, bool bCheckDup = false )
	{
		// A sound requested before Awake has set instance is not played.
		if( null != instance )
		{
			AResManager.PlaySound( instance.m_kAudio2D, eClip, bCheckDup );
		}
	}

	public static void Play3DSound( GameObject kObj, AResManager.eAudioClip eClip )
	{
		// A null object, or one with no AudioSource, falls back to the shared 2D source.
		AudioSource kSource = null == kObj ? null : kObj.GetComponent<AudioSource>();
		if( null == kSource )
		{
			Play2DSound( eClip );
			return;
		}
		AResManager.PlaySound( kSource, eClip );
	}
}
