/*
 * Keeps the scene's worker, hero and monster components in lists, each tagged with a ruins number
 * and a floor depth, so most queries and group actions filter by that pair. CreateUnit builds a
 * soldier, hero, monster or boss from a model object, places it at a floor slot and gets its HP
 * from the native plug-in through GetUnitInfo. CreateChar and AddWorker do the same for goblin
 * workers. DeleteUnits clears a floor: heroes fade out, monsters are destroyed along with their
 * alarm and light side effects, and tombstones left by CreateTombStone are removed. Awake must run
 * first, since it sets the static instance that other code goes through.
 */
using UnityEngine;
using System.Collections.Generic;

public class ACharManager
{
    /// <summary>
    /// Depth offset that LocateWarrior applies along the local z axis, together with the left edge
    /// of the movable band.
    /// </summary>
    private const float		eDEFAULT_OGRE_Z = -1.5f;
    private const int		eMAX_HERO_COUNT = 30;
    /// <summary>
    /// Half-width of the band units use, so the band runs from -5.5 to 5.5 on x. Awake splits it
    /// into battle slots, and LocateWarrior starts at its left end.
    /// </summary>
    public	 const float	eMOVABLE_RANGE = 5.5f;

    /// <summary>
    /// Set only by Awake, so any call made through it before Awake runs sees null.
    /// </summary>
    public static ACharManager instance { get; private set; }
    
    /// <summary>
    /// Goblin workers. Only AddWorker adds to this list, and only DeleteChar removes from it.
    /// </summary>
    private List<ACharGoblin>	m_kListWorker = new List<ACharGoblin>();
    /// <summary>
    /// Holds soldiers and heroes, plus any unit type that CreateUnit handles in its default branch.
    /// </summary>
    private List<ACharHero>		m_kListHero = new List<ACharHero>();
    /// <summary>
    /// Holds both ordinary monsters and bosses.
    /// </summary>
    private List<ACharMonster>	m_kListMon = new List<ACharMonster>();
    private List<ATombStone>	m_kListTombStone = new List<ATombStone>();

    /// <summary>
    /// The x centres of four equal battle slots across the movable band, computed in Awake.
    /// </summary>
    private float[]				m_fBattlePosX = new float[4];
    /// <summary>
    /// World position of the "pres" child of the mine point. It stays zero when that child is
    /// absent.
    /// </summary>
    public	Vector3				m_kPosResBundle = Vector3.zero;

    /// <summary>
    /// Up to six worker stand points gathered in Start. Entries that are never filled stay null.
    /// </summary>
    public	Transform[]			m_kPosWorkers = new Transform[6];

    /// <summary>
    /// Caches the attack animation count per unit number, so GetAniCount walks a model's animations
    /// only the first time that unit number is created.
    /// </summary>
    private Dictionary<int, int> m_kDicAttackCount = new Dictionary<int, int>();

    public ACharManager()
    {
    }

    /// <summary>
    /// Besides publishing the instance, this precomputes the battle slot centres from the movable
    /// range.
    /// </summary>
    public void Awake()
    {
        Debug.Log(">>>> ACharManager::Awake()");
        instance = this;
        Debug.Log("<<<< ACharManager::Awake()");

        // Worked example: a width of 11 and a gap of 1.375 give -4.125, -1.375, 1.375 and 4.125.
        // Odd multiples of an eighth land in the middle of each quarter of the band.
        float fWidth = eMOVABLE_RANGE * 2;
        float fGap = fWidth / 8;
        for (int i=0; i<m_fBattlePosX.Length; i++) {
            m_fBattlePosX[i] = fGap * ((i*2)+1) -eMOVABLE_RANGE;
        }
    }

	public void Start()
	{
        // Needs /Earth/Mine_Point in the scene. Names p1, p2 and so on are probed up to the child
        // count. A missing name leaves no hole, because iIndex only advances on a hit, and any
        // points past six are dropped.
        GameObject kWorkerPoint = GameObject.Find("/Earth/Mine_Point");
        int iIndex = 0;
        for (int i=0; i<kWorkerPoint.transform.childCount; i++) {
            string stObjName = string.Format("p{0}", i+1);
            GameObject kObj = AUnity3D.FindChildObject(kWorkerPoint, stObjName);
            if (null != kObj && iIndex < m_kPosWorkers.Length) {
                m_kPosWorkers[iIndex++] = kObj.transform;
            }
        }
        GameObject kResObj = AUnity3D.FindChildObject(kWorkerPoint, "pres");
        if (null != kResObj) {
            m_kPosResBundle = kResObj.transform.position;
        }
	}

