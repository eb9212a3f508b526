namespace CoreFramework.Json
{
    /// <summary>
    /// An object kept as JSON data: Serialize gives a JSON value (a dictionary, list or
    /// primitive), Deserialize takes one back.
    /// </summary>
    public interface ISerializable
    {
        object Serialize();

        void Deserialize(object data);
    }
}
