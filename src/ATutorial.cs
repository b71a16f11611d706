/*
 * Runs a step-by-step tutorial as a state machine keyed on m_iNextStep. Game code calls ProcTouch
 * and the public When* hooks; each one checks the current step and, on a match, runs a Step_
 * method. A Step_ method moves finger markers, shows a text popup, enables or disables buttons,
 * and stores the step that should come next. m_kObjEmpty is one anchor object that is reparented
 * to whatever floor or ruins the 3D finger should point at. TutorialCompleted ends the run: it
 * restores the HUD, saves a PlayerPrefs flag and removes this component.
 */
using UnityEngine;
using System;

public class ATutorial : MonoBehaviour{

	/// <summary>
	/// Set in Awake and reset to null in TutorialCompleted, so it is non-null only while this
	/// component is running the tutorial.
	/// </summary>
	public static ATutorial		instance	=   null;

	//튜토리얼 스텝 값
	private const int STEP_0_2		= 0x00002;
	/// <summary>
	/// The step values are compared only by equality in switch statements and == checks, so they
	/// need only be distinct from one another. At STEP_EXIT, a short touch runs TutorialCompleted.
	/// </summary>
	private const int STEP_1_1		= 0x01001;
	private const int STEP_1_2		= 0x01002;
	private const int STEP_1_3		= 0x01003;
	private const int STEP_1_4		= 0x01004;
	private const int STEP_2_1		= 0x02001;
	private const int STEP_2_2		= 0x02002;
	private const int STEP_3_1		= 0x03001;
	private const int STEP_3_2		= 0x03002;
	private const int STEP_4_1		= 0x04001;
	private const int STEP_4_2		= 0x04002;
	private const int STEP_5_1		= 0x05001;
	private const int STEP_5_3		= 0x05003;
	private const int STEP_6_1		= 0x06001;
	private const int STEP_7_1		= 0x07001;
	private const int STEP_8_1		= 0x08001;
	private const int STEP_9_1		= 0x09001;
	private const int STEP_11_1		= 0x11001;
	private const int STEP_12_1		= 0x12001;
	private const int STEP_13_1		= 0x13001;
	private const int STEP_13_2		= 0x13002;
	private const int STEP_EXIT		= 0xFFFFF;

	//튜토리얼 스텝 결정용
	private int		m_iNextStep;

	//터치 이펙트
	public GameObject m_kPrefabTouchFinger2D;
	/// <summary>
	/// Both prefab fields are overwritten in Awake by Resources.Load, so any value assigned in the
	/// inspector is replaced.
	/// </summary>
	public GameObject m_kPrefabTouchFinger3D;
	/// <summary>
	/// Each field holds only the most recently created finger; a later Destroy on the field removes
	/// only that instance.
	/// </summary>
	private GameObject m_kObjTouchFinger2D;
	private GameObject m_kObjTouchFinger3D;

	public GameObject	m_kPrefabTutorialText;
	/// <summary>
	/// Created lazily by TutorialText on first use; hidden and destroyed in TutorialCompleted.
	/// </summary>
	private GameObject	m_kObjTutorialText;
	private UILabel m_kLabelTutorialText;
	/// <summary>
	/// Created in Step_9_1 and Step_13_1, and destroyed in Step_11_1 and Step_13_2.
	/// </summary>
	private GameObject m_kObjEffectLux;


	//튜토리얼 오브젝트
	private GameObject	m_kObjEmpty;

	/// <summary>
	/// Holds the text ID between ShowText(id, wait) and the delayed parameterless ShowText. A
	/// second call before the delay fires replaces the ID, so both pending calls show the newer
	/// text.
	/// </summary>
	private string m_stShowTextID;

	/// <summary>
	/// These counters are never reset. m_i4_1 counts train clicks at STEP_4_1, m_i4_1_2 and m_i5_1
	/// count finished units at STEP_4_1 and STEP_5_1, and m_i6_1 counts finished units at STEP_6_1.
	/// </summary>
	private int m_i4_1;
	private int m_i4_1_2;
	private int m_i5_1;
	private int m_i6_1;

	/// <summary>
	/// If a resource path does not exist, Resources.Load returns null and the as-cast leaves the
	/// field null.
	/// </summary>
	void Awake(){
		instance 		=	this;
		m_kPrefabTouchFinger2D = Resources.Load("Prefabs/Effect/touchfinger") as GameObject;
		m_kPrefabTouchFinger3D = Resources.Load("Prefabs/Effect/touchfinger2") as GameObject;
		m_kPrefabTutorialText = Resources.Load("Prefabs/UI_Tutorial_Text") as GameObject;
	}
	
