/*
 * Builds connect command 0 from controller fields, joined by pipes in a fixed order. The order is
 * device id, user name, version, a constant 01, online score, AuthType cast to int, user id,
 * avatar URL and device model.
 */
using System;
using ru.evrevex.durak;

public class ServerConnectRequestCmd: BaseRequestCmd{
	public ServerConnectRequestCmd (MainGameController mgc) : base(0, mgc) {

	}
	
	public override string ToRequest () {
		return this.Cmd + "|" +
			this.Controller.DeviceId + "|" +			
			this.Controller.UserName + "|" +			
			this.Controller.Version + "|" +			
			"01" + "|" +			
			this.Controller.OnlineScore + "|" +			
			(int)Controller.AuthType + "|" +			
			this.Controller.UserID + "|" +						
			this.Controller.AvatarUrl + "|" +						
			this.Controller.DeviceModel;
	}
}
