/*
 * Each method forwards unchanged to the matching JsonWrapper conversion, so it gives the same
 * results. Because they extend object, they can be chained on any value read from a JSON tree.
 */
using System.Collections.Generic;

namespace CoreFramework.Json
{
    /// <summary>
    /// The JsonWrapper conversions, called on the value.
    /// </summary>
    public static class JsonExtensions
    {
        public static int AsInt(this object data)
        {
            return JsonWrapper.AsInt(data);
        }

        public static string AsString(this object data)
        {
            return JsonWrapper.AsString(data);
        }

        public static Dictionary<string, object> AsDictionary(this object data, bool allowNull = false)
        {
            return JsonWrapper.AsDictionary(data, allowNull);
        }
    }
}
