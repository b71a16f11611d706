/*
 * Resizes a box sprite to the label's current size plus fixed padding.
 */
using UnityEngine;

public class ATextBoxScale : MonoBehaviour {

    public UISprite m_kSptBox;
    public UILabel m_kLabelText;

    void TextBoxScaleUpdate()
    {
        // For example, a 120×40 label gives a 150×55 box.
        m_kSptBox.width = (int)m_kLabelText.localSize.x + 30;
        m_kSptBox.height = (int)m_kLabelText.localSize.y + 15;
    }
}
