/*
 * Formats command 132 as code|local; the constructor argument always replaces the "ru" default.
 */
using System;

public class GetMailCmd: BaseRequestCmd{
	private String local = "ru";
	public GetMailCmd (String local) : base(132, null) {
		this.local = local;
	}
	
	public override string ToRequest () {
		return Cmd + "|" + local;
	}
}
