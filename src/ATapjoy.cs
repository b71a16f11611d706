/*
 * Wraps Tapjoy offer-wall and currency calls in a Unity component that sends each request only
 * when the SDK is connected and nothing else is in flight. Awake publishes the static instance and
 * sets the state to connecting. OnEnable subscribes the handlers to Tapjoy events, and OnDisable
 * removes them. When an offer view closes, the class fetches the currency balance and spends all
 * of it if it is positive. Earned currency is credited to the game through a native plug-in action
 * and shown in a UI notice. Two flags allow one offer view and one currency request at a time, and
 * the matching response or failure handler clears each flag.
 */
using UnityEngine;
using TapjoyUnity;
using System;

/// <summary>
/// 텝존 SDK - Unity 연동 플러그인/라이브러리(? 뭔지 잘 모르겠음...)
/// </summary>
public class ATapjoy : MonoBehaviour
{
    public static ATapjoy instance = null;

    public void ShowOffers()
    {
        Debug.Log("# TJ:: Request ShowOffers() " + m_eState.ToString() + " Transition: " + m_bOfferTransition.ToString());

        // Returns silently, without queuing, while a view is open or before the connection
        // succeeds. The flag set below is cleared only in HandleViewDidClose.
        if (m_bOfferTransition || m_eState != ConnectionState.CONNECTED) return;

        Debug.Log("# TJ:: Request ShowOffers()");
        m_bOfferTransition = true;
        Tapjoy.ShowOffers();
    }

    void SpendPoint(int iPoints)
    {
        Debug.Log("# TJ:: SpendPoint() " + m_eState.ToString() + " Transition: " + m_bPointTransition.ToString() + " , " + m_bOfferTransition.ToString());

        // The open-view check means currency is spent only after the offer view closes. A pending
        // balance request also blocks, and a refused call is dropped.
        if (m_bOfferTransition || m_bPointTransition || m_eState != ConnectionState.CONNECTED) return;

        m_bPointTransition = true;
        Tapjoy.SpendCurrency(iPoints);
    }

    public void RequestPoints()
    {
        Debug.Log("# TJ:: RequestPoints() " + m_eState.ToString() + " Transition: " + m_bPointTransition.ToString() + " , " + m_bOfferTransition.ToString());

        // Uses the same gates as SpendPoint, so a balance check requested during an open view or a
        // pending spend is lost.
        if (m_bOfferTransition || m_bPointTransition || m_eState != ConnectionState.CONNECTED) return;

        m_bPointTransition = true;
        Tapjoy.GetCurrencyBalance();
    }


    void Awake()
    {
        instance = this;

        // Only the connect handlers change this state, so every request is refused until
        // HandleConnectSuccess runs.
        m_eState = ConnectionState.CONNECTING;

        Debug.Log("# TJ:: Awaking and adding Tapjoy Events");
    }

    void OnEnable()
    {
        Debug.Log("# TJ:: ATapjoy Enable -- Adding Tapjoy Placement delegates");
        // Each += here has a matching -= in OnDisable. Keeping the pairs matched stops handlers
        // from running twice after repeated enable and disable.
        Tapjoy.OnConnectSuccess += HandleConnectSuccess;
        Tapjoy.OnConnectFailure += HandleConnectFailure;

        Tapjoy.OnViewWillOpen += HandleViewWillOpen;
        Tapjoy.OnViewDidClose += HandleViewDidClose;

        Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;

        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;

        Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
    }

    //This function is called when the behaviour becomes disabled or inactive
    void OnDisable()
    {
        Debug.Log("# TJ:: Disabling and removing Tapjoy Delegates");
        Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
        Tapjoy.OnConnectFailure -= HandleConnectFailure;

        Tapjoy.OnViewWillOpen -= HandleViewWillOpen;
        Tapjoy.OnViewDidClose -= HandleViewDidClose;

        Debug.Log("# TJ:: Disabling and removing Tapjoy Delegates");
        Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;

        Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;

        Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
    }

    public enum ConnectionState
    {
        UNDEFINED = 0,
        CONNECTING,
        CONNECTED,
        DISCONNECTED
    }


    enum eNext
    {
        none = 0,
        show_offers,
    };

    private eNext m_eNextAction = eNext.none;
    private int m_iEarnedCurrency = 0;
    /// <summary>
    /// Moves from CONNECTING to CONNECTED or DISCONNECTED only through the connect callbacks.
    /// </summary>
    private ConnectionState m_eState;
    /// <summary>
    /// True from ShowOffers until the view-close callback.
    /// </summary>
    private bool m_bOfferTransition = false;
    /// <summary>
    /// Shared by balance and spend requests, so only one of them is outstanding at a time.
    /// </summary>
    private bool m_bPointTransition = false;

    public void HandleConnectSuccess()
    {
        Debug.Log("# TJ:: Handle Connect Success");
        m_eState = ConnectionState.CONNECTED;
    }

    public void HandleConnectFailure()
    {
        Debug.Log("# TJ:: Handle Connect Failure");
        m_eState = ConnectionState.DISCONNECTED;
    }

    public void HandleViewWillOpen(int viewType)
    {
        Debug.Log("# TJ:: HandleViewWillOpen, viewType: " + viewType);
    }

    public void HandleViewDidClose(int viewType)
    {
        Debug.Log("# TJ:: HandleViewDidClose, viewType: " + viewType);
        // Must be cleared before RequestPoints, whose gate would otherwise refuse the call.
        m_bOfferTransition = false;
        RequestPoints();
    }

    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        Debug.Log("# TJ:: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
        // Cleared before SpendPoint because SpendPoint refuses while the flag is set. For example,
        // a balance of 250 clears the flag, then SpendPoint(250) sets it again and spends all 250.
        m_bPointTransition = false;

        if (balance > 0)
        {
            SpendPoint(balance);
        }
    }

    public void HandleGetCurrencyBalanceResponseFailure(string error)
    {
        Debug.Log("# TJ:: HandleGetCurrencyBalanceResponseFailure: " + error);
        // Clearing on failure lets the next view close retry the balance check.
        m_bPointTransition = false;
    }

    public void HandleSpendCurrencyResponse(string currencyName, int balance)
    {
        Debug.Log("# TJ:: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
        m_bPointTransition = false;
    }

    public void HandleSpendCurrencyResponseFailure(string error)
    {
        Debug.Log("# TJ:: HandleSpendCurrencyResponseFailure: " + error);
        m_bPointTransition = false;
    }

    public void HandleEarnedCurrency(string currencyName, int iAmount)
    {
        Debug.Log("# TJ:: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + iAmount);

        // Amounts build up while AGameMain.instance is null and are credited and shown in one
        // notice once it exists.
        m_iEarnedCurrency += iAmount;

        if (null != AGameMain.instance)
        {
            // Credits the accumulated total, not only this event's amount. For example, 10 earned
            // before the game main exists, then 5 earned later, credits 15.
            ANativePlugIn.Action((int)eAction.addKingdomPoint, (int)eKingdomPoint.tapjoy, m_iEarnedCurrency, IntPtr.Zero);
            Debug.Log(">>>>>>>>> # TJ:: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + m_iEarnedCurrency);
            AUI_Game.instance.Notice_CashCheck(100, m_iEarnedCurrency, 0, 0);
            // The reset keeps the next credit from repeating amounts already granted.
            m_iEarnedCurrency = 0;
        }
    }
}
