/// <summary>
/// A store item ID and its unsigned price.
/// </summary>
public class StoreBundle
{
    public string itemId;
    public uint cost;
}
