/*
 * Plays one short clip per game or lobby event received on the global event channel, choosing a
 * fixed slot in the sounds array for each event name. Each Sound method checks the "sound_check"
 * preference, sets curSound and a repeat target, and starts playback. Update then replays the clip
 * until the target is reached. Only the hand-deal sound uses a non-zero target, so it plays once
 * per player. All other clips play once.
 */
using UnityEngine;


public class SoundController : AssignerBase, IAssigner
{

	/// <summary>
	/// Indexed directly from 0 to 9 by the Sound methods, so the array needs at least ten entries.
	/// </summary>
	public AudioSource[] sounds;
	/// <summary>
	/// Set by every Sound method. Cleared by Update once the repeat count is reached.
	/// </summary>
	bool playingSound;
	AudioSource curSound;
	/// <summary>
	/// Extra plays wanted after the first; 0 means a single play.
	/// </summary>
	int countPlayTime;
	int curCountPlayTime;

	
	public override void _Start()
	{
		base._Start();

	}

	void Update()
	{
				if (playingSound) {
						// Waits for the current play to finish before replaying. Example:
						// count_players is 4, so countPlayTime is 3, and the first Play plus three
						// replays here give four plays in total.
						if (!curSound.audio.isPlaying && curCountPlayTime < countPlayTime) {
								curSound.audio.Play ();
								curCountPlayTime++;
						} else if (curCountPlayTime >= countPlayTime) {
								playingSound = false;
								curCountPlayTime = 0;
						}
				}

	}
	
	//Слушалка событий
	protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
	{
		switch (args.EventName)
		{
	case "on_hands_draw":
				SoundDrawHand();
				break;
		
		case "_end_sound_attack_card":
					SoundFlip();
		break;
			
		case "_end_sound_defense_card":
					SoundDrop();
			break;

		case "_end_sound_draw_card":
					SoundDrawCard();
				break;

		case "_end_sound_take_card":
			SoundTakeCard();
			break;

		case "on_drop_refresh":
			SoundDropCards();
			break;
			
		case "on_sound_player_turn":
			SoundPlayerTurn();
			break;
			
		case "on_set_game_result":
			SoundFanfari();
			break;
			
		case "on_sound_db_collect":
			SoundDBCollect();
			break;
		
		// All listed lobby button events share the single clip in slot 9.
		case "_end_rules_btn_clicked":
			case "_end_lb_btn_clicked":
				case "_end_profile_btn_clicked":
				case "_end_mg_btn_clicked":
				case "_end_gc_btn_clicked":
				case "_end_db_btn_clicked":
				case "_end_lobby_btn_clicked":
				case "_end_shop_btn_clicked":
				SoundLobbyBtnClicked();
			break;

		}
	}

	void SoundDrawHand(){

		// Sound is on by default; any stored value other than 1 silences every clip.
		if(PlayerPrefs.GetInt("sound_check",1) == 1){

			curSound = sounds[0];
			// One play per player but the first, which starts right here; with the default of 2
			// players that is one replay.
			countPlayTime = PlayerPrefs.GetInt("count_players",2)-1;
			curSound.rolloffMode = AudioRolloffMode.Linear;
			curSound.volume = 1f;
			curSound.Play ();
			playingSound = true;

		}
	}

	void SoundFlip(){
		
		if(PlayerPrefs.GetInt("sound_check",1) == 1){
			
			curSound = sounds[1];
			countPlayTime = 0;
			curSound.rolloffMode = AudioRolloffMode.Linear;
			curSound.volume = 1f;
			curSound.Play ();
			playingSound = true;
		}
	}

	void SoundFanfari(){
		
		if(PlayerPrefs.GetInt("sound_check",1) == 1){
			
			curSound = sounds[7];
			countPlayTime = 0;
			curSound.rolloffMode = AudioRolloffMode.Linear;
			curSound.volume = 1f;
			curSound.Play ();
			playingSound = true;
		}
	}
	

	void SoundDrawCard(){
		
		if(PlayerPrefs.GetInt("sound_check",1) == 1){
			
			curSound = sounds[3];
			countPlayTime = 0;
			curSound.rolloffMode = AudioRolloffMode.Linear;
			curSound.volume = 1f;
			curSound.Play ();
			playingSound = true;
		}
	}

	void SoundDrop(){
		
		if(PlayerPrefs.GetInt("sound_check",1) == 1){
			
			curSound = sounds[2];
			countPlayTime = 0;
			curSound.rolloffMode = AudioRolloffMode.Linear;
			curSound.volume = 1f;
			curSound.Play ();
			playingSound = true;
		}
	}

	void SoundTakeCard(){
		
		if(PlayerPrefs.GetInt("sound_check",1) == 1){
			
			curSound = sounds[4];
			countPlayTime = 0;
			curSound.rolloffMode = AudioRolloffMode.Linear;
			curSound.volume = 1f;
			curSound.Play ();
			playingSound = true;
		}
	}

	void SoundDropCards(){
		
		if(PlayerPrefs.GetInt("sound_check",1) == 1){
			
			curSound = sounds[5];
			countPlayTime = 0;
			curSound.rolloffMode = AudioRolloffMode.Linear;
			curSound.volume = 1f;
			curSound.Play ();
			playingSound = true;
		}
	}

	void SoundPlayerTurn(){
		
		if(PlayerPrefs.GetInt("sound_check",1) == 1){
			
			curSound = sounds[6];
			countPlayTime = 0;
			curSound.rolloffMode = AudioRolloffMode.Linear;
			curSound.volume = 1f;
			curSound.Play ();
			playingSound = true;
		}
	}

	void SoundDBCollect(){
		
		if(PlayerPrefs.GetInt("sound_check",1) == 1){
			
			curSound = sounds[8];
			countPlayTime = 0;
			curSound.rolloffMode = AudioRolloffMode.Linear;
			curSound.volume = 1f;
			curSound.Play ();
			playingSound = true;
		}
	}

	void SoundLobbyBtnClicked(){
		
		if(PlayerPrefs.GetInt("sound_check",1) == 1){
			
			curSound = sounds[9];
			countPlayTime = 0;
			curSound.rolloffMode = AudioRolloffMode.Linear;
			curSound.volume = 1f;
			curSound.Play ();
			playingSound = true;
		}
	}

}
