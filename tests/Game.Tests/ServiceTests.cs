using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>A saved player past the tutorial: the last ad over an hour ago, the first achievement's first tier reached, the third's all claimed and the fourth's three tiers reached.</summary>
public class RewardBoot : GameBoot
{
	public RewardBoot() : base("TUTORIAL\ti\t1\n" + AdTime(), "achieve 6 0 150 0 0 60 0\nflags 6 0 0 0 7 0 0") { }

	/// <summary>An ad time 62 to 68 minutes ago whose low half reads as a negative int.</summary>
	static string AdTime()
	{
		long lTicks = DateTime.Now.Ticks - TimeSpan.TicksPerMinute * 62;
		while ((int)lTicks >= 0) lTicks -= TimeSpan.TicksPerMinute;
		return "AD_TIME_1\ti\t" + (int)(lTicks >> 32) + "\nAD_TIME_2\ti\t" + (int)lTicks + "\n";
	}
}

public class RewardTests : IClassFixture<RewardBoot>
{
	public RewardTests(RewardBoot kBoot) { }

	static int Cash() { return CampTests.Res(ANativePlugIn.eCASH); }

	/// <summary>The bottom bar's count of claimable tiers; hidden at none.</summary>
	static int Badge()
	{
		GameObject go = GameObject.Find("/UI/Bottom_Controls/Btn_Achieve/Spt_Alarm/Label");
		return null == go ? 0 : int.Parse(go.GetComponent<UILabel>().text);
	}

	[Fact]
	public void ClaimingARowRedrawsTheListAndTheBadge()
	{
		string stRow = "/UI/Popup_Achieve/Spt_AchieveCase/ScrollView/UIGrid/Btn_AchieveBtn";
		GameBoot.Click("/UI/Bottom_Controls/Btn_Achieve");
		GameBoot.Click("/UI/Popup_Achieve/BtnClose");
		GameBoot.Click("/UI/Bottom_Controls/Btn_Achieve");              // opened twice, a click still claims one tier
		int iCash = Cash();
		GameBoot.Click(stRow + "4/Btn_RewardOk");
		Assert.Equal(iCash + 1, Cash());
		Assert.NotNull(GameObject.Find(stRow + "4/Btn_RewardOk"));      // the next tier is offered
		int iBadge = Badge();
		Assert.True(iBadge >= 1);
		Assert.Equal("Collect 100 resources.", GameBoot.Label(stRow + "1/Lbl_AchieveDesc"));
		Assert.Equal("All done!", GameBoot.Label(stRow + "3/Lbl_AchieveReward"));
		iCash = Cash();
		GameBoot.Click(stRow + "1/Btn_RewardOk");
		Assert.Equal(iCash + 1, Cash());
		Assert.Equal("Collect 1000 resources.", GameBoot.Label(stRow + "1/Lbl_AchieveDesc"));
		Assert.Null(GameObject.Find(stRow + "1/Btn_RewardOk"));
		Assert.Equal(iBadge - 1, Badge());
		GameBoot.Click("/UI/Popup_Achieve/BtnClose");
		GameBoot.Click("/UI/Bottom_Controls/Btn_Achieve");              // row 4 is now the first to claim: the list scrolls to it
		Assert.Equal(3424 - 84 - 194, GameObject.Find("/UI/Popup_Achieve/Spt_AchieveCase/ScrollView").GetComponent<UIPanel>().clipOffset.y, 1);
		GameBoot.Click("/UI/Popup_Achieve/BtnClose");
	}

	[Fact]
	public void TheFreeCashButtonComesOutsideTheTutorialAndAWatchedAdPays()
	{
		for (int i = 0; i < 60 && null == GameObject.Find("/UI/Bottom_Controls/Btn_FreeCash"); ++i) UnityHost.Run(1f);   // every fifth 10-second tick
		Assert.NotNull(GameObject.Find("/UI/Bottom_Controls/Btn_FreeCash"));
		int iCash = Cash();
		GameBoot.Click("/UI/Bottom_Controls/Btn_FreeCash");
		UnityHost.Run(0.6f);
		Assert.Equal(iCash + 1, Cash());
		Assert.Null(GameObject.Find("/UI/Bottom_Controls/Btn_FreeCash"));
	}

