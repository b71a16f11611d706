/*
 * Declares a delegate type for callbacks taking no arguments, returning nothing.
 */
namespace UnionAssets.FLE
{
    public delegate void EventHandlerFunction();
}
