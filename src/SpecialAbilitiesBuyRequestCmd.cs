/*
 * Formats command 21 as code|01|body, where body is a string supplied by the caller and sent as
 * is.
 */
using System;

public class SpecialAbilitiesBuyRequestCmd: BaseRequestCmd{
	private string body;
	private String game_id = "01";
	public SpecialAbilitiesBuyRequestCmd (string _body) : base (21, null) {
		this.body = _body;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + game_id + "|" + body;
	}
}