	[Fact]
	public void CuttingTheRibbonOpensTheFloorAndMeasuresTheGapSinceTheLastAd()
	{
		TextWriter kOut = Console.Out;
		var kLog = new StringWriter();
		Console.SetOut(kLog);
		try
		{
			GameBoot.Click("/UI/Bottom_Controls/Btn_Tobottom");
			UnityHost.Run(1f);
			Transform kTape = GameObject.Find("/Earth/Ruins1/Mine_tapecut(Clone)").transform;
			GameBoot.Tap(kTape);
			GameBoot.Tap(kTape);
			UnityHost.Run(2.5f);
		}
		finally { Console.SetOut(kOut); }
		Assert.True(AGameMain.instance.GetRuinsFloor(1, 6).IsOpenFloor());
		Assert.Matches("spanValue.Minutes : 6[2-8]\\b", kLog.ToString());
	}
}

public class GameServiceTests : IClassFixture<GameBoot>
{
	readonly GameBoot m_kBoot;
	public GameServiceTests(GameBoot kBoot) { m_kBoot = kBoot; }

	[Fact]
	public void AScoreKeptOfflineIsSentOnConnectAndARememberedLoginReconnects()
	{
		UM_GameServiceManager kService = SA_Singleton<UM_GameServiceManager>.instance;
		AUM_GameService.instance.Disconnect();
		AUM_GameService.instance.UpdateLeaderBoard(0, 1234);
		Assert.Equal(0, kService.GetCurrentPlayerScore("lb_01"));
		GameBoot.Click("/UI/Top_Controls/Spt_UserLevel");       // the ranking button connects first
		Assert.Equal(1234, kService.GetCurrentPlayerScore("lb_01"));

		// a relaunch: the service starts offline, GS_LOGIN is 1, and the exit-save option is on
		UnityHost.Quit();
		PlayerPrefs.FilePath = m_kBoot.m_stPrefs;
		Assert.Equal(1, PlayerPrefs.GetInt("GS_LOGIN"));
		Assert.False(PlayerPrefs.HasKey("CLOUD_SAVE"));
		PlayerPrefs.SetInt("EXIT_SAVE", 1);
		PlayerPrefs.Save();
		m_kBoot.Boot(null);
		Assert.Equal(UM_ConnectionState.CONNECTED, SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate);
		UnityHost.Quit();
		PlayerPrefs.FilePath = m_kBoot.m_stPrefs;
		Assert.True(PlayerPrefs.HasKey("CLOUD_SAVE"));
	}
}

/// <summary>A player who quit half way through the tutorial: the first fight won, its box unclaimed.</summary>
public class MidTutorialBoot : GameBoot
{
	public MidTutorialBoot() : base("", "res 4 4321 500 200 30\nfloor 1 1 1 1 0 0 0 1") { }
}

public class MidTutorialTests : IClassFixture<MidTutorialBoot>
{
	public MidTutorialTests(MidTutorialBoot kBoot) { }

	[Fact]
	public void TheTutorialStartsAgainFromTheNewGame()
	{
		UnityHost.Run(2f);
		Assert.Equal("Welcome, chief! Goblins dig the ruins for you.", GameBoot.Label("/UI/UI_Tutorial_Text(Clone)/text"));
		Assert.Equal("1,000", GameBoot.Label("/UI/Top_Controls/Lbl_GameMoney_Amount"));
		Assert.NotNull(ACharManager.instance.GetMonster(1, 1));
		Assert.Null(GameObject.Find("/Earth/Ruins1/B 1/item_box1(Clone)"));
	}
}
