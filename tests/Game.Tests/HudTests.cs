/*
 * Unit tests for the game's HUD pieces run against UnityHost: each test resets the host, builds
 * game objects by hand, advances time with UnityHost.Step or Run, then checks transforms, enabled
 * flags, children and console output. Test parallelization is turned off for the assembly because
 * UnityHost and the console redirect in LogOf are static state that two tests running at once
 * would share. MakeCameras builds a main camera and an orthographic UI camera that draws only the
 * UI layer. The HUD and touch tests map world points into UI space through these two cameras.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HudTests
{
	/// <summary>
	/// Every HUD object is put on this layer, and the UI camera's mask is built from it as 1
	/// &lt;&lt; 5 = 32.
	/// </summary>
	const int UI_LAYER = 5;

	/// <summary>The console lines that kAct writes.</summary>
	static string[] LogOf(System.Action kAct)
	{
		// The current writer is kept so the finally block restores it even when kAct throws;
		// otherwise later output would go into this StringWriter.
		TextWriter kOut = System.Console.Out;
		var kLog = new StringWriter();
		System.Console.SetOut(kLog);
		try { kAct(); }
		finally { System.Console.SetOut(kOut); }
		// Splitting on the platform newline with RemoveEmptyEntries gives one entry per written
		// line and drops the empty piece after the last newline.
		return kLog.ToString().Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
	}

	static Camera MakeCameras()
	{
		// Called before anything is created, so each test starts from a reset host.
		UnityHost.Reset();
		var main = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
		main.transform.position = new Vector3(0, 0, -10);
		// The main camera draws only layer 0 (mask 1) and the UI camera only layer 5 (mask 32), so
		// each layer matches exactly one camera.
		main.GetComponent<Camera>().cullingMask = 1;
		var ui = new GameObject("UICamera", typeof(Camera), typeof(UICamera)) { layer = UI_LAYER };
		Camera c = ui.GetComponent<Camera>();
		// Orthographic size 1 gives the UI camera a view two world units high, and depth 1 orders
		// it after the main camera.
		c.orthographic = true; c.orthographicSize = 1; c.cullingMask = 1 << UI_LAYER; c.depth = 1;
		return c;
	}

	[Fact]
	public void HudFollowsItsTargetAndHidesWithIt()
	{
		Camera ui = MakeCameras();
		var unit = new GameObject("unit", typeof(MeshRenderer));
		unit.transform.position = new Vector3(2, 1, 0);
		var hud = new GameObject("hud") { layer = UI_LAYER };
		var label = new GameObject("name", typeof(UILabel)) { layer = UI_LAYER };
		label.transform.parent = hud.transform;
		var k = hud.AddComponent<ANGUI_HUD>();
		k.m_kTarget = unit.transform;
		k.m_kOffset = new Vector3(0, 1, 0);
		UnityHost.Step(0.1f);
		// The expected spot is target plus offset, (2,1,0) + (0,1,0) = (2,2,0), taken to viewport
		// coordinates by the main camera and back out by the UI camera.
		Vector3 v = Camera.main.WorldToViewportPoint(new Vector3(2, 2, 0));
		Vector3 want = ui.ViewportToWorldPoint(v);
		Assert.Equal(want.x, hud.transform.position.x, 3);
		Assert.Equal(want.y, hud.transform.position.y, 3);
		Assert.True(label.GetComponent<UILabel>().enabled);

		// The renderer is marked invisible and the unit is moved: the label must be disabled and
		// the HUD must stay where it was.
		unit.GetComponent<MeshRenderer>().isVisible = false;
		unit.transform.position = new Vector3(0, -1, 0);
		UnityHost.Step(0.1f);
		Assert.False(label.GetComponent<UILabel>().enabled);
		Assert.Equal(want.x, hud.transform.position.x, 3);   // hidden: not moved

		Object.Destroy(unit);
		// Two steps are taken, so the unit's removal and the HUD's own removal after it can both
		// happen; == null uses Unity's equality, which is true for destroyed objects.
		UnityHost.Step(0.1f);
		UnityHost.Step(0.1f);
		Assert.True(hud == null);
	}

	[Fact]
	public void HudWithoutRendererUsesTheViewportAndDiesWithoutTarget()
	{
		MakeCameras();
		var unit = new GameObject("unit");
		var hud = new GameObject("hud", typeof(UISprite)) { layer = UI_LAYER };
		hud.AddComponent<ANGUI_HUD>().m_kTarget = unit.transform;
		UnityHost.Step(0.1f);
		Assert.True(hud.GetComponent<UISprite>().enabled);
		// The target has no renderer, so its visibility here depends only on where it is; x = 100
		// lies far outside the main camera's view.
		unit.transform.position = new Vector3(100, 0, 0);    // off screen
		UnityHost.Step(0.1f);
		Assert.False(hud.GetComponent<UISprite>().enabled);

		// A HUD whose target was never set must be gone after one step.
		var orphan = new GameObject("orphan");
		orphan.AddComponent<ANGUI_HUD>();
		UnityHost.Step(0.1f);
		Assert.True(orphan == null);
	}

	[Fact]
	public void AddUnitHudAttachesAHudUnderTheUiCamera()
	{
		Camera ui = MakeCameras();
		var anchor = ui.gameObject.AddComponent<UIAnchor>();
		var prefab = Resources.Load<GameObject>("Prefabs/TestHud");   // no file: a blank prefab
		// Layer 5 makes the UI camera the one whose mask covers the prefab.
		prefab.layer = UI_LAYER;
		prefab.AddComponent<ANGUI_HUD>();
		var unit = new GameObject("unit");
		var add = unit.AddComponent<AddUnitHUD>();
		add.m_kNGUIPrefab = prefab;
		add.m_kOffset = new Vector3(0, 2, 0);
		UnityHost.Step(0.1f);
		// Exactly one child appears under the UI camera; it targets the unit, has the copied
		// offset, and the AddUnitHUD component has removed itself.
		Assert.Equal(1, ui.transform.childCount);
		ANGUI_HUD hud = ui.transform.GetChild(0).GetComponent<ANGUI_HUD>();
		Assert.Same(unit.transform, hud.m_kTarget);
		Assert.Equal(new Vector3(0, 2, 0), hud.m_kOffset);
		Assert.Null(unit.GetComponent<AddUnitHUD>());

		// No camera draws the prefab's layer: a warning, and nothing attached.
		prefab.layer = 9;
		// Layer 9 (mask 512) matches neither camera, so only the warning is expected and the child
		// count stays at one.
		string[] logs = LogOf(() =>
		{
			new GameObject("unit2").AddComponent<AddUnitHUD>().m_kNGUIPrefab = prefab;
			UnityHost.Step(0.1f);
		});
		Assert.Contains(logs, m => m.StartsWith("Warning: No camera found for layer"));
		Assert.Equal(1, ui.transform.childCount);
	}

	[Fact]
	public void SpeechBubbleFollowsAndHidesAfterFourSeconds()
	{
		UnityHost.Reset();
		var unit = new GameObject("unit");
		unit.transform.position = new Vector3(3, 4, 5);
		// No cameras are set up, since the bubble root only follows the unit's position with z set
		// to 0: (3,4,5) becomes (3,4,0).
		var root = new GameObject("*unit");
		var bubble = new GameObject("bubble");
		bubble.transform.parent = root.transform;
		var k = root.AddComponent<AAdjustTextBox>();
		k.m_kTransform = unit.transform;
		k.m_kObjUIRoot_TB = bubble;
		k.StartInvoke();
		// After 3.9 s in 0.1 s steps the bubble is still shown; 0.2 s more passes the four-second
		// mark.
		UnityHost.Run(3.9f, 0.1f);
		Assert.Equal(new Vector3(3, 4, 0), root.transform.localPosition);
		Assert.True(bubble.activeSelf);
		UnityHost.Run(0.2f, 0.1f);
		Assert.False(bubble.activeSelf);

		// As in the HUD test, two steps after the unit is destroyed the root must be gone.
		Object.Destroy(unit);
		UnityHost.Step(0.1f);
		UnityHost.Step(0.1f);
		Assert.True(root == null);
	}

	[Fact]
	public void UnitBarsScaleWithoutACapsule()
	{
		UnityHost.Reset();
		var model = new GameObject("model");
		model.transform.parent = new GameObject("unit").transform;
		var k = model.AddComponent<ACharModel>();
		k.m_kObjUIRoot_HP = new GameObject("hp");
		k.m_kObjUIRoot_TB = new GameObject("tb");
		// The model has no collider; only the text box root's resulting local position is checked.
		k.SetUIScale(2f);
		Assert.Equal(new Vector3(0, 4, 0), k.m_kObjUIRoot_TB.transform.localPosition);   // the bubble at the bar's height
	}

	[Fact]
	public void TextBoxIsSizedFromItsLabel()
	{
		UnityHost.Reset();
		var go = new GameObject("tb");
		var box = go.AddComponent<ATextBoxScale>();
		box.m_kSptBox = go.AddComponent<UISprite>();
		box.m_kLabelText = new GameObject("lbl").AddComponent<UILabel>();
		box.m_kLabelText.text = "Dig faster!";   // 11 characters at font size 20: 110 x 20
		// SendMessage calls TextBoxScaleUpdate by name on the object's components.
		go.SendMessage("TextBoxScaleUpdate");
		// The asserted sizes exceed the label's 110 x 20 by 30 in width and 15 in height.
		Assert.Equal(140, box.m_kSptBox.width);
		Assert.Equal(35, box.m_kSptBox.height);
	}

	[Fact]
	public void FallThroughCatcherLogsTouchesThatHitNothing()
	{
		MakeCameras();
		var catcher = new GameObject("catcher").AddComponent<NGUIFallThroughCatcher>();
		// Creating the catcher registers its object as UICamera.fallThrough, and disabling it
		// clears that slot again.
		Assert.Same(catcher.gameObject, UICamera.fallThrough);
		// A touch on no object goes to the fall-through, which logs press down, press up, hover
		// release and a click with an empty name, in that order.
		string[] logs = LogOf(() => UICamera.Touch(0, null, new Vector2(100, 100)));
		Assert.Equal(new[] { "OnPress(0) : True", "OnPress(0) : False", "PullHover : catcher", "OnClick(0) : " }, logs);
		catcher.enabled = false;
		Assert.Null(UICamera.fallThrough);
	}
}

public class RowAndRockTests
{
	[Fact]
	public void RankingRowIsFilledFromItsData()
	{
		UnityHost.Reset();
		var cell = new GameObject("row").AddComponent<TestCell>();
		cell.m_kLabelRank = cell.gameObject.AddComponent<UILabel>();
		cell.m_kSptCountry = new GameObject("flag").AddComponent<UISprite>();
		cell.m_kLabelCountry = new GameObject("country").AddComponent<UILabel>();
		cell.m_kLabelName = new GameObject("name").AddComponent<UILabel>();
		cell.m_kLabelScore = new GameObject("score").AddComponent<UILabel>();
		// Each data field lands on its widget: the country code becomes a sprite name and the rest
		// become label text.
		cell.UpdateData(new ItemCellData { m_kLabelRank = "1", m_kSptCountry = "flag_kr", m_kLabelCountry = "Korea", m_kLabelName = "goblin", m_kLabelScore = "9,999" });
		Assert.Equal(new[] { "1", "flag_kr", "Korea", "goblin", "9,999" },
			new[] { cell.m_kLabelRank.text, cell.m_kSptCountry.spriteName, cell.m_kLabelCountry.text, cell.m_kLabelName.text, cell.m_kLabelScore.text });
	}

	[Fact]
	public void DiggingKeepsTheUndugShareOfRocks()
	{
		UnityHost.Reset();
		var floor = new GameObject("rocks");
		for (int i = 0; i < 20; ++i) new GameObject("rock" + i).transform.parent = floor.transform;
		var k = floor.AddComponent<AFloorRocks>();
		// The argument is the percentage dug, and the floor keeps the undug share of its 20 rocks:
		// 25% leaves 15 after a step.
		k.Dig(25f, false);
		UnityHost.Step(0.1f);
		Assert.Equal(15, floor.transform.childCount);
		k.Dig(10f, false);   // only removes: 18 wanted, 15 left
		UnityHost.Step(0.1f);
		Assert.Equal(15, floor.transform.childCount);
		// Digging 100% removes every rock.
		k.Dig(100f, false);
		UnityHost.Step(0.1f);
		Assert.Equal(0, floor.transform.childCount);
		var ten = new GameObject("ten");
		for (int i = 0; i < 10; ++i) new GameObject("rock" + i).transform.parent = ten.transform;
		ten.AddComponent<AFloorRocks>().Dig(60f, false);   // 10 rocks at 60% leave 4
		UnityHost.Step(0.1f);
		Assert.Equal(4, ten.transform.childCount);
	}
}
