/*
 * Component holding a ruins number and a floor number per object.
 */
using UnityEngine;

public class ATombStone : MonoBehaviour
{
    public int m_iRuinsNum = 0;
    public int m_iFloorNum = 0;
}
