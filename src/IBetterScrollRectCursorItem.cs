/// <summary>
/// A scroll cursor carrying one data item.
/// </summary>
public interface IBetterScrollRectCursorItem<T>
{
    T Data { get; }

    void SetData(T data);

    bool CompareData(T data);
}
