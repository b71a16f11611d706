/*
 * In-app purchase wrapper for five cash packs. Awake registers the singleton and subscribes to the
 * purchase manager's connect and purchase-finished events, and Start initializes the manager. When
 * the connection succeeds, each product's localized price goes to the matching store slot along
 * with its cash amount. BuyItem starts a purchase by index, and m_bPurchaseStart blocks a second
 * purchase until OnPurchaseFinished clears it. A successful purchase maps the product id back to a
 * pack and credits its cash.
 */
using UnionAssets.FLE;

using UnityEngine;
using System;

public class AUM_Billing {
    public static AUM_Billing instance = null;

    //변수
    bool    m_bPurchaseStart = false;

    /// <summary>
    /// Product ids and cash amounts are parallel arrays: index i in BuyItem buys m_stItemID[i] and,
    /// on success, is credited m_iCashAmounts[i].
    /// </summary>
    private string[] m_stItemID = {
		"001",
		"002",
		"003",
		"004",
        "005"
	};

    private int[] m_iCashAmounts = {
        100,
        275,
        575,
        1200,
        3250
    };

    public void Awake() {
        instance = this;

        //이벤트 핸들러 추가
        SA_Singleton<UM_InAppPurchaseManager>.instance
            .addEventListener("on_purchase_flow_finished", OnPurchaseFinished);
        SA_Singleton<UM_InAppPurchaseManager>.instance
            .addEventListener("on_billing_connect_finished", OnConnectFinished);
    }

    public void Start() {
        Initialize();
    }

    void Initialize() {
        SA_Singleton<UM_InAppPurchaseManager>.instance.Init();

        Debug.Log("Initializing billing...");
    }

    public bool IsAvailable() {
        return SA_Singleton<UM_InAppPurchaseManager>.instance.IsInited; //초기화에 끝났다면(billingavailable같은)
    }

    public bool IsAlreadyPurchased(string stNonConsumableItemID) {
        return SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(stNonConsumableItemID);
    }

    public bool BuyItem(int iIndex) {
        // iIndex ranges 0..4, matching the five ids.
        return BuyConsumableItem(m_stItemID[iIndex]);
    }

    bool BuyConsumableItem(string stItemID) {
        if(m_bPurchaseStart) {
            return false;
        }

        UM_InAppProduct product = SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById(stItemID);
        if(product == null) {
            return false;
        }

        // A non-consumable the player already owns is refused; consumables can be bought again
        // once the previous purchase finishes.
        if(!product.IsConsumable && IsAlreadyPurchased(stItemID)) {
            return false;
        }

        m_bPurchaseStart = true;

        SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase(stItemID);

        Debug.Log("Start purchsing " + stItemID + " product :: " + product.AndroidId);

        return true;
    }

    private void OnConnectFinished(CEvent e) {
        UM_BillingConnectionResult responce = e.data as UM_BillingConnectionResult;

        if(responce.isSuccess) {
            Debug.Log("Billing init Success");

            var products = SA_Singleton<UM_InAppPurchaseManager>.instance.InAppProducts;

            for(int i=0 ; i<products.Count; i++) {
                UM_InAppProduct p = products[i];

                Debug.Log(p.id + " : " + p.Title + " , " + p.Description + " , " + p._price + " , " + p.CurrencyCode + " , " + p.LocalizedPrice);
                
                // Store slot i pairs the i-th product returned by the manager with
                // m_iCashAmounts[i].
                AUI_Game.instance.m_kWND_Store.SetCashStoreItem(i, m_iCashAmounts[i], p.LocalizedPrice);
            }
        }
        else {
            Debug.Log("Billing init Failed");
        }
    }

    private void OnPurchaseFinished(CEvent e) {
        UM_PurchaseResult result = e.data as UM_PurchaseResult;
        
        if(result.isSuccess) {
            // Ids are numeric strings, so "003" parses to 3, and the index-1 below credits
            // m_iCashAmounts[2] = 575. An id that does not parse gives -1 and credits nothing.
            int iPurchaseIndex = NgConvert.ToInt(result.product.id, -1);
            Debug.Log("Product " + result.product.id + " purchase Success" + iPurchaseIndex.ToString());

            if(iPurchaseIndex >= 1) {
                int iAmount = m_iCashAmounts[iPurchaseIndex - 1];

                ANativePlugIn.Action(1, 3, iAmount, IntPtr.Zero);
                AUI_Game.instance.Notice_CashCheck(98, 0, 0, 0);
                AUI_Game.instance.m_kWND_Store.Refresh();
            }
        }
        else {
            Debug.Log("Product " + result.product.id + " purchase Failed");

            AUI_Game.instance.Notice_CashCheck(99, 0, 0, 0);
        }

        m_bPurchaseStart = false;
    }
}
