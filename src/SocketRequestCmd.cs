/*
 * Stores a command code and an id for in-game move commands and formats them as code|id by
 * default. Subclasses can override ToRequest to put card fields before the id.
 */
using System;

public class SocketRequestCmd: IRequestCmd{
	
	private int cmd;
	private int id;
	
	public SocketRequestCmd (int cmd, int id) {
		this.cmd = cmd;
		this.id = id;
	}
	
	public int Cmd {
		get { return cmd; } 
	}
	
	public int Id {
		get { return id; }
	}
	
	public virtual String ToRequest () {
		return cmd + "|" + id;
	}
}
