/// <summary>
/// Which resource an outside service's points are added to: tapjoy points become cash (index 3).
/// </summary>
public enum eKingdomPoint
{
	tapjoy = 3,
}
