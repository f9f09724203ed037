/*
 * Connects a socket transport to the game logic. It subscribes to the transport's connect, refuse,
 * disconnect and data events, splits each incoming pipe-delimited message on its first field, and
 * either raises OnResult events or queues the raw line on MainGameController queues. Socket
 * callbacks mostly set flags, and Update turns those into events. Update also runs the ping
 * counter and idle timeout, and sends at most one queued outgoing request per frame. Outgoing game
 * commands carry an increasing outId, while incoming step commands carry an id checked against
 * lastIdCmd so gaps and repeats can be detected. Init must set mgc before any handler that touches
 * it runs, and NoPing switches the instance into a chat-socket mode with no pings and with
 * auto-reconnect.
 */
using System;
using ru.evrevex.logic;
using ru.evrevex.durak;
using ru.evrevex.utils;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <inheritdoc />
public class SocketMultiplayerController : GameComponentBase, IGameComponent
{  
    private float dTime = 0f;
    /// <summary>
    /// Id of the last in-order step command accepted from the server. -1 means none has been
    /// accepted yet, so the first accepted id is 0.
    /// </summary>
    private int lastIdCmd = -1;
    /// <summary>
    /// Sequence number appended to each outgoing game or end-turn command. ConnectRoom and the
    /// rematch and player-info responses reset it to 0.
    /// </summary>
    private int outId = 0;
    /// <summary>
    /// Number of unanswered pings tolerated before the socket is dropped. SetHeartbeatInterval can
    /// overwrite it.
    /// </summary>
    private byte MaxPongCtr=3;
    /// <summary>
    /// Seconds between pings. SetHeartbeatInterval can overwrite it.
    /// </summary>
    private float pingInterval=3f;
    private int maxSockCount = 3;
    private int socketTryConnectTimeout = 1900 ;

    /// <summary>
    /// Outcome of the current connection attempt. OnConnectRes only takes a result while this is
    /// false, so it must be reset (by MainConnect or a disconnect) before a new result is accepted.
    /// </summary>
    private bool isCnct;
    /// <summary>
    /// One-shot flag set by OnConnectRes. Update consumes it to raise the connect event on the next
    /// frame.
    /// </summary>
    private bool cnctResult;
    /// <summary>
    /// Seconds since the last non-ping message while connected. Update disconnects the game socket
    /// once this reaches 600.
    /// </summary>
    private float timeout=0;
    /// <summary>
    /// Seconds since the last ping was sent or any data arrived.
    /// </summary>
    private float pingTimeout;
    /// <summary>
    /// Pings sent since the last received message. ServerResponse resets it to 0 on any data,
    /// including a "p" ping reply.
    /// </summary>
    private byte pongCtr;

    /// <summary>
    /// True once a second ping in a row has gone out without any reply.
    /// </summary>
    public bool pingMissed;
    /// <summary>
    /// Marks the chat-socket instance. When set, pinging, the idle timeout and the disconnect event
    /// are skipped, and auto-reconnect is enabled in MainConnect.
    /// </summary>
    public bool NoPing;
    /// <summary>
    /// One-shot flag from OnClientDisconnect that Update turns into an EventInternetIsNotAvailable
    /// event.
    /// </summary>
    private bool socketClosed;
    /// <summary>
    /// While true, Update accumulates timeFromLastCmd.
    /// </summary>
    private bool inGame;
    /// <summary>
    /// Seconds since an in-order command 30 or 33 was accepted. EndTurn floors it and sends it with
    /// the turn.
    /// </summary>
    private float timeFromLastCmd = 0f;
    /// <summary>
    /// Timestamp sent with the latest end turn. EndTurnResend reuses it so a resent turn matches
    /// the original.
    /// </summary>
    private int lastTimeStamp = 0;

    private string ip;
    private int port;

    /// <summary>
    /// Must carry a component implementing ITransportNetwork. Start resolves it into socket.
    /// </summary>
    public GameObject transport;
    private MainGameController mgc;

    public ITransportNetwork socket;
    
    /// <summary>
    /// Handlers invoke this without a null check, so a subscriber must be attached before socket
    /// traffic or Update flags can fire.
    /// </summary>
    public override event DLogicEvent OnResult;



    #region States

    private static readonly Dictionary<string, int> errorState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> checkStateConnectStatus = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> checkIdsState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> deleteCmdState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> dropStepState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> checkSetNameState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> checkSelfIdError = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> deleteCmdAllState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> noCheckState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> checkStepState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> lastCmdState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> stopGameState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> checkOtherState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> checkDCState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> checkSetHeartbeatIntervalState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> goIdInvalidState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> opponentNameInvalidState = new Dictionary<string, int>
    {
    };