	/// <summary>
	/// Step_0_1 shows its first text after one second and sets STEP_0_2. DisableHUDButtons needs
	/// AUI_Game.instance to exist already. m_kObjEmpty is first used at Step_1_3.
	/// </summary>
	void Start () { 
		Step_0_1();
		DisableHUDButtons();

		m_kObjEmpty = new GameObject("TutorialEmptyObj");
	}

	/// <summary>
	/// GetComponentsInChildren without arguments skips inactive children, so only active HUD
	/// buttons are disabled here. Later steps re-enable single buttons as they are needed.
	/// </summary>
	private void DisableHUDButtons()
	{
		UIButton[] TopButtons = AUI_Game.instance.m_kUI_Top.m_kObjTOPUI.GetComponentsInChildren<UIButton>();
		for( int iBtnIndex = 0; iBtnIndex < TopButtons.Length; iBtnIndex++ )
		{
			TopButtons[iBtnIndex].enabled = false;	
		}
		
		UIButton[] BotButtons = AUI_Game.instance.m_kUI_Bottom.m_kObjBOTUI.GetComponentsInChildren<UIButton>();
		for( int iBtnIndex = 0; iBtnIndex < BotButtons.Length; iBtnIndex++ )
		{
			BotButtons[iBtnIndex].enabled = false;	
		}

		AUI_Game.instance.m_kUI_Bottom.SetExpeditionLimit(1);
	}

	/// <summary>
	/// The expedition limit stays at 1 here; TutorialCompleted raises it to 3 right after this
	/// call.
	/// </summary>
	private void EnableHUDButtons()
	{

		UIButton[] TopButtons = AUI_Game.instance.m_kUI_Top.m_kObjTOPUI.GetComponentsInChildren<UIButton>();
		for( int iBtnIndex = 0; iBtnIndex < TopButtons.Length; iBtnIndex++ )
		{
			TopButtons[iBtnIndex].enabled = true;	
		}
		
		UIButton[] BotButtons = AUI_Game.instance.m_kUI_Bottom.m_kObjBOTUI.GetComponentsInChildren<UIButton>();
		for( int iBtnIndex = 0; iBtnIndex < BotButtons.Length; iBtnIndex++ )
		{
			BotButtons[iBtnIndex].enabled = true;	
		}

		AUI_Game.instance.m_kUI_Bottom.SetExpeditionLimit(1);
	}



	public UIButton GetScrollButton( bool bUp ){
		if( bUp )
			return AUI_Game.instance.m_kUI_Bottom.m_kBtnTotop.GetComponent<UIButton>();
		else
			return AUI_Game.instance.m_kUI_Bottom.m_kBtnTobot.GetComponent<UIButton>();
	}

	/// <summary>
	/// 유닛 조각(0), 유닛정보(1), 완료버튼(2) 버튼을 얻는다
	/// </summary>
	/// <returns>The barrack button.</returns>
	/// <param name="iButtonNum">Button number.</param>
	/// <param name="iType">0 unit, 1 info, 2 finish.</param>
	public UIButton GetBarrackButton( int iButtonNum, int iType ){
		UIButton kBtn = null;
		if( iType == 0 ){
			kBtn = AUI_Game.instance.m_kWND_UnitList.m_kBtnChar[iButtonNum];
		}else if( iType == 1 ){
			kBtn = AUI_Game.instance.m_kWND_UnitList.m_kBtnCharInfo[iButtonNum];		
		}else{
			kBtn = AUI_Game.instance.m_kWND_UnitList.m_kBtnFinishs[iButtonNum];
		}

		if( null != kBtn ){
			return kBtn;
		}
		return null;
	}

	/// <summary>
	/// Invoke can only call a parameterless method by name, which is why the ID is stored in a
	/// field first.
	/// </summary>
	private void ShowText(string szTextID, float fWaitTime){
		m_stShowTextID = szTextID;
		Invoke("ShowText", fWaitTime);
	}

	private void ShowText(){
		TutorialText(m_stShowTextID);
	}

	#region ---------->Tutorial Step
	private void Step_0_1(){
		ShowText("TuMsg_0_1", 1f);
		m_iNextStep = STEP_0_2;
	}

	private void Step_0_2(){
		ShowText("TuMsg_0_2", 0f);
		m_iNextStep = STEP_1_1;
	}

