/// <summary>
/// An object told when its pool first sets it aside, lends it and takes it back.
/// </summary>
public interface IPooleableItem
{
    void OnInitialized();

    void OnRetrieved();

    void OnReturned();
}
