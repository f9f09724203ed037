// Stand-in for Photon's PhotonPeer: a TCP connection carrying operations and events in our own framing
// (Protocol.cs); what arrives is queued and handed to the listener by Service on the caller's thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
    public class PhotonPeer
    {
        private class Connection
        {
            public readonly TcpClient Tcp = new TcpClient();
            public volatile bool Open;
            public volatile bool Closed;
        }

        private readonly IPhotonPeerListener listener;
        // Each item is (connection it came from, or null for a local event; StatusCode or Message).
        private readonly ConcurrentQueue<KeyValuePair<Connection, object>> inbox = new ConcurrentQueue<KeyValuePair<Connection, object>>();
        private Connection current;

        /// <summary>
        /// protocolType is ignored, so the connection is always TCP, whereas Photon's peer uses it
        /// to choose between UDP, TCP and WebSockets.
        /// </summary>
        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            this.listener = listener;
        }

        // serverAddress is "host:port"; the connection is made in the background and reported by Service.
        public bool Connect(string serverAddress, string applicationName)
        {
            // applicationName is never used, whereas Photon's peer sends it so the server can pick
            // the application to run.
            if (current != null)
            {
                return false;
            }
            int colon = serverAddress.LastIndexOf(':');
            string host = serverAddress.Substring(0, colon);
            int port = int.Parse(serverAddress.Substring(colon + 1));
            Connection connection = new Connection();
            current = connection;
            Thread reader = new Thread(() => Receive(connection, host, port));
            reader.IsBackground = true;
            reader.Start();
            return true;
        }

        public void Disconnect()
        {
            if (current == null)
            {
                return;
            }
            current.Closed = true;
            current.Tcp.Close();
            current = null;
            inbox.Enqueue(new KeyValuePair<Connection, object>(null, StatusCode.Disconnect));
        }

        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            if (current == null || !current.Open)
            {
                return false;
            }
            Message message = new Message();
            message.Kind = MessageKind.Request;
            message.Code = customOpCode;
            message.Parameters = customOpParameters;
            try
            {
                // The request is written to the socket at once, whereas Photon's peer queues it
                // until Service or SendOutgoingCommands sends it.
                Protocol.Write(current.Tcp.GetStream(), message);
                return true;
            }
            catch (Exception)
            {
                // The reader notices the broken connection and reports it.
                return false;
            }
        }

        // Hands everything that has arrived so far to the listener; items of a connection that was
        // closed meanwhile are dropped.
        public void Service()
        {
            // Only incoming items are handled here: no outgoing queue is flushed and no timeout is
            // checked, so TimeoutDisconnect is never reported, unlike in Photon's Service.
            int count = inbox.Count;
            KeyValuePair<Connection, object> item;
            while (count-- > 0 && inbox.TryDequeue(out item))
            {
                if (item.Key != null && item.Key != current)
                {
                    continue;
                }
                if (item.Value is StatusCode)
                {
                    StatusCode status = (StatusCode)item.Value;
                    if (item.Key != null && status != StatusCode.Connect)
                    {
                        current = null;
                    }
                    listener.OnStatusChanged(status);
                    continue;
                }
                Message message = (Message)item.Value;
                if (message.Kind == MessageKind.Event)
                {
                    EventData data = new EventData();
                    data.Code = message.Code;
                    data.Parameters = message.Parameters;
                    listener.OnEvent(data);
                }
                else
                {
                    OperationResponse response = new OperationResponse();
                    response.OperationCode = message.Code;
                    response.ReturnCode = message.ReturnCode;
                    response.DebugMessage = message.DebugMessage;
                    response.Parameters = message.Parameters;
                    listener.OnOperationResponse(response);
                }
            }
        }

        private void Receive(Connection connection, string host, int port)
        {
            try
            {
                connection.Tcp.NoDelay = true;
                connection.Tcp.Connect(host, port);
                connection.Open = true;
            }
            catch (Exception)
            {
                if (!connection.Closed)
                {
                    inbox.Enqueue(new KeyValuePair<Connection, object>(connection, StatusCode.Disconnect));
                }
                return;
            }
            inbox.Enqueue(new KeyValuePair<Connection, object>(connection, StatusCode.Connect));
            try
            {
                Message message;
                while ((message = Protocol.Read(connection.Tcp.GetStream())) != null)
                {
                    inbox.Enqueue(new KeyValuePair<Connection, object>(connection, message));
                }
            }
            catch (Exception)
            {
            }
            if (!connection.Closed)
            {
                inbox.Enqueue(new KeyValuePair<Connection, object>(connection, StatusCode.DisconnectByServer));
            }
        }
    }
}
