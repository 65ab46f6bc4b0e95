/// <summary>
/// A pagination item whose start, end, previous, next and ellipsis labels come from the locale
/// manager's search texts. Each label is looked up again on every property read rather than cached,
/// and is cast to string.
/// </summary>
public class UIManPaginationItem : UIPaginationItem
{
    protected override string StartText
    {
        get { return (string) LocaleManager.GetInstance().GetText("search_start"); }
    }

    protected override string EndText
    {
        get { return (string) LocaleManager.GetInstance().GetText("search_end"); }
    }

    protected override string PreviousText
    {
        get { return (string) LocaleManager.GetInstance().GetText("search_previous"); }
    }

    protected override string NextText
    {
        get { return (string) LocaleManager.GetInstance().GetText("search_next"); }
    }

    protected override string EllipseText
    {
        get { return (string) LocaleManager.GetInstance().GetText("search_ellipse"); }
    }
}
