/*
 * Wraps a Photon TCP peer. Pipe-separated command strings become Photon operations, and responses
 * and events become pipe strings passed to OnDataReceived. A connect leads to Authorization, and
 * its 230 reply either creates a room, joins one or just reports Connected, depending on the flags
 * OpCustom set before disconnecting. Room creation reads the parameters saved by an earlier code-1
 * command, so that command has to come first. Photon delivers the listener callbacks from inside
 * Service, so Service must be called regularly.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ru.evrevex.durak;

namespace CustomServer
{
    public class Client : IPhotonPeerListener
    {
        /// <summary>
        /// The two flags record a pending join or create across a disconnect and reconnect. Each is
        /// cleared by its own success reply (226 or 227) and by the parameterless Connect, and
        /// isJoining is also cleared by the three handled error codes.
        /// </summary>
        private bool isJoining;
        private bool isCreate;
        /// <summary>
        /// Copy of the last code-1 command's parameters. It stays null until such a command
        /// arrives, and CreateRoom reads fields 2 to 6 of its string array.
        /// </summary>
        private Dictionary<byte, object> createParams;

        private PhotonPeer peer;
        private string status = string.Empty;

        private string[] connectParams = new string[2] { "203.0.113.10:4530", "Master" };

        private string id = string.Empty;
        private string roomId = string.Empty;

        private int humanMultiplayerIndex = -1;

        /// <summary>
        /// Both go into the properties CreateRoom builds. Code 2 clears the pincode and takes the
        /// friends flag from field 2, while code 2222 takes the pincode from field 2 and sets the
        /// flag to "0".
        /// </summary>
        private string pincode = string.Empty;
        private string playWithFriends = "0";


        public Client(string id)
        {
            Debug.Log(id);
            this.id = id;
            peer = new PhotonPeer(this, ConnectionProtocol.Tcp);
        }

        #region - Event Handlers -

        public event DChanged OnConnectStatusChanged;
        public event DChanged OnDataReceived;

        #endregion

        #region - Properties -

        /// <summary>
        /// Every assignment raises OnConnectStatusChanged, even one that repeats the same text.
        /// </summary>
        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                OnConnectStatusChanged(value);
            }
        }

        #endregion

        #region - Client Network Events -

        /// <summary>
        /// Clears the pincode and both flags, so the next 230 reply only reports Connected unless
        /// OpCustom sets a flag in between. The host is looked up by DNS on each call, and the
        /// first address is used with port 4530.
        /// </summary>
        public void Connect()
        {
            pincode = string.Empty;
            isCreate = false;
            isJoining = false;
            string host = System.Net.Dns.GetHostEntry("game-server.example").AddressList[0].ToString();
            Debug.Log("new ip " + host);
            peer.Connect(host + ":" + 4530, "Master");
        }

        /// <summary>
        /// Unlike the parameterless overload, this keeps the flags and pincode, so a pending create
        /// or join survives the connect.
        /// </summary>
        public void Connect(string host, string name)
        {
            peer.Connect(host, name);
        }
		
		public void Disconnect()
        {
            peer.Disconnect();
        }

        /// <summary>
        /// Photon sends queued operations and dispatches the listener callbacks below from inside
        /// this call.
        /// </summary>
        public void Service()
        {
            peer.Service();
        }

        /// <summary>
        /// The first pipe field picks the action. 1 saves the parameters for a later create. 2, 222
        /// and 2222 disconnect and record the room to create or join after the next 230 reply. 112
        /// sends operation 249 with no parameters, and anything else is sent as operation 200. Code
        /// 1 sits outside the else-if chain, so its parameters are also sent as 200.
        /// </summary>
        public void OpCustom(string args)
        {
            // "2|room7|0|1" splits into [2, room7, 0, 1]. Empty fields are dropped, so "2||0"
            // gives [2, 0] and the later fields shift forward.
            List<string> splitArgs = GetSplitArgs(args);

            Dictionary<byte, object> OperationParams = new Dictionary<byte, object>();
            OperationParams = GetCustomParams(splitArgs);

            if ((short)OperationParams[201] == 1)
            {
                createParams = new Dictionary<byte, object>(OperationParams);
            }
            if ((short)OperationParams[201] == 2)
            {
                Disconnect();
                isCreate = true;
                // For code 2 the fields are room id, player index and friends flag, so
                // "2|room7|0|1" gives room7, index 0 and "1".
                roomId = ((string[])OperationParams[202])[0];
                humanMultiplayerIndex = int.Parse(((string[])OperationParams[202])[1]);
                pincode = string.Empty;
                playWithFriends = ((string[])OperationParams[202])[2].ToString();
            }
            else if ((short)OperationParams[201] == 222)
            {
                Disconnect();
                isJoining = true;
                roomId = ((string[])OperationParams[202])[0];
                humanMultiplayerIndex = int.Parse(((string[])OperationParams[202])[1]);
            }
            else if ((short)OperationParams[201] == 2222)
            {
                Disconnect();
                isCreate = true;
                roomId = ((string[])OperationParams[202])[0];
                humanMultiplayerIndex = int.Parse(((string[])OperationParams[202])[1]);
                Debug.Log(" PIN CODE = " + ((string[])OperationParams[202])[2].ToString());
                pincode = ((string[])OperationParams[202])[2].ToString();
                playWithFriends = "0";
            }
            else if ((short)OperationParams[201] == 112)
            {
                peer.OpCustom(249, new Dictionary<byte, object>(), true);
            }
            else
            {
                peer.OpCustom(200, OperationParams, true);
            }
        }

        #endregion

        #region - Photon Listener Interface -

        public void OnOperationResponse(OperationResponse operationResponse)
        {
            Debug.Log(string.Format("[OperationCode: {0}, ReturnCode: {1}, DebugMessage: {2}]", operationResponse.OperationCode, operationResponse.ReturnCode, operationResponse.DebugMessage));

            if (operationResponse.ReturnCode == 0) // Stable
            {
                switch (operationResponse.OperationCode)
                {
                    // This is the reply to Authorization. Create takes priority over join if both
                    // flags are set, and with neither set the client just reports Connected.
                    case 230:
                        Debug.Log("is create = " + isCreate);
                        Debug.Log("is join = " + isJoining);
                        if (isCreate)
                        {
                            CreateRoom(roomId, createParams);
                        }
                        else if (isJoining)
                        {
                            JoinRoom(roomId, humanMultiplayerIndex);
                        }
                        else
                        {
                            Status = "Connected";
                        }
                        break;
                    // Replies to JoinRoom (226) and CreateRoom (227) clear the matching flag, so a
                    // later 230 reply does not repeat the request.
                    case 226:
                        isJoining = false;
                        Status = "Connected";
                        break;
                    case 227:
                        isCreate = false;
                        Status = "Connected";
                        break;
                    case 200:
                        OnCustomOperation(operationResponse);
                        break;
                    case 249:
                        OnDataReceived("p");
                        break;
                }

            }
            else // Error
            {
                Debug.Log(operationResponse.ReturnCode);

                switch (operationResponse.ReturnCode)
                {
                    // Each of these three return codes clears isJoining, leaves isCreate set and
                    // reports "4|0|n" with n equal to 0, 1 or 2.
                    case 32758:
                        isJoining = false;
                        OnDataReceived("4|0|0");
                        break;
                    case 32765:
                        isJoining = false;
                        OnDataReceived("4|0|1");
                        break;
                    case 32764:
                        isJoining = false;
						OnDataReceived("4|0|2");
                        break;

                    default:
                        Disconnect();
                        break;
                }
            }

        }

        /// <summary>
        /// The layout matches what GetCustomParams builds: a short code under key 201 and string
        /// fields under 202.
        /// </summary>
        private void OnCustomOperation(OperationResponse operationResponse)
        {
            short cmdData = (short)operationResponse.Parameters[201];
            Debug.Log(string.Format("[CustomCmd: {0}]", cmdData));

            string args = GetResponseArgs(operationResponse.Parameters);
            Debug.Log("args:: " + args);

            OnDataReceived(args);
        }

        /// <summary>
        /// Connect starts authorization. Every other status sets "Disconnected", and all statuses
        /// except a plain Disconnect are first passed to LogScreen.
        /// </summary>
        public void OnStatusChanged(StatusCode statusCode)
        {
            Debug.LogError("STATUS CODE = " + statusCode);
            switch (statusCode)
            {
                case StatusCode.Connect:
                    Authorization();
                    break;
                default:
                    if (statusCode != StatusCode.Disconnect)
                    {
                        MainSettings.GA.LogScreen("DISCONNECT " + statusCode);
                    }
                    Status = "Disconnected";
                    break;
            }
        }

        public void DebugReturn(DebugLevel level, string message)
        {
        }

        /// <summary>
        /// Only event code 200 reaches listeners, decoded like a custom response. Other events are
        /// only logged.
        /// </summary>
        public void OnEvent(EventData eventData)
        {
            Debug.Log(string.Format("EVENT >>> code: {0} ", eventData.Code));

            if (eventData.Code == 200)
            {
                Debug.Log("COUNT: >>>>>> " + eventData.Parameters.Count);
                foreach (var key in eventData.Parameters.Keys) 
                {
                    Debug.Log("key: " + key.ToString());
                }

                string args = GetResponseArgs(eventData.Parameters);
                Debug.Log("args " + args);
                OnDataReceived(args);
            }

        }

        #endregion

        #region [ Private Methods] ==============
		
        private void Authorization()
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            parameters[225] = id;
            Debug.Log("AUTH USER ID = " + id);
            peer.OpCustom(230, parameters, true);
        }

        /// <summary>
        /// Builds the room properties from the saved code-1 fields. With [a, b, 4, 100, x, y, z],
        /// bet is "100", args is [x, y, z] and key 255 holds byte 4. The array needs at least seven
        /// fields.
        /// </summary>
        private void CreateRoom(string roomName, Dictionary<byte,object> param)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            parameters[255] = roomName;
            Hashtable table = new Hashtable();
            table.Add("args", new string[]{((string[])param[202])[4],((string[])param[202])[5], ((string[])param[202])[6] });
            table.Add("bet", ((string[])param[202])[3]);
            table.Add("logicId", 1);
            table.Add("pass", pincode);
            table.Add("friend_game", playWithFriends);
            table.Add((byte)255, Convert.ToByte(((string[])param[202])[2]));
            parameters[248] = table;
            peer.OpCustom(227, parameters, true);
        }

        private void JoinRoom(string roomName, int humanIndex)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            parameters[255] = roomName;
            // Sent one-based: index 0 goes out as 1.
            parameters[254] = humanIndex+1;
            peer.OpCustom(226, parameters, true);
        }

        private List<string> GetSplitArgs(string args)
        {
            char[] delimiters = new char[] { '|' };
            return new List<string>(args.Split(delimiters, StringSplitOptions.RemoveEmptyEntries));
        }

        private Dictionary<byte, object> GetCustomParams(List<string> args)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();

            parameters[201] = Convert.ToInt16(args[0]);
            args.RemoveAt(0);
            parameters[202] = args.ToArray();

            return parameters;

        }

        private string GetResponseArgs(Dictionary<byte, object> parameters)
        {
            short code = (short)parameters[201];
            string[] args = (string[])parameters[202];

            // For code 5 with [a, b] the loop builds "5|a|b|", and the Substring cuts it to
            // "5|a|b". With no fields the result is just "5".
            string responce = string.Format("{0}|", code.ToString());

            foreach (var obj in args)
            {
                responce += string.Format("{0}|", obj);
            }
            responce = responce.Substring(0,responce.Length-1);
            return responce;
        }

        #endregion ==============================
    }
}
