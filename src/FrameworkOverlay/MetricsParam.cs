/*
 * Lets metrics calls pass a key with a string, int, long, float or double value as one parameter
 * type, with one constructor per value type.
 */
namespace FrameworkOverlay
{
    public sealed class MetricsParam
    {
        public MetricsParam(string key, string value)
        {

        }

        public MetricsParam(string key, int value)
        {

        }

        public MetricsParam(string key, long value)
        {

        }

        public MetricsParam(string key, float value)
        {

        }

        public MetricsParam(string key, double value)
        {

        }
    }
}
