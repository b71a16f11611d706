/*
 * While enabled, this sets its GameObject as UICamera's fall-through target, so presses and clicks
 * that no other widget takes arrive here and are logged with their touch ID.
 */
using UnityEngine;

public class NGUIFallThroughCatcher : MonoBehaviour
{
    private void OnEnable()
    {
        UICamera.fallThrough = gameObject;
    }
    
    private void OnDisable()
    {
        UICamera.fallThrough = null;
    }

    private void OnPress(bool pressed)
    {
        Debug.Log("OnPress(" + UICamera.currentTouchID + ") : " + pressed);
        // On release, this also logs the object the touch reports as current, if there is one.
        if (!pressed && (bool)UICamera.currentTouch.current)
            Debug.Log("PullHover : " + UICamera.currentTouch.current.name);
    }

    private void OnClick()
    {
        Debug.Log("OnClick(" + UICamera.currentTouchID + ") : ");
    }
}
