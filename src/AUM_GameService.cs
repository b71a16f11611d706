/*
 * Bridges the game to the platform game service for leaderboards and achievements. The logged-in
 * flag persists in PlayerPrefs under "GS_LOGIN", so Start reconnects automatically only if the
 * player was signed in before. Requests made while disconnected take two paths: Show calls store a
 * pending action and connect, which OnPlayerConnected later runs, and leaderboard scores are
 * cached per board and submitted by UpdateRecord once connected. Other queries return defaults
 * while disconnected. On connection a cloud-save object is created and started if none exists.
 */
using UnionAssets.FLE;

using UnityEngine;

public class AUM_GameService {
    public static AUM_GameService instance = null;

    /// <summary>
    /// These values index both m_stLeaderBoardIds and m_kBoardScores, so the four entries must stay
    /// in step.
    /// </summary>
    public enum eLeaderBoard : int {
            eLB_SCORE = 0,
        eLB_HUNTER,
        eLB_GOLD,
        eLB_OIL
    }

    enum eNext : int {
        none = 0,
        show_achievement,
        show_leaderboards
    }
    /// <summary>
    /// Set by a Show call that had to connect first. OnPlayerConnected runs it once and resets it,
    /// and a disconnect drops it.
    /// </summary>
    eNext   m_eNextAction   = eNext.none;

    struct tagScore {
        public bool m_bUpdate;
        public long m_lScore;
        public long m_lRank;
    }

    //변수
    int             m_iLoggedIn     = 0;

    // 리더보드를 등록하는 곳
    string[] m_stLeaderBoardIds = {
        "lb_01", //eLB_SCORE               = 0, 
		"lb_02", //eLB_HUNTER              = 1, 
		"lb_03", //eLB_GOLD                = 2, 
		"lb_04",    //eLB_OIL                = 3, 
	};
    /// <summary>
    /// One pending score per board; m_bUpdate marks a score that could not be submitted while
    /// offline.
    /// </summary>
    tagScore[]      m_kBoardScores  = new tagScore[4];

    public void Awake() {
        m_iLoggedIn = PlayerPrefs.GetInt("GS_LOGIN");

        instance = this;
    }

    public void Start() {
        for(int i=0 ; i<m_kBoardScores.Length ; ++i) {
            m_kBoardScores[i].m_bUpdate = false;
            m_kBoardScores[i].m_lScore  = 0;
            m_kBoardScores[i].m_lRank   = -1;
        }

        UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
        UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;

        if(m_iLoggedIn != 0) {
            m_eNextAction = eNext.none;
        }
        AutoConnect();
    }

    public void OnDestroy() {
        PlayerPrefs.SetInt("GS_LOGIN", m_iLoggedIn);
        PlayerPrefs.Save();

        if(AGoogleCloudSave.instance != null) {
            AGoogleCloudSave.instance.OnDestroy();
        }
    }

    void AutoConnect() {
        if(m_iLoggedIn != 0) {//로그여부가 0이 아니라면
            Connect();
        }
    }

    public void Connect() {
        // Prevents a second connect while one is already in progress or complete.
        switch(SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate) {
        case UM_ConnectionState.CONNECTING:
        case UM_ConnectionState.CONNECTED:
            break;
        default:
            Debug.Log("Connecting To Game Service");

            SA_Singleton<UM_GameServiceManager>.instance.Connect();
            break;
        }

        // Handles an already-connected service, where no connected event would fire.
        // OnPlayerConnected runs directly, including the pending action and the score flush.
        if(SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
            OnPlayerConnected();
        }
    }

    public void Disconnect() {
        SA_Singleton<UM_GameServiceManager>.instance.Disconnect();
    }

    void UpdateRecord() {
        if(null != AGameMain.instance) {
            AGameMain.instance.UpdateGameServiceAchievement();
        }

        for(int i=0; i<m_kBoardScores.Length; ++i) {
            if(m_kBoardScores[i].m_bUpdate) {
                UpdateLeaderBoard(i, m_kBoardScores[i].m_lScore);
            }
        }
    }

    void OnPlayerConnected() {
        Debug.Log("Player Connected");

        m_iLoggedIn = 1;
        // Scores cached while offline are flushed before the pending UI action is handled.
        UpdateRecord();

        switch(m_eNextAction) {
        case eNext.show_achievement:
            ShowAchievement();
            break;
        case eNext.show_leaderboards:
            ShowLeaderBoards();
            break;
        }
        m_eNextAction = eNext.none;

        // Saved at once rather than only in OnDestroy, so the next launch's AutoConnect sees the
        // sign-in.
        PlayerPrefs.SetInt("GS_LOGIN", m_iLoggedIn);
        PlayerPrefs.Save();

        if(AGoogleCloudSave.instance == null) {
            AGoogleCloudSave kCloud = new AGoogleCloudSave();
            kCloud.Awake();
            kCloud.Start();
        }
    }

