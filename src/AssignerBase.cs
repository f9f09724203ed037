/*
 * Connects the IGameComponent scripts on one GameObject to the shared logic controller. Awake
 * collects the components. Start takes the controller from the scene's GameMainLogic, subscribes
 * to its global events and to each component's OnResult, then runs _Start; OnDisable removes both
 * subscriptions. Subclasses override HandleOnGlobalEvent to turn event names into Do calls, which
 * invoke component methods by name through reflection. They override HandleOnResult to pass
 * component results on through SendEvent or SendActiveLogic.
 */
using System;
using UnityEngine;
using System.Reflection;
using ru.evrevex.logic;
using ru.evrevex.utils;


public interface IAssigner
{

}


public class AssignerBase : MonoBehaviour, IAssigner
{
	protected IGameComponent[] GameComponents { get; set; }
	protected ILogicControllerAdvanced Controller { get; set; }

	// Awake is called when the script instance is being loaded.
	void Awake ()
	{
		_Awake ();
	}

	public virtual void _Awake ()
	{
		
		Component[] components = this.GetComponents (typeof(IGameComponent));
		this.GameComponents = new IGameComponent[components.Length];
		
		for (int i = 0; i < this.GameComponents.Length; i++) 
		{
			this.GameComponents [i] = components [i] as IGameComponent;
		}

	}

	// Use this for initialization
	void Start ()
	{

		GameMainLogic l = UnityEngine.Object.FindObjectOfType (typeof(GameMainLogic)) as GameMainLogic;
		this.Controller = l.Controller;
		
		this.Controller.OnGlobalEvent += new DLogicEvent (this.HandleOnGlobalEvent);

		foreach (IGameComponent gc in this.GameComponents) {
			gc.OnResult += new DLogicEvent (this.HandleOnResult);
		}

		_Start ();

	}
	
	// This function is called when the behaviour becomes disabled or inactive.
	void OnDisable ()
	{

		// A new delegate on the same target and method removes the one that was added in Start.
		this.Controller.OnGlobalEvent -= new DLogicEvent (this.HandleOnGlobalEvent);
		foreach (IGameComponent gc in this.GameComponents) {
			if(gc != null)
				gc.OnResult -= new DLogicEvent (this.HandleOnResult);
		}

	}

	// This function is called when the MonoBehaviour will be destroyed.
	void OnDestroy ()
	{
		
	}

	public virtual void _Start ()
	{
		
		
	}

	protected virtual void HandleOnGlobalEvent (object sender, LogicEventArgs args)
	{

		
	}
	
	
	protected virtual void HandleOnResult (object sender, LogicEventArgs args)
	{


	}
	
	
	
	protected void SendEvent (LogicEventArgs args)
	{
		// The leading underscore marks a relayed result: "end_click_to_show_players_info_a"
		// arrives as "_end_click_to_show_players_info_a", which is the name
		// SpecialAbilitiesAssigner handles.
		this.Controller.DoGlobalEvent (this, new LogicEventArgs ("_" + args.EventName, args.Args));
		
	}
	
	protected void SendActiveLogic (params object[] args)
	{
		if (this.Controller.Active != null) {
			this.Controller.Active.Do (args);
			
		} 
	}
	
	protected void DoGlobalEvent (System.Object sender, LogicEventArgs args)
	{
		
		this.Controller.DoGlobalEvent (sender, args);
	}
	
	
	
	
	/// <summary>
	/// Invokes one method on a component. When the method's last parameter is params, the trailing
	/// inputs are packed into an array of that element type. Example: for M(string a, params int[]
	/// b) and input {"x", 1, 2}, lastIndex is 1 and the call gets {"x", int[]{1, 2}}.
	/// </summary>
	private void call (IGameComponent gc, MethodInfo mi, object[] input)
	{
		
		ParameterInfo[] pi = mi.GetParameters ();
		
		bool isParams = false;
		
		if (pi.Length > 0) {
			isParams = pi [pi.Length - 1].GetCustomAttributes (typeof(System.ParamArrayAttribute), false).Length > 0;
		}
		
		if (isParams) {
			int lastIndex = pi.Length - 1;
			object[] newInput = new object[pi.Length];
			for (int i = 0; i < lastIndex; i++) {
				newInput [i] = input [i];
			}
			
			Type t = pi [lastIndex].ParameterType.GetElementType ();
			Array array = Array.CreateInstance (t, input.Length - lastIndex);
			for (int j = 0; j < array.Length; j++) {
				array.SetValue (input [j + lastIndex], j);
			}
			
			newInput [lastIndex] = array;
			
			input = newInput;
			
		}
		
		// Only MissingMethodException is rethrown, with the method, the argument values and types,
		// and the component and assigner names added; other failures propagate unchanged.
		try {
			mi.Invoke (gc, input);
		} catch(MissingMethodException exeption) {

			throw new Exception(exeption.Message+string.Format("Error call method:{2}.{0}({1}) from module  {3}; ", mi.Name, U.ToString(U.Map<object>(input, delegate(object item) {return string.Format("{0} ({1}), ", item.ToString(), item.GetType().Name);})), gc.GetType().Name, this.GetType().Name));

		}
		
	}
	
	
	/// <summary>
	/// args[0] is the method name, optionally written as "Script.Method". Every public method with
	/// that name on each matching component is called with the same arguments, overloads included,
	/// and parameter count is not checked.
	/// </summary>
	public void Do (params object[] args)
	{
		string name = (string)args [0];
		string nameScript = string.Empty;
		
		this.GetNameScript (ref name, ref nameScript);
		
		foreach (IGameComponent gc in this.GameComponents) {
			if (nameScript != string.Empty && nameScript != gc.GetType ().Name) {
				continue;
			}
			
			
			foreach (MethodInfo mi in gc.GetType().GetMethods ()) {
				if (mi.Name == name) {
					this.call (gc, mi, U.RemoveFrom (args, 0, 1));
				}
			}
		}
	}
	
	public void DoMethod (params object[] args)
	{

		string name = (string)args [0];
		string nameScript = string.Empty;
		
		this.GetNameScript (ref name, ref nameScript);
		
		foreach (IGameComponent gc in this.GameComponents) {
			if (nameScript != string.Empty && nameScript != gc.GetType ().Name) {
				continue;
			}

			foreach (MethodInfo mi in gc.GetType().GetMethods ()) {

				if (mi.Name == name) {
					
					// Unlike Do, this keeps only overloads whose parameter count equals the number
					// of arguments after the name.
					if (mi.GetParameters ().Length == args.Length - 1) {
						
						this.call (gc, mi, U.RemoveFrom (args, 0, 1));
					}
					
				} 
			}
		}
	}

	/// <summary>
	/// "TableView.Init" gives script "TableView" and name "Init". A name without a dot leaves
	/// script empty, so every component matches.
	/// </summary>
	private void GetNameScript (ref string name, ref string script)
	{
		if (name.IndexOf (".") > -1) {
			string[] split_names = name.Split (new Char[]{'.'});
			
			name = split_names [1];
			script = split_names [0];
		}
	}
}
