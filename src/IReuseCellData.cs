/// <summary>
/// Data of one row of a reused scroll view; a UIReuseScrollViewCell binds itself to it in UpdateData.
/// </summary>
public interface IReuseCellData
{
}
