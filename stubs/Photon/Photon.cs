// Stands in for the Photon client library's base types (ExitGames.Client.Photon): peer settings,
// status codes, operation responses, events and the Hashtable.
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte { Udp = 0 }

    public enum StatusCode
    {
        ExceptionOnConnect = 1023,
        Disconnect = 1025,
        Exception = 1026,
        TimeoutDisconnect = 1040,
        DisconnectByServer = 1041,
    }

    public class PhotonPeer
    {
        /// <summary>
        /// These settings are only stored here; the real peer uses them to control resends of
        /// reliable commands.
        /// </summary>
        public byte QuickResendAttempts { get; set; }
        public int SentCountAllowance { get; set; }
    }

    public class Hashtable : Dictionary<object, object> { }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public string ToStringFull()
        {
            return "OperationResponse " + OperationCode + ": ReturnCode: " + ReturnCode + " (" + DebugMessage + "). Parameters: {"
                + string.Join(", ", Parameters.Select(p => p.Key + ":" + p.Value)) + "}";
        }
    }

    public class EventData
    {
        public byte Code;

        public override string ToString() { return "Event " + Code; }
    }
}
