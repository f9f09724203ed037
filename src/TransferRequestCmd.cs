/*
 * Formats transfer command 15 as code|cardId|mode|Id; the constructor takes cardId, then mode,
 * then id.
 */
using System;

public class TransferRequestCmd: SocketRequestCmd{
	private int mode;
	private String cardId;
	public TransferRequestCmd (String cardId, int mode, int id) : base(15, id) {
		this.mode = mode;
		this.cardId = cardId;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + cardId + "|"+ mode + "|" + Id;
	}
}
