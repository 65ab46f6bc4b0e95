/// <summary>
/// The header's containers by index (UIHeader.SetContainer): the one with the navigator is shown
/// at start, the other while the web view covers the navigator.
/// </summary>
public static class Container
{
    public const int NavigatorVisible = 0;
    public const int NavigatorHidden = 1;
}
