/*
 * Connects the game's main controller to a network Client and turns its text responses into game
 * events. Each frame Update pumps the client, takes at most one request from the main controller's
 * socket request queue and either connects or sends it, then runs a ping check while in
 * Multiplayer mode. Incoming strings are split on '|' and routed by their first field, either to
 * handlers that raise OnResult with an event name and payload, or into queues and controllers held
 * by the main controller. Init must run first, since it creates the client and stores the
 * controller. pingTimeout and pongCtr are shared: Update advances them and every response zeroes
 * them.
 */
using UnityEngine;
using System.Collections;

using System;

using System.Collections.Generic;

using ru.evrevex.logic;
using ru.evrevex.durak;





using CustomServer;

public class PhotonMultiplayerController : GameComponentBase, IGameComponent {
    /// <summary>
    /// Main controller from Init. It supplies the outgoing request queue, game mode and host data,
    /// and the collections and queues that responses are pushed into.
    /// </summary>
    private MainGameController mgc;
    
    private float pingInterval = 3f;
    /// <summary>
    /// With a 3 second interval and a limit of 3, pings go out at 3, 6 and 9 seconds after the last
    /// response, and the check at 12 seconds disconnects.
    /// </summary>
    private readonly int MaxPongDrop = 3;

    // CLIENT
    private Client _photonServer;
    /// <summary>
    /// Set only from the client's status event. Update reads it to choose between reconnecting and
    /// reporting, and to decide whether to run the ping check.
    /// </summary>
    private bool _isConnected;
    
    string ip;
    int port;
    
    /// <summary>
    /// Seconds since the last ping check. ServerResponse resets it, so any traffic postpones the
    /// next ping.
    /// </summary>
    private float pingTimeout;
    /// <summary>
    /// Pings sent since the last response of any kind. It is compared against MaxPongDrop.
    /// </summary>
    private int pongCtr;

    /// <summary>
    /// Raised without a null check in every handler, so a subscriber must be attached before the
    /// client reports status or data.
    /// </summary>
    public override event DLogicEvent OnResult;


    void Start() {
        Debug.Log("START");
        // Keeps Update running while the app is unfocused, so the client is still serviced and the
        // ping check keeps counting.
        Application.runInBackground = true;
    }
 
    /// <summary>
    /// Data event from the client. args[0] is the raw response string.
    /// </summary>
    void HandleOnDataReceived(object[] args){       
        ServerResponse((string)args[0]);
    }
    
