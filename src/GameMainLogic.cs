/*
 * Creates the game's logic controller on Awake from the MainSettings component on the same object,
 * then drives it every frame. Start subscribes a handler that logs each global event as a warning.
 * Update calls Init once, on the first frame that has a controller. Every frame it then passes the
 * frame time to OnUpdate and copies the active logic's type name into the public state field.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ru.evrevex.logic;

public class GameMainLogic : MonoBehaviour 
{


	#region FIELDS
	public string gameProducer = string.Empty;
	public string state = string.Empty;
	private ILogicControllerAdvanced controller;
	private bool init = false;
	private int countDebugGUI = 10;
	private List<string> debugGUI = new List<string>();
	#endregion

	#region Properties

	public ILogicControllerAdvanced Controller
	{
		get { return controller; } 
		protected set {
			controller = value;
		}
	}

	public string nameGame {
		get;
		set;
	}

	public int freeGamesCount
	{
		get;
		set;
	}

	#endregion
	#region Monobehaviour

	void Awake()
	{
		this.Controller = CreateController();
	}

	ILogicControllerAdvanced CreateController()
	{
		// Requires MainSettings on this GameObject, because its nameGame is copied here and passed
		// to the new controller.
		MainSettings ms = GetComponent<MainSettings>();
		this.nameGame = ms.nameGame;
		return InitGameController( gameProducer, this.nameGame );
	}

	ILogicControllerAdvanced InitGameController( string gameProducer, string _nameGame)
	{
		// gameProducer comes from the inspector. Any value other than "evrevex" throws, and no
		// controller is created.
		switch(gameProducer)
		{
		case "evrevex":
			return this.Controller = new ru.evrevex.durak.MainGameController(this, _nameGame);
		default:
			throw new Exception ("Unable to create logic. Unknown type of game: " + gameProducer);
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		Controller.OnGlobalEvent += OnGlobalEventDebug;
		
	}
	
	// Update is called once per frame
	void Update()
	{

		// Инициализация логики
		if(!init && Controller != null)
		{
			// Flipping the flag keeps Init to a single call across all later frames.
			init = !init;
			Controller.Init();
		}

		Controller.OnUpdate (Time.deltaTime);
			
		// Holds the current logic step's class name, so the step can be watched in the inspector
		// during play.
		state = Controller.Active.GetType().Name;

	}



	void OnGlobalEventDebug(System.Object sender, LogicEventArgs args)
	{
		Debug.LogWarning(DemoDebug.ToStringEvent(args));
	}
	#endregion


}