	private void Step_1_1(){
		ShowText("TuMsg_1_1", 0f);
		m_iNextStep = STEP_1_2;
	}

	/// <summary>
	/// As in WhenPickFloor, the first two arguments are the ruins number and the depth, so this
	/// focuses ruins 1, floor 1.
	/// </summary>
	private void Step_1_2(){
		AGameMain.instance.ScrollTo(1, 1, 0.5f);
		ShowText("TuMsg_1_2", 0f);
		m_iNextStep = STEP_1_3;
	}

	/// <summary>
	/// The anchor's local offset (0, 2.64, 0) is reused for the floor anchors in Step_5_3, Step_8_1
	/// and Step_12_1. The 3D finger sits at the anchor's origin.
	/// </summary>
	private void Step_1_3(){
		AFloor kFloor = AGameMain.instance.GetRuinsFloor(1, 1);
		m_kObjEmpty.transform.parent = kFloor.gameObject.transform;
		m_kObjEmpty.transform.localPosition = new Vector3(0,2.64f,0f);
		TouchFingerEffect3D(m_kObjEmpty);
		ShowText("TuMsg_1_3", 0f);
		m_iNextStep = STEP_1_4;
	}

	/// <summary>
	/// Reached from WhenPickFloor when a depth-1 floor is picked. Locking the info button, the
	/// finish button and the list's close button leaves only the unit button usable, and the 2D
	/// finger points at it.
	/// </summary>
	private void Step_1_4(){
		Destroy(m_kObjTouchFinger3D);
		AUI_Game.instance.m_kWND_UnitList.m_kBtnClose.enabled = false;
		UIButton kBtn = GetBarrackButton(0,1);
		kBtn.enabled = false;
		UIButton kBtnAction = GetBarrackButton(0,0);
		TouchFingerEffect2D(kBtnAction.gameObject);
		UIButton kBtn2 = GetBarrackButton(0,2);
		kBtn2.enabled = false;
		m_iNextStep = STEP_2_1;
	}

	private void Step_2_1(){
		Destroy(m_kObjTouchFinger2D);
		UIButton kBtn2 = GetBarrackButton(0,0);
		kBtn2.enabled = false;
		ShowText("TuMsg_2_1", 0f);
		m_iNextStep = STEP_2_2;
	}

	private void Step_2_2(){
		ShowText("TuMsg_2_2", 0f);
		m_iNextStep = STEP_3_1;
	}

	/// <summary>
	/// Reached from ProcPicking when an item box is picked and the reward call returns a positive
	/// item type.
	/// </summary>
	private void Step_3_1(){
		GetBarrackButton(0,1).enabled = true;
		AUI_Game.instance.m_kWND_UnitList.m_kBtnClose.enabled = true;
		AUI_Game.instance.m_kWND_UnitList.VSetActive(false);

		UIButton kBtnGotoTarget = GetScrollButton(true);
		kBtnGotoTarget.enabled = true;

		TouchFingerEffect2D(kBtnGotoTarget.gameObject);
		ShowText("TuMsg_3_1", 0f);
		m_iNextStep = STEP_3_2;
	}

	private void Step_3_2(){
		Destroy(m_kObjTouchFinger2D);

		UIButton kBtnGotoTarget = GetScrollButton(true);
		kBtnGotoTarget.enabled = false;

		ARuins kRuins= AGameMain.instance.GetRuins(1);
		m_kObjEmpty.transform.parent = kRuins.gameObject.transform;
		m_kObjEmpty.transform.localPosition = new Vector3(0,5,-1f);
		TouchFingerEffect3D(m_kObjEmpty);
		ShowText("TuMsg_3_2", 0f);
		m_iNextStep = STEP_4_1;
	}

	/// <summary>
	/// Reached from ProcPicking when the ruins is tapped. It does not change m_iNextStep; advancing
	/// is left to WhenClickTrainUnit or WhenTrainUnitDone.
	/// </summary>
	private void Step_4_1(){
		Destroy(m_kObjTouchFinger2D);
		Destroy(m_kObjTouchFinger3D);
		UIButton kBtn1 = AUI_Game.instance.m_kUI_RuinsMenu.m_kBtnCreation;
		TouchFingerEffect2D(kBtn1.gameObject);
	}

	/// <summary>
	/// Reached from WhenClickTrainUnit on the second click: m_i4_1 goes 1, then 2, and 2 &gt;= 2
	/// runs this step.
	/// </summary>
	private void Step_4_2(){
		Destroy(m_kObjTouchFinger2D);
		UIButton kBtn = AUI_Game.instance.m_kUI_RuinsMenu.m_kBtnFinish;
		TouchFingerEffect2D(kBtn.gameObject);
		ShowText("TuMsg_4_2", 0f);
		m_iNextStep = STEP_5_1;
	}

