// Stand-in for Photon's listener interface, operation response, event data and enums.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public interface IPhotonPeerListener
    {
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters;
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;
    }

    public enum StatusCode
    {
        Connect,
        Disconnect,
        TimeoutDisconnect,
        DisconnectByServer,
        DisconnectByServerUserLimit,
        DisconnectByServerLogic
    }

    public enum ConnectionProtocol : byte
    {
        Tcp
    }

    /// <summary>
    /// This enum is empty here, while Photon's DebugLevel has members from OFF through ALL.
    /// </summary>
    public enum DebugLevel : byte
    {
    }
}
