/// <summary>
/// A view bound to one data item: SetData binds it, UnsetData releases it, CompareData tells
/// whether it shows that item.
/// </summary>
public interface IData<T> : IBaseData
{
    void SetData(T data);

    bool CompareData(T data);
}