	private void Step_5_1(){
		Destroy(m_kObjTouchFinger2D);
		AUI_Game.instance.m_kUI_RuinsMenu.VSetActive(false);
		UIButton kBtnGotoTarget = GetScrollButton(false);
		kBtnGotoTarget.enabled = true;
		TouchFingerEffect2D(kBtnGotoTarget.gameObject);
		ShowText("TuMsg_5_1", 0f);
		m_iNextStep = STEP_5_3;
	}

	/// <summary>
	/// The text shown here uses the ID TuMsg_5_2, not a 5_3 ID.
	/// </summary>
	private void Step_5_3(){
		Destroy(m_kObjTouchFinger2D);

		UIButton kBtnGotoTarget = GetScrollButton(false);
		kBtnGotoTarget.enabled = false;

		AFloor kFloor = AGameMain.instance.GetRuinsFloor(1, 5);
		m_kObjEmpty.transform.parent = kFloor.gameObject.transform;
		m_kObjEmpty.transform.localPosition = new Vector3(0,2.64f,0f);
		TouchFingerEffect3D(m_kObjEmpty);
		AUI_Game.instance.m_kWND_UnitList.m_kBtnClose.enabled = false;
		ShowText("TuMsg_5_2", 0f);
		m_iNextStep = STEP_6_1;
	}

	/// <summary>
	/// Reached either by the third finished unit at STEP_6_1 or by a tape tap in ProcPicking.
	/// </summary>
	private void Step_6_1(){
		Destroy(m_kObjTouchFinger3D);
		UIButton kBtn = GetBarrackButton(0,1);
		TouchFingerEffect2D(kBtn.gameObject);
		m_iNextStep = STEP_7_1;
	}

	private void Step_6_2(){
		Destroy(m_kObjTouchFinger2D);
		m_iNextStep = STEP_7_1;
	}

	/// <summary>
	/// Reached from WhenClickVictory. The anchor offset (5.5, 1, -2) places the finger beside floor
	/// 1 instead of above it.
	/// </summary>
	private void Step_7_1(){
		AUI_Game.instance.m_kWND_UnitList.m_kBtnClose.enabled = true;
		Destroy(m_kObjTouchFinger2D);
		AUI_Game.instance.m_kWND_UnitList.VSetActive(false);
		AGameMain.instance.ScrollTo(1, 1, 0.5f);
		AFloor kFloor = AGameMain.instance.GetRuinsFloor(1, 1);
		m_kObjEmpty.transform.parent = kFloor.gameObject.transform;
		m_kObjEmpty.transform.localPosition = new Vector3(5.5f,1,-2f);
		TouchFingerEffect3D(m_kObjEmpty);
		ShowText("TuMsg_7_1", 0f);
		m_iNextStep = STEP_8_1;
	}

	private void Step_8_1(){
		Destroy(m_kObjTouchFinger3D);
		AFloor kFloor = AGameMain.instance.GetRuinsFloor(1, 1);
		m_kObjEmpty.transform.parent = kFloor.gameObject.transform;
		m_kObjEmpty.transform.localPosition = new Vector3(0,2.64f,0f);
		TouchFingerEffect3D(m_kObjEmpty);
		ShowText("TuMsg_8_1", 0f);
		m_iNextStep = STEP_9_1;
	}

	/// <summary>
	/// Reached when ruins 1, floor 1 is picked at STEP_9_1. Hiring is disabled so that the only
	/// action left is the close button; closing the menu triggers WhenCloseUI, which runs
	/// Step_11_1.
	/// </summary>
	private void Step_9_1(){
		Destroy(m_kObjTouchFinger3D);
		GameObject kPrefab = Resources.Load("Prefabs/UI_lux") as GameObject;
		m_kObjEffectLux = (GameObject)Instantiate( kPrefab );
		m_kObjEffectLux.transform.parent = AUI_Game.instance.m_kUI_FloorMenu.m_kObjRoot.transform;
		m_kObjEffectLux.transform.localPosition = new Vector3(116f,104f,0f);
		m_kObjEffectLux.transform.localScale = Vector3.one;

		AUI_Game.instance.m_kUI_FloorMenu.m_kBtnHireWorker.enabled = false;
		UIButton kCloseBtn = AUI_Game.instance.m_kUI_FloorMenu.m_kBtnClose;
		TouchFingerEffect2D(kCloseBtn.gameObject);
		ShowText("TuMsg_9_1", 0f);
		m_iNextStep = STEP_11_1;
	}

