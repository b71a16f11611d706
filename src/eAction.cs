/// <summary>
/// Actions that outside services ask of the game core; addKingdomPoint adds to a resource, as
/// Const.ACTION.eADD_RESOURCE does.
/// </summary>
public enum eAction
{
	addKingdomPoint = Const.ACTION.eADD_RESOURCE,
}
