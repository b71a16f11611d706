// Stand-in for the Tapjoy offer-wall SDK (TapjoyUnity). No service is reached: the stand-in keeps
// the user's currency balance itself and reports through the SDK's events. TapjoyComponent connects
// at start, as the SDK's scene object does. The offer wall opens and is closed again at once;
// CompleteOffer is how a test says an offer was completed, and the next balance check reports the
// gain as earned currency.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public const string CurrencyName = "gems";
		static bool ms_bConnected;
		static int ms_iBalance, ms_iReported;

		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;	// never raised: the stand-in always connects
		public static event Action<int> OnViewWillOpen;
		public static event Action<int> OnViewDidClose;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnEarnedCurrency;


		public static void Connect()
		{
			ms_bConnected = true;
			Action k = OnConnectSuccess;
			if (k != null) k();
		}

		public static void ShowOffers()
		{
			if (!ms_bConnected) return;
			if (OnViewWillOpen != null) OnViewWillOpen(0);
			if (OnViewDidClose != null) OnViewDidClose(0);
		}

		public static void GetCurrencyBalance()
		{
			if (!ms_bConnected) { if (OnGetCurrencyBalanceResponseFailure != null) OnGetCurrencyBalanceResponseFailure("not connected"); return; }
			if (ms_iBalance > ms_iReported && OnEarnedCurrency != null) OnEarnedCurrency(CurrencyName, ms_iBalance - ms_iReported);
			ms_iReported = ms_iBalance;
			if (OnGetCurrencyBalanceResponse != null) OnGetCurrencyBalanceResponse(CurrencyName, ms_iBalance);
		}

		public static void SpendCurrency(int amount)
		{
			if (!ms_bConnected || amount > ms_iBalance)
			{
				if (OnSpendCurrencyResponseFailure != null) OnSpendCurrencyResponseFailure(ms_bConnected ? "balance too low" : "not connected");
				return;
			}
			ms_iBalance -= amount;
			ms_iReported = ms_iBalance;
			if (OnSpendCurrencyResponse != null) OnSpendCurrencyResponse(CurrencyName, ms_iBalance);
		}

		/// <summary>An offer on the wall was completed: the balance grows by amount.</summary>
		public static void CompleteOffer(int amount) { ms_iBalance += amount; }
	}

	public class TapjoyComponent : MonoBehaviour
	{
		void Start() { Tapjoy.Connect(); }
	}
}