	/// <summary>
	/// This sets STEP_13_2 directly, so the next monster-alarm click runs Step_13_2.
	/// </summary>
	private void Step_11_1(){
		Destroy(m_kObjTouchFinger2D);
		AUI_Game.instance.m_kUI_FloorMenu.m_kBtnHireWorker.enabled = true;
		AUI_Game.instance.m_kUI_FloorMenu.VSetActive(false);
		Destroy(m_kObjEffectLux);

		// A monster is summoned on ruins 1, floor 2, for this step; the return value is not used.
		ANativePlugIn.Action((int)Const.ACTION.eSUMMON_MONSTER, 1, 2, IntPtr.Zero);
		ShowText("TuMsg_11_1", 0f);
		m_iNextStep = STEP_13_2;
		UIButton kBtn = AUI_Game.instance.m_kUI_Bottom.m_kBtnMAlarm;
		kBtn.enabled = true;
		TouchFingerEffect2D(kBtn.gameObject);
	}

	private void Step_12_1(){
		UIButton kBtn = AUI_Game.instance.m_kUI_Bottom.m_kBtnMAlarm;
		kBtn.enabled = false;

		AFloor kFloor = AGameMain.instance.GetRuinsFloor(1, 2);
		m_kObjEmpty.transform.parent = kFloor.gameObject.transform;
		m_kObjEmpty.transform.localPosition = new Vector3(0,2.64f,0f);
		TouchFingerEffect3D(m_kObjEmpty);
		Destroy(m_kObjTouchFinger2D);
		ShowText("TuMsg_12_1", 0f);
		m_iNextStep = STEP_13_1;
	}

	private void Step_13_1(){
		Destroy(m_kObjTouchFinger3D);
		AUI_Game.instance.m_kWND_UnitList.VSetActive(false);

		GameObject kPrefab = Resources.Load("Prefabs/UI_lux2") as GameObject;
		m_kObjEffectLux = (GameObject)Instantiate( kPrefab );
		m_kObjEffectLux.transform.parent = AUI_Game.instance.m_kUI_Bottom.m_kObjBOTUI.transform;
		m_kObjEffectLux.transform.localPosition = new Vector3(-44f,60.5f,0f);
		m_kObjEffectLux.transform.localScale = Vector3.one;

		ShowText("TuMsg_13_1", 0f);
		m_iNextStep = STEP_13_2;
	}

	/// <summary>
	/// TutorialCompleted is scheduled for 5 seconds later. A short touch at STEP_EXIT runs it
	/// sooner, and its CancelInvoke drops the pending call, so it runs once.
	/// </summary>
	private void Step_13_2(){
		Destroy(m_kObjEffectLux);
		UIButton kBtn = AUI_Game.instance.m_kUI_Bottom.m_kBtnFAlarm;
		kBtn.enabled = false;
		Destroy(m_kObjTouchFinger2D);
		UIButton kBarrackBtn = GetBarrackButton(0,2);
		kBarrackBtn.enabled = true;

		ShowText("TuMsg_13_2", 0f);
		m_iNextStep = STEP_EXIT;

		Invoke("TutorialCompleted", 5f);
	}
	#endregion

	#region 카운터체크. 각종게임요소 호출
	#region Floor 튜토리얼
	/// <summary>
	/// STEP_1_4 accepts only depth-1 floors, and STEP_9_1 accepts only ruins 1, depth 1. STEP_6_1
	/// and STEP_13_1 accept any floor passed in; ProcPicking already replaces it with floor (1, 5)
	/// at STEP_6_1.
	/// </summary>
	private void WhenPickFloor(AFloor kFlScr){
		switch(m_iNextStep){
		case STEP_1_4:
			if( 1 == kFlScr.m_iDepth1Base){
				Step_1_4();
				AGameMain.instance.ScrollTo(kFlScr.m_iRuinsNum1Base, kFlScr.m_iDepth1Base, 0.5f);
				AGameMain.instance.m_kFloorSelected = kFlScr;
				kFlScr.Blick();
				AUI_Game.instance.m_kWND_UnitList.Show();
			}
			break;
		case STEP_6_1:
		case STEP_13_1:
			AGameMain.instance.ScrollTo(kFlScr.m_iRuinsNum1Base, kFlScr.m_iDepth1Base, 0.5f);
			AGameMain.instance.m_kFloorSelected = kFlScr;
			kFlScr.Blick();
			AUI_Game.instance.m_kWND_UnitList.Show();
			if(m_iNextStep == STEP_6_1)
				Destroy(m_kObjTouchFinger3D);
			break;	
		case STEP_9_1:
			if( null != kFlScr && 1 == kFlScr.m_iRuinsNum1Base && 1 == kFlScr.m_iDepth1Base){
				Step_9_1();
				AGameMain.instance.m_kFloorSelected = kFlScr;
				kFlScr.Blick();
				AUI_Game.instance.m_kUI_FloorMenu.SetActive(true, kFlScr);
			}
			break;
		}
	}
	#endregion
	#region Monster 튜토리얼
	/// <summary>
	/// At STEP_2_1 both steps run in a row. Because the text ID is read only when the delayed call
	/// fires, both pending calls show TuMsg_2_2.
	/// </summary>
	public void WhenMonsterDie(){
		switch( m_iNextStep ){
		case STEP_2_1:
			Step_2_1();
			Step_2_2();
			break;
		case STEP_2_2:
			Step_2_2();
			break;
		}
	}

