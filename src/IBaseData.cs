/// <summary>
/// A view whose data can be released without knowing its type.
/// </summary>
public interface IBaseData
{
    void UnsetData();
}
