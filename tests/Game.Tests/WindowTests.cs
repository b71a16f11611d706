/*
 * Drives the game's windows the way a player would, against the save that WindowBoot writes. Each
 * test clicks or taps scene objects by path and then calls UnityHost.Run to let popups open,
 * settle or close. It checks the results through labels, the CampTests resource helpers and
 * ANativePlugIn values. xUnit makes one fixture per test class, so WindowTests, StoreTests and
 * PaidTests each boot their own game, and tests inside a class share its state. Each class
 * constructor therefore closes leftover windows first, because a test left half done would
 * otherwise block the next one's clicks.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A saved player with resources stored on floor 4, five of every item but camp 1's sixth, the hero camp open and 300 cash bought.</summary>
public class WindowBoot : GameBoot
{
	/// <summary>
	/// The inventory part joins five " 5" tokens, a " 0", then forty more " 5" tokens; the user
	/// line stamps the current time in ticks.
	/// </summary>
	public WindowBoot() : base("user 1 0 300 " + DateTime.Now.Ticks + "\nfloor 1 4 1 1 80 0 0 0\ninven 47 0" + string.Concat(Enumerable.Repeat(" 5", 5)) + " 0" + string.Concat(Enumerable.Repeat(" 5", 40))
		+ "\nruins 3 0 0 1 0 0 0 -1 8 0 0 0 0 0 0 0 0\nfloor 3 1 1 1 0 0 0 0") { }
}

/// <summary>Collect-all, monster info, equipment and the notice dialog, through their buttons.</summary>
public class WindowTests : IClassFixture<WindowBoot>
{
	/// <summary>
	/// Runs before every test while the booted game persists, so the tests can run in any order.
	/// </summary>
	public WindowTests(WindowBoot kBoot)
	{
		GameBoot.CloseWindows();
		// Cash starts at 100 so later sums hold: 99 after collect-all and 100 minus the price
		// after a cash upgrade.
		CampTests.SetRes(ANativePlugIn.eCASH, 100);
	}

	const string NOTICE = "/UI/Popup_Notice/";

	static int Cash() { return CampTests.Res(ANativePlugIn.eCASH); }

	[Fact]
	public void CollectAllTakesOneCashForEveryFloorOrSendsToTheStore()
	{
		// iStored and iMax go in and iType comes back; all three are passed by ref, which is why
		// 182 resets the first two before asking again.
		int iStored = 1, iMax = 4, iType = 0;
		// Floor 4's store must hold at least 80 before collecting, and iType then names its
		// resource for the check at 181.
		Assert.True(ANativePlugIn.GetValue((int)Const.eValueType.eSTORED_RES, ref iStored, ref iMax, ref iType) >= 80);
		int iBefore = CampTests.Res(iType);
		GameBoot.Click("/UI/Bottom_Controls/Btn_GetAllRes");
		// The confirm button's price is 1, and paying it takes cash from 100 to 99.
		Assert.Equal("1", GameBoot.Label(NOTICE + "Bg_OkSet/Btn_Ok/Lbl_Resource"));
		Assert.StartsWith("Collect every floor's store", GameBoot.Label(NOTICE + "Lbl_Content"));
		GameBoot.Click(NOTICE + "Bg_OkSet/Btn_Ok");
		Assert.Equal(99, Cash());
		Assert.True(CampTests.Res(iType) >= iBefore + 80);
		iStored = 1; iMax = 4;
		// After collecting, the same query reads 0.
		Assert.Equal(0, ANativePlugIn.GetValue((int)Const.eValueType.eSTORED_RES, ref iStored, ref iMax, ref iType));
		UnityHost.Run(0.3f);
		Assert.Null(GameObject.Find("/UI/Popup_Notice"));

		// With no cash, the first OK gives the shortfall notice and the second one opens the
		// store.
		CampTests.SetRes(ANativePlugIn.eCASH, 0);
		GameBoot.Click("/UI/Bottom_Controls/Btn_GetAllRes");
		GameBoot.Click(NOTICE + "Bg_OkSet/Btn_Ok");
		Assert.Equal("Not enough cash", GameBoot.Label(NOTICE + "Lbl_Notice"));
		GameBoot.Click(NOTICE + "Bg_OkSet/Btn_Ok");                 // to the store
		UnityHost.Run(0.3f);
		Assert.NotNull(GameObject.Find("/UI/Popup_Store"));
		GameBoot.Click("/UI/Popup_Store/BtnClose");
	}

	[Fact]
	public void TappingAMonsterShowsItsInfoAndItsBattleButtonSelectsTheFloor()
	{
		ACharMonster kMonster = ACharManager.instance.GetMonster(1, 1);
		GameBoot.Tap(kMonster.GetComponentInChildren<CapsuleCollider>().transform);
		// The expected name is looked up through the string table from column 0 of the monster's
		// unit row.
		Assert.Equal(AMainInstance.GetString(ANativePlugIn.CSVStr(Const.CConst.eTABLE_UNIT, kMonster.m_iCharNum, 0)), GameBoot.Label("/UI/Popup_MonInfo/Lbl_Mon_Name"));
		Assert.Equal("1", GameBoot.Label("/UI/Popup_MonInfo/Lbl_Mon_Level"));
		int iHP = ANativePlugIn.CSVInt(Const.CConst.eTABLE_UNIT, kMonster.m_iCharNum, (int)Const.tblUNIT.eI_HP_RAW);
		int iAttack = ANativePlugIn.CSVInt(Const.CConst.eTABLE_UNIT, kMonster.m_iCharNum, (int)Const.tblUNIT.eI_ATTACK_RAW);
		// The label is checked with Contains because it holds more than the bare number.
		Assert.Contains(iHP.ToString(), GameBoot.Label("/UI/Popup_MonInfo/Lbl_Now_Hp"));
		Assert.Contains(iAttack.ToString(), GameBoot.Label("/UI/Popup_MonInfo/Lbl_Att"));
		GameBoot.Click("/UI/Popup_MonInfo/Btn_Battle");
		UnityHost.Run(0.3f);
		// The battle button selects the monster's floor, closes the info popup and opens the
		// barracks.
		Assert.Equal(AGameMain.instance.GetRuinsFloor(1, 1), AGameMain.instance.GetSelectedFloor());
		Assert.Null(GameObject.Find("/UI/Popup_MonInfo"));
		Assert.NotNull(GameObject.Find("/UI/Popup_Barracks"));
	}

	[Fact]
	public void EquipmentIsEquippedUpgradedAndBought()
	{
		// Resources 0 to 2 are set high so that no equip, upgrade or buy fails for lack of them.
		CampTests.SetRes(0, 20000);
		CampTests.SetRes(1, 20000);
		CampTests.SetRes(2, 20000);
		CampTests.Tap("/Earth/Ruins1/ruins(Clone)");
		ARuins kRuins = AGameMain.instance.GetRuins(1);
		string stItem = "/UI/Popup_ItemManage/";
		GameBoot.Click("/UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item1");
		GameBoot.Click(stItem + "Equip_Set/Btn_Ok");                 // equip: grade 1
		Assert.Equal(1, kRuins.m_iEquipItemGrades[1]);

		GameBoot.Click("/UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item1");
		GameBoot.Click(stItem + "Upgrade_Set/Btn_Ok");               // an upgrade succeeds or fails, each with its popup
		// An upgrade is a chance: either the success popup shows with grade 2, or the fail popup
		// shows with grade still 1.
		Assert.True(null != GameObject.Find("/upgradeSuc(Clone)") ? 2 == kRuins.m_iEquipItemGrades[1] : null != GameObject.Find("/upgradefail(Clone)") && 1 == kRuins.m_iEquipItemGrades[1]);
		int iGrade = kRuins.m_iEquipItemGrades[1];
		// Whichever result popup is open is closed, so the next click reaches the item slot.
		foreach (string st in new[] { "/upgradeSuc(Clone)/Btn_Close", "/upgradefail(Clone)/Btn_Close" }) if (null != GameObject.Find(st)) GameBoot.Click(st);

		GameBoot.Click("/UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item1");
		// The price is read before the click so that the cash left can be checked: 100 minus the
		// price.
		string stPrice = GameBoot.Label(stItem + "Upgrade_Set/Btn_100Ok/Lbl_Prise");
		GameBoot.Click(stItem + "Upgrade_Set/Btn_100Ok");            // the cash upgrade asks first
		Assert.Equal("Upgrade without fail for cash?", GameBoot.Label(NOTICE + "Lbl_Content"));
		GameBoot.Click(NOTICE + "Bg_OkSet/Btn_Ok");
		Assert.Equal(iGrade + 1, kRuins.m_iEquipItemGrades[1]);
		Assert.Equal(100 - int.Parse(stPrice), Cash());
		foreach (string st in new[] { "/upgradeSuc(Clone)/Btn_Close" }) if (null != GameObject.Find(st)) GameBoot.Click(st);

		GameBoot.Click("/UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item5");   // a slot with none equipped: buy
		int iItem = kRuins.m_iEquipItemNums[5], iMoney = CampTests.Res(0);
		// One step up in quantity makes the cost 10,000 of resource 0, and after the buy that
		// item's count is 2.
		GameBoot.Click(stItem + "Buy_Set/UnitBuy/Btn_NextEa");
		Assert.Equal("10,000", GameBoot.Label(stItem + "Buy_Set/UnitBuy/Spt_Resource0/Lbl_Resource"));
		GameBoot.Click(stItem + "Buy_Set/UnitBuy/Btn_Ok");
		Assert.Equal(AMainInstance.GetString("UI_POP_BUYSUC"), GameBoot.Label(NOTICE + "Lbl_Notice"));
		// Gives the purchase time to land before the counts are read.
		UnityHost.Run(0.6f);
		Assert.Equal(2, AGameMain.instance.m_iInvenItemCounts[iItem]);
		Assert.Equal(iMoney - 10000, CampTests.Res(0));
		GameBoot.Click(NOTICE + "BtnClose");
		// 100 of resource 0 is below the 10,000 cost, so the same buy now offers the refill.
		CampTests.SetRes(0, 100);
		GameBoot.Click(stItem + "Buy_Set/UnitBuy/Btn_Ok");
		Assert.Equal("Resources are short. Go to the refill?", GameBoot.Label(NOTICE + "Lbl_Content"));
		GameBoot.Click(NOTICE + "BtnClose");
		GameBoot.Click(stItem + "All_Set/BtnClose");

		// With 500 cash, the hero item's 100 cost leaves 400.
		CampTests.SetRes(ANativePlugIn.eCASH, 500);
		CampTests.Tap("/Earth/Ruins3/ruins(Clone)");                 // a hero's item is bought with cash
		GameBoot.Click("/UI/Popup_ArtefactInfo/hero_Set/Btn_Item_Group/Btn_Item6");
		int iCash = Cash();
		GameBoot.Click(stItem + "Buy_Set/HeroBuy/Btn_Ok");
		Assert.Equal(AMainInstance.GetString("UI_POP_ITEMBUY"), GameBoot.Label(NOTICE + "Lbl_Notice"));
		GameBoot.Click(NOTICE + "Bg_OkSet/Btn_Ok");
		Assert.Equal(1, AGameMain.instance.GetRuins(3).m_iEquipItemGrades[6]);
		Assert.Equal(iCash - 100, Cash());
	}

	[Fact]
	public void TheNoticeFillsEachTypeAndItsOkAndCloseButtonsWork()
	{
		// Every listed type must fill the notice text and show one of the two OK labels; iType is
		// the assert message, so a failure names the type.
		foreach (int iType in new[] { 0, 1, 2, 3, 4, 5, 7, 8, 9, 10, 12, 98, 99, 100, 101, 110, ANativePlugIn.eRESULT_CASHLESS })
		{
			AUI_Game.instance.Notice_CashCheck(iType);
			Assert.NotEqual("", GameBoot.Label(NOTICE + "Lbl_Notice"));
			Assert.True(GameObject.Find(NOTICE + "Bg_OkSet/Btn_Ok/Lbl_Resource") != null || GameObject.Find(NOTICE + "Bg_OkSet/Btn_Ok/Lbl_Ok") != null, iType.ToString());
			GameBoot.Click(NOTICE + "BtnClose");
			// Lets the close finish before checking that the popup is gone.
			UnityHost.Run(0.2f);
			Assert.Null(GameObject.Find("/UI/Popup_Notice"));
		}
	}
}

/// <summary>The store: VIP, billing's products and purchases, and the Tapjoy offer wall.</summary>
public class StoreTests : IClassFixture<WindowBoot>
{
	/// <summary>
	/// Cash is not reset here; these tests compare cash against a value read within the same test.
	/// </summary>
	public StoreTests(WindowBoot kBoot)
	{
		GameBoot.CloseWindows();
	}

	const string VIP = "/UI/Popup_Store/VIP_Set/Spt_VIP/";

	[Fact]
	public void TheStoreShowsVipAndPricesAndAPurchaseEndsUnpaid()
	{
		GameBoot.Click("/UI/Bottom_Controls/Btn_Store");
		// Level 2 with 300 of the 575 needed for the next level, from the cash bought in the boot
		// save.
		Assert.Equal("2", GameBoot.Label(VIP + "Lbl_VIPLevel"));
		Assert.Equal("300/575", GameBoot.Label(VIP + "Bar_VIPExp/Lbl_RemindCash"));
		Assert.True(GameObject.Find(VIP + "Tog_VIP1").GetComponent<UIToggle>().value);
		// The VIP toggles form one group, so picking level 3 clears level 1.
		GameBoot.Click(VIP + "Tog_VIP3");                               // one level's text at a time
		Assert.False(GameObject.Find(VIP + "Tog_VIP1").GetComponent<UIToggle>().value);
		Assert.Equal("Gold +20%, income +20%, hearts +1", GameBoot.Label(VIP + "Spt_DescBG/Lbl_Effect"));
		string[] kPrices = { "$0.99", "$2.99", "$4.99", "$9.99", "$24.99" };
		for (int i = 0; i < 5; ++i) Assert.Equal(kPrices[i], GameBoot.Label("/UI/Popup_Store/Btn_StoreBtn" + (i + 1) + "/Lbl_GoodsPrice"));
		int iCash = CampTests.Res(ANativePlugIn.eCASH);
		// Without an approval set beforehand, the purchase fails and cash stays the same.
		GameBoot.Click("/UI/Popup_Store/Btn_StoreBtn1");
		Assert.Equal("Purchase failed", GameBoot.Label("/UI/Popup_Notice/Lbl_Notice"));
		Assert.Equal(iCash, CampTests.Res(ANativePlugIn.eCASH));
		GameBoot.Click("/UI/Popup_Notice/BtnClose");
		GameBoot.Click("/UI/Popup_Store/BtnClose");
	}

}

/// <summary>Cash coming in: an approved purchase and the offer wall; their own boot, as both raise the VIP level.</summary>
public class PaidTests : IClassFixture<WindowBoot>
{
	public PaidTests(WindowBoot kBoot)
	{
		GameBoot.CloseWindows();
	}

	[Fact]
	public void OnlyAnApprovedPurchaseAddsItsCash()
	{
		GameBoot.Click("/UI/Bottom_Controls/Btn_Store");
		int iCash = CampTests.Res(ANativePlugIn.eCASH);
		// Approval is set just before the click; the third product adds 575, which brings the 300
		// already bought to 875 and the VIP level to 3.
		SA_Singleton<UM_InAppPurchaseManager>.instance.ApproveNextPurchase();
		GameBoot.Click("/UI/Popup_Store/Btn_StoreBtn3");
		Assert.Equal("Purchase complete", GameBoot.Label("/UI/Popup_Notice/Lbl_Notice"));
		Assert.Equal(iCash + 575, CampTests.Res(ANativePlugIn.eCASH));
		Assert.Equal("3", GameBoot.Label("/UI/Popup_Store/VIP_Set/Spt_VIP/Lbl_VIPLevel"));        // 875 bought
		GameBoot.Click("/UI/Popup_Notice/BtnClose");
		GameBoot.Click("/UI/Popup_Store/BtnClose");
	}

	[Fact]
	public void CurrencyEarnedOnTheOfferWallComesAsCash()
	{
		GameBoot.Click("/UI/Bottom_Controls/Btn_Store");
		int iCash = CampTests.Res(ANativePlugIn.eCASH);
		AGameMain kGame = AGameMain.instance;
		// With no game instance, the earned 3 must be held and paid once the game is back.
		AGameMain.instance = null;
		ATapjoy.instance.HandleEarnedCurrency(TapjoyUnity.Tapjoy.CurrencyName, 3);   // earned before the game is up
		AGameMain.instance = kGame;
		// Opening the wall pays the held 3 plus this 7, which is the +10 checked next.
		TapjoyUnity.Tapjoy.CompleteOffer(7);
		GameBoot.Click("/UI/Popup_Store/Btn_StoreBtn0");                // the wall opens and closes
		Assert.Equal("+10", GameBoot.Label("/UI/Popup_Notice/Bg_OkSet/Btn_Ok/Lbl_Resource"));
		Assert.Equal(iCash + 10, CampTests.Res(ANativePlugIn.eCASH));
		GameBoot.Click("/UI/Popup_Notice/Bg_OkSet/Btn_Ok");
		GameBoot.Click("/UI/Popup_Store/BtnClose");
	}
}