	public void WhenClickVictory(){
		switch( m_iNextStep ){
		case STEP_7_1:
			Step_7_1();
			break;
		}
	}
	#endregion

	#region UI컨틀롤 튜토리얼
	public void WhenClickMoveUpButton(){
		switch( m_iNextStep ){
		case STEP_3_2:
			Step_3_2();
			break;
		}
	}

	/// <summary>
	/// Pre-increment means the first click makes the count 1 and the second makes it 2, which
	/// triggers Step_4_2. Clicks at any other step are not counted.
	/// </summary>
	public void WhenClickTrainUnit( int iRuinsNum ){
		switch(m_iNextStep){
		case STEP_4_1:
			if((++m_i4_1) >= 2)
				Step_4_2();
			break;
		}
	}

	//유닛 완료시
	public void WhenTrainUnitDone(int iRuinsNum){
		// Ruins 1 is read regardless of iRuinsNum.
		ARuins kRuin = AGameMain.instance.GetRuins(1);
		switch(m_iNextStep){
		case STEP_2_1:
			// Advances only while ruins 1 has three or fewer trained units.
			if(kRuin.m_iTrainedUnitCount <= 3)
				Step_2_1();
			break;
		case STEP_4_1:
		case STEP_5_1:
			// Example: two completions at STEP_4_1 make 2 + 0 >= 2, which runs Step_5_1. A full
			// ruins also runs it, even after a single completion.
			if(m_iNextStep == STEP_5_1)
				++m_i5_1;
			else
				++m_i4_1_2;

			if((m_i4_1_2 + m_i5_1) >= 2 || kRuin.m_iTrainedUnitCount >= kRuin.m_iMaxUnitCounts)	//추가 훈련시  다음스텝이 등장한다.
				Step_5_1();
			break;
		case STEP_6_1:
			// The third completion at this step makes m_i6_1 equal 3 and runs Step_6_1.
			if((++m_i6_1) >= 3)
				Step_6_1();
			break;
		case STEP_13_1:
			Step_13_1();	//HUD의 알람에 불이 들어와서 중단한 동안 완료된 경우를 대비.
			break;
		}
	}

	public void WhenClickCashTrainUnit( int iRuinsNum ){
		switch(m_iNextStep){
		case STEP_5_1:
			Step_5_1();
			break;
		}
	}

	public void WhenClickMoveDownButton(){
		switch( m_iNextStep ){
		case STEP_5_3:
			Step_5_3();
			break;
		}
	}
	#endregion

	#region 일꾼고용 튜토리얼
	/// <summary>
	/// At STEP_12_1 the click runs Step_12_1; at STEP_13_2 it runs Step_13_2, the last step before
	/// exit.
	/// </summary>
	public void WhenClickMonsterAlaram(){
		switch( m_iNextStep ){
		case STEP_12_1:
			Step_12_1();
			break;
		case STEP_13_2:
			Step_13_2();
			break;
		}
	}

	public void WhenCloseUI(tagWND_BASE kWnd, bool bValue){
		switch( m_iNextStep ){
		case STEP_11_1:
			//닫힘
			if(kWnd.m_kObjRoot.activeSelf && !bValue){
				Step_11_1();
			} 
			break;
		}
	}
	#endregion
	#endregion


