using UnityEngine;

public class AAdjustTextBox : MonoBehaviour 
{
    /// <summary>
    /// If unset or destroyed, the next Update destroys this object; otherwise its world x and y
    /// become this local position.
    /// </summary>
    public Transform m_kTransform = null;
    /// <summary>
    /// Hidden four seconds after StartInvoke, so it must be assigned by then.
    /// </summary>
    public GameObject m_kObjUIRoot_TB = null;

    //----------------------------------------------------------------------------------
    public AAdjustTextBox()
    {
    }

    //----------------------------------------------------------------------------------
    public void StartInvoke()
    {
        // 말풍선은 invoke에 등장한 후 4초뒤에 비활성화된다.
        Invoke("ActiveFalseTextBox", 4.0f); 
    }

    //----------------------------------------------------------------------------------
    void ActiveFalseTextBox()
    {
        // StartInvoke calls this by name, so renaming it silently stops the four-second hide.
        m_kObjUIRoot_TB.SetActive(false); 
    }

    //----------------------------------------------------------------------------------
    void Update()
    {
        // 말풍선에 등장 오브젝트가 셋팅되지 않은상태면 말풍선을 삭제한다
        if (null != m_kTransform )
        {
            // 포지션을 설정하고
            transform.localPosition = new Vector3 (m_kTransform.position.x, m_kTransform.position.y, 0.0f);
        }
        else
        {
            // TB 인 경우 UIRoot 를 삭제해야 하므로 this 호출 하지 않음
            Destroy(this.gameObject); 
        }
    }

} // public class AAdjustTextBox : MonoBehaviour 
