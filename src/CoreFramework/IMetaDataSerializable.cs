namespace CoreFramework
{
    /// <summary>
    /// An item of metadata, known by its id.
    /// </summary>
    public interface IMetaDataSerializable : Json.ISerializable
    {
        string m_id { get; set; }
    }
}
