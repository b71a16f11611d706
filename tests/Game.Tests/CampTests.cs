/*
 * Drives the camp and floor windows of a booted game through clicks and taps, then checks the
 * resources and cash the core reports. Each test class shares one boot through its fixture, so
 * what one test leaves stays for the next: CampTests resets the windows and cash in its
 * constructor, while HeroHealTests keeps the new player's cash. Res and SetRes read and set a
 * resource count through the native plug-in, and Tap finds a world object by path; HeroHealTests
 * and the top bar tests use them too.
 */
using UnityEngine;
using Xunit;

/// <summary>A saved player with resources stored on floor 3 of the first ruins.</summary>
public class StoredBoot : GameBoot
{
	/// <summary>
	/// The state text becomes the GAME_STATE pref through GameBoot's constructor, which also sets
	/// TUTORIAL, so the tutorial does not run.
	/// </summary>
	public StoredBoot() : base("floor 1 3 1 1 50 0 0 0") { }
}

/// <summary>Floors, camps and the refill windows, through their buttons.</summary>
public class CampTests : IClassFixture<StoredBoot>
{
	/// <summary>
	/// xUnit builds the fixture once for the class but runs this constructor before each test, so
	/// every test starts with no window open and 100 cash, whatever the test before it left; the
	/// rest of the boot's state carries over.
	/// </summary>
	public CampTests(StoredBoot kBoot)
	{
		GameBoot.CloseWindows();
		SetRes(ANativePlugIn.eCASH, 100);
	}

	internal static int Res(int iType)
	{
		// The type goes into all three ref slots, and only the return value is read.
		int i = iType;
		return ANativePlugIn.GetValue((int)Const.eValueType.eSET_RES_COUNT, ref i, ref i, ref i);
	}

	internal static void SetRes(int iType, int iAmount)
	{
		// Adds the difference, which is negative when lowering: with 1000 held, SetRes(0, 150)
		// adds -850. The 0.6 s run gives the game frames to react before the caller checks
		// anything.
		ANativePlugIn.Action((int)Const.ACTION.eADD_RESOURCE, iType, iAmount - Res(iType));
		UnityHost.Run(0.6f);
	}

	/// <summary>
	/// The path starts at the scene root; an object that is missing or inactive is not found.
	/// </summary>
	internal static void Tap(string stPath, float fRight = 0) { GameBoot.Tap(GameObject.Find(stPath).transform, fRight); }

	[Fact]
	public void TheFloorWindowHiresUntilTheFloorIsFull()
	{
		// 150 is below the first hire fee of 200, so the fee label turns red.
		SetRes(0, 150);
		int iWorkers = ACharManager.instance.GetWorkerCount();
		Tap("/Earth/Ruins1/B 2/Collider");
		string stHire = "/UI/Popup_FloorInfo/Spt_InfoCase/Btn_HireWorker";
		Assert.Equal("B 2F", GameBoot.Label("/UI/Popup_FloorInfo/Lbl_Title_FloorInfo"));
		Assert.Equal("200", GameBoot.Label(stHire + "/Lbl_HireFee"));
		Assert.Equal(Color.red, GameObject.Find(stHire + "/Lbl_HireFee").GetComponent<UILabel>().color);     // too little money
		SetRes(0, 5000);
		// Fees rise by 200 with each hire (200, 400, 600, 800), and the four hires take the floor
		// from level 1 to 5.
		for (int i = 0; i < 4; ++i) GameBoot.Click(stHire);
		UnityHost.Run(0.6f);
		Assert.Equal(5000 - 200 - 400 - 600 - 800, Res(0));
		Assert.Equal(5, AGameMain.instance.GetRuinsFloor(1, 2).GetLevel());
		Assert.Equal(iWorkers + 4, ACharManager.instance.GetWorkerCount());
		Assert.NotNull(GameObject.Find("/UI/Popup_FloorInfo/Lbl_Title_FloorInfo"));
		Assert.Null(GameObject.Find(stHire));                   // full: no more hiring
		Assert.Equal("36,000", GameBoot.Label("/UI/Popup_FloorInfo/Lbl_Income"));
		GameBoot.Click("/UI/Popup_FloorInfo/BtnClose");
		// Another floor is opened in between, so the check below shows the window reading the
		// income of the floor tapped.
		Tap("/Earth/Ruins1/B 3/Collider");
		GameBoot.Click("/UI/Popup_FloorInfo/BtnClose");
		Tap("/Earth/Ruins1/B 2/Collider");
		Assert.Equal("B 2F", GameBoot.Label("/UI/Popup_FloorInfo/Lbl_Title_FloorInfo"));
		Assert.Equal("36,000", GameBoot.Label("/UI/Popup_FloorInfo/Lbl_Income"));   // not the last floor's
		// At level 5 the core refuses another level-up and returns 0.
		Assert.Equal(0, ANativePlugIn.Action((int)Const.ACTION.eLEVEL_UP_FLOOR, 1, 2));
	}

