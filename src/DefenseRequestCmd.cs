/*
 * Formats defense command 12. The constructor takes the defending card first, but the request puts
 * the attacking card first: code|attackId|defenseId|Id.
 */
using System;

public class DefenseRequestCmd: SocketRequestCmd{
	private String cardDefenseId;
	private String cardAttackId;
	public DefenseRequestCmd (String cardDId, String cardAId, int id) : base(12, id) {
		cardDefenseId = cardDId;
		cardAttackId = cardAId;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + cardAttackId + "|" + cardDefenseId + "|" + Id;
	}
}
