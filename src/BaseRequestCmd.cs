/*
 * Holds a numeric command code and an optional MainGameController for most request commands.
 * Subclasses read both when they override ToRequest to build a pipe-separated request string.
 * Without an override, ToRequest returns a fixed placeholder text.
 */
using System;
using ru.evrevex.durak;

public class BaseRequestCmd: IRequestCmd{

	private int cmd;
	private MainGameController controller;
	
	public BaseRequestCmd (int cmd, MainGameController mgc) {
		this.cmd = cmd;
		this.controller = mgc;
	}
	
	public int Cmd {
		get { return cmd; } 
	}

	public MainGameController Controller {
		get { return controller; }
	}

	
	public virtual String ToRequest () {
		return "base toRequest()";
	}
}