    /// <summary>
    /// Only "Connected" and "Disconnected" change state and raise events. Any other status string
    /// is only logged.
    /// </summary>
    void HandleOnConnectStatusChanged(object[] args){
        Debug.Log((string)args[0]);
        
        switch ((string)args[0]) {
            
            case "Connected" : 
                _isConnected = true;
                OnResult(this, new LogicEventArgs(
                "EventOnPhotonConnect", new object[] {
                    true
                }));
            break;
        
            case "Disconnected": 
                _isConnected = false;
                Debug.Log(" ### Disconnected");
                OnResult(this, new LogicEventArgs(
                    "EventOnPhotonDisconnect", new object[] {
                        false
                }));
            break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// Order matters. Servicing first lets responses that arrive this frame reset the ping counters
    /// before the ping check runs.
    /// </summary>
    void Update(){
        try{
            if (_photonServer != null) {
                _photonServer.Service();
            }
        }
        catch (System.Exception e) {
            // Exceptions from Service are logged and swallowed, so the queue and ping steps still
            // run this frame.
            Debug.Log(e);
        }
        

        
        // At most one request is taken per frame, so a burst of queued requests goes out over
        // several frames.
        if ((mgc != null)
            && (mgc.socketRequestQueue != null)
            && (mgc.socketRequestQueue.Count > 0)){
                
        

            IRequestCmd _requestCmd = mgc.socketRequestQueue.Dequeue();

            Debug.Log(_requestCmd.Cmd);

            // Cmd -1 is never sent. It requests a connection. If already connected, the connect
            // event is re-raised instead, and the return skips the ping check for this frame.
            if (_requestCmd.Cmd == -1) {
                Debug.Log(_isConnected);
                if (_isConnected) {
                    OnResult(this, new LogicEventArgs(
                            "EventOnPhotonConnect", new object[] {
                            true
                        }));
                    return;
                } else {
                    Debug.Log(mgc.MainGameMode);

                    // The game mode picks the target. Lobby, Mail and Friends use the client's
                    // default Connect, while Multiplayer and RoomConnect use the controller's game
                    // host address and name. In any other mode nothing happens and the request is
                    // simply dropped.
                    switch (mgc.MainGameMode) {
                        case MainGameController.GameMode.MultiplayerLobby:
                        case MainGameController.GameMode.Mail:
                        case MainGameController.GameMode.Friends:
                             _photonServer.Connect();
                        break;

                        case MainGameController.GameMode.Multiplayer:
                        case MainGameController.GameMode.RoomConnect:

                            _photonServer.Connect(mgc.PhotonGameHostAddress, mgc.PhotonGameHostName);
                        break;
                    }
                }
            } else {

                // The state is captured before sending, because SendString can itself disconnect.
                bool wasConnected = _isConnected;


                SendString(new object[] {_requestCmd.ToRequest()});

                // For Cmd 2, 222 and 2222 sent while not connected, EventOnPhotonDisconnect is
                // raised after the send attempt. Other commands raise nothing in that case.
                if (_requestCmd.Cmd == 2 || _requestCmd.Cmd == 222 || _requestCmd.Cmd == 2222){
                    if (!wasConnected) {
                        OnResult(this, new LogicEventArgs(
                            "EventOnPhotonDisconnect", new object[] {
                                false
                        }));
                    }
                }

            }
        }
        // Example: with pongCtr at 2 and no reply, the next 3 second tick sends another ping
        // (pongCtr 3), and the tick after that disconnects and zeroes the counter.
        if (_isConnected && mgc.MainGameMode == MainGameController.GameMode.Multiplayer) {
            pingTimeout+=Time.deltaTime;
            if(pingTimeout >= pingInterval){
                if(pongCtr >= MaxPongDrop){
                    Debug.LogError(String.Format("[{0}]: PING DC: {1}", DateTime.Now.ToLongTimeString(),pongCtr));
                    pongCtr = 0;
                    _photonServer.Disconnect();
                }else{
                    // Each ping increments pongCtr. Only ServerResponse brings it back to zero,
                    // for any response code.
                    _photonServer.OpCustom("112");
                    pongCtr+=1;
                }
                
                // The timer restarts after every tick, whether it sent a ping or disconnected.
                pingTimeout = 0f;
            }
        }
        
    }
    
    
    /// <summary>
    /// args is expected to be nested: args[0] is an object[] whose first element is the
    /// MainGameController. Only the first call creates the client and subscribes the handlers.
    /// Later calls change nothing, so handlers are never attached twice and mgc is never replaced.
    /// </summary>
    public void Init(params object[] args) {
     

        args = (object[])args[0];
     
        if ( _photonServer== null) {
            
          mgc = (MainGameController)args[0];
            // The client is built with the controller's DeviceId.
            _photonServer = new Client(mgc.DeviceId);
            
            _photonServer.OnConnectStatusChanged += HandleOnConnectStatusChanged;
            _photonServer.OnDataReceived += HandleOnDataReceived;

        }
    }//ok
    
    void OnApplicationQuit() {
        try {
            // If Init never ran, _photonServer is null. The resulting exception is only logged.
            _photonServer.Disconnect();
        } catch (System.Exception e) {
            Debug.Log(e);
        }
        
    }

    void OnApplicationPause(bool pauseStatus) {
        
    }
    
    /// <summary>
    /// Sends every stored command straight through OpCustom in list order, skipping SendString's
    /// special cases. It then advances the collection's last id by the number sent. Example: three
    /// stored commands give IncLastId(3). Each item must be a SocketRequestCmd, or the cast throws.
    /// </summary>
    public void Resend(params object[] args) {
        int fuck = 0;
        
        for(int i=0; i<mgc.requestCmdCollection.commands.Count; i++){
            Debug.Log(((SocketRequestCmd)mgc.requestCmdCollection.commands[i]).ToRequest());
            _photonServer.OpCustom(((SocketRequestCmd)mgc.requestCmdCollection.commands[i]).ToRequest());
            fuck++;
        }
         mgc.requestCmdCollection.IncLastId(fuck);
    }
    
    
    /// <summary>
    /// args[0] is the full request string, and its first '|' field chooses the handling. "3"
    /// disconnects locally without sending anything. "333" sends "3" and services the client at
    /// once, so the message goes out in the same call; any further fields are dropped. Every other
    /// string is sent unchanged.
    /// </summary>
    public void SendString(params object[] args) {
        
        Debug.Log("pmc, send string " + (string)args[0]);
        Debug.Log(((string)args[0]).Split('|')[0]);
        switch(((string)args[0]).Split('|')[0]) {
            case "3":
                try {
                    Debug.Log("+");
                    _photonServer.Disconnect();
                } catch (System.Exception e) {
                Debug.Log(e);
            }
                break;
                
            case "333":
            _photonServer.OpCustom("3");
            _photonServer.Service();
                break;
            default:
                _photonServer.OpCustom((string)args[0]);
                break;
        }

    }//ok
    
    /// <summary>
    /// Same local disconnect as request "3", with exceptions logged.
    /// </summary>
    public void Disconnect(params object[] args) {
        try{
            Debug.Log("+");
            _photonServer.Disconnect();
        } catch (System.Exception e) {
            Debug.Log(e);
        }
    }
    

     
          
    /// <summary>
    /// Every path runs inside the try, including OnResult subscribers and queue puts. Any exception
    /// from them ends in a disconnect and EventInternetIsNotAvailable. A null response is logged,
    /// and the Split that follows then throws into the NullReferenceException branch.
    /// </summary>
    public void ServerResponse(string response) {
        try {

            if (response == null) {
                Debug.LogError("WTF SHIT");
            }

            string[] _resArr = response.Split('|');
            string _cmd = _resArr[0];
            string _data = string.Empty;
            
            if (_resArr.Length > 1) {
                _data = _resArr[1];
            }

            // Any response counts as a pong, whatever its code.
            pingTimeout = 0f;
            pongCtr = 0;
            
            // Unlisted codes fall to default and are ignored.
            switch(_cmd){
                case "0":
                    ConnectResponse(response);
                break;

                case "1":
                    SelectGameResponse(response);
                break;

                case "2":
                    ConnectRoomResponse(response);
                break;

                // A server "3" disconnects locally, like the outgoing request "3".
                case "3":
                    try{
                    Debug.Log("+");
                _photonServer.Disconnect();
                    } catch (System.Exception e) {
                        Debug.Log(e);
                    }
                break;

                case "4":
                    ReconnectRoomResponse(response);
                break;

                case "6":
                    FinsRoomsResponse(response);
                break;

                case "9":
                    ReadyPLayerResponse(response);
                break;

                // CMD
                case "11":
					case "12":
					case "13":
					case "14":
					case "15":{
                        // Codes 11 to 15 are command acknowledgements. Field 1 "1" removes the
                        // stored command whose id is field 2. Field 1 "0" clears all stored
                        // commands, sets the last id from field 2 unless it is negative, steps
                        // mgc.lastResponseId back by one and reports a disconnect. Example:
                        // "12|0|7" clears and sets the last id to 7, while "12|0|-1" only clears.
                        // Other values of field 1 do nothing, and missing fields throw into the
                        // outer catch.
                        string[] _resCmdArr = response.Split('|');

                        // OK                        
                        if (_resCmdArr[1] == "1") {
                            mgc.requestCmdCollection.Remove(int.Parse(_resCmdArr[2]));
							 
                        } else

                        // WRONG CMD ID
                        if (_resCmdArr[1] == "0") { 
                            mgc.requestCmdCollection.Clear();

                            // REFRESH CNTR TO BIGGEST
                            if (int.Parse(_resCmdArr[2]) > -1) {
                                mgc.requestCmdCollection.SetLastId(int.Parse(_resCmdArr[2]));

                            }
                            
                            mgc.lastResponseId --;
                            
                            OnResult(this, new LogicEventArgs(
                                "EventOnPhotonDisconnect", new object[] {
                                    false
                            }));
                        }
                 }
                break;

                // GAME CMD
				case "22":
				// These game-step codes are not parsed here. The whole raw response is passed on
				// by group: 21 and 22 go to spec abilities, 30 and 33 to begin step, 31, 37 and 38
				// to attack, 32, 34 and 35 to defense, and 50, 51 and 58 to results.
				case "21":
                    mgc.specAbilitiesController.QueuePut(response);
                    break;
            
                case "30":
				case "33":
                    mgc.beginStepCommands.Put(response);
                break;
				
                case "50": 
                case "51": 
				case "58":
                     mgc.resultsStepCommands.Put(response);
                break;
				
                case "31": 
				case "38": 
				case "37": 
                     mgc.attackStepCommands.Put(response);
                break;
				
                case "32": 
				case "34":
				case "35":
                    mgc.defenseStepCommands.Put(response);
                break;

                // Codes 52, 53, 56, 57 and 60 become typed objects built from the raw string, all
                // on the same socketNewPlayerConnectQueue, so their arrival order is kept.
                case "52":
                    NewPlayerConnectedResponse(response);
                break;

                case "53":
                    PlayerLeaveResponse(response);
                break;

                case "56":
                    PlayersStatInfoResponse(response);
                break;

                case "57":
                    RoomIsFilledResponse(response);
                break;

                case "60":
                    PlayerReadyInfoResponse(response);
                break;

                case "71":
                ShitCmd(response);
                break;

                case "81":
                case "83":
                    GameChatMessageResponse(response);
                break;

                case "99":
                     CheckMultiplayerResponse(response);
                break;

                case "121":
                    mgc.advancedChatController.OnMessageReceived(response);
                break;

                case "127":
                    ResponseNewEvent(response);
                break;

                case "128":
                     ResponseCollectDailyBonus(response);
                break;

                case "130":
                     GetPlayerInfo(response);
                break;

                case "132":
                     GetMailResponse(response);
                break;

                case "134":
                    MailCmdResponse(response);
                break;
					
					
													// When no hand buttons controller exists, response
													// 135 is dropped.
													case "135":
					
													if (mgc.playerHandButtonsController != null) {
														mgc.playerHandButtonsController.QueuePut(response);
													}
					
													break;

                case "136":
                     FriendsCmdResponse(response);
                break;

                case "137":
                     FriendInviteCmdResponse(response);
                break;

                case "140":
                     GetFriendsResponse(response);
                break;

                // Both codes disconnect and report EventInternetIsNotAvailable, the same outcome
                // as a parsing failure.
                case "75":
                case "DC":
                    _photonServer.Disconnect();
                OnResult(this, new LogicEventArgs(
                    "EventInternetIsNotAvailable", new object[] {
                        false
                })); 
                break;
                
                default:
                break;
            }
        } catch (NullReferenceException nre) {

          
            // Catches null values met while dispatching. Beyond the exception itself, it also logs
            // the failing method, the source and any Data entries, then disconnects and reports as
            // the general branch does.
            Debug.LogError(nre.TargetSite);
            Debug.LogError(nre.Source);

            if (nre.Data.Count > 0) {
                Debug.LogError("  Extra details:");
                foreach (System.Collections.DictionaryEntry de in nre.Data) {
                    Debug.LogError(String.Format("    Key: {0,-20}      Value: {1}",
                                       String.Concat(@"'", de.Key.ToString(), @"'"), de.Value));
                }
            }

            Debug.LogException(nre);
            _photonServer.Disconnect();
            OnResult(this, new LogicEventArgs(
                    "EventInternetIsNotAvailable", new object[] {
                        false
                }));
        } catch (System.Exception e) {
            // Index errors from short responses, int.Parse format errors and any other exception
            // all take this path.
            Debug.LogException(e);
            _photonServer.Disconnect();
            OnResult(this, new LogicEventArgs(
                    "EventInternetIsNotAvailable", new object[] {
                        false
                }));
        }
    }
    
    /// <summary>
    /// Fields from the third onward are copied into _data and passed on success. Example: "0|1|a|b"
    /// gives ["a","b"]. A one-field response gives an array size of -1, which throws into
    /// ServerResponse's catch. This handler and the similar ones below ignore status values other
    /// than "0" and "1".
    /// </summary>
    void ConnectResponse(string res) {
        Debug.Log("SERVER CONNECT RESPONSE " +  res);
        
        string[] _resArr = res.Split('|');
        string[] _data       = new string[_resArr.Length - 2];
        
        Array.Copy(_resArr, 2, _data, 0, _data.Length);
        
        switch(_resArr[1]){
            
            // Неуспешно
            case "0":// Response fails
                OnResult(this, new LogicEventArgs(
                    "EventOnServerConnect", new object[] {
                        false
                }));
            break;
            
            // Успешно
            case "1":// Response OK
                OnResult(this, new LogicEventArgs(
                    "EventOnServerConnect", new object[] {
                        true, _data
                }));
            break;
        }
    }
    
    /// <summary>
    /// On success, fields 2 to 4 are passed as strings. A response shorter than five fields throws
    /// into ServerResponse's catch.
    /// </summary>
    void SelectGameResponse(string response) {
        Debug.Log("SELECT GAME RESPONSE " +  response);
                
        string[] _resArr = response.Split('|');
                
        switch(_resArr[1]){
            
            // Неуспешно
            case "0": // Response Fails
                OnResult(this, new LogicEventArgs(
                    "EventOnGameSelect", new object[] {
                        false
                }));
            break;
            
            // Успешно
            case "1":// Response OK
                OnResult(this, new LogicEventArgs(
                    "EventOnGameSelect", new object[] {
                        true, _resArr[2], _resArr[3], _resArr[4]
                }));
            break;
        }
    }
    
    void ConnectRoomResponse(string response) {
        string[] _resArr = response.Split('|');
        
        switch(_resArr[1]){
            
            // Не успешно
            case "0":// Response Fails
                OnResult(this, new LogicEventArgs(
                    "EventOnRoomConnect", new object[] {
                        false
                }));
            break;
            
            // Успешно
            case "1":// Response OK
            
            // Field 2 is optional on success. When present it is added to the payload.
            if (_resArr.Length > 2) {
                OnResult(this, new LogicEventArgs(
                    "EventOnRoomConnect", new object[] {
                        true, _resArr[2]
                }));
            } else {
                OnResult(this, new LogicEventArgs(
                    "EventOnRoomConnect", new object[] {
                        true
                }));
            }
            break;
        }
    }
    
    /// <summary>
    /// A failure still carries field 2. On success, field 2 becomes the command collection's last
    /// id before the event is raised.
    /// </summary>
    void ReconnectRoomResponse(string response) {
        string[] _resArr = response.Split('|');
        
        switch(_resArr[1]){
            
            // Не успешно
            case "0":// Response Fails
                OnResult(this, new LogicEventArgs(
                    "EventOnRoomReconnect", new object[] {
                        false, _resArr[2]
                }));
            break;
            
            // Успешно
            case "1":// Response OK
                mgc.requestCmdCollection.SetLastId(int.Parse(_resArr[2]));
                OnResult(this, new LogicEventArgs(
                    "EventOnRoomReconnect", new object[] {
                        true
                }));
            break;
        }
    }
    
    /// <summary>
    /// Same shape as SelectGameResponse: fields 2 to 4 on success.
    /// </summary>
    void FinsRoomsResponse(string response) {
        string[] _resArr = response.Split('|');
        
        switch(_resArr[1]){
            
            // Не успешно
            case "0":// Response Fails
                OnResult(this, new LogicEventArgs(
                    "EventOnFindRooms", new object[] {
                        false
                }));
            break;
            
            // Успешно
            case "1":// Response OK
                OnResult(this, new LogicEventArgs(
                    "EventOnFindRooms", new object[] {
                        true, _resArr[2], _resArr[3], _resArr[4]
                }));
            break;
        }
    }
    
    void ReadyPLayerResponse(string response) {
        string[] _resArr = response.Split('|');
        
        switch(_resArr[1]){
            
            // Не успешно
            case "0":// Response Fails
                OnResult(this, new LogicEventArgs(
                    "EventOnReadyPlayer", new object[] {
                        false
                }));
            break;
            
            // Успешно
            case "1": // Response OK
                OnResult(this, new LogicEventArgs(
                    "EventOnReadyPlayer", new object[] {
                        true
                }));
            break;
        }
    }

    /// <summary>
    /// On success the whole raw response is passed, for the subscriber to parse.
    /// </summary>
    void GetPlayerInfo(string response) {
         string[] _resArr = response.Split('|');

        switch(_resArr[1]) {
            // Не успешно
            case "0":// Response Fails
                OnResult(this, new LogicEventArgs(
                   "EventOnGetPlayerInfo", new object[] {
                       false
                }));
            break;
            
            // Успешно
            case "1": // Response OK
                OnResult(this, new LogicEventArgs(
                    "EventOnGetPlayerInfo", new object[] {
                        true, response
                }));
            break;
        }
    }
    
    void NewPlayerConnectedResponse(string response) {
        Debug.Log("NEW PLAYER CONNECTED " + response);

        mgc.socketNewPlayerConnectQueue.Enqueue(new NewPlayerConnect(response));
    }//ok
    
    void PlayerLeaveResponse(string response) {
        Debug.Log("PLAYER LEAVE " + response);

        mgc.socketNewPlayerConnectQueue.Enqueue(new PlayerLeave(response));
    }//ok
    
    void PlayersStatInfoResponse(string response) {
        Debug.Log("PLAYERS STAT INFO " + response);

        mgc.socketNewPlayerConnectQueue.Enqueue(new PlayersStatInfo(response));
    }//ok
    
    void RoomIsFilledResponse(string response) {
        Debug.Log("ROOM IS FILLED " + response);
        
        mgc.socketNewPlayerConnectQueue.Enqueue(new PlayersInfo(response));
    }//ok
    
    void PlayerReadyInfoResponse(string response) {
        Debug.Log("PLAYER READY INFO " + response);

        mgc.socketNewPlayerConnectQueue.Enqueue(new PlayersReadyInfo(response));
    }//ok
    
    /// <summary>
    /// On failure, field 2 is passed, or "&gt;.&lt;" when it is absent. On success, the whole raw
    /// response is passed.
    /// </summary>
    void CheckMultiplayerResponse(string response) {
        Debug.Log("CHECK MULTIPLAYER RESPONSE " + response);

        string[] _resArr = response.Split('|');
        string   _cmd    = _resArr.Length > 2 ? _resArr[2] : ">.<";

        switch(_resArr[1]) {
            // Не успешно
            case "0": // Response fails
                OnResult(this, new LogicEventArgs(
                    "EventOnCheckMultiplayerResponse", new object[] {
                        false, _cmd
                }));
            break;
            
            // Успешно
            case "1": // Response OK
                OnResult(this, new LogicEventArgs(
                    "EventOnCheckMultiplayerResponse", new object[] {
                        true, response
                }));
            break;
        }
    }//ok
    
    /// <summary>
    /// The response content is only logged. EventOnErrorCmd carries an empty payload.
    /// </summary>
    void ShitCmd(string response) {
        Debug.Log("SHIT CMD RESPONSE " + response);
        
        OnResult(this, new LogicEventArgs(
            "EventOnErrorCmd", new object[0])); 
    }//ok

    /// <summary>
    /// Only status "1" is handled. Field 3 is converted into a local player index using
    /// DurakUtils.IndexTranslator with mgc.CountPlayers and field 2, and field 4 is parsed as the
    /// message number. The same raw response is then also given to the advanced chat controller.
    /// </summary>
    void GameChatMessageResponse(string response) {
        Debug.Log("CHAT CONNECT" + response);

        string[] _resArr = response.Split('|');

        switch (_resArr[1]) {
            // Успешно
            case "1": // Response OK
                int _index 	= DurakUtils.IndexTranslator(int.Parse(_resArr[3]), mgc.CountPlayers, 0, int.Parse(_resArr[2]));
                int _msg 	= int.Parse(_resArr[4]);

               OnResult(this, new LogicEventArgs(
                    "EventOnGameChatMessage", new object[] {
                        _index, _msg
                }));

                mgc.advancedChatController.OnMessageReceived(response);
            break;
        }
    }//ok

    /// <summary>
    /// Only status "1" with subtype "0" queues a daily bonus check. Other combinations are silently
    /// ignored.
    /// </summary>
    void ResponseNewEvent(string response) {
        Debug.Log("NEW EVENT" + response);

        string[] _resArr = response.Split('|');

        switch (_resArr[1]) {
            // Неуспешно
            case "0":
                
            break;
            
            // Успешно
            case "1":
                switch(_resArr[2]) {
                    case "0":
                        Debug.Log("+");
                        mgc.socketNewEventQueue.Enqueue(new CheckDailyBonus(response));
                    break;
                }
            break;
        }
    }//ok

    void ResponseCollectDailyBonus(string response) {
        Debug.Log("Collect Daily Bonus" + response);

        string[] _resArr = response.Split('|');

        // Queued regardless of the status field. The split result is not used.
        mgc.socketNewEventQueue.Enqueue(new GetDailyBonus(response));
    }//ok

    /// <summary>
    /// On success, field 2 is passed as the mail data.
    /// </summary>
    void GetMailResponse(string response) {
        string[] _resArr = response.Split('|');

        switch(_resArr[1]){
            // Не успешно
            case "0":// Response Fails
                OnResult(this, new LogicEventArgs(
                    "EventOnGetMail", new object[] {
                        false
                }));
            break;
            
            // Успешно
            case "1":
                OnResult(this, new LogicEventArgs(
                    "EventOnGetMail", new object[] {
                        true, _resArr[2]
                }));
            break;
        }
    }//ok

    /// <summary>
    /// On success, the whole raw response is passed.
    /// </summary>
    void MailCmdResponse(string response) {
        string[] _resArr = response.Split('|');
   
        switch(_resArr[1]) {
            // Не успешно
            case "0":// Response Fails
                OnResult(this, new LogicEventArgs(
                    "EventOnMailCmdResponse", new object[] {
                        false
                }));
            break;
            
            // Успешно
            case "1":
                OnResult(this, new LogicEventArgs(
                    "EventOnMailCmdResponse", new object[] {
                        true, response
                }));
            break;
        }
    }//ok

    /// <summary>
    /// On success, the whole raw response is passed.
    /// </summary>
    void FriendsCmdResponse(string response) {
        string[] _resArr = response.Split('|');

        switch(_resArr[1]) {
            // Не успешно
            case "0":// Response Fails
                OnResult(this, new LogicEventArgs(
                    "EventOnFriendsCmdResponse", new object[] {
                        false
                }));
            break;
            
            // Успешно
            case "1":
                OnResult(this, new LogicEventArgs(
                    "EventOnFriendsCmdResponse", new object[] {
                        true, response
                }));
            break;
        }
    }//ok

    /// <summary>
    /// Unlike the other handlers, the raw response is passed on failure as well.
    /// </summary>
    void FriendInviteCmdResponse(string response) {
        string[] _resArr = response.Split('|');

        switch(_resArr[1]) {
            // Не успешно
            case "0":// Response Fails
                OnResult(this, new LogicEventArgs(
                    "EventOnFriendInviteCmdResponse", new object[] {
                        false, response
                }));
            break;
            
            // Успешно
            case "1":
                OnResult(this, new LogicEventArgs(
                    "EventOnFriendInviteCmdResponse", new object[] {
                        true, response
                }));
            break;
        }//ok
    }

    /// <summary>
    /// On success, field 2 is passed as the friends data.
    /// </summary>
    void GetFriendsResponse(string response) {
        string[] _resArr = response.Split('|');

        switch(_resArr[1]){
            // Не успешно
            case "0":// Response Fails
                OnResult(this, new LogicEventArgs(
                    "EventOnGetFriends", new object[] {
                        false
                }));
            break;
            
            // Успешно
            case "1":
                OnResult(this, new LogicEventArgs(
                    "EventOnGetFriends", new object[] {
                        true, _resArr[2] // data[0]
                }));
            break;
        }
    }//ok

}