    private static readonly Dictionary<string, int> responseQueryState = new Dictionary<string, int>
    {
        {"0",-1},   //form_error
        {"1",7},   //STATE_SELFERROR endTurnStatus 
        {"2",2},   //STATE_CHECK_IDS go
        {"4",2},   //STATE_CHECK_IDS move
        {"6",5},   //STATE_CHECK_SETNAME setNick
        {"10",3},   //STATE_DELETE_CMD move_error 
        {"11",3},//STATE_DELETE_CMD cancel
        {"12",3},//STATE_DELETE_CMD cancel_error
        {"14",2},//STATE_CHECK_IDS Rematch
        {"15",6},  //STATE_DELETE_CMD_ALL rematch
        {"17",8},//STATE_NO_CHECK chat
        {"18",8},//STATE_NO_CHECK chat
        {"19",8},//STATE_NO_CHECK chat
        {"20",8},//STATE_NO_CHECK opponentName
        {"23",8},//STATE_NO_CHECK inviteRematch
        {"24",8},//STATE_NO_CHECK errors
        {"27",9},//STATE_CHECK_STEP_ID go_error
        {"29",12},//STATE_CHECK_OTHER reconnect
        {"30",8},//STATE_NO_CHECK getPlayerInfo
        {"32",7},//STATE_SELFERROR endGame
        {"51",6},//STATE_DELETE_CMD_ALL ForceCloseSocket
        {"57",13},//STATE_CHECK_DC
        {"58",13},//STATE_CHECK_DC
        {"59",8},//STATE_NO_CHECK
        {"64",14},//STATE_SET_HEARTBEAT_INTERVAL
        {"65",8},//STATE_NO_CHECK
        {"66",8},//STATE_NO_CHECK
        {"68",8},//STATE_NO_CHECK
        {"69",8},//STATE_NO_CHECK
    };

    private static Dictionary<string, int> extraState1;
    private static Dictionary<string, int> extraState2;
    private static Dictionary<string, int> extraState3;
    private static Dictionary<string, int> extraState4;
    private static Dictionary<string, int> extraState5;

    #endregion



    #region Lifecycle

    /// <summary>
    /// Resolves the transport and registers it globally, keeping any socket already stored there.
    /// The chat branch casts to ORTCPClient, so a NoPing instance needs that transport type.
    /// </summary>
    private void Start()
    {
        socket = transport.GetComponent(typeof(ITransportNetwork)) as ITransportNetwork;
        if (!NoPing)
            StaticHelpers.gameSocket = StaticHelpers.gameSocket ?? socket;
        else
            StaticHelpers.chatSocket = StaticHelpers.chatSocket ?? (ORTCPClient)socket;
        // The handlers are subscribed only here, so socket events arriving before Start are not
        // seen by this component.
        socket.OnClientConnect+= OnClientConnect;
        socket.OnClientConnectionRefused += OnClientConnectionRefused;
        socket.OnClientDisconnect += OnClientDisconnect;
        socket.OnDataReceived += OnDataReceived;
    }

    /// <summary>
    /// The single argument is itself an object array whose first element is the MainGameController,
    /// for example Init(new object[] { mgc }).
    /// </summary>
    public void Init(params object[] args)
    {
        args = (object[])args[0];

        mgc = (MainGameController)args[0];
    }
    #endregion

    #region SocketsHandlers

    public void OnClientConnect(TransportEventParams eventParams)
    {
        Debug.LogError("[" + DateTime.Now.ToLongTimeString() + "]: " + name + " Connected: " + eventParams.transport + " " + eventParams.message);
        // Marks the link live before OnConnectRes runs, so MainConnect treats later calls as
        // already connected.
        socket.socketConnectionActive = true;
        OnConnectRes(new SocketConnectRes(true, 42));
    }

    public void OnClientDisconnect(TransportEventParams eventParams)
    {
        Debug.LogError("[" + DateTime.Now.ToLongTimeString() + "]: " + name + " Disconnected: " + eventParams.transport + " " + eventParams.message);
            socket.socketConnectionActive = false;
        // Only the game socket raises the connection-lost event. A chat socket disconnect is left
        // to its auto-reconnect.
        socketClosed = !NoPing && true;
        // Clearing isCnct lets OnConnectRes accept the outcome of the next connection attempt and
        // stops the idle-timeout count in Update.
        isCnct = false;
        MainSettings.GA.LogScreen("Disconnected: "+ eventParams.message);
        
    }

    public void OnClientConnectionRefused(TransportEventParams eventParams)
    {
        Debug.LogError("[" + DateTime.Now.ToLongTimeString() + "]: " + name + " Connection Refused: " + eventParams.transport + " " + eventParams.message);
        socket.socketConnectionActive = false;
        // Only the game socket reports a refused connection. The chat socket relies on the
        // auto-reconnect flags set in MainConnect.
        if (!NoPing)
        {
            OnConnectRes(new SocketConnectRes(false, 42));
            MainSettings.GA.LogScreen("Connection Refused: " + eventParams.message);
        }
    }

    public void OnDataReceived(TransportEventParams eventParams)
    {
        // Ping replies ("p") and empty messages are not logged, to keep the log readable.
        if (eventParams.message != "p" && eventParams.message.Length>0)
            Debug.LogError("["+DateTime.Now.ToLongTimeString()+"]: " + "Data Received: Id: " + eventParams.id + " Msg: " + eventParams.message);
        // Any incoming data counts as proof that the connection is alive.
        socket.socketConnectionActive = true;
        ServerResponse(eventParams.message);
    }
    #endregion

    #region Update

