/// <summary>
/// An item whose current gesture can be called off.
/// </summary>
public interface ICancelableItem
{
    bool Canceled { get; set; }
}