	/////////////////////////////////////////////////////////////////////////
	// utility function
	/////////////////////////////////////////////////////////////////////////
	private void TutorialCompleted(){	//지속적 작동을 중지시키는 최종함수. incremental 코드 넣지 말것.
		// Cancels every pending Invoke on this component, both the delayed ShowText calls and the
		// scheduled TutorialCompleted.
		CancelInvoke();
		Destroy(m_kObjTutorialText);
		HideText();
		EnableHUDButtons();
		AUI_Game.instance.m_kUI_Bottom.SetExpeditionLimit(3);

		AInputManager.instance.m_bTutorialMode = false;	//튜토리얼용 클릭 전용모드 끝.

		// The key "TUTORIAL" is stored as 1, and Save writes it to disk right away.
		PlayerPrefs.SetInt("TUTORIAL",1);
		PlayerPrefs.Save();

		instance		=	null;
		// Only this component is destroyed, not its GameObject.
		Destroy( this );
	}

	/// <summary>
	/// A null parent returns early and leaves the stored finger unchanged. The 2D finger is offset
	/// by (3, -20) and scaled 70 in the parent's local units.
	/// </summary>
	public void TouchFingerEffect2D( GameObject kObjParent ) {
		if( null == kObjParent ) return;
		m_kObjTouchFinger2D = (GameObject)Instantiate( m_kPrefabTouchFinger2D );
		m_kObjTouchFinger2D.transform.parent =  kObjParent.transform;
		m_kObjTouchFinger2D.transform.localPosition = new Vector3(3, -20f, 0f);
		m_kObjTouchFinger2D.transform.localScale = new Vector3(70, 70, 1);
		m_kObjTouchFinger2D.SetActive(true);
	}

	/// <summary>
	/// The 3D finger sits at the parent's origin with a uniform scale of 2.
	/// </summary>
	public void TouchFingerEffect3D( GameObject kObjParent ) {
		if( null == kObjParent ) return;
		m_kObjTouchFinger3D = (GameObject)Instantiate( m_kPrefabTouchFinger3D );
		m_kObjTouchFinger3D.transform.parent =  kObjParent.transform;
		m_kObjTouchFinger3D.transform.localPosition = Vector3.zero;
		m_kObjTouchFinger3D.transform.localScale = new Vector3(2, 2, 2);
		m_kObjTouchFinger3D.SetActive(true);
	}

	/// <summary>
	/// The first call creates the popup under the UI root and caches its child label named "text";
	/// later calls reuse both objects.
	/// </summary>
	private void TutorialText(string szTextID) {	// Show PopUp Message
		string szMsg = AMainInstance.GetString(szTextID);

		// if m_kObjTutorialText does not exist
		if( null == m_kObjTutorialText ) {
			m_kObjTutorialText = (GameObject)Instantiate( m_kPrefabTutorialText );
			m_kObjTutorialText.transform.parent = AUI_Game.kRootUI.transform;
			m_kObjTutorialText.transform.localPosition = Vector3.zero;
			m_kObjTutorialText.transform.localScale = Vector3.one;
			
			m_kLabelTutorialText = m_kObjTutorialText.transform.FindChild( "text").GetComponent<UILabel>();
		}

		m_kObjTutorialText.SetActive(true);
		m_kLabelTutorialText.text = szMsg;
	}

	private void HideText() {

		if( null != m_kObjTutorialText ) {
			m_kObjTutorialText.SetActive( false );
		}
	}

	private void HideFingerEffect(){
		if(null != m_kObjTouchFinger2D)
			m_kObjTouchFinger2D.SetActive(false);
		if(null != m_kObjTouchFinger3D)
			m_kObjTouchFinger3D.SetActive(false);
	}

