/*
 * Reads the saved multiplayer filter string from the controller, splits it into keyed sections and
 * replays each section to the configurator canvas as global events, so the canvas shows the stored
 * bet, card, player, throw-in and game-type choices. The string is split on underscores, and each
 * section starts with a key such as "bets:" followed by comma-separated values. For example,
 * "bets:25,100_cards:36" gives the sections "bets:25,100" and "cards:36". Entering the block asks
 * for the "configurator" canvas, and once the canvas reports it is active, End sets UI mode 2 and
 * calls Start, which does the replay. Pressing play or escape hides the canvas and hands control
 * back to the "multiplayer" logic.
 */
using UnityEngine;
using ru.evrevex.logic;

namespace ru.evrevex.durak
{
    public class MultiplayerFilterConfigBlock : DurakUnityLogicAdvanced
    {
        /// <summary>
        /// Value lists parsed from the filter string, one per key. They start null, and Fill
        /// assigns each one before its Set method reads it.
        /// </summary>
        string[] bets;
        string[] cards;
        string[] players;
        string[] modes;
        string[] games;

        public override void OnEnter(params  object[] args)
        {
            Debug.Log("Configurator!");
            ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", new object[] { "configurator" });

        }

        void Start()
        {
            Debug.Log("Start Gonfig");
            ParentAdvanced.DoGlobalEvent(this, "on_set_create_game_btn", new object[] { true });
            ParentAdvanced.DoGlobalEvent(this, "on_set_game_mode", new object[] { false, true });
            string[] parametrs = this.Controller.MultiplayerFilter.Split('_');
			
            // Each Fill must run before its Set call, because the Set call reads the array that
            // Fill assigns. If a key is missing, that array stays as it was, which is empty on the
            // first pass, so the Set loop sends no events.
            Fill("bets:", parametrs, ref bets);
            SetBets();
            Fill("cards:", parametrs, ref cards);
            SetCards();
            Fill("players:", parametrs, ref players);
            SetPlayers();
            Fill("mode:", parametrs, ref modes);
            SetThrowInMode();
            Fill("game:", parametrs, ref games);
            SetGameType();
            

        }

        /// <summary>
        /// Finds the first section that starts with prefix p and replaces mas with the comma-split
        /// remainder. For example, "bets:25,100" with p "bets:" gives ["25","100"]. Only the first
        /// matching section is used. If no section matches, a null array becomes empty and a
        /// non-null array keeps its earlier values.
        /// </summary>
        void Fill(string p, string[] par, ref string[] mas)
        {
            mas = mas ?? new string[0];
            foreach (string st in par)
            {
                if (st.StartsWith(p))
                {
                    // Replace removes every occurrence of the key in the section, not only the
                    // leading one.
                    string ss = st.Replace(p, string.Empty);
                    string[] s = ss.Split(',');
                    mas = new string[s.Length];
                    mas = s;
                    return;
                }
            }

        }

        /// <summary>
        /// Maps each bet value to an index: 25 to 0, 50 to 1 and 100 to 2. Any other value sends
        /// nothing. One event is sent per listed value, so "25,100" sends index 0 and then index 2.
        /// </summary>
        void SetBets()
        {
            foreach (string st in bets)
            {
                switch (st)
                {
                    case "25":
                        {
                            ParentAdvanced.DoGlobalEvent(this, "on_set_count_bet", new object[] { 0 });
                            break;
                        }
                    case "50":
                        {
                            ParentAdvanced.DoGlobalEvent(this, "on_set_count_bet", new object[] { 1 });
                            break;
                        }
                    case "100":
                        {
                            ParentAdvanced.DoGlobalEvent(this, "on_set_count_bet", new object[] { 2 });
                            break;
                        }
                }
            }
        }

        void SetCards()
        {
            foreach (string st in cards)
            {
                // int.Parse throws on any value that is not an integer, including an empty entry
                // from a trailing comma. The parsed number is sent as it is, not mapped to an
                // index.
                ParentAdvanced.DoGlobalEvent(this, "on_set_count_cards", new object[] { int.Parse(st) });
            }

        }

        void SetPlayers()
        {
            foreach (string st in players)
            {
                ParentAdvanced.DoGlobalEvent(this, "on_set_count_palyers", new object[] { int.Parse(st) });
            }

        }
        /// <summary>
        /// Modes are positional flags. Each entry equal to "1" sends its own position, so "0,1"
        /// sends throw-in mode 1. SetGameType reads games the same way.
        /// </summary>
        void SetThrowInMode()
        {
            for (int i = 0; i < modes.Length; i++)
            {

                if (modes[i] == "1")
                {
                    ParentAdvanced.DoGlobalEvent(this, "on_set_throwin_mode", new object[] { i });

                }

            }

        }

        void SetGameType()
        {
            for (int i = 0; i < games.Length; i++)
            {

                if (games[i] == "1")
                {
                    ParentAdvanced.DoGlobalEvent(this, "on_set_game_type", new object[] { i });

                }

            }

        }

        public override void End(params  object[] args)
        {
            // args[0] names the event. For button clicks, args[1] holds an inner array whose first
            // item is the button name.
            switch ((string)args[0])
            {

                case "end_canvas_activated":
                    {
                        ParentAdvanced.DoGlobalEvent(this, "on_set_ui_mode", new object[] { 2 });
                        // Start runs again on each activation, so the replay reflects the filter
                        // string as it is at that moment.
                        this.Start();
                        break;
                    }
                case "end_button_clicked":
                    {
					
                        args = (object[])args[1];
				

                        switch ((string)args[0])
                        {

                            case "play":
                            case "escape":
                                {
                                    ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "configurator" });
                                    this.Controller.SetActiveLogic("multiplayer");
                                    break;
                                }

                        }
                        break;
                    }
            }
        }
    }
}
