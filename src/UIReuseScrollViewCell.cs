/*
 * Abstract MonoBehaviour base whose subclasses update themselves from IReuseCellData.
 */
using UnityEngine;

public abstract class UIReuseScrollViewCell : MonoBehaviour
{
    public abstract void UpdateData(IReuseCellData CellData);
}
