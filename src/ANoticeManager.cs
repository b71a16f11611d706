/// <summary>
/// Notice kinds shared by the windows: Haste_To is tagUI_Notice's type for finishing an unlock
/// early, Money the type tagWND_Resles hands back when resources bought with cash should retry an
/// unlock.
/// </summary>
public class ANoticeManager
{
	public enum eUnit
	{
		Haste_To	= 2,
		Money		= 3,
	}
}
