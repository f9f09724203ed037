/*
 * Wraps a Photon PhotonPeer over TCP. Init creates the peer and connects, Update pumps it through
 * Service, and Send wraps a string in a custom operation. Peer status codes become "Connected",
 * "Disconnected" or "Unknown" through the Status setter, which raises OnConnectStatusChanged.
 * Disconnect, Update and Send need Init first, because _peer is created there.
 */
using ExitGames.Client.Photon;
using UnityEngine;



using ru.evrevex.durak;


public class PhotonServer: IPhotonPeerListener{
	
   private string status = string.Empty;
   private PhotonPeer _peer;
	
	public PhotonServer() {
		status = "Disconnected";
		// Empty handlers let both events be raised without a subscriber.
		OnConnectStatusChanged += delegate {};
		OnDataReceived += delegate {};
	}
	

	
	public event DChanged OnConnectStatusChanged;
	public event DChanged OnDataReceived;
	

	
	public string Status {
	    get { 
	      return status; 
	    }
		// Every assignment raises the event, even when the value is unchanged.
		set {
			status = value;
			OnConnectStatusChanged(new object[] { value });
		}
	}
	
	public void Init(string serverAddress, string appName) {
		_peer = new PhotonPeer(this, ConnectionProtocol.Tcp);
	    _peer.Connect(serverAddress, appName);
	}

	public void Disconnect() {
		_peer.Disconnect();
	}
	
	public void Update() {
	 	_peer.Service();
	}

    public void DebugReturn (DebugLevel level, string message) {
        
    }
    
    public void OnOperationResponse (OperationResponse operationResponse) {
		Debug.Log(" ->> " + operationResponse.ReturnCode + " " + operationResponse.DebugMessage);
	}
		
	public void OnStatusChanged (StatusCode statusCode) {
		Debug.Log(statusCode);
		switch (statusCode) {
		  case StatusCode.Connect:
		    Status = "Connected";
		    break;
          case StatusCode.TimeoutDisconnect:
          case StatusCode.DisconnectByServer:
          case StatusCode.DisconnectByServerUserLimit:
          case StatusCode.DisconnectByServerLogic:
          case StatusCode.Disconnect:
            Status = "Disconnected";
            break;
          // Any status code not listed above reports "Unknown".
          default :
		    Status = "Unknown";
		    break;  
		}
	}

	public void OnEvent (EventData eventData) {  
 	}
	
	public void Send(string request){
		Debug.Log("send " +request);
	    _peer.OpCustom(200,new System.Collections.Generic.Dictionary<byte, object>{{202, new string[]{request}}, {201, (short) 0}},true);
	}
}