	[Fact]
	public void TrainingChargesWhatTheRuinsMenuShowsAndCancellingRefundsIt()
	{
		SetRes(0, 1000);
		SetRes(1, 500);
		// The camp at the top of the ruins opens the window listing its training costs.
		Tap("/Earth/Ruins1/ruins(Clone)");
		string stSet = "/UI/Popup_ArtefactInfo/Unit_Set/";
		int iMoney = int.Parse(GameBoot.Label(stSet + "Spt_Resource0/Lbl_Resource"));
		int iRes0 = int.Parse(GameBoot.Label(stSet + "Spt_Resource1/Lbl_Resource"));
		Assert.Equal(250, iMoney);                              // the camp is at level 5
		GameBoot.Click(stSet + "Btn_Creation");
		UnityHost.Run(0.6f);
		Assert.Equal(1000 - iMoney, Res(0));
		Assert.Equal(500 - iRes0, Res(1));
		// Removing the queued unit refunds both resources in full.
		GameBoot.Click(stSet + "Btn_Remove");
		Assert.Equal(1000, Res(0));
		Assert.Equal(500, Res(1));

		// 480 pays for one unit at 250 and leaves 230; the second is 20 short, so the shortfall
		// window sells those 20 for 1 cash, leaving money at 0 and cash at 99.
		SetRes(0, 480);                                         // one unit, then 20 short: the shortfall window sells it
		GameBoot.CloseWindows();
		AGameMain.instance.ClickFloor(AGameMain.instance.GetRuinsFloor(1, 1), true);   // its monster: the camps list
		// Each click trains one unit, so the second click meets the shortfall.
		GameBoot.Click("/UI/Popup_Barracks/Spt_AchieveCase/ScrollView/UIGrid/Btn_Char0/Btn_CharInfo");
		GameBoot.Click("/UI/Popup_Barracks/Spt_AchieveCase/ScrollView/UIGrid/Btn_Char0/Btn_CharInfo");
		Assert.Equal("20", GameBoot.Label("/UI/Popup_Resless/Spt_Resource0/Lbl_Resource"));
		Assert.Equal("1", GameBoot.Label("/UI/Popup_Resless/Btn_Ok/Lbl_Resource"));
		GameBoot.Click("/UI/Popup_Resless/Btn_Ok");
		Assert.Equal(0, Res(0));
		Assert.Equal(99, Res(ANativePlugIn.eCASH));
		Assert.Equal(2, AGameMain.instance.GetRuins(1).m_iTrainingUnitCount);   // the camp that asked trains

		Assert.Equal(1, ANativePlugIn.Action((int)Const.ACTION.eCUT_TAPE, 1, 1));   // the camp grows to level 6
		UnityHost.Run(0.6f);
		GameBoot.CloseWindows();
		Tap("/Earth/Ruins1/ruins(Clone)");
		Assert.Equal("300", GameBoot.Label(stSet + "Spt_Resource0/Lbl_Resource"));
		GameBoot.Click(stSet + "Btn_Remove");                   // the unit paid at level 5 gets that back
		Assert.Equal(iMoney, Res(0));
		// Resource 1 was charged for two units and refunded for one.
		Assert.Equal(500 - iRes0, Res(1));
	}