    /// <summary>
    /// Runs each frame. It turns flags set by socket callbacks into OnResult events once each,
    /// drives the idle timeout and ping counter, and drains one outgoing request.
    /// </summary>
    private void Update()
    {
        if (inGame)
        {
            timeFromLastCmd += Time.deltaTime;
        }

        if (socketClosed)
        {
            socketClosed = false;
            OnResult(this, new LogicEventArgs("EventInternetIsNotAvailable", new object[] { false }));
        }

        if (cnctResult)
        {
            cnctResult = false;
            OnResult(this, new LogicEventArgs("EventOnMainConnect", new object[] { isCnct }));
        }

        // The idle timeout applies only to a connected ORTCPClient game socket. Auto-reconnect is
        // turned off so the disconnect stays in effect before the timeout event is raised.
        if (isCnct && socket.GetType() == typeof(ORTCPClient) && !NoPing)
        {
            timeout += Time.deltaTime;
            
            if (timeout >= 600)
            {
                Debug.LogError("SOCKET TIMEOUT");

                socket.Disconnect();
                (socket as ORTCPClient).autoConnectOnDisconnect = false;
                (socket as ORTCPClient).autoConnectOnConnectionRefused = false;
                OnResult(this, new LogicEventArgs(EventsC.EventOnTimeoutDisconnect));
            }
        }

        // With pingInterval 3 and MaxPongCtr 3, a silent server sees pings at 3s (counter 1), 6s
        // (2, pingMissed set), 9s (3) and 12s (4, which exceeds 3 and triggers Disconnect). That
        // is about 12 seconds of silence before the drop.
        if(socket.socketConnectionActive && !NoPing)
        {
            pingTimeout += Time.deltaTime;

            if (pingTimeout >= pingInterval)
            {
                pingTimeout = 0;
                socket.Send(socket.Ping);

                // Missed-ping counting and the forced disconnect apply only to ORTCPClient. Other
                // transports are pinged but never dropped from here.
                if(socket.GetType() == typeof(ORTCPClient))
                {
                    pongCtr++;
                    if (pongCtr > 1)
                    {
                        pingMissed = true;
                        Debug.LogWarning("[" + DateTime.Now.ToLongTimeString() + "]: " + "PING MISSED: " + (pongCtr - 1));
                    }

                    if (pongCtr > MaxPongCtr)
                    {
                        pingMissed = false;

                        Debug.LogError("[" + DateTime.Now.ToLongTimeString() + "]: " + "PING DC: " + pongCtr);
                        MainSettings.GA.LogScreen("ping disconnect");
                        socket.Disconnect();
                    }
                }
            }
        }

        // Reports a transport error to analytics once, then clears the flag so it is not reported
        // every frame.
        if(socket!= null && socket.HasError)
        {
            socket.HasError = false;
            MainSettings.GA.LogScreen(socket.SockError.ToString());
        }

        // Takes at most one request per frame. A Cmd of -1 marks a connect request, which goes
        // through MainConnect instead of being sent as text.
        if (mgc!=null && mgc.socketRequestQueue != null && mgc.socketRequestQueue.Count > 0)
        {
            var cmd = mgc.socketRequestQueue.Dequeue();

            if (cmd.Cmd == -1)
                MainConnect((cmd as MainConnectRequestCmd).ToRequest());
            else
                SendString(cmd.ToRequest());
        }

    }
    private void OnApplicationQuit()
    {
        Debug.Log("app quit");
        if (socket != null)
        {
            socket.Disconnect();
        }
            
    }

    /// <summary>
    /// Drops the connection whenever the application is paused.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (socket != null)
            {
                socket.Disconnect();
            }
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Picks one address from the array at random. The integer Range excludes its upper bound, so
    /// every index from 0 to Length-1 can be chosen. An empty array makes Range(0,0) return 0, and
    /// indexing then throws.
    /// </summary>
    public void GetBestServer(params object[] args)
    {
        var ips = args[0] as string[];

        var ip = ips[UnityEngine.Random.Range(0, ips.Length)];

        OnResult(this, new LogicEventArgs(EventsC.EventOnGetBestServer, new object[] { ip }));
    }
    /// <summary>
    /// args[0] is the host string and args[1] a boxed int port. The real outcome arrives later
    /// through the socket callbacks, OnConnectRes and then Update. A connection that is already
    /// active is reported as a success at once.
    /// </summary>
    public void MainConnect(params object[] args)
    {
        ip = args[0] as string;
        port = (int)args[1];
        Debug.LogError("["+DateTime.Now.ToLongTimeString()+ "]: main connect = " + socket.socketConnectionActive);
        if (!socket.socketConnectionActive)
        {
            // Reset so that OnConnectRes records the result of this attempt.
            isCnct = false;
            try
            {
                socket.Connect(ip, port);
                // The chat socket reconnects on its own after a drop or a refusal, until
                // CloseConnection turns this off.
                if (NoPing)
                {
                    (socket as ORTCPClient).autoConnectOnDisconnect = true;
                    (socket as ORTCPClient).autoConnectOnConnectionRefused = true;
                }
            }
            catch (Exception ex)
            {
                // A connect call that throws is logged and sent to analytics before a result is
                // raised.
                Debug.LogException(ex);
                MainSettings.GA.LogException(ex.StackTrace, false);
                OnResult(this, new LogicEventArgs(EventsC.EventOnMainConnect, new object[] { true }));

            }
        }
        else
        {
            OnResult(this, new LogicEventArgs(EventsC.EventOnMainConnect, new object[] { true }));
        }
    }


    /// <summary>
    /// Only the first result after isCnct went false is stored. For example, a refusal leaves
    /// isCnct false, so a later successful connect is still recorded. Timers and the ping counter
    /// restart so a new link is not judged by the old one's silence.
    /// </summary>
    private void OnConnectRes(SocketConnectRes result)
    {
        if (!isCnct)
        {
            Debug.Log( socket.hostname + ":" + socket.port + "   " + result.Result);
            cnctResult = true;
            isCnct = result.Result;
            timeout = 0;

            pingTimeout = 0;
            pongCtr = 0;
            pingMissed = false;

        }
    }

