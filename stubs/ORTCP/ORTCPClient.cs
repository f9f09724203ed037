// Stand-in for the ORTCP plugin (ORTCPClient, ITransportNetwork, TransportEventParams): a plain TCP client exchanging UTF-8 lines; events are raised from Update on the main thread.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

public class TransportEventParams
{
    public ITransportNetwork transport;
    public string message;
    public int id;
}

public interface ITransportNetwork
{
    event Action<TransportEventParams> OnClientConnect;
    event Action<TransportEventParams> OnClientConnectionRefused;
    event Action<TransportEventParams> OnClientDisconnect;
    event Action<TransportEventParams> OnDataReceived;

    bool socketConnectionActive { get; set; }
    bool HasError { get; set; }
    SocketError SockError { get; }
    string hostname { get; }
    int port { get; }
    string Ping { get; }

    void Connect(string hostname, int port);
    void Disconnect();
    void Send(string message);
}

public class ORTCPClient : MonoBehaviour, ITransportNetwork
{
    private const float ReconnectDelay = 2f;

    private enum Kind { Connect, Refused, Disconnect, Data }

    private readonly ConcurrentQueue<Tuple<Kind, string, TcpClient>> events = new ConcurrentQueue<Tuple<Kind, string, TcpClient>>();
    private readonly object sync = new object();
    private TcpClient client;
    private StreamWriter writer;
    private int connectionId;
    private float reconnectAt = -1f;

    public bool autoConnectOnDisconnect;
    public bool autoConnectOnConnectionRefused;

    public event Action<TransportEventParams> OnClientConnect;
    public event Action<TransportEventParams> OnClientConnectionRefused;
    public event Action<TransportEventParams> OnClientDisconnect;
    public event Action<TransportEventParams> OnDataReceived;

    public bool socketConnectionActive { get; set; }
    public bool HasError { get; set; }
    public SocketError SockError { get; private set; }
    public string hostname { get; private set; }
    public int port { get; private set; }

    /// <summary>The heartbeat line sent to the server.</summary>
    public string Ping
    {
        get { return "p"; }
    }

    public void Connect(string hostname, int port)
    {
        this.hostname = hostname;
        this.port = port;
        reconnectAt = -1f;
        TcpClient c = new TcpClient();
        TcpClient old;
        lock (sync)
        {
            old = client;
            client = c;
            writer = null;
        }
        if (old != null)
        {
            old.Close();
        }
        Task.Run(() => Run(c, hostname, port));
    }

    private async Task Run(TcpClient c, string host, int p)
    {
        try
        {
            await c.ConnectAsync(host, p).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            SocketException se = e as SocketException;
            SockError = se != null ? se.SocketErrorCode : SocketError.SocketError;
            HasError = true;
            events.Enqueue(Tuple.Create(Kind.Refused, e.Message, c));
            return;
        }
        NetworkStream stream = c.GetStream();
        lock (sync)
        {
            if (client != c)
            {
                c.Close();
                return;
            }
            writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
        }
        events.Enqueue(Tuple.Create(Kind.Connect, host + ":" + p, c));
        string reason = "closed by server";
        try
        {
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            string line;
            while ((line = await reader.ReadLineAsync().ConfigureAwait(false)) != null)
            {
                events.Enqueue(Tuple.Create(Kind.Data, line, c));
            }
        }
        catch (Exception e)
        {
            reason = e.Message;
        }
        events.Enqueue(Tuple.Create(Kind.Disconnect, reason, c));
    }

    public void Disconnect()
    {
        TcpClient c;
        bool connected;
        lock (sync)
        {
            c = client;
            connected = writer != null;
            client = null;
            writer = null;
        }
        if (c != null)
        {
            c.Close();
        }
        if (connected)
        {
            // Queued without a client: the one report of a disconnect the caller asked for.
            events.Enqueue(Tuple.Create(Kind.Disconnect, "closed by client", (TcpClient)null));
        }
    }

    public void Send(string message)
    {
        lock (sync)
        {
            if (writer == null)
            {
                Debug.LogWarning("ORTCPClient: not connected, dropped " + message);
                return;
            }
            try
            {
                writer.WriteLine(message);
            }
            catch (Exception e)
            {
                SockError = SocketError.ConnectionReset;
                HasError = true;
                Debug.LogWarning("ORTCPClient: send failed: " + e.Message);
            }
        }
    }

    private void Update()
    {
        Tuple<Kind, string, TcpClient> e;
        while (events.TryDequeue(out e))
        {
            if (e.Item3 != null)
            {
                lock (sync)
                {
                    // Late reports of a connection already replaced or closed are dropped.
                    if (client != e.Item3)
                    {
                        continue;
                    }
                    if (e.Item1 == Kind.Refused || e.Item1 == Kind.Disconnect)
                    {
                        client = null;
                        writer = null;
                    }
                }
            }
            if (e.Item1 == Kind.Connect)
            {
                connectionId++;
            }
            TransportEventParams p = new TransportEventParams { transport = this, message = e.Item2, id = connectionId };
            Action<TransportEventParams> handler = e.Item1 == Kind.Connect ? OnClientConnect
                : e.Item1 == Kind.Refused ? OnClientConnectionRefused
                : e.Item1 == Kind.Disconnect ? OnClientDisconnect : OnDataReceived;
            if (handler != null)
            {
                handler(p);
            }
            if ((e.Item1 == Kind.Refused && autoConnectOnConnectionRefused) || (e.Item1 == Kind.Disconnect && autoConnectOnDisconnect))
            {
                reconnectAt = Time.time + ReconnectDelay;
            }
        }
        if (reconnectAt >= 0f && Time.time >= reconnectAt)
        {
            reconnectAt = -1f;
            Connect(hostname, port);
        }
    }

    private void OnDestroy()
    {
        Disconnect();
    }
}
