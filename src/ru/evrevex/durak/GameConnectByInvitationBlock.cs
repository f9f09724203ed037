/*
 * Sets up a game from invitation data and hands off to room connection. args[0] must be an object
 * array whose first element is a dictionary. Its key "p" holds colon-separated fields for players,
 * cost, game type and card count, "r" the room id and "h" the host data. Each Set method copies
 * one part into the controller, and they all run before "roomconnect" is started with "key".
 */
namespace ru.evrevex.durak
{
    using ru.evrevex.logic;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class GameConnectByInvitationBlock : DurakUnityLogicAdvanced, ILogic, IUnityLogic
    {
        /// <summary>
        /// Invitation dictionary; a missing key leaves the matching controller values as they were.
        /// </summary>
        private Dictionary<string, object> additionalData;

        public override void OnEnter(params object[] args)
        {
            Debug.Log("Game Connect by Invitation");
            args = args[0] as object[];
            this.additionalData = (Dictionary<string, object>) args[0];
            this.SetCountPlayers();
            this.SetCountCards();
            this.SetCost();
            this.SetGameType();
            this.SetThrowInType();
            this.SetPhotonProperties();
            ParentAdvanced.SetActiveLogic("roomconnect", new object[] { "key" });
        }

        public override void End(params object[] args)
        {
            Debug.Log("__> " + ((string) args[0]));
            if (((string) args[0]) == "end_canvas_activated")
            {
                ParentAdvanced.SetActiveLogic("roomconnect", new object[] { "key" });
            }
        }

        /// <summary>
        /// Takes field 0 of "p": for example, "3:100:02:36" gives 3 players.
        /// </summary>
        private void SetCountPlayers()
        {
            if (this.additionalData.ContainsKey("p"))
            {
                this.Controller.CountPlayers = int.Parse(((string) this.additionalData["p"]).Split(new char[] { ':' })[0]);
            }
        }

        /// <summary>
        /// Takes field 3 of "p": in the same example, "3:100:02:36" gives 36.
        /// </summary>
        private void SetCountCards()
        {
            if (this.additionalData.ContainsKey("p"))
            {
                this.Controller.SingleCardCount = int.Parse(((string) this.additionalData["p"]).Split(new char[] { ':' })[3]);
            }
        }

        /// <summary>
        /// Field 1 is the cost, turned into the bet index 0 to 8 in rising order; for example, 100
        /// gives 2. Any cost not listed leaves GameBetCount unchanged.
        /// </summary>
        private void SetCost()
        {
            if (this.additionalData.ContainsKey("p"))
            {
                switch (int.Parse(((string) this.additionalData["p"]).Split(new char[] { ':' })[1]))
                {
                    case 25:
                        this.Controller.GameBetCount = 0;
                        break;

                    case 50:
                        this.Controller.GameBetCount = 1;
                        break;

                    case 100:
                        this.Controller.GameBetCount = 2;
                        break;

                    case 250:
                        this.Controller.GameBetCount = 3;
                        break;

                    case 500:
                        this.Controller.GameBetCount = 4;
                        break;

                    case 1000:
                        this.Controller.GameBetCount = 5;
                        break;

                    case 2500:
                        this.Controller.GameBetCount = 6;
                        break;

                    case 5000:
                        this.Controller.GameBetCount = 7;
                        break;

                    case 10000:
                        this.Controller.GameBetCount = 8;
                        break;
                }
            }
        }

        /// <summary>
        /// Always allows all players to throw in, whatever the invitation says.
        /// </summary>
        private void SetThrowInType()
        {
            this.Controller.AllPlayersThrowIn = true;
        }

        /// <summary>
        /// Field 2 is compared as text: "01" gives ThrowIn and "02" gives Transferable. Any other
        /// text, such as "2", leaves the type unchanged.
        /// </summary>
        private void SetGameType()
        {
            if (this.additionalData.ContainsKey("p"))
            {
                switch (((string) this.additionalData["p"]).Split(new char[] { ':' })[2])
                {
                    case "01":
                        this.Controller.SingleGameType = MainGameController.GameType.ThrowIn;
                        return;

                    case "02":
                        this.Controller.SingleGameType = MainGameController.GameType.Transferable;
                        return;
                }
            }
        }

        /// <summary>
        /// Splits "h" on ':'. The first two parts are joined again with ':' to form the address,
        /// and the third is the host name; "a:b:c" gives address "a:b" and name "c".
        /// </summary>
        private void SetPhotonProperties()
        {
            if (this.additionalData.ContainsKey("r"))
            {
                this.Controller.RoomUuid = (string) this.additionalData["r"];
            }
            if (this.additionalData.ContainsKey("h"))
            {
                this.Controller.PhotonGameHostAddress = ((string) this.additionalData["h"]).Split(new char[] { ':' })[0] + ":" + ((string) this.additionalData["h"]).Split(new char[] { ':' })[1];
                this.Controller.PhotonGameHostName = ((string) this.additionalData["h"]).Split(new char[] { ':' })[2];
            }
        }
    }
}