    void OnPlayerDisconnected() {
        // With the flag cleared, later launches will not auto-connect until the player connects
        // again through Connect or a Show call.
        m_iLoggedIn = 0;
        m_eNextAction = eNext.none;

        PlayerPrefs.SetInt("GS_LOGIN", m_iLoggedIn);
        PlayerPrefs.Save();

        Debug.Log("Player Disconnected");
    }

    //Leader Boards
    public void ShowLeaderBoards() {
        if(SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate != UM_ConnectionState.CONNECTED) {
            m_eNextAction = eNext.show_leaderboards;
            Connect();//리더보드 보여주지말고 커넥션만해줌
            return;
        }

        SA_Singleton<UM_GameServiceManager>.instance.ShowLeaderBoardsUI();
    }

    public void ShowLeaderBoard(int iBoardNum) {
        if(SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate != UM_ConnectionState.CONNECTED) {
            return;
        }

        SA_Singleton<UM_GameServiceManager>.instance.ShowLeaderBoardUI(m_stLeaderBoardIds[iBoardNum]);
    }

    public void UpdateLeaderBoard(int iBoardNum, long biScore) {
        if(SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate != UM_ConnectionState.CONNECTED) {
            // Offline, only the latest score per board is kept: submitting 500 and then 300 before
            // connecting sends only 300.
            m_kBoardScores[iBoardNum].m_bUpdate = true;
            m_kBoardScores[iBoardNum].m_lScore  = biScore;
            return;
        }

        if(iBoardNum >= m_stLeaderBoardIds.Length) {
            return;
        }

        // The flag is cleared before submission, so a cached score is sent at most once.
        m_kBoardScores[iBoardNum].m_bUpdate = false;

        SA_Singleton<UM_GameServiceManager>.instance.SubmitScore(m_stLeaderBoardIds[iBoardNum], biScore);
    }

    public long GetLeaderBoardScore(int iBoardNum) {
        if(SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate != UM_ConnectionState.CONNECTED) {
            return 0;
        }

        if(iBoardNum >= m_stLeaderBoardIds.Length) {
            return 0;
        }

        return SA_Singleton<UM_GameServiceManager>.instance.GetCurrentPlayerScore(m_stLeaderBoardIds[iBoardNum]);
    }

    public long GetLeaderBoardRank(int iBoardNum) {
        if(SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate != UM_ConnectionState.CONNECTED) {
            // -1 means no rank, matching the initial rank value Start writes into the cache.
            return -1;
        }

        if(iBoardNum >= m_stLeaderBoardIds.Length) {
            return -1;
        }

        return SA_Singleton<UM_GameServiceManager>.instance.GetCurrentPlayerRank(m_stLeaderBoardIds[iBoardNum]);
    }

    //업적, 미션, 도전과제
    public void ShowAchievement() {
        if(SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate != UM_ConnectionState.CONNECTED) {//커넥션되지않았으면 커넥션먼저시킨다
            m_eNextAction = eNext.show_achievement;
            Connect();
            return;
        }
        if(null != AGameMain.instance) {
            // The game's achievement update runs before the achievements UI opens.
            AGameMain.instance.UpdateGameServiceAchievement();
        }

        SA_Singleton<UM_GameServiceManager>.instance.ShowAchievementsUI();//업적보기창을 띄워줌.
    }

    public float GetAchievementProgress(string stID) {
        if(SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate != UM_ConnectionState.CONNECTED) {
            return 0;
        }

        return SA_Singleton<UM_GameServiceManager>.instance.GetAchievementProgress(stID);
    }

    public void IncrementAchievement(string stID, float fStepRate) {
        if(SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate != UM_ConnectionState.CONNECTED) {
            return;
        }


        SA_Singleton<UM_GameServiceManager>.instance.IncrementAchievement(stID, fStepRate);
    }

    public void UnlockAchivement(string stID) {
        if(SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate != UM_ConnectionState.CONNECTED) {
            return;
        }


        SA_Singleton<UM_GameServiceManager>.instance.UnlockAchievement(stID);
    }
}
