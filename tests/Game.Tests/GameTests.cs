using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>Boots the game from Layout/Main.txt through UnityHost, as the host does.</summary>
public class GameBoot : IDisposable
{
	/// <summary>
	/// Each fixture gets its own temporary prefs file, so saved state stays with its own boot.
	/// </summary>
	public readonly string m_stPrefs = Path.GetTempFileName();

	public GameBoot() : this("") { }
	/// <summary>
	/// Prefs text has one line per pref: key, type letter and value, split by tabs. TUTORIAL at 1
	/// skips the tutorial.
	/// </summary>
	protected GameBoot(string stState) : this("TUTORIAL\ti\t1\n", stState) { }
	/// <summary>
	/// The state is escaped into a single pref value. A null stPrefs concatenates as empty, so a
	/// new player's file holds only GAME_STATE.
	/// </summary>
	protected GameBoot(string stPrefs, string stState) { Boot(stPrefs + "GAME_STATE\ts\t" + Uri.EscapeDataString(stState) + "\n"); }

	public void Boot(string stPrefs)
	{
		// The reset comes first so that the statics below and the scene all start from nothing.
		UnityHost.Reset();
		// the camps list wires its buttons once an app session; each boot here is a new session
		typeof(tagWND_Barracks).GetField("ms_bInit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		// and the billing and game service plug-ins are new, without the last session's listeners
		foreach (Type t in new[] { typeof(SA_Singleton<UM_InAppPurchaseManager>), typeof(SA_Singleton<UM_GameServiceManager>) })
			t.GetField("ms_kInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		// With null the file is left as it is, so a reboot after Quit reads what the last session
		// saved.
		if (null != stPrefs) File.WriteAllText(m_stPrefs, stPrefs);
		PlayerPrefs.FilePath = m_stPrefs;
		UnityHost.LoadScene(Path.Combine(Resources.ProjectPath, "Layout/Main.txt"));
		// Up to 600 frames of 1/30 s, 20 s of game time; the condition also covers the main
		// instance not existing yet.
		for (int i = 0; i < 600 && !(null != AGameMain.instance && AGameMain.instance.IsLoaded()); ++i) UnityHost.Step(1f / 30f);
		Assert.True(AGameMain.instance.IsLoaded());
		UnityHost.Run(0.6f);
	}

	public static string Label(string stPath)
	{
		GameObject go = GameObject.Find(stPath);
		// Find returns only active objects, so a hidden label fails here and the message names its
		// path.
		Assert.True(null != go, "no active " + stPath);
		return go.GetComponent<UILabel>().text;
	}

	public static void Click(string stPath)
	{
		// The touch goes straight to the named object, and then one frame runs so the game can
		// react.
		UICamera.Touch(0, GameObject.Find(stPath), Vector2.zero);
		UnityHost.Step(1f / 30f);
	}

	/// <summary>Closes the notice and every open window, as a touch on the world does, between tests on one boot.</summary>
	public static void CloseWindows()
	{
		AUI_Game.instance.m_kDialog.VSetActive(false);
		AUI_Game.instance.ClickCloseWindow();
		UnityHost.Run(0.3f);
	}

	/// <summary>Touches a world object at its collider's centre, fRight further right, as the host's tap does.</summary>
	public static void Tap(Transform t, float fRight = 0)
	{
		BoxCollider kBox = t.GetComponent<BoxCollider>();
		CapsuleCollider kCapsule = t.GetComponent<CapsuleCollider>();
		// Uses the box collider's centre, then the capsule's, else the origin; fRight is added to
		// local x before the point is moved to world space and then to the screen.
		Vector3 kLocal = null != kBox ? kBox.center : null != kCapsule ? kCapsule.center : Vector3.zero;
		kLocal.x += fRight;
		Vector2 kPoint = Camera.main.WorldToScreenPoint(t.TransformPoint(kLocal));
		Input.mousePosition = kPoint;
		// No object is given, so the game works out what was hit from the pointer position set
		// above.
		UICamera.Touch(0, null, kPoint);
		UnityHost.Run(0.5f);
	}

	/// <summary>Runs frames in step with the wall clock, which the core's rounds follow, until done.</summary>
	internal static void RunUntil(Func<bool> done, float fSeconds)
	{
		// Each 1/30 s frame is paired with a 30 ms sleep so game time keeps pace with the wall
		// clock; fSeconds limits real time, not frames.
		var kClock = System.Diagnostics.Stopwatch.StartNew();
		while (!done() && kClock.Elapsed.TotalSeconds < fSeconds)
		{
			UnityHost.Step(1f / 30f);
			System.Threading.Thread.Sleep(30);
		}
		Assert.True(done());
	}

	/// <summary>
	/// Runs after the fixture's last test, so the next boot starts on an empty scene.
	/// </summary>
	public void Dispose() { UnityHost.Reset(); }
}

public class GameTests : IClassFixture<GameBoot>
{
	readonly GameBoot m_kBoot;
	public GameTests(GameBoot kBoot) { m_kBoot = kBoot; }

	[Fact]
	public void StartBuildsTheRuinsAndShowsThePlayer()
	{
		Assert.True(AResManager.instance.IsAllLoaded());
		Assert.Equal(ANativePlugIn.eRUINS_COUNT, AGameMain.instance.m_kListRuins.Count);
		Assert.NotNull(AGameMain.instance.GetRuinsFloor(1, 8));
		Assert.True(AGameMain.instance.GetRuinsFloor(1, 5).IsOpenFloor());
		Assert.False(AGameMain.instance.GetRuinsFloor(1, 6).IsOpenFloor());
		Assert.True(AGameMain.instance.GetRuins(2).IsLocked());
		// Floors 1 to 5 are open, and the worker count equals the sum of their levels.
		int iWorkers = 0;
		for (int f = 1; f <= 5; ++f) iWorkers += AGameMain.instance.GetRuinsFloor(1, f).GetLevel();
		Assert.Equal(iWorkers, ACharManager.instance.GetWorkerCount());
		Assert.Equal("B 1", GameBoot.Label("/Earth/Ruins1/B 1/UI_Floor(Clone)/UI_Info/Lbl_Depth"));
		Assert.Equal("1,000", GameBoot.Label("/UI/Top_Controls/Lbl_GameMoney_Amount"));
		Assert.Equal("30", GameBoot.Label("/UI/Top_Controls/Lbl_Cash_Amount"));
		Assert.Equal("1", GameBoot.Label("/UI/Top_Controls/Spt_UserLevel/Lbl_UserLevel"));
		Assert.Equal("0/50", GameBoot.Label("/UI/Top_Controls/Spt_UserLevel/Lbl_Exp"));
		Assert.True(GameObject.Find("/Earth/Ruins1/Mine_tapecut(Clone)").activeSelf);
		Assert.Equal(3, AGameMain.instance.GetRuinsFloor(1, 1).GetComponentsInChildren<Light>().Length);   // its lamps
		Assert.Empty(AGameMain.instance.GetRuinsFloor(1, 7).GetComponentsInChildren<Light>());
		Assert.Contains(GameObject.Find("/Main").GetComponents<AudioSource>(), k => k.loop && k.isPlaying);   // the music
	}

	[Fact]
	public void WorkersDigAndTheirWorkMotionThrowsSparks()
	{
		ACharGoblin kWorker = GameObject.Find("/Earth/g1_2_1").GetComponent<ACharGoblin>();   // floor 1 has a monster
		Assert.True(kWorker.m_kScrModel.GetComponent<Animation>().IsPlaying("Work1"));
		bool bSparks = false;
		// 60 frames at 1/30 s give 2 s of game time, more than one 1.5 s dig cycle.
		for (int i = 0; i < 60 && !bSparks; ++i)      // a dig cycle at level 1 takes 1.5 s
		{
			UnityHost.Step(1f / 30f);
			bSparks = null != GameObject.Find("/Effect_miningSparks(Clone)");
		}
		Assert.True(bSparks);
	}

	[Fact]
	public void SpeechIsOfTheAskedTypeAndNoneForAnUnknownUnit()
	{
		// two worker lines: the search starts at the first, which is said up to level 5
		Assert.Equal("Shiny stones!", AResManager.instance.GetSpeech(AResManager.eSpeechUnitType.eWorkerAll, AResManager.eSpeechType.eWHEN_ANYTIME));
		Assert.Equal("Crush them!", AResManager.instance.GetSpeech(AResManager.eSpeechUnitType.eMonsterAll, AResManager.eSpeechType.eWHEN_FIGHTTIME));
		// Unit types 0 and 14 have no line.
		Assert.Equal("", AResManager.instance.GetSpeech((AResManager.eSpeechUnitType)0, AResManager.eSpeechType.eWHEN_ANYTIME));
		Assert.Equal("", AResManager.instance.GetSpeech((AResManager.eSpeechUnitType)14, AResManager.eSpeechType.eWHEN_ANYTIME));
	}

	[Fact]
	public void OptionsShowThePrefsAndAToggleSavesThem()
	{
		GameBoot.Click("/UI/Bottom_Controls/Btn_Option");
		UnityHost.Run(0.2f);
		Assert.True(GameObject.Find("/UI/Popup_Option/Ckb_SoundEffect").GetComponent<UIToggle>().value);
		Assert.Equal("English", GameObject.Find("/UI/Popup_Option/Lbl_SelectL/Spt_Flag_Case/Spt_Flag").GetComponent<UISprite>().spriteName);
		GameBoot.Click("/UI/Popup_Option/Ckb_SoundEffect");
		// The toggle turns sound off at once, and the prefs file already holds 0 when it is read
		// back.
		Assert.Equal(0, AMainInstance.ms_iSoundOnOff);
		PlayerPrefs.FilePath = m_kBoot.m_stPrefs;   // read the file again
		Assert.Equal(0, PlayerPrefs.GetInt("SOUND", 1));
		// Toggled back, so later tests on this boot keep their sound on.
		GameBoot.Click("/UI/Popup_Option/Ckb_SoundEffect");
		GameBoot.Click("/UI/Popup_Option/BtnClose");
		Assert.Null(GameObject.Find("/UI/Popup_Option"));

		// Escape opens the quit window when none is open and closes it when it is.
		UnityHost.PressKey(KeyCode.Escape);
		UnityHost.Step(0.1f);
		Assert.NotNull(GameObject.Find("/UI/Popup_Quit"));
		UnityHost.PressKey(KeyCode.Escape);
		UnityHost.Step(0.1f);
		Assert.Null(GameObject.Find("/UI/Popup_Quit"));
	}

	static void Press(GameObject go, int iID, Vector2 kPos, bool bDown)
	{
		// The handlers read the current touch and its id from UICamera, so both are set before the
		// message is sent.
		UICamera.currentTouch = new UICamera.MouseOrTouch { pos = kPos, delta = Vector2.zero };
		UICamera.currentTouchID = iID;
		go.SendMessage("OnPress", bDown);
	}

	static void Drag(GameObject go, int iID, Vector2 kPos, Vector2 kDelta)
	{
		UICamera.currentTouch = new UICamera.MouseOrTouch { pos = kPos, delta = kDelta };
		UICamera.currentTouchID = iID;
		go.SendMessage("OnDrag", kDelta);
	}

	[Fact]
	public void TouchesAreShortDraggedThrownOrStationary()
	{
		AInputManager k = AInputManager.instance;
		GameObject go = k.gameObject;
		Assert.Equal("Touches: \n\t\t(none)", k.GetString());

		// Touch 1 is held 0.3 s without moving, so it becomes stationary; released in place, it
		// counts as a short touch.
		Press(go, 1, new Vector2(10, 20), true);
		Assert.False(k.GetTouches()[0].IsStationary());
		UnityHost.Run(0.3f);
		Assert.True(k.GetTouches()[0].IsStationary());
		Press(go, 1, new Vector2(10, 20), false);
		Assert.True(k.GetTouches()[0].IsShortTouch());
		Assert.Equal("Touches: \n\t\t1 : ( 10, 20 ) --> ( 10, 20 ) \n", k.GetString());
		UnityHost.Step(0.05f);          // Update drops ended touches
		Assert.False(k.IsTouched());

		// Touch 2 moves by 30, 40 before release, so it is a drag and then a throw, not a short
		// touch.
		Press(go, 2, new Vector2(0, 0), true);
		Drag(go, 2, new Vector2(30, 40), new Vector2(30, 40));
		Assert.True(k.GetTouches()[0].IsDragging());
		Assert.Equal(new Vector2(30, 40), k.GetTouches()[0].GetDeltaPosition());
		Press(go, 2, new Vector2(30, 40), false);
		Assert.False(k.GetTouches()[0].IsShortTouch());
		Assert.True(k.GetTouches()[0].IsThrow());
		UnityHost.Step(0.05f);

		Press(go, 3, new Vector2(0, 0), true);
		UnityHost.Run(0.3f);
		Drag(go, 3, new Vector2(5, 5), new Vector2(5, 5));   // too late to count: still a short touch
		UnityHost.Run(0.2f);
		Assert.False(k.GetTouches()[0].IsDragging());
		Press(go, 3, new Vector2(5, 5), false);
		Assert.True(k.GetTouches()[0].IsShortTouch());
		Assert.False(k.GetTouches()[0].IsThrow());
		UnityHost.Step(0.05f);
	}

	[Fact]
	public void ResourceRowShowsNameIconAndCount()
	{
		var go = new GameObject("row");
		// The row looks up its children by these names, so the test has to build them.
		foreach (string st in new[] { "Lbl_Stg_List_Name", "Lbl_Stg_Amount", "Lbl_Stg_Sell_Money" }) new GameObject(st, typeof(UILabel)).transform.parent = go.transform;
		new GameObject("Btn_Stg_List_Sell", typeof(UIButton)).transform.parent = go.transform;
		new GameObject("Spr_Stg_List_Pic", typeof(UISprite)).transform.parent = go.transform;
		var k = go.AddComponent<AUI_GameResItem>();
		// Type 1 gives the sprite resource_0.
		k.Init(1);
		k.SetName("Iron");
		k.SetCount(12345);
		Assert.Equal("Iron", go.transform.Find("Lbl_Stg_List_Name").GetComponent<UILabel>().text);
		Assert.Equal("resource_0", go.transform.Find("Spr_Stg_List_Pic").GetComponent<UISprite>().spriteName);
		// The count is formatted with thousands separators, as N0 gives in the current culture.
		Assert.Equal(12345.ToString("N0"), go.transform.Find("Lbl_Stg_Amount").GetComponent<UILabel>().text);
		// Init adds exactly one click listener to the sell button.
		Assert.Single(go.transform.Find("Btn_Stg_List_Sell").GetComponent<UIButton>().onClick);
		UnityEngine.Object.Destroy(go);
	}
}

/// <summary>The top bar's counters, on their own boot, so what they buy and collect troubles no other test.</summary>
public class TopBarTests : IClassFixture<GameBoot>
{
	[Fact]
	public void TappingAPileCollectsItsStore()
	{
		AFloor kFloor = AGameMain.instance.GetRuinsFloor(1, 2);                // it yields resource_0
		// Waits up to 5 s of wall clock for the floor's store to show a pile.
		GameBoot.RunUntil(() => null != kFloor.m_kObjResBundle, 5);       // the store grows and its pile shows
		GameObject kPile = kFloor.m_kObjResBundle;
		int iRes = CampTests.Res(1);
		GameBoot.Tap(kPile.transform);
		int iGot = CampTests.Res(1) - iRes;
		Assert.True(iGot >= 1, "collected " + iGot);
		Assert.Equal("+" + iGot, GameBoot.Label("/UI/UI_Message(Clone)/Text"));
		// A destroyed object compares equal to null, so this shows that the tapped pile was
		// removed.
		Assert.True(null == kPile);                                        // a new pile may start as the store grows again
		// 2 s gives the top bar time to count up to the new total.
		UnityHost.Run(2f);
		Assert.Equal(CampTests.Res(1).ToString("N0"), GameBoot.Label("/UI/Top_Controls/Lbl_Gem0_Amount"));
	}

	[Fact]
	public void TopBarCountsTowardItsTargetAndInfoLinesFade()
	{
		const string MONEY = "/UI/Top_Controls/Lbl_GameMoney_Amount";
		int iMoney = CampTests.Res(0);
		// Cash is exchanged for 2,500 money, which opens a gap between the label and the core's
		// value.
		Assert.Equal(1, AGameMain.instance.ExchangeCashToGameItems(2500, 0, 0));
		UnityHost.Step(1f / 30f);                                          // a gap of 2,500 moves by 100 a frame
		Assert.Equal((iMoney + 100).ToString("N0"), GameBoot.Label(MONEY));
		UnityHost.Run(7f);
		Assert.Equal((iMoney + 2500).ToString("N0"), GameBoot.Label(MONEY));
		// Training a unit spends money, so the label counts down to the new value.
		Assert.Equal(1, ANativePlugIn.Action((int)Const.ACTION.eUNIT_TRAIN_ADD, 1, 0));
		UnityHost.Run(4f);                                                 // and down again: 250 by 10, then by 1
		Assert.Equal(CampTests.Res(0).ToString("N0"), GameBoot.Label(MONEY));

		tagUI_Top kTop = AUI_Game.instance.m_kUI_Top;
		Transform kInfo = GameObject.Find("/UI/Top_Controls/Lbl_Info").transform;
		int iBefore = kInfo.childCount;
		kTop.TopInfoString("first");
		kTop.TopInfoString("second");
		Assert.Equal(iBefore + 2, kInfo.childCount);
		Assert.Equal(85f, kInfo.GetChild(iBefore).localPosition.y, 3);    // pushed up by the second
		// Both lines fade and are removed within 3.2 s.
		UnityHost.Run(3.2f);
		Assert.Equal(iBefore, kInfo.childCount);

		string stMoney = GameBoot.Label(MONEY);
		// A fresh top bar bound to the same UI writes 0 into the live label when refreshed before
		// any value arrives; the saved text is put back for later tests.
		var kFresh = new tagUI_Top();
		kFresh.Init(AUI_Game.instance.gameObject);
		kFresh.Refresh();                                                  // no value from the core yet
		Assert.Equal("0", GameBoot.Label(MONEY));
		GameObject.Find(MONEY).GetComponent<UILabel>().text = stMoney;
	}
}

/// <summary>A saved player at level 10, when expeditions open.</summary>
public class LevelTenBoot : GameBoot
{
	public LevelTenBoot() : base("user 10 0 0 " + DateTime.Now.Ticks) { }
}

public class ExpeditionTests : IClassFixture<LevelTenBoot>
{
	public ExpeditionTests(LevelTenBoot kBoot) { }

	[Fact]
	public void LinesAboveTheirLevelLimitAreNotSaid()
	{
		Assert.Equal("Dig, dig, dig!", AResManager.instance.GetSpeech(AResManager.eSpeechUnitType.eWorkerAll, AResManager.eSpeechType.eWHEN_ANYTIME));   // "Shiny stones!" stops at level 5
	}

	[Fact]
	public void AnExpeditionTakesTheUnitsChosenAndComesBackWithItsResult()
	{
		GameBoot.Click("/UI/Bottom_Controls/Btn_Expedition");
		string stRow = "/UI/Popup_ExpeditionInfo/Row0/";
		// Four presses stop at the camp's three trained units.
		for (int i = 0; i < 4; ++i) GameBoot.Click(stRow + "Btn_Plus");     // camp 1 has three trained units
		Assert.Equal("3", GameBoot.Label(stRow + "Lbl_Count"));
		// The 0.25 s hold ends before any repeat; one click afterwards brings the count to 2,
		// shown as a 20% rate.
		GameObject.Find(stRow + "Btn_Minus").SendMessage("OnPress", true);   // a new hold starts slow
		UnityHost.Run(0.25f);
		GameObject.Find(stRow + "Btn_Minus").SendMessage("OnPress", false);
		Assert.Equal("3", GameBoot.Label(stRow + "Lbl_Count"));
		GameBoot.Click(stRow + "Btn_Minus");
		Assert.Equal("20%", GameBoot.Label("/UI/Popup_ExpeditionInfo/Lbl_Rate"));
		GameBoot.Click("/UI/Popup_ExpeditionInfo/Btn_Start");
		Assert.Equal("Start the expedition?", GameBoot.Label("/UI/Popup_Notice/Lbl_Notice"));
		GameBoot.Click("/UI/Popup_Notice/Bg_OkSet/Btn_Ok");
		UnityHost.Run(0.6f);
		// Two of the three units leave, and one stays.
		Assert.Equal(1, AGameMain.instance.GetRuins(1).m_iTrainedUnitCount);
		Assert.NotNull(GameObject.Find("/UI/Bottom_Controls/Btn_Expedition/Spt_Alarm"));

		// The expedition runs on the wall clock; the test waits up to 15 s for the result.
		GameBoot.RunUntil(() => null != GameObject.Find("/UI/Popup_ExpeditionResult"), 15);
		Assert.Null(GameObject.Find("/UI/Bottom_Controls/Btn_Expedition/Spt_Alarm"));
		Assert.Equal(3, AGameMain.instance.GetRuins(1).m_iTrainedUnitCount);     // home again
		GameObject kWon = GameObject.Find("/UI/Popup_ExpeditionResult/Suc_Set");   // the outcome's effect shows first
		// The close button of whichever outcome set shows leads on to the result details.
		GameBoot.Click("/UI/Popup_ExpeditionResult/" + (null != kWon ? "Suc_Set" : "Fail_Set") + "/Btn_Close");
		Assert.Equal("Skill: Might", GameBoot.Label("/UI/Popup_ExpeditionResult/Spt_Case/Lbl_SkillName"));
		Assert.Equal(null != kWon ? "The expedition succeeded" : "The expedition failed", GameBoot.Label("/UI/Popup_ExpeditionResult/Spt_Case/Lbl_Name"));
		GameBoot.Click("/UI/Popup_ExpeditionResult/Spt_Case/BtnClose");
		Assert.Null(GameObject.Find("/UI/Popup_ExpeditionResult"));
	}
}

/// <summary>A new player: no TUTORIAL preference, so the tutorial runs.</summary>
public class NewPlayerBoot : GameBoot
{
	public NewPlayerBoot() : base(null, "") { }
}

public class TutorialTests : IClassFixture<NewPlayerBoot>
{
	public TutorialTests(NewPlayerBoot kBoot) { }

	static string Text() { return GameBoot.Label("/UI/UI_Tutorial_Text(Clone)/text"); }

	[Fact]
	public void ANewPlayerIsLedThroughTheGameUntilTheTutorialEnds()
	{
		Assert.NotNull(ATutorial.instance);
		// The store button is disabled while the tutorial runs and enabled once it ends.
		Assert.False(GameObject.Find("/UI/Bottom_Controls/Btn_Store").GetComponent<UIButton>().isEnabled);
		Transform kRuins1 = GameObject.Find("/Earth/Ruins1").transform;
		for (int i = 0; i < 4; ++i) GameBoot.Tap(kRuins1);        // touches step through the first texts
		Assert.Equal("Touch the floor.", Text());
		// 9 to the right of the collider's centre, in the collider's local units.
		GameBoot.Tap(kRuins1.Find("B 1/Collider"), 9);          // the floor's right end, where no one walks
		string stCamp = "/UI/Popup_Barracks/Spt_AchieveCase/ScrollView/UIGrid/Btn_Char0";
		for (int i = 0; i < 3; ++i) GameBoot.Click(stCamp);     // the three trained units go to the monster
		// Waits up to 40 s of wall clock for the fight to end and the reward box to appear.
		GameBoot.RunUntil(() => null != kRuins1.Find("B 1/item_box1(Clone)"), 40);
		UnityHost.Run(3.5f);                                     // the cheering, then the floor clears
		Assert.Equal("Well done! Touch the reward box.", Text());
		GameBoot.Tap(kRuins1.Find("B 1/item_box1(Clone)"));
		Assert.Equal("Touch the up button.", Text());
		GameBoot.Click("/UI/Bottom_Controls/Btn_Totop");
		GameBoot.Tap(kRuins1.Find("ruins(Clone)"));
		// Two units are queued here and then finished with cash after the confirm.
		GameBoot.Click("/UI/Popup_ArtefactInfo/Unit_Set/Btn_Creation");
		GameBoot.Click("/UI/Popup_ArtefactInfo/Unit_Set/Btn_Creation");
		UnityHost.Run(0.6f);                                     // the camp window shows its queue
		Assert.Equal("Finish the training with cash.", Text());
		GameBoot.Click("/UI/Popup_ArtefactInfo/Unit_Set/Btn_Finish");
		GameBoot.Click("/UI/Popup_Notice/Bg_OkSet/Btn_Ok");
		Assert.Equal("Touch the down button.", Text());
		GameBoot.Click("/UI/Bottom_Controls/Btn_Tobottom");
		GameBoot.Tap(kRuins1.Find("Mine_tapecut(Clone)"));
		GameBoot.Tap(kRuins1.Find("Mine_tapecut(Clone)"));      // cut: the fanfare plays, floor 6 opens
		UnityHost.Run(2.5f);
		Assert.Equal("A new floor is open! Collect the resources.", Text());
		Assert.True(AGameMain.instance.GetRuinsFloor(1, 6).IsOpenFloor());
		// Taps the first child of floor 1 whose name starts with res0_.
		foreach (Transform t in kRuins1.Find("B 1")) if (t.name.StartsWith("res0_")) { GameBoot.Tap(t); break; }
		Assert.Equal("Touch the first floor.", Text());
		GameBoot.Tap(kRuins1.Find("B 1/Collider"), 9);
		GameBoot.Click("/UI/Popup_FloorInfo/BtnClose");
		UnityHost.Run(0.6f);                                     // the monster it summoned comes up
		Assert.Equal("A monster came up! Touch the monster alarm.", Text());
		Assert.NotNull(ACharManager.instance.GetMonster(1, 2));
		GameBoot.Click("/UI/Bottom_Controls/Btn_MAlarm");
		// The alarm leads to the monster; within 5.5 s the tutorial ends, and TUTORIAL is saved as
		// 1.
		UnityHost.Run(5.5f);
		Assert.Null(ATutorial.instance);
		Assert.True(GameObject.Find("/UI/Bottom_Controls/Btn_Store").GetComponent<UIButton>().isEnabled);
		Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL"));
	}
}

public class RestartTests : IClassFixture<GameBoot>
{
	readonly GameBoot m_kBoot;
	public RestartTests(GameBoot kBoot) { m_kBoot = kBoot; }

	[Fact]
	public void ARestartGoesOnFromTheSavedState()
	{
		// Cash rises from the new player's 30 to 37.
		ANativePlugIn.Action((int)Const.ACTION.eADD_RESOURCE, ANativePlugIn.eCASH, 7);
		GameBoot.Tap(GameObject.Find("/Earth/Ruins1/B 2/Collider").transform, 9);
		GameBoot.Click("/UI/Popup_FloorInfo/Spt_InfoCase/Btn_HireWorker");
		// Quit saves the prefs to the fixture's file, and Boot(null) keeps that file, so the
		// second session loads what the first left: 37 cash and floor 2 at level 2 after one hire.
		UnityHost.Quit();
		m_kBoot.Boot(null);
		Assert.Equal("37", GameBoot.Label("/UI/Top_Controls/Lbl_Cash_Amount"));
		Assert.Equal(2, AGameMain.instance.GetRuinsFloor(1, 2).GetLevel());
		Assert.Equal(6, ACharManager.instance.GetWorkerCount());
	}
}

public class TableTests
{
	static void Load(int iTable, string stCsv)
	{
		byte[] k = Encoding.UTF8.GetBytes(stCsv);
		Assert.True(ANativePlugIn.LoadCSV(k, k.Length, iTable));
	}

	[Fact]
	public void RowsKeyedByRuinsNumberAndMissingRows()
	{
		// Columns are KEY 0, NOTE 1, RUINS 2 and VALUE 3, and the header counts as row 0.
		Load(7, "KEY,NOTE,RUINS,VALUE\nA,,1,10\nB,,2,20\nC,,1,\"1,5\"\nD,,1,30\n");
		Assert.Equal(5, ANativePlugIn.CSVRowCount(7));
		// With a ruins number, the row index counts only rows whose RUINS is that number: for
		// ruins 1 these are A, C and D, so index 0 gives 10 and index 2 gives 30.
		Assert.Equal(10, ANativePlugIn.CSVInt(7, 0, 3, 1));     // first row of ruins 1
		Assert.Equal(30, ANativePlugIn.CSVInt(7, 2, 3, 1));     // third row of ruins 1
		Assert.Equal(20, ANativePlugIn.CSVInt(7, 0, 3, 2));
		Assert.Equal(0, ANativePlugIn.CSVInt(7, 3, 3, 1));      // ruins 1 has three rows
		Assert.Equal(0, ANativePlugIn.CSVInt(7, 0, 3, 5));      // no such ruins
		// Without a ruins number the index counts every row, so row 3 is C.
		Assert.Equal("1,5", ANativePlugIn.CSVStr(7, 3, 3));     // a quoted field keeps its comma
		Assert.Equal("B", ANativePlugIn.CSVStr(7, 2, 0));
		// A row out of range gives an empty string; rows or columns out of range, or text that is
		// not a number, give 0.
		Assert.Equal("", ANativePlugIn.CSVStr(7, 9, 0));
		Assert.Equal(0, ANativePlugIn.CSVInt(7, 1, 9));
		Assert.Equal(0, ANativePlugIn.CSVInt(7, 1, 0));         // not a number
	}
}

public class BattleTests : IClassFixture<GameBoot>
{
	public BattleTests(GameBoot kBoot) { }

	[Fact]
	public void UnitsSentFromTheCampsBeatTheMonsterAndLeaveABox()
	{
		// a new player's camp 1 has three trained units; two more, and a monster summoned on floor 2
		int iAlarms = int.Parse(GameBoot.Label("/UI/Bottom_Controls/Btn_MAlarm/Lbl_Alram_Count"));
		// Two units are added to training and then finished with cash, making five with the three
		// already trained.
		for (int i = 0; i < 2; ++i) Assert.Equal(1, ANativePlugIn.Action((int)Const.ACTION.eUNIT_TRAIN_ADD, 1, 0));
		Assert.Equal(1, ANativePlugIn.Action((int)Const.ACTION.eUSE_CASH_TO_TRAIN, 1, 60));
		Assert.Equal(1, ANativePlugIn.Action((int)Const.ACTION.eSUMMON_MONSTER, 1, 2));
		UnityHost.Run(0.6f);
		ACharMonster kMonster = ACharManager.instance.GetMonster(1, 2);
		Assert.NotNull(kMonster);
		// The summoned monster raises the monster alarm count by one.
		Assert.Equal((iAlarms + 1).ToString(), GameBoot.Label("/UI/Bottom_Controls/Btn_MAlarm/Lbl_Alram_Count"));

		AGameMain.instance.ClickFloor(AGameMain.instance.GetRuinsFloor(1, 2), true);
		UnityHost.Run(0.2f);
		string stCamp = "/UI/Popup_Barracks/Spt_AchieveCase/ScrollView/UIGrid/Btn_Char0";
		Assert.Equal("5/10", GameBoot.Label(stCamp + "/Lbl_CharAmount"));
		for (int i = 0; i < 6; ++i) GameBoot.Click(stCamp);      // the sixth finds none left
		UnityHost.Run(0.6f);
		Assert.Equal(5, AGameMain.instance.GetRuinsFloor(1, 2).GetHeroCount());
		Assert.Equal(0, AGameMain.instance.GetRuins(1).m_iTrainedUnitCount);

		int iMaxHP = kMonster.m_iMaxHP;
		// Waits on the wall clock until the first blows lower the monster's HP.
		GameBoot.RunUntil(() => kMonster.m_iCurHP < iMaxHP, 5);               // the blows land
		Transform kBar = kMonster.m_kScrModel.m_kObjUIRoot_HP.transform;       // its bar: HP, level and name, no crown
		// The bar's slider equals current HP over maximum HP, to 3 decimals.
		Assert.Equal(kMonster.m_iCurHP / (float)iMaxHP, kBar.Find("Bar_HP").GetComponent<UISlider>().value, 3);
		Assert.Equal("[ff0000]Lv.2 [-]Ogre 1", kBar.Find("name").GetComponent<UILabel>().text);
		Assert.False(kBar.Find("crown").gameObject.activeSelf);
		// The wait's condition sets this flag on each frame, so one frame with any unit in Attack2
		// is enough; null entries are skipped.
		bool bAttack2 = false;                                                 // both of a unit's attack clips play
		ACharHero[] kUnits = AGameMain.ms_kObjEarth.GetComponentsInChildren<ACharHero>();
		GameBoot.RunUntil(() =>
		{
			foreach (ACharHero k in kUnits) bAttack2 |= null != k && k.m_kScrModel.GetComponent<Animation>().IsPlaying("Attack2");
			return null == ACharManager.instance.GetMonster(1, 2);
		}, 40);
		Assert.True(bAttack2);
		// With the monster gone, the alarm count is back to where it started.
		Assert.Equal(iAlarms.ToString(), GameBoot.Label("/UI/Bottom_Controls/Btn_MAlarm/Lbl_Alram_Count"));

		// the reward box, tapped, gives one of the camp's items
		Transform kBox = AGameMain.instance.GetRuinsFloor(1, 2).transform.Find("item_box1(Clone)");
		Assert.NotNull(kBox);
		// The box raises the floor alarm count to 1, and tapping it brings the count back to 0.
		Assert.Equal("1", GameBoot.Label("/UI/Bottom_Controls/Btn_FAlarm/Lbl_Alram_Count"));
		int iItems = 0;
		foreach (int i in AGameMain.instance.m_iInvenItemCounts) iItems += i;
		GameBoot.Tap(kBox);
		Assert.Null(AGameMain.instance.GetRuinsFloor(1, 2).transform.Find("item_box1(Clone)"));
		Assert.Equal("0", GameBoot.Label("/UI/Bottom_Controls/Btn_FAlarm/Lbl_Alram_Count"));
		int iAfter = 0;
		foreach (int i in AGameMain.instance.m_iInvenItemCounts) iAfter += i;
		// Tapping the box adds exactly one item across all item kinds.
		Assert.Equal(iItems + 1, iAfter);
	}
}
