/*
 * Displays one playing card on a UI canvas. It picks the face or back sprite from the deck saved
 * in PlayerPrefs, and animates position, scale, rotation and a grey shadow tint frame by frame.
 * Each Init method stores a start, an end and a duration, then sets a flag. Update then calls the
 * matching step method until its progress value reaches 1, and the move step raises
 * OnTransitionEnd when it finishes. Pointer, drag and flip calls from other components change
 * hover state and raycast blocking, and pass the card on through its events.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;
using ru.evrevex.durak;

public class CardView : MonoBehaviour
{	
	#region Variables
	#region Animation
	/// <summary>
	/// Duration in seconds for moves and rotations. Transition and Rotate both divide frame time by
	/// it, and each InitTransition overload can overwrite it.
	/// </summary>
	private float smoothAnimation = 0.2f;
    private float smoothScaling = 0.1f;
	private float defaultSmoothAnimation = 0.3f;
	/// <summary>
	/// Update polls these flags. Each stays true until its step method reaches the end value or a
	/// stop call clears it.
	/// </summary>
	private bool moving = false;
	private bool scaling = false;
	private bool rotating = false;
	
	private Vector3 startPosition;
    private Vector3 endPosition;
	/// <summary>
	/// Progress from 0 to 1 for the move, scale and rotation lerps; each Init method resets its own
	/// value to 0.
	/// </summary>
	private float f_position;
	private float f_scale;
	private Vector3 startScale;
	private Vector3 endScale;

	private float f_rotate;
	private Vector3 startRotate;
	private Vector3 endRotate;
	
	private int savedSiblingIndex;
	#endregion

	#region Elements
	public ICard model = null;
	public Image mainSpr; //model Image

	public Sprite[] rubashki;
	public Sprite[] atlassiancards;

	public Sprite[] rococoCards;
	public Sprite[] russianStyleCards;
	public Sprite[] ezseeCards;
	public Sprite[] lubochnieCards;
	public Sprite[] historicalCards;

	/// <summary>
	/// Face sprites of the deck chosen by SetCardAtlas. SetSprite searches only this array, so
	/// SetCardAtlas must run before it.
	/// </summary>
	private Sprite[] atlas;

	private string prefixAtlas = "atlasnaya_";
	/// <summary>
	/// Resting position that the hover handlers return the card to, or lift it 20 units above.
	/// </summary>
	public Vector3 mainPosition;

	public bool isActiveToDrag = true;
	public bool isActiveToHover = true;
	public Image specialBorder;
	public TableView tableView;
	#endregion

	#region Events
	public event DChanged OnTransitionEnd;

	public event DChanged OnDragStart;

	public event DChanged OnDragEnd;

	public event DChanged OnHoverTableCard;

	public event DChanged OnPointerUp;

	public event DChanged OnFlipEnd;

	public event DChanged OnPointerEnter;

	#endregion


	#region Shadow
	/// <summary>
	/// Shadow fade flags. ActionShadow leaves at most one of them true, and the fade steps clear
	/// both when they finish.
	/// </summary>
	private bool shadowShow = false;
	private bool shadowHide = false;
	private float f_shadow = 0;
	#endregion



	#endregion

	#region Method
	#region Setup card
	/// <summary>
	/// Reads the deck name saved under "choose_game_deck"; a missing key or any unlisted name falls
	/// back to the default deck. For "ROCOCO DECK", prefixAtlas becomes "rococo_" and atlas becomes
	/// the rococo sprite array.
	/// </summary>
	public void SetCardAtlas(){
		string cardSuit = PlayerPrefs.GetString("choose_game_deck", "ATLASNAYA DECK");
		switch(cardSuit) {
		case "ROCOCO DECK":
			this.prefixAtlas = "rococo_";
			this.atlas = new Sprite[this.rococoCards.Length];
			atlas = rococoCards;
			break;
		case "RUSSIAN STYLE DECK":
			this.prefixAtlas = "russianstyle_";
			this.atlas = new Sprite[this.russianStyleCards.Length];
			atlas = russianStyleCards;
			break;
		case "E-Z-SEE DECK":
			this.prefixAtlas = "ezsee_";
			this.atlas = new Sprite[this.ezseeCards.Length];
			atlas = ezseeCards;
			break;
		case "LUBOCHNAYA DECK":
			this.prefixAtlas = "lubochnie_";
			this.atlas = new Sprite[this.lubochnieCards.Length];
			atlas = lubochnieCards;
			break;
		case "HISTORICAL DECK":
			this.prefixAtlas = "historical_";
			this.atlas = new Sprite[this.historicalCards.Length];
			atlas = historicalCards;
			break;
		default:

			this.prefixAtlas = "atlasnaya_";
			this.atlas = new Sprite[this.atlassiancards.Length];
			atlas = atlassiancards;
			break;

		}
	}

	public void SetSprite(string cardId){

		// Sprite names are lowercased before the comparison but this string is not, so the card id
		// must already be lowercase to match.
		string set = prefixAtlas + cardId;
		Debug.Log(set);
		// Single throws when no sprite matches, when several match, or when atlas is still null.
		// The catch logs an error and keeps the current sprite.
		try {
			this.mainSpr.sprite = this.atlas.Single (b => b.name.ToLower () == set);
		} catch {
			Debug.LogError ("Somthing wrong!");
		}
	}

	public void SetSprite(){
		SetSprite(model.CardId);
	}
	/// <summary>
	/// True only when the sprite name splits on underscores into exactly two parts with "rubashka"
	/// second. "rococo_rubashka" passes and "rococo_rubashka_2" does not; the check is
	/// case-sensitive.
	/// </summary>
	public bool IsRubashka(){
		Debug.Log(mainSpr.sprite.name);
		string[] rub = mainSpr.sprite.name.Split('_');
		
		if(rub.Length == 2 &&  rub[1] == "rubashka"){ 
			return true;
			}
		return false;
		
	}
	public void SetRubashka(){		
		// Looks in the rubashki array for the back of the current deck. On no match or several
		// matches, the catch leaves the sprite unchanged and logs nothing.
		string set = prefixAtlas + "rubashka";
		try {
			this.mainSpr.sprite = this.rubashki.Single (b => b.name.ToLower () == set);
		}catch{

		}
	}

	/// <summary>
	/// Switches between face and back by comparing the exact sprite name with the current deck's
	/// back name.
	/// </summary>
	public void SetFlipSprite(){
		if(mainSpr.sprite.name == prefixAtlas + "rubashka"){			
			SetSprite();			
		}else{
			SetRubashka();
		}
	}


	#endregion

    #region MonoBehaviour

	void Start() {
		// Turns off multi-touch for the whole application, not only for this card.
		Input.multiTouchEnabled = false;
		this.specialBorder.enabled = false;

		// Empty handlers keep these events non-null, so the methods below can raise them without a
		// null check.
		this.OnTransitionEnd += delegate(object[] args) {	};
		this.OnDragStart += delegate(object[] args) {};
		this.OnDragEnd += delegate(object[] args) {	};
		this.OnHoverTableCard += delegate(object[] args) { };
		
		this.OnFlipEnd += delegate(object[] args) {	};		
		this.OnPointerEnter += delegate(object[] args) { };

		// Throws at start if no GameObject named "Table" with a TableView exists.
		tableView = GameObject.Find("Table").GetComponent<TableView>();	
	}

	void Update () {	
		// Move, scale and rotation freeze while MainSettings.gamePause is set and resume with
		// their progress intact. The shadow fades keep running.
		if(moving && !MainSettings.gamePause){
			Transition();
		}
		if(scaling && !MainSettings.gamePause){
			Scale();
		}
		if(rotating && !MainSettings.gamePause){
			Rotate();
		}
		if(shadowShow){
			ShowShadow();
		}
		if(shadowHide){
			HideShadow();
		}

	}

    #endregion

	#region Animation

	/// <summary>
	/// Every overload resets progress to 0 and sets moving, so a new call replaces a move that is
	/// already under way.
	/// </summary>
	public void InitTransition(Vector3 start,Vector3 end){
		this.f_position = 0;
		this.startPosition = start;
		this.endPosition = end;
		this.smoothAnimation = MainSettings.defaultCardMoveTime;
		this.moving = true;
	}
	public void InitTransition(Vector3 start,Vector3 end,float speed){
		this.f_position = 0;
		this.startPosition = start;
		this.endPosition = end;
		this.smoothAnimation = speed;
		this.moving = true;
	}

	/// <summary>
	/// Starts from the card's current position. The "speed_card_move" setting chooses the duration,
	/// and any value other than the two listed keeps the duration from the previous move.
	/// </summary>
	public void InitTransition(Vector3 end) {
		this.f_position = 0;
		this.startPosition = this.GetComponent<RectTransform>().position;
        this.endPosition = end;
		switch(PlayerPrefs.GetString("speed_card_move", "default")){
			case "default":
				this.smoothAnimation = MainSettings.defaultCardMoveTime;
				break;
			case "extra":
				this.smoothAnimation = MainSettings.extraCardMoveTime;
				break;
		}
		
        this.moving = true;
	}

	/// <summary>
	/// The sa duration is used only under the "default" setting; "extra" uses
	/// MainSettings.extraCardMoveTime instead.
	/// </summary>
	public void InitTransition(Vector3 end, float sa) { // SA - short animation
		this.f_position = 0;
		this.startPosition = this.GetComponent<RectTransform>().position;
        this.endPosition = end;
		switch(PlayerPrefs.GetString("speed_card_move", "default")){
			case "default":
				this.smoothAnimation = sa;
				break;
			case "extra":
				this.smoothAnimation = MainSettings.extraCardMoveTime;
				break;
		}
        this.moving = true;
	}

	/// <summary>
	/// Scaling always runs for 0.05 seconds, whatever smoothScaling held before.
	/// </summary>
	public void InitScale(Vector3 start, Vector3 end) {
		this.f_scale = 0;
		this.smoothScaling = 0.05f;
		this.startScale = start;
        this.endScale = end;
        this.scaling = true;
	}

	/// <summary>
	/// Turns back to upright the short way. At z = 350 the target is 360, so the card turns 10
	/// degrees instead of sweeping back through 350 degrees to 0.
	/// </summary>
	public void InitRotate() {
		this.f_rotate = 0;
		this.startRotate = this.transform.eulerAngles;
		if(this.transform.eulerAngles.z > 180){
			this.endRotate = new Vector3(0,0,360);
		}else{
			this.endRotate = new Vector3(0,0,0);
		}
        this.rotating = true;
	}

	public void InitRotate(Vector3 start, Vector3 end) {
		this.f_rotate = 0;
		this.startRotate = start;
        this.endRotate = end;
        this.rotating = true;
	}

	public void InitRotate(Vector3 end) {
		this.f_rotate = 0;
		Quaternion currentRotate = this.GetComponent<RectTransform>().rotation;
		this.startRotate = currentRotate.eulerAngles;
        this.endRotate = end;
        this.rotating = true;

	}
	public void StopTransition(){
		this.moving = false;
	}

	private void Transition() {		
		// Progress grows by frame time over duration. With smoothAnimation 0.2 at 60 frames per
		// second it gains about 0.083 per frame and reaches 1 after about 12 frames.
		this.f_position += Time.deltaTime / this.smoothAnimation;




		if (this.f_position < 1) {
			this.GetComponent<RectTransform>().position = Vector3.Lerp(this.startPosition, this.endPosition, this.f_position);			
		} else {
			// Snaps exactly to the end point because progress can pass 1 on the last frame, then
			// stops and notifies listeners with the card as the only argument.
			this.GetComponent<RectTransform>().position = Vector3.Lerp(this.startPosition, this.endPosition, 1);
			this.moving = false;			
			this.OnTransitionEnd(new object[]{this});			
		}
	}

	private void Scale() {
		this.f_scale += Time.deltaTime / this.smoothScaling;
        if (this.f_scale < 1) {
            this.transform.localScale = Vector3.Lerp(this.startScale, this.endScale, this.f_scale);
        } else {
            this.transform.localScale = Vector3.Lerp(this.startScale, this.endScale, 1);
            this.scaling = false;
        }
	}

	private void Rotate() {
		// Rotation shares the move duration, smoothAnimation, instead of having a value of its
		// own.
		this.f_rotate += Time.deltaTime / this.smoothAnimation; 
        if (this.f_rotate < 1) {
            this.transform.eulerAngles = Vector3.Lerp(this.startRotate, this.endRotate, this.f_rotate);
        } else {
            this.transform.eulerAngles = Vector3.Lerp(this.startRotate, this.endRotate, 1);
            this.rotating = false;
        }
	}	

	public void SetStartCardRotation(){
		this.transform.eulerAngles = new Vector3(0f,0f,0f);
	}
	
	#endregion

    /// <summary>
    /// For a hand card, grows it to 1.25 times its size and lifts it 20 units above mainPosition,
    /// then raises OnPointerEnter with "enter". Table cards get no hover effect.
    /// </summary>
    public void PointerEnter(string tagCard) {
        switch (tagCard) {      
            case "hand":

				
				
				this.savedSiblingIndex = this.transform.GetSiblingIndex();
				this.InitScale(this.transform.localScale,new Vector3(1.25f,1.25f,1.25f));
				this.InitTransition(new Vector3(this.mainPosition.x,this.mainPosition.y + 20,this.mainPosition.z));
				this.OnPointerEnter(new object[]{this,"enter"});

                break;
            case "table":

                break;
        }


    }

    public void PointerExit(string tagCard) {
        switch (tagCard) {       
            case "hand":
				
				// Reverses the hover: back to unit scale at mainPosition, then reports "exit"
				// through the same OnPointerEnter event.
				this.InitScale(this.transform.localScale,new Vector3(1f,1f,1f));
				this.InitTransition(new Vector3(this.mainPosition.x,this.mainPosition.y,this.mainPosition.z));
				this.OnPointerEnter(new object[]{this,"exit"});
				break;
            case "table":

                break;
        }
    }




	//Global card events
	//Drag card
	public void DragStart() {								
		// Stops any running move so it cannot pull the card away from the pointer during the drag.
		this.StopTransition();
		
		// Lets pointer raycasts pass through the card to whatever lies beneath it while dragging.
		// Hover stays off until isActiveToHover is set again.
		this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
		this.isActiveToHover = false;

		
		this.OnDragStart(new object[]{this});
	}

	
	public void EndDrag(Vector3 endPosition) {		
		this.OnDragEnd(new object[]{this, endPosition});
	}

	public void Flip() {
		this.gameObject.GetComponent<FlipCard>().StartFlip();
	}
	/// <summary>
	/// Starts the flip only while the back of the current deck is showing.
	/// </summary>
	public void Flip(string nameSpr) {
		if(mainSpr.sprite.name == prefixAtlas + "rubashka"){
			this.gameObject.GetComponent<FlipCard>().StartFlip();
		}
	}
	public void FlipEnd() {
		this.OnFlipEnd(new object[]{this});
	}

	//Move card by touch screen
	public void PointerUp(Vector3 endPosition) {
		
		// Makes the same raycast and hover change as DragStart, then hands the card and end
		// position to OnPointerUp listeners.
		this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
		this.isActiveToHover = false;
		this.OnPointerUp(new object[]{this, endPosition});
	}
	public void SetMainPosition(){
		this.InitScale(this.transform.localScale,new Vector3(1f,1f,1f));
	}

	/// <summary>
	/// The border is hidden first, so only "green" shows it; "red" and any other value leave it
	/// hidden.
	/// </summary>
	public void SetColorSpecialBorder(string color){
		this.specialBorder.enabled = false;
		switch (color) {
			case "red":
			break;
			case "green":
			this.specialBorder.enabled = true;
			break;
		}

	}
	#region Other card actions
	/// <summary>
	/// Showing starts only if the red channel is not already at the full 0.3 dim. Both branches
	/// seed the fade from the current red value.
	/// </summary>
	public void ActionShadow(bool isShowing){
		if(isShowing){
			this.f_shadow = this.mainSpr.color.r;
			if(f_shadow != 0.3f){				
				shadowShow = true;
				shadowHide = false;
			}
		}else{
			this.f_shadow = this.mainSpr.color.r;
			shadowShow = false;
			shadowHide = true;
		}
	}

	public void ShadowHide (){
		shadowHide = false;
		shadowShow = false;
		this.mainSpr.color = new Color(1, 1, 1);
	}

	private void ShowShadow(){
		// Progress rises by 2 per second, and the image darkens to 1 minus progress. Once progress
		// passes 0.7, the colour settles at 0.3 grey and the fade ends.
		this.f_shadow += Time.deltaTime / 0.5f;
		if(f_shadow <= 0.7f){
		this.mainSpr.color = new Color(1-f_shadow,1-f_shadow,1-f_shadow);
		}else{
			shadowHide = false;
			shadowShow = false;
			this.mainSpr.color = new Color(0.3f,0.3f,0.3f);
		}
	}

	private void HideShadow(){
		// Brightens from the seeded value at 2 per second. From 0.3 grey the image reaches white
		// after 0.35 seconds, and the fade ends at exactly 1.
		this.f_shadow += Time.deltaTime / 0.5f;
		if(f_shadow < 1){
			this.mainSpr.color = new Color(f_shadow,f_shadow,f_shadow);
		}else{
			this.shadowHide = false;
			this.shadowShow = false;
			this.mainSpr.color = new Color(1,1,1);
		}
	}

	#endregion

	#region Stop Updates
	/// <summary>
	/// Halts move, scale and rotation where they are without raising events, and stops the flip.
	/// Shadow fades are not touched.
	/// </summary>
	public void StopUpdates(){
		this.scaling = false;
		this.moving = false;
		this.rotating = false;
		this.gameObject.GetComponent<FlipCard>().StopFlip();
	}
	#endregion
	#endregion


}