    /// <summary>
    /// Feeds a value from GetRuinsFloorNum, the level and the unit type into one native call by
    /// reference, then reads them back as max HP, attack and a third value. Types 2 and up take
    /// that third value as current HP with no train time. Lower types start at full HP and take it
    /// as train time. The incoming iOutCurHP is always overwritten.
    /// </summary>
    static private void GetUnitInfo(ARuins kRuins, int iFloorNum, int iLevel, int iUnitType, ref int iOutCurHP, ref int iOutMaxHP, ref int iOutAP, ref int iTrainTime)
    {
        int iCurHP = AGameMain.GetRuinsFloorNum(kRuins.m_iRuinsNum1Base, iFloorNum);
        int iAP = iLevel;
        int iET = iUnitType;
        ANativePlugIn.GetValue((int)ANativePlugIn.eNetExternUnit.eGET_UNIT_INFO, ref iCurHP, ref iAP, ref iET);
        iOutMaxHP = iCurHP;
        iOutAP = iAP;
        if (iUnitType >= 2) {
            iOutCurHP = iET;
            iTrainTime = 0;
        } else {
            iOutCurHP = iOutMaxHP;
            iTrainTime = iET;
        }
    }

    /// <summary>
    /// Looks up the ruins by number and defers to the private overload. CreateUnit passes the
    /// unit's base ruins here for types below eHERO.
    /// </summary>
    static public void GetUnitInfo(int iRuinsNum, int iFloorNum, int iLevel, int iUnitType, ref int iOutCurHP, ref int iOutMaxHP, ref int iOutAP, ref int iTrainTime)
    {
        ARuins kRuins = AGameMain.instance.GetRuins(iRuinsNum);
        GetUnitInfo(kRuins, iFloorNum, iLevel, iUnitType, ref iOutCurHP, ref iOutMaxHP, ref iOutAP, ref iTrainTime);
    }

    public int GetWorkerCount()
    {
        return m_kListWorker.Count;
    }

    /// <summary>
    /// Only workers on the given ruins and floor change animation speed.
    /// </summary>
    public void SetWorkerSpeed(int iRuinsNum, int iFloorNum, float fSpeed)
    {
        for (int i=0; i<m_kListWorker.Count; i++) {
            if (m_kListWorker[i].m_iRuinsNum1Base == iRuinsNum && m_kListWorker[i].m_iDepth1Base == iFloorNum) {
                m_kListWorker[i].SetAniSpeed(fSpeed);
            }
        }
    }