    /// <summary>
    /// Sends every pending request in mgc.requestCmdCollection again, in collection order. Each
    /// entry must be a SocketRequestCmd or the cast throws.
    /// </summary>
    public void Resend(params object[] args)
    {
        for(var i=0;i< mgc.requestCmdCollection.commands.Count; i++)
        {
            Debug.Log(((SocketRequestCmd)mgc.requestCmdCollection.commands[i]).ToRequest());
            socket.Send(((SocketRequestCmd)mgc.requestCmdCollection.commands[i]).ToRequest());
        }
       
    }


    /// <summary>
    /// Like Init, the argument is wrapped in an outer array, and the inner first element is sent
    /// verbatim.
    /// </summary>
    public void Connect(params object[] args)
    {
        args = (object[])args[0];

        socket.Send((string)args[0]);
    }
    /// <summary>
    /// Appends lastIdCmd so the server knows the last step command accepted here. For a request "R"
    /// with lastIdCmd 5, "R|5" is sent, or "R|-1" if none was accepted.
    /// </summary>
    public void ReconnectRoom(params object[] args)
    {
        args = (object[])args[0];
        Debug.Log(U.ToString(args));
        socket.Send((string)args[0] + "|" + lastIdCmd);
    }

    /// <summary>
    /// Resets both sequence counters, mgc.lastResponseId and the stored outgoing commands before
    /// joining, so ids from a previous room cannot collide with the new one.
    /// </summary>
    public void ConnectRoom(params object[] args)
    {
        lastIdCmd = -1;
        outId = 0;
        mgc.lastResponseId = -1;
        StaticHelpers.OutCommands.Clear();
        args = (object[])args[0];

        socket.Send((string)args[0]);
    }

    public void CloseConnection(params object[] args)
    {
        // Auto-reconnect is turned off first, or the chat socket would reconnect right after this
        // Disconnect.
        if (NoPing)
        {
            (socket as ORTCPClient).autoConnectOnDisconnect = false;
            (socket as ORTCPClient).autoConnectOnConnectionRefused = false;
        }
        socket.Disconnect();
    }

    /// <summary>
    /// Sends "msg|seconds|outId" and stores "msg|outId" under outId. For example, with
    /// timeFromLastCmd 12.7 and outId 4 it sends "msg|12|4", stores "msg|4" under key 4, and outId
    /// becomes 5.
    /// </summary>
    public void EndTurn(params object[] args)
    {
        args = (object[])args[0];

        var msg = args[0] as string;


        lastTimeStamp = Mathf.FloorToInt(timeFromLastCmd);
        socket.Send(msg + "|" + lastTimeStamp + "|" + outId);
        StaticHelpers.OutCommands.Add(outId, msg + "|" + outId);
        outId++;
    }

    /// <summary>
    /// Same sequencing as EndTurn but without the elapsed-time field: "msg|outId" is sent and
    /// stored, then outId advances.
    /// </summary>
    public void GameCmd(params object[] args)
    {
        args = (object[])args[0];

        var msg = args[0] as string;

        socket.Send(msg + "|" + outId);
        StaticHelpers.OutCommands.Add(outId, msg + "|" + outId);
        outId++;
    }

    /// <summary>
    /// Checks whether the last end turn was confirmed. Last13Delivered holds "cmd|id" as written by
    /// EndTurnStatusResponse. For msg "M" and outId 5 the expected value is "M|4". On any mismatch
    /// the turn is sent again with its original timestamp and id 4.
    /// </summary>
    public void EndTurnResend(params object[] args)
    {
        args = (object[])args[0];

        var msg = args[0] as string;

        Debug.LogError("LAST 13 GOT RESEND: " + StaticHelpers.Last13Delivered);
        if (StaticHelpers.Last13Delivered != msg+"|"+(outId - 1))
        {
            // Resend lastEndTurn
            socket.Send(msg + "|" + lastTimeStamp + "|" + (outId - 1));
            return;
        }
    }

    /// <summary>
    /// Sends the first argument verbatim. Update uses this for queued requests.
    /// </summary>
    public void SendString(params object[] args)
    {
        
        socket.Send((string)args[0]);
    }

    /// <summary>
    /// Parses the last pipe field as the command id. For example, "30|1|a|7" gives 7. A non-numeric
    /// field throws, which ServerResponse catches by closing the connection.
    /// </summary>
    private int GetLastIdCmd(string response)
    {
        var items = response.Split('|');
        return int.Parse(items[items.Length - 1]);
    }

