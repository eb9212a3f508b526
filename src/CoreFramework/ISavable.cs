namespace CoreFramework
{
    /// <summary>
    /// An object kept on the device: see RegisterCaching and Save.
    /// </summary>
    public interface ISavable : Json.ISerializable
    {
    }
}