	/// <summary>
	/// The mask is (1&lt;&lt;10)|(1&lt;&lt;8)|(1&lt;&lt;9) = 1024 + 256 + 512 = 1792, so the pick
	/// tests only layers 8, 9 and 10, out to a distance of 1000.
	/// </summary>
	private void ProcPicking()
	{
		Transform kPickObjectTransform;

		int iLayer	=	0;
		iLayer |= ( 1 << 10 );
		iLayer |= ( 1 << 8 );
		iLayer |= ( 1 << 9 );

		kPickObjectTransform = AUnity3D.MousePickingObject(1000f, iLayer); 

		if( null != kPickObjectTransform )
		{
			// The tag is compared through its hash against constants from Const.HashCode.
			int iTag = kPickObjectTransform.tag.GetHashCode();
			if( Const.HashCode.eHASH_RES_BUNDLE == iTag ){
				if(m_iNextStep == STEP_8_1){
					AFloor kScr = kPickObjectTransform.parent.GetComponent<AFloor>();
					if( null != kScr && 1 == kScr.m_iRuinsNum1Base && 1 == kScr.m_iDepth1Base){
						// eCOLLECT_RESOURCE returns the bundle amount for ruins 1 depth 1; zero or
						// less leaves the step at STEP_8_1.
						int iResAmount = ANativePlugIn.Action( (int)Const.ACTION.eCOLLECT_RESOURCE,  kScr.m_iRuinsNum1Base, kScr.m_iDepth1Base, IntPtr.Zero);
						if( 0 < iResAmount ){
							kScr.OnPickingResouceBundle(iResAmount);
							Step_8_1();
						}
					}
				}

			}else if( Const.HashCode.eHASH_TAPE == iTag ){
				// Step_6_1 sets STEP_7_1, so the next check also passes during the same tap and
				// cuts the tapes.
				if(m_iNextStep == STEP_6_1){
					Step_6_1();
				}

				if(m_iNextStep == STEP_7_1){
					AGameMain.instance.CutTapes();
				}

			}else if( Const.HashCode.eHASH_RUINS == iTag ){
				if(m_iNextStep == STEP_4_1){
					AGameMain.instance.ClickRuins(0);
					Step_4_1();
				}

			}else if( Const.HashCode.eHASH_ITEM_BOX == iTag ){
				AItemBox scr	=	kPickObjectTransform.GetComponent<AItemBox>();
				// eREWARD_FLOOR_BATTLE returns the item type; only a positive result removes the box,
				// and only at STEP_3_1 does it advance.
				int iItemType = ANativePlugIn.Action( (int)Const.ACTION.eREWARD_FLOOR_BATTLE, scr.m_iRuinsNum, scr.m_iFloorNum, IntPtr.Zero); 

				if(0 < iItemType ){
					scr.Destroy();
					switch(m_iNextStep){
					case STEP_3_1:
						Step_3_1();
						break;
					}
				}
				Debug.Log("Pick item ====> " + iItemType);
			}
			else {
				// Any other tag is treated as part of a floor.
				Transform kParentTransform = kPickObjectTransform.transform.parent;
				if( null != kParentTransform )
				{
					AFloor kFloorOld 	= null;

					// On layer 9 the AFloor sits on the picked object's grandparent; on other
					// layers it sits on the parent.
					if( kPickObjectTransform.gameObject.layer == 9 )
					{
						kFloorOld	=	kParentTransform.parent.GetComponent<AFloor>();
					}
					else
					{
						kFloorOld	=	kParentTransform.GetComponent<AFloor>();
					}
					// At STEP_6_1, any such pick is redirected to ruins 1, floor 5.
					if(m_iNextStep == STEP_6_1){
						kFloorOld = AGameMain.instance.GetRuinsFloor(1, 5);
					}

					if( null != kFloorOld && kFloorOld.IsVisibleFloor())
						WhenPickFloor(kFloorOld);
				}
			}
		}
	}
	
	#region ---------->Touch Process
	/// <summary>
	/// Long touches are ignored. Text-only steps advance on any short touch, while steps that need
	/// a target send the touch to ProcPicking.
	/// </summary>
	public void ProcTouch(ATouched kTouch)
	{
		if( kTouch.IsShortTouch() )
		{
			switch( m_iNextStep )
			{
			case STEP_0_2:
				Step_0_2();
				break;
			case STEP_1_1:	//몬캠프 설명
				Step_1_1();
				break;
			case STEP_1_2:	//성소 1층에 포커스.
				Step_1_2();
				break;
			case STEP_1_3:	//성소 1층 오브젝트 표시.
				Step_1_3();
				break;
			case STEP_1_4:
				ProcPicking();
				break;
			case STEP_3_1:
				ProcPicking();
				break;
			case STEP_4_1:
				ProcPicking();
				break;
			case STEP_4_2:
				Step_4_2();
				break;
			case STEP_6_1:
				ProcPicking();
				break;
			case STEP_7_1:
				ProcPicking();
				break;
			case STEP_8_1:
				ProcPicking();
				break;
			case STEP_9_1:
				ProcPicking();
				break;
			case STEP_12_1:
				Step_12_1();
				break;
			case STEP_13_1:
				ProcPicking();
				break;
			// A short touch here ends the tutorial without waiting for the 5-second Invoke.
			case STEP_EXIT:
				TutorialCompleted();
				break;
			}
		}
		
	}
	#endregion
}