    /// <summary>
    /// Entry point for every incoming line, in the form "cmd|status|fields...". The command field
    /// picks a handler. Any exception thrown while handling closes the connection and reports the
    /// network as unavailable.
    /// </summary>
    public void ServerResponse(string response)
    {
        try
        {
            // Any message at all proves the peer is alive, so the ping counters reset before
            // parsing.
            pingTimeout = 0;
            pongCtr = 0;
            pingMissed = false;

            if(response == null)
            {
                Debug.LogError("WTF SHIT");
                
            }
            var data = response.Split('|');
            var cmd = data[0];
            var status = string.Empty;

            if (data.Length > 1)
                status = data[1];
            // Only real commands reset the idle timeout, so a link carrying nothing but pings
            // still times out after 600 seconds.
            if(cmd != "p")
            {
                timeout = 0;
            }
            switch (cmd)
            {
                case "p":
                    break;
                case "0":
                    ConnectResponse(response);
                    break;
                case "1":
                    SelectGameResponse(response);
                    break;
                case "2":
                    ConnectRoomResponse(response);
                    break;
                case "4":
                    ReconnectRoomResponse(response);
                    break;
                case "6":
                    FinsRoomsResponse(response);
                    break;
                case "10": //вторая игра go
                    Rematch(response);
                    break;
                case "11":
                case "12":
                case "13":
                case "14":
                case "15":
                    // For acknowledgements 11 to 15, status "1" removes the acknowledged request.
                    // For example, "12|1|3" removes request 3. Status "0" drops all pending
                    // requests, sets the collection's last id if it is not negative, steps
                    // mgc.lastResponseId back and reports the connection as lost.
                    var error = response.Split('|');
                    if (error[1] == "1")
                        mgc.requestCmdCollection.Remove(int.Parse(error[2]));
                    else if (error[1] == "0")
                    {
                        mgc.requestCmdCollection.Clear();
                        if (int.Parse(error[2]) > -1)
                            mgc.requestCmdCollection.SetLastId(int.Parse(error[2]));
                        mgc.lastResponseId--;
                        OnResult(this, new LogicEventArgs(EventsC.EventInternetIsNotAvailable, new object[] { false }));

                    }
                    break;
                // Step commands are sequence-checked and then queued raw for MainGameController by
                // kind (begin, results, attack or defense). The line is queued whatever
                // SaveLastCmdId decides.
                case "30":
                case "33":
                case "57":
                    SaveLastCmdId(cmd, response);
                    mgc.beginStepCommands.Put(response);
                    break;
                case "50":
                    SaveLastCmdId(cmd, response);
                    mgc.resultsStepCommands.Put(response);
                    break;
                case "31":
                case "38":
                case "37":
                    SaveLastCmdId(cmd, response);
                    mgc.attackStepCommands.Put(response);
                    break;
                case "32":
                case "34":
                case "35":
                    SaveLastCmdId(cmd, response);
                    mgc.defenseStepCommands.Put(response);
                    break;
                case "51":
                    OpponenDisconnectResponse(response);
                    break;
                case "52":
                    NewPlayerConnectedResponse(response);
                    break;
                case "53":
                    PlayerLeaveResponse(response);
                    break;
                case "60":
                    PlayerReadyInfoResponse(response);
                    break;
                case "58":
                    this.OpponentConnectionTrouble(response);
                    break;
                case "71":
                    
                    ShitCmd(response);
                    break;
                case "74":
                    TimeIsOverResponse(response);
                    break;
                case "81":
                    GameChatMessageResponse(response);
                    break;
                case "98":
                    SetHeartbeatInterval(response);
                    break;
                case "99":
                    CheckMultiplayerResponse(response);
                    break;
                case "100":
                    ConnectChatResponse(response);
                    break;
                case "121":
                    ChatMessageResponse(response);
                    break;
                case "127":
                    ResponseNewEvent(response);
                    break;
                case "128":
                    ResponseCollectDailyBonus(response);
                    break;
                case "129":
                    InviteRematch(response);
                    break;
                case "130":
                    GetPlayerInfo(response);
                    break;
                // Commands 75 and "DC" end the session: the socket is closed and the
                // connection-lost event is raised.
                case "75":
                case "DC":
                    CloseConnection();
                    OnResult(this, new LogicEventArgs(EventsC.EventInternetIsNotAvailable, new object[] { false }));
                    break;
                // Unknown commands are ignored without an echo.
                default:
                    break;
            }
        }
        catch (NullReferenceException e)
        {
            Debug.LogError(e.TargetSite);
            Debug.LogError(e.Source);
            if (e.Data.Count > 0)
            {
                Debug.LogError("  Extra details:");
                foreach (System.Collections.DictionaryEntry de in e.Data)
                {
                    Debug.LogError(string.Format("    Key: {0,-20}      Value: {1}", "'" + de.Key.ToString() + "'", de.Value));
                }
            }
            Debug.LogException(e);
            CloseConnection();
            OnResult(this, new LogicEventArgs(EventsC.EventInternetIsNotAvailable, new object[] { false }));
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            CloseConnection();
            OnResult(this, new LogicEventArgs(EventsC.EventInternetIsNotAvailable, new object[] { false }));
        }
    }