	[Fact]
	public void TheRefillWindowChargesAndItsOwnOkCollectsEveryFloor()
	{
		// With only 10 money the item cannot be bought, and the notice's OK leads to the refill
		// window, whose 1,000 pack costs 10 cash.
		SetRes(0, 10);
		Tap("/Earth/Ruins1/ruins(Clone)");
		GameBoot.Click("/UI/Popup_ArtefactInfo/Btn_Item_Group/Btn_Item0");
		GameBoot.Click("/UI/Popup_ItemManage/Buy_Set/UnitBuy/Btn_Ok");       // too little money: notice 8
		GameBoot.Click("/UI/Popup_Notice/Bg_OkSet/Btn_Ok");
		UnityHost.Run(0.3f);
		Assert.Equal("10", GameBoot.Label("/UI/Popup_ResManage/Charge_1000/Lbl_Resource0/Btn_Ok/Lbl_Resource"));
		GameBoot.Click("/UI/Popup_ResManage/Charge_1000/Lbl_Resource0/Btn_Ok");
		Assert.Equal(1010, Res(0));
		Assert.Equal(90, Res(ANativePlugIn.eCASH));

		// The boot saved a store on floor 3 of the first ruins, so this query must find at least
		// 50.
		int iStored = 1, iMax = 3, iType = 0;
		int iNow = ANativePlugIn.GetValue((int)Const.eValueType.eSTORED_RES, ref iStored, ref iMax, ref iType);
		Assert.True(iNow >= 50, "stored " + iNow);
		int iBefore = Res(iType);
		// The refill window's own OK costs 1 cash and collects every floor's store.
		GameBoot.Click("/UI/Popup_ResManage/Bg_OkSet/Btn_Ok");
		Assert.Equal(89, Res(ANativePlugIn.eCASH));
		Assert.True(Res(iType) >= iBefore + 50);
		// These go by ref and the call may write them, so they are set again before the second
		// query.
		iStored = 1; iMax = 3;
		Assert.Equal(0, ANativePlugIn.GetValue((int)Const.eValueType.eSTORED_RES, ref iStored, ref iMax, ref iType));
		UnityHost.Run(0.3f);
		Assert.Null(GameObject.Find("/UI/Popup_ResManage"));
	}

	[Fact]
	public void UnlockingACampBuysWhatIsShortStartsAndFinishesForCash()
	{
		// Only 200 of resource 2 is held, so unlocking opens the shortfall window for the rest.
		SetRes(2, 200);
		Tap("/Earth/Ruins2/ruins(Clone)");
		Assert.Equal("500", GameBoot.Label("/UI/Popup_Unlock/Btn_Unlock/Spt_Resource0/Lbl_Resource"));
		Assert.Null(GameObject.Find("/UI/Popup_Unlock/Spt_Resource2"));      // the camp's third training cost is 0
		GameBoot.Click("/UI/Popup_Unlock/Btn_Unlock");
		// Here the slot for resource 2 shows the sprite resource_1.
		Assert.Equal("resource_1", GameObject.Find("/UI/Popup_Resless/Spt_Resource2").GetComponent<UISprite>().spriteName);
		Assert.Equal("300", GameBoot.Label("/UI/Popup_Resless/Spt_Resource2/Lbl_Resource"));
		// Buying the 300 that are short costs 15 cash (100 to 85), and the unlock then uses all of
		// resource 2.
		GameBoot.Click("/UI/Popup_Resless/Btn_Ok");
		Assert.Equal(85, Res(ANativePlugIn.eCASH));
		Assert.Equal(0, Res(2));
		Assert.Null(GameObject.Find("/UI/Popup_Unlock/Btn_Unlock"));          // redrawn at once
		Assert.NotNull(GameObject.Find("/UI/Popup_Unlock/Btn_Finish/Bar_Creation"));
		// Finishing the unlock early costs 1 more cash after a confirm: 85 to 84.
		GameBoot.Click("/UI/Popup_Unlock/Btn_Finish");
		Assert.Equal("Finish the unlock now?", GameBoot.Label("/UI/Popup_Notice/Lbl_Content"));
		GameBoot.Click("/UI/Popup_Notice/Bg_OkSet/Btn_Ok");
		UnityHost.Run(0.6f);
		Assert.Equal(84, Res(ANativePlugIn.eCASH));
		Assert.False(AGameMain.instance.GetRuins(2).IsLocked());
	}
}

