/*
 * Formats attack command 11 as code|cardId|Id, where Id is the one kept by SocketRequestCmd.
 */
using System;

public class AttackRequestCmd: SocketRequestCmd{
	private String cardId;
	public AttackRequestCmd (String cardId, int id) : base(11, id) {
		this.cardId = cardId;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + cardId + "|" + Id;
	}
}