    /// <summary>
    /// Each handler here sends "echo " plus the full line back to the server. props holds the
    /// fields after cmd and status, so "0|1|a|b" gives {"a","b"}. A line with a single field makes
    /// the array length -1, which throws and is caught by ServerResponse. Status values other than
    /// 0 and 1 raise nothing.
    /// </summary>
    void ConnectResponse(string res)
    {
        Debug.Log("SERVER CONNECT RESPONSE " + res);
        var items = res.Split('|');
        var props = new string[items.Length - 2];
        Array.Copy(items, 2, props, 0, props.Length);
        socket.Send("echo " + res);
        
        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnServerConnect, new object[] { false }));
                break;
            case "1":
                OnResult(this, new LogicEventArgs(EventsC.EventOnServerConnect, new object[] { true, props }));
                break;
        }
    }

    /// <summary>
    /// On success the third field is passed on. A success line without it throws when indexed.
    /// </summary>
    void SelectGameResponse(string response)
    {
        Debug.Log("SELECT GAME RESPONSE " + response);
        var items = response.Split('|');

        socket.Send("echo " + response);
        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnGameSelect, new object[] { false }));
                break;
            case "1":
                OnResult(this, new LogicEventArgs(EventsC.EventOnGameSelect, new object[] { true, items[2] }));
                break;
        }
    }

    /// <summary>
    /// Success may or may not carry a third field, and the event is raised with or without it
    /// accordingly.
    /// </summary>
    void ConnectRoomResponse(string response)
    {
        var items = response.Split('|');
        socket.Send("echo " + response);
        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnRoomConnect, new object[] { false }));
                break;
            case "1":
                if (items.Length > 2)
                    OnResult(this, new LogicEventArgs(EventsC.EventOnRoomConnect, new object[] { true, items[2] }));
                else
                    OnResult(this, new LogicEventArgs(EventsC.EventOnRoomConnect, new object[] { true }));
                break;
        }
    }

    /// <summary>
    /// Only the status field is read. A success carries no data.
    /// </summary>
    void ReconnectRoomResponse(string response)
    {
        var items = response.Split('|');
        socket.Send("echo " + response);
        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnRoomReconnect, new object[] { false }));
                break;
            case "1":
                OnResult(this, new LogicEventArgs(EventsC.EventOnRoomReconnect, new object[] { true }));
                break;
        }
    }

    /// <summary>
    /// On success the third field is passed on as the result.
    /// </summary>
    void FinsRoomsResponse(string response)
    {
        var items = response.Split('|');
        socket.Send("echo " + response);
        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnFindRooms, new object[] { false }));
                break;
            case "1":
                OnResult(this, new LogicEventArgs(EventsC.EventOnFindRooms, new object[] { true, items[2] }));
                break;
        }
    }

    void CancelMoveResponse(string response)
    {
        var items = response.Split('|');

        var cmdId = GetLastIdCmd(response);

        Debug.Log("CANCEL MOVE RESPONSE " + response);
       int cancelCmdId = -1;
        if (items.Length > 2){
            cancelCmdId = int.Parse(items[items.Length - 1]);
        }
         
        socket.Send("echo " + response);
        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnCancelMove, new object[] { false, cancelCmdId }));
                break;
            case "1":
                OnResult(this, new LogicEventArgs(EventsC.EventOnCancelMove, new object[] { true, lastIdCmd }));
                break;
        }
    }

    void EndTurnStatusResponse(string response)
    {
        var items = response.Split('|');
        var cmdId = GetLastIdCmd(response);
        Debug.Log("END TURN STATUS RESPONSE " + response);
        int endTurnCmdId = -1;
        if (items.Length > 2)
            endTurnCmdId = int.Parse(items[items.Length - 1]);
        socket.Send("echo " + response);
        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnEndTurnStatusResponse, new object[] { false, endTurnCmdId }));
                break;
            case "1":
                StaticHelpers.Last13Delivered = String.Join("|", new string[] { items[0], items[2] });
                OnResult(this, new LogicEventArgs(EventsC.EventOnEndTurnStatusResponse, new object[] { true, lastIdCmd }));
                break;
        }
    }

    /// <summary>
    /// Orders step commands by comparing the incoming id with lastIdCmd. With lastIdCmd 4, id 5 is
    /// accepted and lastIdCmd becomes 5. Id 7 leaves it at 4 and raises EventOnDropResendBroadcast
    /// with 4 so the gap can be fetched. Id 4 or lower is a repeat, and nothing happens beyond the
    /// echo.
    /// </summary>
    void SaveLastCmdId(string cmd, string response)
    {
        var items = response.Split('|');
        var props = new string[items.Length - 2];
        Array.Copy(items, 2, props, 0, props.Length);
        var cmdId = GetLastIdCmd(response);
        var lastCmd = cmdId - lastIdCmd;
        socket.Send("echo " + response);
        Debug.Log(" RESPONSE " + response + " lastID " + lastIdCmd + " ID " + cmdId);
        if (lastCmd == 1)
        {
            // Commands 30 and 33 accepted in order start the in-game clock used for end-turn
            // timestamps.
            if(cmd == "30" || cmd == "33")
            {
                inGame = true;
                timeFromLastCmd = 0;
            }
                
            lastIdCmd++;
        }
        else if (lastCmd > 1)
        {
            Debug.LogError("FixThis");
            OnResult(this, new LogicEventArgs(EventsC.EventOnDropResendBroadcast, new object[] { lastIdCmd }));
        }
    }

    /// <summary>
    /// Resets incoming and outgoing sequence state for the next game, like ConnectRoom but leaving
    /// mgc.lastResponseId untouched. A refused rematch also stops the game clock.
    /// </summary>
    void Rematch(string response)
    {
        lastIdCmd = -1;
        outId = 0;
        StaticHelpers.OutCommands.Clear();
        var items = response.Split('|');

        socket.Send("echo " + response);
        switch (items[1])
        {
            case "0":
                inGame = false;
                OnResult(this, new LogicEventArgs(EventsC.EventOnRematchResponse, new object[] { false }));
                break;
            case "1":
                OnResult(this, new LogicEventArgs(EventsC.EventOnRematchResponse, new object[] { true }));
                break;
        }
    }
    /// <summary>
    /// Resets sequence state the same way as Rematch before reporting the invite result.
    /// </summary>
    void InviteRematch(string response)
    {
        lastIdCmd = -1;
        outId = 0;
        StaticHelpers.OutCommands.Clear();
        var items = response.Split('|');

        socket.Send("echo " + response);
        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnInviteRematch, new object[] { false }));
                break;
            case "1":
                OnResult(this, new LogicEventArgs(EventsC.EventOnInviteRematch, new object[] { true }));
                break;
        }
    }
    /// <summary>
    /// Also resets sequence state. On success the whole raw line is handed on for the listener to
    /// parse.
    /// </summary>
    void GetPlayerInfo(string response)
    {
        lastIdCmd = -1;
        outId = 0;
        StaticHelpers.OutCommands.Clear();
        var items = response.Split('|');

        socket.Send("echo " + response);
        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnGetPlayerInfo, new object[] { false }));
                break;
            case "1":
                OnResult(this, new LogicEventArgs(EventsC.EventOnGetPlayerInfo, new object[] { true, response }));
                break;
        }
    }

    void MoveResponse(string response)
    {

        var items = response.Split('|');

        var cmdId = GetLastIdCmd(response);
        Debug.Log("MOVE RESPONSE " + response + " lastID " + lastIdCmd + " ID " + cmdId);
        var endTurnCmdId = -1;
        if (items.Length > 2)
            endTurnCmdId = int.Parse(items[items.Length - 1]);

        socket.Send("echo " + response);
        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnMoveResponse, new object[] { false, endTurnCmdId }));
                break;
            case "1":
                OnResult(this, new LogicEventArgs(EventsC.EventOnMoveResponse, new object[] { true, lastIdCmd }));
                break;
        }
    }

    void GameOverResponse(string response)
    {
        Debug.Log("GAME OVER RESPONSE " + response);
        var items = response.Split('|');
        var props = new string[items.Length - 2];
        Array.Copy(items, 2, props, 0, props.Length);

        var cmdId = GetLastIdCmd(response);
        var lastCmd = cmdId - lastIdCmd;

        socket.Send("echo " + response);

        if (lastIdCmd < cmdId)
        {
            inGame = false;
            lastIdCmd = cmdId;
            switch (items[1])
            {
                case "0":
                    OnResult(this, new LogicEventArgs(EventsC.EventOnGameOverResponse, new object[] { false }));
                    break;
                case "1":
                    OnResult(this, new LogicEventArgs(EventsC.EventOnGameOverResponse, new object[] { true, props }));
                    break;
            }
        }
        else if (lastCmd > 1)
        {
            Debug.LogError("FixThis Dows need?");
        }
    }

    /// <summary>
    /// Stops the game clock regardless of status. props carries the fields after status.
    /// </summary>
    void OpponenDisconnectResponse(string response)
    {
        Debug.Log("OPPONEN DC RESPONSE " + response);
        var items = response.Split('|');
        var props = new string[items.Length - 2];
        Array.Copy(items, 2, props, 0, props.Length);

        socket.Send("echo " + response);
        inGame = false;
        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnOpponentDCResponse, new object[] { false }));
                break;
            case "1":
                OnResult(this, new LogicEventArgs(EventsC.EventOnOpponentDCResponse, new object[] { true, props }));
                break;
        }
    }

    /// <summary>
    /// The raw line is parsed into a NewPlayerConnect and queued for MainGameController to consume
    /// later.
    /// </summary>
    void NewPlayerConnectedResponse(string response)
    {
        Debug.Log("NEW PLAYER CONNECTED " + response);
        socket.Send("echo " + response);
        mgc.socketNewPlayerConnectQueue.Enqueue(new NewPlayerConnect(response));
    }

    /// <summary>
    /// Shares the new-player queue with joins, so joins and leaves are consumed in arrival order.
    /// </summary>
    void PlayerLeaveResponse(string response)
    {
        Debug.Log("PLAYER LEAVE" + response);
        socket.Send("echo " + response);
        mgc.socketNewPlayerConnectQueue.Enqueue(new PlayerLeave(response));
    }

    /// <summary>
    /// Also uses the new-player queue, keeping ready info in order with joins and leaves.
    /// </summary>
    void PlayerReadyInfoResponse(string response)
    {
        Debug.Log("PLAYER READY INFO " + response);
        socket.Send("echo " + response);
        mgc.socketNewPlayerConnectQueue.Enqueue(new PlayersReadyInfo(response));
    }

    void OpponentNameSet(string response)
    {
        Debug.Log("OPPONEN NAME SENT " + response);
        var items = response.Split('|');
        var props = new string[items.Length - 2];
        Array.Copy(items, 2, props, 0, props.Length);

        var cmdId = GetLastIdCmd(response);
        var lastCmd = cmdId - lastIdCmd;
        socket.Send("echo " + response);
        if (lastCmd == 1)
        {
            lastIdCmd++;
            switch (items[1])
            {
                case "0":
                    OnResult(this, new LogicEventArgs(EventsC.EventOnOpponentNameSet, new object[] { false }));
                    break;
                case "1":
                    OnResult(this, new LogicEventArgs(EventsC.EventOnOpponentNameSet, new object[] { true, props }));
                    break;
            }
        }
        else if (lastCmd > 1)
        {
            Debug.LogError("FixThis");
            OnResult(this, new LogicEventArgs(EventsC.EventOnDropResendBroadcast, new object[] { lastIdCmd }));
        }
    }
    /// <summary>
    /// props carries the fields after status to the listener.
    /// </summary>
    void OpponentConnectionTrouble(string response)
    {
        Debug.Log("OPPONEN CONNECTION TROUBLE " + response);
        var items = response.Split('|');
        var props = new string[items.Length - 2];
        Array.Copy(items, 2, props, 0, props.Length);

        socket.Send("echo " + response);
        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnOpponentConnectionError, new object[] { false }));
                break;
            case "1":
                OnResult(this, new LogicEventArgs(EventsC.EventOnOpponentConnectionError, new object[] { true, props }));
                break;
        }
    }

    /// <summary>
    /// Reads field 2 as the ping interval in seconds, field 5 as MaxPongCtr and field 6 as a
    /// millisecond value stored both raw and divided by 1000. Each parse falls back to its own
    /// default, so "98|1|5|x|x|4|2500" gives 5, 4, 2500 and 2.5. A missing field throws
    /// IndexOutOfRange, which is caught and the default used.
    /// </summary>
    void SetHeartbeatInterval(string response)
    {
        Debug.Log("SET HEARTBEAT INTERVAL " + response);
        var items = response.Split('|');
        float pongInterval = 2;
        socket.Send("echo " + response);

        switch (items[1])
        {
            case "1":
                try
                {
                    pingInterval = float.Parse(items[2]);
                }
                catch (Exception ex)
                {
                    pingInterval = 3;

                }

                try
                {
                    socketTryConnectTimeout = int.Parse(items[6]);
                }
                catch (Exception ex)
                {
                    socketTryConnectTimeout = 1900;

                }

                try
                {
                    MaxPongCtr = byte.Parse(items[5]);
                }
                catch (Exception ex)
                {
                    MaxPongCtr = 3;
                }
                try
                {
                    StaticHelpers.TimeoutBetweenConnectAttemp = float.Parse(items[6]) / 1000;
                }
                catch (Exception ex)
                {
                    StaticHelpers.TimeoutBetweenConnectAttemp = 2;

                }
                break;
        }
    }

    /// <summary>
    /// Stops the game clock. Failure passes the third field, or a placeholder if it is absent.
    /// Success passes the whole line.
    /// </summary>
    void CheckMultiplayerResponse(string response)
    {
        Debug.Log("CHECK MULTIPLAYER RESPONSE " + response);
        var items = response.Split('|');
        var message = items.Length > 2 ? items[2] : ">.<";
        socket.Send("echo " + response);
        inGame = false;
        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnCheckMultiplayerResponse, new object[] { false, message }));
                break;
            case "1":
                OnResult(this, new LogicEventArgs(EventsC.EventOnCheckMultiplayerResponse, new object[] { true, response }));
                break;
        }
    }

    /// <summary>
    /// Raises the error event with no arguments, then acknowledges the line.
    /// </summary>
    void ShitCmd(string response)
    {
        Debug.Log("SHIT CMD RESPONSE " + response);
        OnResult(this, new LogicEventArgs(EventsC.EventOnErrorCmd));
        socket.Send("echo " + response);
    }

    /// <summary>
    /// Stops the game clock and passes the whole line on.
    /// </summary>
    void TimeIsOverResponse(string response)
    {
        Debug.Log("TIME IS OUT RESPONSE " + response);
        var items = response.Split('|');

        var cmdId = GetLastIdCmd(response);

        socket.Send("echo " + response);
        inGame = false;
        OnResult(this, new LogicEventArgs(EventsC.EventOnTimeIsOut, new object[] { response }));
    }

    /// <summary>
    /// Status "1" maps the sender's seat (field 3) to a local player index with
    /// DurakUtils.IndexTranslator, using the player count and field 2. Field 4 is the chat reason.
    /// Unlike most handlers, this one sends no echo.
    /// </summary>
    void GameChatMessageResponse(string response)
    {
        Debug.Log("CHAT CONNECT" + response);
        var items = response.Split('|');
        switch (items[1])
        {
            case "1":
                    var playerIndex = DurakUtils.IndexTranslator(int.Parse(items[3]), mgc.CountPlayers, 0, int.Parse(items[2]));
                    var chatReason = int.Parse(items[4]);
                    OnResult(this, new LogicEventArgs(EventsC.EventOnGameChatMessage, new object[] { playerIndex, chatReason }));
                break;

        }
    }

    /// <summary>
    /// No echo is sent for chat-room connection results.
    /// </summary>
    void ConnectChatResponse(string response)
    {
        Debug.Log("CHAT CONNECT" + response);
        var items = response.Split('|');
        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnChatRoomConnect, new object[] { false }));

                break;
            case "1":
                OnResult(this, new LogicEventArgs(EventsC.EventOnChatRoomConnect, new object[] { true }));

                break;
        }
    }

    /// <summary>
    /// No echo is sent for chat messages. props carries the fields after status.
    /// </summary>
    void ChatMessageResponse(string response)
    {
        Debug.Log("CHAT MESSAGE" + response);
        var items = response.Split('|');
        var props = new string[items.Length - 2];
        Array.Copy(items, 2, props, 0, props.Length);

        switch (items[1])
        {
            case "0":
                OnResult(this, new LogicEventArgs(EventsC.EventOnChatMsg, new object[] { false }));
                break;
            case "1":
                OnResult(this, new LogicEventArgs(EventsC.EventOnChatMsg, new object[] { true, props }));
                break;
        }
    }

    /// <summary>
    /// Stops the game clock. Only event type "0" in field 2 is handled, by queueing a daily-bonus
    /// check; other types and status "0" are ignored.
    /// </summary>
    void ResponseNewEvent(string response)
    {
        Debug.Log("NEW EVENT" + response);
        var items = response.Split('|');

        socket.Send("echo " + response);
        inGame = false;
        switch (items[1])
        {
            case "0":
                break;
            case "1":
                switch (items[2])
                {
                    case "0":
                        Debug.Log("+");
                        mgc.socketNewEventQueue.Enqueue(new CheckDailyBonus(response));
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// The raw line is queued for MainGameController to parse as a collected daily bonus.
    /// </summary>
    void ResponseCollectDailyBonus(string response)
    {
        Debug.Log("Collect Daily Bonus" + response);
        var items = response.Split('|');

        socket.Send("echo " + response);
        mgc.socketNewEventQueue.Enqueue(new GetDailyBonus(response));

    }

    #endregion
}
