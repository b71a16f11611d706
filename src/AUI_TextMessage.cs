/*
 * Floating popups that show a resource icon and text and drift upward by tween. Each
 * SetScrollMessage call adds the instance to a shared static list and bumps a shared counter, and
 * each instance removes itself 0.1 seconds later through CountReset. When a message is the only
 * one in the list, the counter and base position reset, so messages shown within that window stack
 * in 50-unit steps above the first, wrapping after five. Money and the two resource icons also
 * replay the scale tween on the matching top-bar icon. OnFinished destroys the popup a second
 * later.
 */
using UnityEngine;
using System.Collections.Generic;

public class AUI_TextMessage : MonoBehaviour {
    /// <summary>
    /// Shared by all popups: holds those shown within the last 0.1 seconds, which is how a burst of
    /// messages is detected.
    /// </summary>
    public static List<AUI_TextMessage> m_kList = new List<AUI_TextMessage>();
    public static int ms_iCount;
    public static float ms_fXPos;
    public static float ms_fYPos;
    public static Vector2 kTouchPos;

    TweenScale tweenscale;

    // Use this for initialization
    void Start () {
        
    }

    public void SetScrollMessage(int iIconIndex, string stMessage) {
        //터치 or 마우스 입력시 텍스트메시지 그위치에서 뜨도록(월드좌표로 변환 후 뷰포트 좌표로 계산 해서 1)
        kTouchPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
        // The mouse position becomes a viewport fraction, then coordinates in the 720x1280 design
        // space centred on the origin; this is the base for the first message of a burst.
        kTouchPos = Convert2DScreenPointToWorldPoint(kTouchPos);

        m_kList.Add(this);
        ms_iCount++;

        UISprite    kSpr = GetComponentInChildren<UISprite>();
        UILabel     kLbl = GetComponentInChildren<UILabel>();
        TweenPosition kTweenPosition = GetComponent<TweenPosition>();

        Invoke("CountReset", 0.1f);

        if(m_kList.Count == 1) {
            ms_iCount = 0;

            ms_fXPos = kTouchPos.x - 20f;
            ms_fYPos = kTouchPos.y + 100f;
        }

        // Start and end differ only by 50 in y. For example, base y 300 with counter 7 gives 7 % 5
        // = 2, so the tween runs from y 400 to y 450.
        kTweenPosition.from = new Vector3(ms_fXPos, ms_fYPos + (ms_iCount%5) * 50, 1f);
        kTweenPosition.to = new Vector3(ms_fXPos, ms_fYPos + 50f + (ms_iCount%5) * 50, 1f);

        kSpr.spriteName = AResManager.GetResourceIcon(iIconIndex);

        switch(kSpr.spriteName) {
        case "money":
            tweenscale = AUI_Game.instance.m_kUI_Top.m_kSptRes[0].gameObject.GetComponent<TweenScale>();
            tweenscale.ResetToBeginning();
            tweenscale.Play();
            break;
        case "resource_0":
            tweenscale = AUI_Game.instance.m_kUI_Top.m_kSptRes[1].gameObject.GetComponent<TweenScale>();
            tweenscale.ResetToBeginning();
            tweenscale.Play();
            break;
        case "resource_1":
            tweenscale = AUI_Game.instance.m_kUI_Top.m_kSptRes[2].gameObject.GetComponent<TweenScale>();
            tweenscale.ResetToBeginning();
            tweenscale.Play();
            break;
        }
        kLbl.text = stMessage;
    }

    // 모든 재화에 대한 메시지 팝업
    public void SetScrollMessage(int iIconIndex, string stMessage, bool flagAllRes) {
        m_kList.Add(this);
        ms_iCount++;
        UISprite    kSpr = GetComponentInChildren<UISprite>();
        UILabel     kLbl = GetComponentInChildren<UILabel>();
        TweenPosition kTweenPosition = GetComponent<TweenPosition>();

        Invoke("CountReset", 0.1f);

        if(m_kList.Count == 1) {
            ms_iCount = 0;
            // This variant uses the fixed base (-20, 360) in design units rather than the touch
            // position.
            ms_fXPos = -20f;
            ms_fYPos = 360f;
        }

        kTweenPosition.from = new Vector3(ms_fXPos, ms_fYPos + (ms_iCount%5) * 50, 1f);
        kTweenPosition.to = new Vector3(ms_fXPos, ms_fYPos + 50f + (ms_iCount%5) * 50, 1f);

        kSpr.spriteName = AResManager.GetResourceIcon(iIconIndex);

        switch(kSpr.spriteName) {
        case "money":
            tweenscale = AUI_Game.instance.m_kUI_Top.m_kSptRes[0].gameObject.GetComponent<TweenScale>();
            tweenscale.ResetToBeginning();
            tweenscale.Play();
            break;
        case "resource_0":
            tweenscale = AUI_Game.instance.m_kUI_Top.m_kSptRes[1].gameObject.GetComponent<TweenScale>();
            tweenscale.ResetToBeginning();
            tweenscale.Play();
            break;
        case "resource_1":
            tweenscale = AUI_Game.instance.m_kUI_Top.m_kSptRes[2].gameObject.GetComponent<TweenScale>();
            tweenscale.ResetToBeginning();
            tweenscale.Play();
            break;
        }
        kLbl.text = stMessage;
    }

    public void CountReset() {
        m_kList.Remove(this);
    }

    public void OnFinished() {
        Destroy(gameObject, 1f);
    }

    // NGUI - 터치 좌표를 월드좌표로 변경해서 계산할 수 있도록 만드는 것(1)  //720 , 1280기준
    public static Vector2 Convert2DScreenPointToWorldPoint(Vector2 srcPos) {
        float   fDesignedWidth      = 720f;
        float   fDesignedHeight     = 1280f;

        // E.g. viewport (0.5, 0.75) maps to (0, 320): 0.5*720-360 = 0 and 0.75*1280-640 = 320.
        float   fX = srcPos.x * fDesignedWidth - (fDesignedWidth /2);
        float   fY = srcPos.y * fDesignedHeight - (fDesignedHeight /2);

        return new Vector2(fX, fY);
    }
}
