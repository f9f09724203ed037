/*
 * Connects global logic events to the AFJsonRpc component on the same GameObject. Request events
 * are forwarded to rpc, and game events become remote method calls. Results come back through
 * HandleOnResult: jackpot events are re-sent unchanged, and anything else goes to the active logic
 * with its event name joined to the arguments.
 */
using UnityEngine;
using ru.evrevex.logic;
using ru.evrevex.utils;

public class JsonRpcAssigner : AssignerBase, IAssigner
{
	private AFJsonRpc rpc;
	
	public override void _Start()
	{
		base._Start();

		// rpc is looked up after base._Start, and every forwarding case relies on it.
		rpc = GetComponent<AFJsonRpc>();
	}
	
	protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
			case "on_new_kf":
				// The (double) cast unboxes, so Args[0] must be a boxed double, not an int or
				// float.
				Do("JackpotRefresh", (double)args.Args[0]);
				break;
			case "on_json_request":
				rpc.Do(args.Args);
				break;
			case "on_json_request_with_host":
				rpc.DoHost(args.Args);
				break;
			case "on_json_get":
				rpc.Get(args.Args);
				break;
			case "on_json_get_with_host":
				rpc.GetHost(args.Args);
				break;
			
			case "on_line_changed":
				Do("set_Line", args[0]);
				break;
			case "on_bet_changed":
				Do("set_Bet", args[0]);
				break;
			case "on_jpspin":
			case "on_spin":
				DoMethod("JackpotSpin");
				break;
		}
	}
	
	protected override void HandleOnResult(object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
			case "on_set_jackpotdata":
				SendEvent(args);
				break;
			case "on_jackpot_show":
				SendEvent(args);
				break;
            default:
				// Insert receives the event name and position 0, and the result goes to
				// SendActiveLogic.
				SendActiveLogic(args.Args.Insert(args.EventName, 0));
				break;
		}
	}
}
