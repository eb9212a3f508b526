using System.Collections.Generic;

namespace CoreFramework.Json
{
    /// <summary>
    /// A JSON object.
    /// </summary>
    public class JsonDictionary : Dictionary<string, object>
    {
    }
}
