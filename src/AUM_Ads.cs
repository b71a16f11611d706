/*
 * Wraps two ad sources. Awake registers the singleton and initializes Unity Ads once on supported
 * platforms. ShowUnityAds shows a ready ad and grants iAmount of cash through the native plug-in
 * only when the viewer finishes it. For interstitials, Start subscribes to the ad plug-in's
 * events, which drive a three-state step: LoadGoogleAds moves eNONE to eREQUEST, loading sets
 * eREADY, and opening or failing returns to eNONE. This class is not a MonoBehaviour, so its owner
 * must call Awake and then Start.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;


public class AUM_Ads {
    public static AUM_Ads instance = null;

    //변수
    enum eStep {
        eNONE,
        eREQUEST,
        eREADY
    }
    /// <summary>
    /// Request state shared by the event handlers; IsGooleAdsReady reports it.
    /// </summary>
    eStep   m_eStep = eStep.eNONE;

    int m_iGoogleAdViewCount = 0;

    public void Awake() {
        instance = this;

        if(Advertisement.isSupported) {
            // Required to actually preload Ads - have to set in Awake() and not Start()
            Advertisement.allowPrecache = true;

            // Enable Debug mode while testing initialization mechanism
            bool testMode = Debug.isDebugBuild;

            // Don't call more than once!
            if(!Advertisement.isInitialized) {
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", testMode);
            }
        }
        else {
            UnityEngine.Debug.Log("Platform not supported");
        }
    }

    public void Start() {
        SA_Singleton<UM_AdManager>.instance.Init();
        
        GoogleMobileAd.addEventListener("on_interstitial_ad_loaded", OnInterstitialLoaded);
        GoogleMobileAd.addEventListener("on_interstitial_ad_opened", OnInterstitialOpen);
        GoogleMobileAd.addEventListener("on_interstitial_ad_closed", OnInterstitialClosed);
        GoogleMobileAd.addEventListener("on_interstitial_ad_failed_loading", OnInterstitialFailed);
    }

    public void OnDestroy() {
    }

    /* UNITY ADS(UNITY) */
    public bool IsAdvertismentReady() {
        return Advertisement.isReady();    // 광고준비 완료면 return true
    }

    public bool ShowUnityAds(int iAmount) {
        if(Advertisement.isReady()) {
            ShowOptions options = new ShowOptions();
            options.pause = true;
            // The callback runs after the ad ends; skipped or failed results grant nothing.
            options.resultCallback = result => {
                Debug.Log(result.ToString());

                if(result == ShowResult.Finished) {
                    ANativePlugIn.Action((int)Const.ACTION.eADD_RESOURCE, ANativePlugIn.eCASH, iAmount, IntPtr.Zero);
                }
            };
            Advertisement.Show(null, options);
            return true;
        }
        return false;
    }

    /* GOOGLE ADS(ADMOB) */
    void OnInterstitialLoaded() {
        m_eStep = eStep.eREADY;

        Debug.Log("ON_INTERSTITIAL_AD_LOADED");
    }
    void OnInterstitialOpen() {
        m_eStep = eStep.eNONE;

        Debug.Log("ON_INTERSTITIAL_AD_OPENED");
    }
    void OnInterstitialClosed() {
        // The open event has already reset the step to eNONE, so this request passes the guard in
        // LoadGoogleAds and the next interstitial starts loading.
        LoadGoogleAds();

        Debug.Log("ON_INTERSTITIAL_AD_CLOSED");
    }
    void OnInterstitialFailed() {
        m_eStep = eStep.eNONE;

        Debug.Log("ON_INTERSTITIAL_AD_FAILED_LOADING");
    }

    public bool IsGooleAdsReady() {
        return (m_eStep == eStep.eREADY);
    }

    public void LoadGoogleAds() {
        // Only one request at a time: calls while a request is pending or an ad is ready are
        // ignored.
        if(m_eStep != eStep.eNONE)
            return;

        m_eStep = eStep.eREQUEST;

        switch(Application.platform) {

        case RuntimePlatform.IPhonePlayer:
            // On iOS the configured engine chooses between the Google interstitial and the iAd
            // controller. On platforms not listed here, no request is made, but the step stays at
            // eREQUEST until an event resets it.
            if(UltimateMobileSettings.Instance.IOSAdEdngine == UM_IOSAdEngineOprions.GoogleMobileAd) {
                GoogleMobileAd.LoadInterstitialAd();
            }
            else {
                iAdBannerController.instance.LoadInterstitialAd();
            }
            break;

        case RuntimePlatform.Android:
            GoogleMobileAd.LoadInterstitialAd();
            break;

        case RuntimePlatform.WP8Player:
            GoogleMobileAd.LoadInterstitialAd();
            break;
        }
    }

    public bool ShowGoogleAds(int iViewingRate) {
        return true;
    }
}
