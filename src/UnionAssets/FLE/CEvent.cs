/*
 * Declares a delegate type for callbacks that receive a CEvent.
 */
namespace UnionAssets.FLE
{
    public delegate void DataEventHandlerFunction(CEvent e);
}