/// <summary>A saved player whose hero camp (3) is open, its hero at 100 of 400 HP.</summary>
public class HurtHeroBoot : GameBoot
{
	public HurtHeroBoot() : base("ruins 3 0 0 1 0 0 0 100 8 0 0 0 0 0 0 0 0\nfloor 3 1 1 1 0 0 0 0") { }
}

public class HeroHealTests : IClassFixture<HurtHeroBoot>
{
	/// <summary>
	/// Cash is not reset here, so it stays at the new player's 30 and healing leaves 29.
	/// </summary>
	public HeroHealTests(HurtHeroBoot kBoot) { }

	const string HERO = "/UI/Popup_Barracks/Spt_AchieveCase/ScrollView/UIGrid/Btn_Char2";

	[Fact]
	public void AHealingHeroStaysHomeHealsForCashAndFightsOnOneFloorAtATime()
	{
		AGameMain.instance.ClickFloor(AGameMain.instance.GetRuinsFloor(1, 1), true);   // its monster: the camps list
		// A hurt hero is not sent; the click only adds an info line, which is read from the last
		// child of the info list.
		GameBoot.Click(HERO);
		Transform kInfo = GameObject.Find("/UI/Top_Controls/Lbl_Info").transform;
		Assert.Equal("The hero is resting to heal.", kInfo.GetChild(kInfo.childCount - 1).GetComponent<UILabel>().text);
		GameBoot.CloseWindows();

		CampTests.Tap("/Earth/Ruins3/ruins(Clone)");
		UnityHost.Run(0.6f);
		string stHeal = "/UI/Popup_ArtefactInfo/hero_Set/Btn_HealFinish";
		// The HP must read 100 to 399, because the hero keeps healing while frames run.
		Assert.Matches("^HP [1-3][0-9][0-9]/400 ", GameBoot.Label(stHeal + "/Lbl_CurHP"));
		Assert.NotEqual("", GameBoot.Label(stHeal + "/Bar_Creation/Lbl_Unlock"));
		Assert.Equal("1", GameBoot.Label(stHeal + "/Lbl_FinishFee"));
		Assert.Null(GameObject.Find("/UI/Popup_ArtefactInfo/hero_Set/Lbl_HPFull"));
		GameBoot.Click(stHeal);
		Assert.Equal("Heal the hero now?", GameBoot.Label("/UI/Popup_Notice/Lbl_Content"));
		GameBoot.Click("/UI/Popup_Notice/Bg_OkSet/Btn_Ok");
		UnityHost.Run(0.6f);
		Assert.Equal(29, CampTests.Res(ANativePlugIn.eCASH));
		Assert.Null(GameObject.Find(stHeal));
		Assert.Equal("The hero is at full HP.", GameBoot.Label("/UI/Popup_ArtefactInfo/hero_Set/Lbl_HPFull"));

		GameBoot.CloseWindows();
		AGameMain.instance.ClickFloor(AGameMain.instance.GetRuinsFloor(1, 1), true);
		GameBoot.Click(HERO);                                  // healed: it goes to fight
		// With a monster on floor 2, clicking the hero there tells where it already fights, and OK
		// selects that floor.
		Assert.Equal(1, ANativePlugIn.Action((int)Const.ACTION.eSUMMON_MONSTER, 1, 2));
		UnityHost.Run(0.6f);
		AGameMain.instance.ClickFloor(AGameMain.instance.GetRuinsFloor(1, 2), true);
		GameBoot.Click(HERO);
		Assert.Equal("The hero fights at ruins 1, floor 1.", GameBoot.Label("/UI/Popup_Notice/Lbl_Content"));
		GameBoot.Click("/UI/Popup_Notice/Bg_OkSet/Btn_Ok");
		Assert.Equal(AGameMain.instance.GetRuinsFloor(1, 1), AGameMain.instance.GetSelectedFloor());
	}
}