    public bool HaveMonster(int iRuinsNum, int iFloorNum, bool bAlive)
    {
        for (int i=0; i<m_kListMon.Count; i++) {
            if (m_kListMon[i].m_iRuinsNum1Base == iRuinsNum && m_kListMon[i].m_iDepth1Base == iFloorNum) {
                // With bAlive a dead monster is passed over, so a live one later on the floor still counts.
                if (!bAlive || 0 < m_kListMon[i].m_iCurHP) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first matching monster in list order, so with several monsters on one floor the
    /// earliest added wins.
    /// </summary>
    public ACharMonster GetMonster(int iRuinsNum, int iFloorNum, bool bLive)
    {
        for (int i=0; i<m_kListMon.Count; i++) {
            // With bLive false any monster on the floor matches, whatever its HP.
            if (m_kListMon[i].m_iRuinsNum1Base == iRuinsNum && m_kListMon[i].m_iDepth1Base == iFloorNum && (!bLive || 0 < m_kListMon[i].m_iCurHP)) {
                return m_kListMon[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same test as HaveMonster. Without bAlive the first hero on the floor answers true. With
    /// bAlive the scan continues past dead heroes.
    /// </summary>
    public bool HaveHero(int iRuinsNum, int iFloorNum, bool bAlive)
    {
        for (int i=0; i<m_kListHero.Count; i++) {
            if (m_kListHero[i].m_iRuinsNum1Base == iRuinsNum && m_kListHero[i].m_iDepth1Base == iFloorNum) {
                if (bAlive) {
                    if (0 < m_kListHero[i].m_iCurHP) {
                        return true;
                    }
                } else {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Counts soldiers and heroes on the floor whatever their HP.
    /// </summary>
    public int GetHeroCount(int iRuinsNum, int iFloorNum)
    {
        int iCount = 0;
        for (int i=0; i<m_kListHero.Count; i++) {
            if (m_kListHero[i].m_iRuinsNum1Base == iRuinsNum && m_kListHero[i].m_iDepth1Base == iFloorNum) {
                iCount++;
            }
        }
        return iCount;
    }

    /// <summary>
    /// Monster scale is sqrt((3*level+500)*12)/100, with a floor of 0.95. Level 0 gives about 0.77,
    /// which is raised to 0.95. Level 84 still clamps, level 85 gives about 0.952, and level 100
    /// gives about 0.98.
    /// </summary>
    private float GetScale(int iLevel)
    {
        float fScale = Mathf.Sqrt((iLevel * 3 + 500) * 12.0f);
        fScale /= 100.0f;
        if (fScale < 0.95f) {
            fScale = 0.95f;
        }

        return fScale;
    }

    /// <summary>
    /// Boss scale has no floor: sqrt(level+100)*13/100. Level 0 gives 1.3 and level 44 gives 1.56.
    /// </summary>
    private float GetBossScale(int iLevel)
    {
        float fScale = Mathf.Sqrt(iLevel + 100) * 13;
        return fScale / 100.0f;
    }

    /// <summary>
    /// Chooses a tint in depth bands of five by integer division. Depths 0-9 give gray 0.8, 10-14
    /// give green 1/255 only, 15-19 give (0.2,0.6,1), 20-24 give (0.6,0.4,0.8), 25-29 give red 1
    /// with blue 0.8, and deeper give red 0.8. Unset channels stay at zero from black, and alpha
    /// stays 1. Depths -1 to -9 also fall in band 0, because C# division truncates toward zero.
    /// </summary>
    public Color GetBossColor(int iDepth)
    {
        Color kBaseColor = Color.black;
        int type = iDepth / 5;
        switch (type)
        {
        case 0:
        case 1:
            kBaseColor.r = kBaseColor.g = kBaseColor.b = 0.8f;
            break;
        case 2:
            kBaseColor.g = 1.0f / 255;
            break;
        case 3:
            kBaseColor.r = 0.2f;
            kBaseColor.g = 0.6f;
            kBaseColor.b = 1.0f;
            break;
        case 4:
            kBaseColor.r = 0.6f;
            kBaseColor.g = 0.4f;
            kBaseColor.b = 0.8f;
            break;
        case 5:
            kBaseColor.r = 1.0f;
            kBaseColor.b = 0.8f;
            break;
        default:
            kBaseColor.r = 0.8f;
            break;
        }
        return kBaseColor;
    }

    /// <summary>
    /// Starts or stops the run-away state of the floor's workers and sets the floor light to match:
    /// danger when starting, normal when stopping. The floor is looked up even when no worker
    /// matches.
    /// </summary>
    public void RunwayUnits(int iRuinsNum, int iFloorNum, bool bStart)
    {
        for (int i=0; i<m_kListWorker.Count; i++) {
            if (m_kListWorker[i].m_iRuinsNum1Base == iRuinsNum && m_kListWorker[i].m_iDepth1Base == iFloorNum) {
                m_kListWorker[i].RunAway(bStart);
            }
        }

        AFloor kFloor = AGameMain.instance.GetRuinsFloor(iRuinsNum, iFloorNum);
        if (bStart) {
            kFloor.SetLightType(AFloor.eLightType.eDANGER);
        } else {
            kFloor.SetLightType(AFloor.eLightType.eNORMAL);
        }
    }

    /// <summary>
    /// 몬스터 배회.
    /// </summary>
    public void WanderMonster(int iRuinsNum, int iFloorNum, bool bStart)
    {
        // Only the first monster found on the floor is told to wander, because the loop stops
        // there.
        for (int i=0; i<m_kListMon.Count; i++) {
            if (m_kListMon[i].m_iRuinsNum1Base == iRuinsNum && m_kListMon[i].m_iDepth1Base == iFloorNum) {
                m_kListMon[i].Wander(bStart);
                break;
            }
        }
    }

    /// <summary>
    /// 축하 세레모니
    /// </summary>
    public void CheersUnits(int iRuinsNum, int iFloorNum)
    {
        // Every soldier or hero on the floor gets the victory AI, dead or alive.
        for (int i=m_kListHero.Count-1; 0<=i; i--) {
            if (m_kListHero[i].m_iRuinsNum1Base == iRuinsNum && m_kListHero[i].m_iDepth1Base == iFloorNum) {
                m_kListHero[i].SetAI(ACharBase.eAI.eAI_VICTORY);
            }
        }
    }

    /// <summary>
    /// Matches by GameObject and walks backward so RemoveAt does not skip the next entry. The
    /// object is faded here, not destroyed.
    /// </summary>
    public void DeleteUserUnit(GameObject kObject)
    {
        for (int i = m_kListHero.Count - 1; 0 <= i; i--)
        {
            if (m_kListHero[i].gameObject == kObject)
            {
                AGameMain.instance.FadeOut(m_kListHero[i].gameObject, 1);
                m_kListHero.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Clears one floor in three passes: heroes fade out, monsters are destroyed with their side
    /// effects, and tombstones are destroyed.
    /// </summary>
    public void DeleteUnits(int iRuinsNum, int iFloorNum)
    {
        for (int i=m_kListHero.Count-1; 0<=i; i--) {
            if (m_kListHero[i].m_iRuinsNum1Base == iRuinsNum && m_kListHero[i].m_iDepth1Base == iFloorNum) {
                AGameMain.instance.FadeOut(m_kListHero[i].gameObject, 1);
                m_kListHero.RemoveAt(i);
            }
        }

        for (int i=m_kListMon.Count-1; 0<=i; i--) {
            if (m_kListMon[i].m_iRuinsNum1Base == iRuinsNum && m_kListMon[i].m_iDepth1Base == iFloorNum) {
                // These side effects run once per monster removed, so a floor with several
                // monsters repeats the light reset, the alarm pops and the cheer.
                RunwayUnits(iRuinsNum, iFloorNum, false);
                
                AUI_Game.instance.m_kUI_Bottom.PopMonsterAlarm(iRuinsNum, iFloorNum);

                // Only types ordered after eMONSTER, such as eBOSS, also pop the battle alarm.
                if (m_kListMon[i].m_eUnitType > Const.UNIT.eMONSTER) {
                    AUI_Game.instance.m_kUI_Bottom.PopBattleAlaram(iRuinsNum, iFloorNum);
                }

                instance.CheersUnits(iRuinsNum, iFloorNum);

                // The tutorial hook is optional and is skipped when no tutorial instance exists.
                if (null != ATutorial.instance) {
                    ATutorial.instance.WhenMonsterDie();
                }
                
                // Monsters are destroyed at once, whereas heroes are faded.
                UnityEngine.Object.Destroy(m_kListMon[i].gameObject);
                m_kListMon.RemoveAt(i);
            }
        }

        for (int i=m_kListTombStone.Count-1; 0<=i; i--) {
            if (m_kListTombStone[i].m_iRuinsNum == iRuinsNum && m_kListTombStone[i].m_iFloorNum == iFloorNum) {
                UnityEngine.Object.Destroy(m_kListTombStone[i].gameObject);
                m_kListTombStone.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Places a tombstone under the floor at a world point jittered by up to 0.5 either way on x.
    /// It is tilted -90 on x with a random yaw within 45 degrees. Its ruins and floor are recorded
    /// so DeleteUnits can find it later. Nothing happens if the resource manager returns no object.
    /// </summary>
    private void CreateTombStone(Vector3 kPos, int iRuinsNum, int iFloorNum)
    {
        GameObject kObj = AResManager.instance.CreateEtcObject(Const.PF_ETC.eTOMB_STONE);
        if (null != kObj) {
            AFloor kFloor = AGameMain.instance.GetRuinsFloor(iRuinsNum, iFloorNum);
            kObj.transform.parent = kFloor.transform;
            kPos.x += UnityEngine.Random.Range(-0.5f, 0.5f);
            kObj.transform.position = kPos;
            Quaternion kQuater = Quaternion.Euler(new Vector3(-90, UnityEngine.Random.Range(-45.0f, 45.0f), 0));
            kObj.transform.localRotation = kQuater;
            ATombStone kScrTS = kObj.GetComponent<ATombStone>();
            kScrTS.m_iRuinsNum = iRuinsNum;
            kScrTS.m_iFloorNum = iFloorNum;
            m_kListTombStone.Add(kScrTS);
        }
    }

    /// <summary>
    /// Only types up to eHERO leave a tombstone. The unit is then faded and dropped from the hero
    /// list through DeleteUserUnit, which matches by its GameObject.
    /// </summary>
    public void CreateTombStone(ACharBase kScrChar)
    {
        if (null != kScrChar && kScrChar.m_eUnitType <= Const.UNIT.eHERO) {
            CreateTombStone(kScrChar.transform.position, kScrChar.m_iRuinsNum1Base, kScrChar.m_iDepth1Base);
            instance.DeleteUserUnit(kScrChar.gameObject);
        }
    }

    /// <summary>
    /// Counts animation states whose name starts with stAni, ignoring case. The compare covers only
    /// stAni's length, so "attack01" and "ATTACK_B" match, while a name shorter than stAni does
    /// not.
    /// </summary>
    private int GetAniCount(GameObject kObj, string stAni)
    {
        int iCount = 0;
        int iAniNameLen = stAni.Length;
        foreach (AnimationState kAniState in kObj.GetComponent<Animation>()) {
            if (string.Compare(stAni, 0, kAniState.name, 0, iAniNameLen, true) == 0) {
                iCount++;
            }
        }
        return iCount;
    }

    /// <summary>
    /// Builds a unit from its CSV type. The model is wrapped in a new owner object that carries the
    /// script, placed at the floor slot, recorded in the floor's slot table, and given HP from the
    /// native plug-in. With bInitGame true, the placement effect and spawn speech are skipped.
    /// </summary>
    public ACharBase CreateUnit(int iRuinsNum, int iFloorNum, int iUnitNum, int iUnitLev, int iCurHP, int iPosSlot, bool bInitGame)
    {
        GameObject kObjChar = AResManager.instance.CreateCharModelObject(iUnitNum);
        GameObject kOwner = new GameObject();

        AudioSource kAS = kOwner.AddComponent<AudioSource>();
        kAS.playOnAwake = false;
        
        ACharBase kScrChar = null;
        AFloor kScrFloor = AGameMain.instance.GetRuinsFloor(iRuinsNum, iFloorNum);
        
        // Any type without its own case, eSOLDIER and the -1 fallback included, goes to the
        // default branch. It becomes an ACharHero with a u prefix and a scale of 0.95.
        int iTrType = ANativePlugIn.CSVInt((int)ANativePlugIn.eCSV.UTYPE, iUnitNum, (int)ANativePlugIn.eUTYPE.TYPE, -1);
        int iTrainType = iTrType;
        float fScale = 1;
        switch((Const.UNIT)iTrType)
        {
        default:
            ACharHero kScrHero = kOwner.AddComponent<ACharHero>();
            m_kListHero.Add(kScrHero);
            kScrChar = kScrHero;

            kOwner.name = string.Format("u{0}_{1}", iRuinsNum, iFloorNum);
            kOwner.tag = "hero";
            kOwner.layer = 0;

            fScale = 0.95f;

            AUI_Game.instance.m_kUI_Bottom.PushBattleAlaram(iRuinsNum, iFloorNum);
            break;
        case Const.UNIT.eHERO:
            ACharHero kScrHeroSoldier = kOwner.AddComponent<ACharHero>();
            m_kListHero.Add(kScrHeroSoldier);
            kScrChar = kScrHeroSoldier;

            kScrHeroSoldier.m_kUnitBaseRuins = AGameMain.instance.GetUnitBaseRuins(iUnitNum);

            kOwner.name = string.Format("h{0}_{1}", iRuinsNum, iFloorNum);
            kOwner.tag = "hero";
            kOwner.layer = 0;

            fScale = 1.2f + (iUnitLev * 0.05f);

            AUI_Game.instance.m_kUI_Bottom.PushBattleAlaram(iRuinsNum, iFloorNum);
            // For heroes, the type passed to GetUnitInfo becomes the unit number plus four instead
            // of the CSV type. The other branches keep the CSV type.
            iTrainType = iUnitNum + 4;
            break;
        case Const.UNIT.eMONSTER:
            ACharMonster kScrMon = kOwner.AddComponent<ACharMonster>();
            m_kListMon.Add(kScrMon);
            kScrChar = kScrMon;

            kOwner.name = string.Format("m{0}_{1}", iRuinsNum, iFloorNum);
            kOwner.tag = "monster";
            kOwner.layer = 10;	// 몬스터는 안보이게 감춘다.
            fScale = GetScale(iUnitLev);

            AUI_Game.instance.m_kUI_Bottom.PushMonsterAlarm(iRuinsNum, iFloorNum);
            // A monster's arrival sends the floor's workers running and switches on the danger
            // light. DeleteUnits reverses both.
            RunwayUnits(iRuinsNum, iFloorNum, true);
            break;
        case Const.UNIT.eBOSS:
            ACharMonster kScrMonBoss = kOwner.AddComponent<ACharMonster>();
            m_kListMon.Add(kScrMonBoss);
            kScrChar = kScrMonBoss;

            kOwner.name = string.Format("b{0}_{1}", iRuinsNum, iFloorNum);
            kOwner.tag = "monster";
            kOwner.layer = 10;	// 몬스터는 안보이게 감춘다.
            fScale = GetBossScale(iUnitLev);

            Color kBaseColor = GetBossColor(iFloorNum);
            Renderer[] kRenderers = kObjChar.GetComponentsInChildren<Renderer>();
            if (kRenderers != null) {
                for (int i = 0; i < kRenderers.Length; i++) {
                    // Only materials whose name begins with '@' take the depth tint. Reading
                    // material gives each renderer its own instance, so the shared asset is not
                    // recoloured.
                    if (kRenderers[i].material.name[0] == '@') {
                        kRenderers[i].material.color = kBaseColor;
                    }
                }
            }
            kScrFloor.CreateBossLamps();
            break;
        }

        // The first creation of a unit number counts its attack clips and caches the count. Later
        // creations reuse that count even if the model object differs.
        int iAttackCount = 1;
        if (m_kDicAttackCount.ContainsKey(iUnitNum))
        {
            iAttackCount = m_kDicAttackCount[iUnitNum];
        }
        else
        {
            iAttackCount = GetAniCount(kObjChar, "Attack");
            m_kDicAttackCount.Add(iUnitNum, iAttackCount);
        }
        // Integer division pairs the types: 0 gives 0, 1 and 2 give 1, 3 and 4 give 2, and -1
        // gives 0.
        int iPartyType = (1 + iTrType) / 2;
        kScrChar.SetModel(ACharBase.eLAYER.eLAYER_MODEL, kObjChar, iPartyType, iAttackCount);
        kScrChar.m_iCharNum = iUnitNum;
        kScrChar.m_eUnitType = (Const.UNIT)iTrType;
        kScrChar.m_iRuinsNum1Base = iRuinsNum;
        kScrChar.m_iDepth1Base = iFloorNum;
        kScrChar.m_iLevel = iUnitLev;
        kScrChar.m_iAttackType = 1;
        // Units built here start with a zero native pointer, whereas workers are linked to a given
        // pointer by AddWorker.
        kScrChar.SetPtr(System.IntPtr.Zero);
        kScrChar.m_iPosSlot = iPosSlot;

        kObjChar.transform.localEulerAngles = ACharBase.ms_kDirBack;

        // Parenting to the floor first makes the slot position local to it. The facing points from
        // the floor centre outward, and the zero check keeps LookRotation away from a zero vector
        // when a slot sits on the floor origin.
        kOwner.transform.parent = kScrFloor.transform;
        kOwner.transform.localPosition = AGameMain.instance.GetUnitPos(iRuinsNum, iFloorNum, iPosSlot);
        Vector3 kFrontDir = (kOwner.transform.position - kScrFloor.transform.position).normalized;
        if (kFrontDir != Vector3.zero) {
            Quaternion kQuat = Quaternion.LookRotation(kFrontDir);
            kOwner.transform.localRotation = kQuat;
        } else {
            kOwner.transform.localRotation = Quaternion.identity;
        }
        
        // Assigning parent keeps the world transform, so reparenting to the earth object preserves
        // the position and rotation just set.
        kOwner.transform.parent = AGameMain.ms_kObjEarth.transform;
        if (fScale != 1) {
            kScrChar.SetScale(fScale);
        }

        kScrChar.SetActive(true);
        // Writing the element back matters if tagUnitPos is a value type, since the local would
        // then be a copy.
        tagUnitPos kUnitPos = kScrFloor.m_kListUnitPos[iPosSlot];
        kUnitPos.m_kScrChar = kScrChar;
        kScrFloor.m_kListUnitPos[iPosSlot] = kUnitPos;

        int iMaxHP = 0;
        int iAttackPoint = 0;
        int iTrainTime = 0;
        int iBaseRuinsNum = iRuinsNum;
        // Types below eHERO take their stats from the unit's base ruins rather than the ruins they
        // stand in. Heroes and monsters use the current ruins.
        if (iTrType < (int)Const.UNIT.eHERO) {
            ARuins kBaseRuins = AGameMain.instance.GetUnitBaseRuins(iUnitNum);
            iBaseRuinsNum = kBaseRuins.m_iRuinsNum1Base;
        }
        GetUnitInfo(iBaseRuinsNum, iFloorNum, iUnitLev, iTrainType, ref iCurHP, ref iMaxHP, ref iAttackPoint, ref iTrainTime);

        kScrChar.VSetHP(iCurHP, iMaxHP);
        kScrChar.SetAI(ACharBase.eAI.eAI_IDLE);

        // Monster and later types get a name and level label: white with a spawn sound for plain
        // monsters, magenta for the rest.
        if ((int)Const.UNIT.eMONSTER <= iTrType) {
            Color kTextColor = Color.white;
            if ((int)Const.UNIT.eMONSTER == iTrType) {
                AMainInstance.Play2DSound(AResManager.eAudioClip.eSND_MONSTER_SPAWN);
            } else {
                kTextColor = new Color(1, 0, 1);
            }
            kScrChar.UpdateNameNLevel(kTextColor);
        }

        // On a normal spawn, soldiers and heroes get a placement effect at the unit's local
        // position. Monsters and bosses show a spawn line only when one is returned.
        if (false == bInitGame) {
            if ((int)Const.UNIT.eSOLDIER == iTrType || (int)Const.UNIT.eHERO == iTrType) {
                GameObject kParticleObj = AResManager.instance.CreateEffectObject(Const.EFFECT.eHeroPlacement, true);
                kParticleObj.transform.localPosition = kScrChar.transform.localPosition;
            }

            string stText = string.Empty;
            switch (kScrChar.m_eUnitType)
            {
            case Const.UNIT.eMONSTER:
                stText = AResManager.instance.GetSpeech(AResManager.eSpeechUnitType.eMonsterAll, AResManager.eSpeechType.eWHEN_SPAWN);
                if (string.Empty != stText) {
                    kScrChar.TextBoxToggle(stText);
                }
                break;
            case Const.UNIT.eBOSS:
                stText = AResManager.instance.GetSpeech(AResManager.eSpeechUnitType.eBossAll, AResManager.eSpeechType.eWHEN_SPAWN);
                if (string.Empty != stText) {
                    kScrChar.TextBoxToggle(stText);
                }
                break;
            }
        }

        return kScrChar;
    }

    /// <summary>
    /// Removes worker, soldier, hero and monster types from their lists according to VGetType. For
    /// any type, it then clears the native pointer and passes fDelayTime to the fade. A null
    /// argument is ignored.
    /// </summary>
    public void DeleteChar(ACharBase kScrChar, float fDelayTime)
    {
        if (null == kScrChar) {
            return;
        }
        Const.UNIT eType = kScrChar.VGetType();
        switch (eType) {
        case Const.UNIT.eWORKER:
            // The cast assumes VGetType agrees with the component's class, and a mismatch throws.
            m_kListWorker.Remove((ACharGoblin)kScrChar);
            break;
        case Const.UNIT.eSOLDIER:
            // Soldiers are kept in the hero list.
            m_kListHero.Remove((ACharHero)kScrChar);
            break;
        case Const.UNIT.eHERO:
            m_kListHero.Remove((ACharHero)kScrChar);
            break;
        case Const.UNIT.eMONSTER:
            m_kListMon.Remove((ACharMonster)kScrChar);
            break;
        }
        kScrChar.SetPtr(System.IntPtr.Zero);
        AGameMain.instance.FadeOut(kScrChar.gameObject, fDelayTime);
    }

    /// <summary>
    /// Linear search by native pointer that returns null when nothing matches.
    /// </summary>
    public ACharHero GetHero(System.IntPtr pkChar)
    {
        for (int i = 0; i < m_kListHero.Count; ++i) {
            if (pkChar == m_kListHero[i].GetPtr()) {
                return m_kListHero[i];
            }
        }
        return null;
    }

    public ACharMonster GetMonster(System.IntPtr pkChar)
    {
        for (int i = 0; i < m_kListMon.Count; ++i) {
            if (pkChar == m_kListMon[i].GetPtr()) {
                return m_kListMon[i];
            }
        }
        return null;
    }

    public ACharMonster GetMonster(int iRuinsNum, int iFloorNum)
    {
        for (int i = 0; i < m_kListMon.Count; ++i) {
            if (m_kListMon[i].m_iRuinsNum1Base == iRuinsNum && m_kListMon[i].m_iDepth1Base == iFloorNum) {
                return m_kListMon[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Heroes are searched before monsters, and workers are not searched.
    /// </summary>
    public ACharBase GetChar(System.IntPtr pkChar)
    {
        ACharBase kScrChar = GetHero(pkChar);
        if (null != kScrChar) {
            return kScrChar;
        }
        return GetMonster(pkChar);
    }

    /// <summary>
    /// Asking for eHERO searches the monster list by GetIndex. Any other type searches the hero
    /// list.
    /// </summary>
    public ACharBase GetChar(Const.UNIT eUnitType, int iIndex)
    {
        if (Const.UNIT.eHERO == eUnitType) {
            for (int i = 0; i < m_kListMon.Count; ++i) {
                if (m_kListMon[i].GetIndex() == iIndex) {
                    return m_kListMon[i];
                }
            }
        } else {
            for (int i = 0; i < m_kListHero.Count; ++i) {
                if (m_kListHero[i].GetIndex() == iIndex) {
                    return m_kListHero[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Builds workers only, and every other type returns null. For workers, iCurExp is reused as
    /// the sequence number that names the object and sets its slot, and AddWorker then applies the
    /// same argument as experience.
    /// </summary>
    public GameObject CreateChar(Const.UNIT eType, int iIndex, System.IntPtr pkChar, int iCharNum, int iCurHP, int iCurExp, int iRuinsNum, int iDepth, float fPosX = 999)
    {
        switch (eType) {
        case Const.UNIT.eWORKER:
            {
                int iSeq = iCurExp;
                GameObject kObjChar = AResManager.instance.CreateGoblinModelObject(iCharNum);
                GameObject kOwner = new GameObject();
                kOwner.name = string.Format("g{0}_{1}_{2}", iRuinsNum, iDepth, iSeq);

                AudioSource kAS = kOwner.AddComponent<AudioSource>();
                kAS.playOnAwake = false;

                ACharGoblin kScrGoblin = kOwner.AddComponent<ACharGoblin>();
                kScrGoblin.SetModel(iIndex, kObjChar, 0, 3);
                kOwner.tag = "worker";
                kOwner.layer = 10;	// kObjOwner는 ControllChar가 컴포넌트에 붙어 있으므로, Ray로 체크되는걸 방지한다.
                kScrGoblin.m_iSeq = iSeq;
                kScrGoblin.m_iCharNum = 0;
                kScrGoblin.m_iCurHP = iCurHP;
                kScrGoblin.m_iCurExp = 0;
                kScrGoblin.m_iRuinsNum1Base = iRuinsNum;
                kScrGoblin.m_iDepth1Base = iDepth;
                kScrGoblin.m_iPosSlot = iSeq;
                kOwner.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

                // A negative depth is replaced by the centre floor after naming. The object name
                // keeps the negative value, while AddWorker stores the resolved floor.
                if (iDepth < 0) {
                    iDepth = AGameMain.instance.GetCenterFloor();
                }
                // AddWorker returns true even when the floor is missing, so the white blink always
                // plays.
                if (AddWorker(pkChar, kOwner, iCharNum, iCurHP, iCurExp, iRuinsNum, iDepth, fPosX)) {
                    Color kColor = Color.white * 5.0f;
                    AGameMain.instance.Blink(kObjChar, kColor, 0.15f, 1);
                }

                return kOwner;
            }
        case Const.UNIT.eHERO:
            return null;
        case Const.UNIT.eMONSTER:
            return null;
        default:
            return null;
        }
    }

    /// <summary>
    /// Registers the worker only when the floor exists. It moves the owner under the earth object,
    /// resets its work position, links the native pointer and floor, and adds it to the worker
    /// list. With no floor, the object stays unparented and is not added to the worker list.
    /// </summary>
    private bool AddWorker(System.IntPtr pkChar, GameObject kObjChar, int iCharNum, int iCurHP, int iCurExp, int iRuinsNum, int iFloor, float fPosX)
    {
        AFloor kScrFloor = AGameMain.instance.GetRuinsFloor(iRuinsNum, iFloor);
        if (kScrFloor) {
            ACharGoblin kScrGoblin = kObjChar.GetComponent<ACharGoblin>();
            kScrGoblin.m_iCurHP = iCurHP;
            kScrGoblin.m_iCurExp = iCurExp;
            kScrGoblin.m_iDepth1Base = iFloor;
            kObjChar.transform.parent = AGameMain.ms_kObjEarth.transform;
            kScrGoblin.ResetWorkPosition();
            kScrGoblin.SetPtr(pkChar);
            kScrGoblin.SetFloor(iRuinsNum, iFloor);
            m_kListWorker.Add(kObjChar.GetComponent<ACharGoblin>());
        }

        return true;
    }

    /// <summary>
    /// Puts a character at the left end of the movable band. It is zeroed on the floor, reparented
    /// to the ruins root with its world pose kept, then moved by Translate in its own local space
    /// by -5.5 on x and -1.5 on z. It is then activated and blinked red. Returns true either way.
    /// </summary>
    private bool LocateWarrior(GameObject kObjChar, int iRuinsNum, int iFloor)
    {
        AFloor kScrFloor = AGameMain.instance.GetRuinsFloor(iRuinsNum, iFloor);
        if (kScrFloor) {
            kObjChar.transform.parent = kScrFloor.transform;
            Vector3 kPos = Vector3.zero;
            kPos.x = -eMOVABLE_RANGE;
            kPos.z = eDEFAULT_OGRE_Z;
            kObjChar.transform.localPosition = Vector3.zero;
            kObjChar.transform.parent = AGameMain.instance.GetRuinsRoot(iRuinsNum);
            kObjChar.transform.Translate(new Vector3(kPos.x, 0, eDEFAULT_OGRE_Z));
            ACharBase kScrChar = kObjChar.GetComponent<ACharBase>();
            kScrChar.SetFloor(iRuinsNum, iFloor);
            kScrChar.SetActive(true);
            Color kColor = Color.red * 5.0f;
            AGameMain.instance.Blink(kScrChar.gameObject, kColor, 0.15f, 1);
        }
        return true;
    }

    public void RefreshCharListUI(AFloor kScrFloor)
    {
    }
}
