/// <summary>
/// Which resource an outside service's points are added to: tapjoy points become cash.
/// </summary>
public enum eKingdomPoint
{
	tapjoy = ANativePlugIn.eCASH,
}
