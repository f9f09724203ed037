/*
 * Drives the leaderboard screen. When the canvas is activated, it creates two RecordCollections,
 * hands them to the winner and record views through global events, and requests the overall board.
 * OnUpdate repeats the request until a matching reply arrives or the retries run out. An accepted
 * reply fills winners from "top" and records from "scores", raises the header colour event and
 * shows both lists. Period buttons clear the lists and request the new period; "escape" hides the
 * canvas and sets "profile" as the active logic.
 */
using UnityEngine;
using ru.evrevex.logic;
using LitJson;
using ru.evrevex.durak;
namespace ru.evrevex.durak
{
    public class AppLeaderboardInit : DurakUnityLogicAdvanced
    {
        /// <summary>
        /// winners holds the top entries from "top"; records holds the other rows from "scores". An
        /// init event binds each collection to its view.
        /// </summary>
        private RecordCollection winners;
        private RecordCollection records;

        /// <summary>
        /// sentReq marks a request in flight, gotResp that its answer was taken, ReqCtr the retries
        /// left, ReqTime the seconds until the next retry, and cmd the command whose reply is
        /// awaited.
        /// </summary>
        private bool sentReq = false;
        private bool gotResp = false;
        private int ReqCtr = 0;
        private float ReqTime = 1;
        private string cmd = string.Empty;

        private States state;

        private enum States { daily, weekly, monthly, overall }

        public override void OnEnter(params object[] args)
        {
            ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", "leaderboard");

        }

        /// <summary>
        /// Also runs on "end_canvas_activated". Fresh collections replace the old ones, and each
        /// view's Init removes the rows of the collection it held.
        /// </summary>
        void Start()
        {
            ParentAdvanced.DoGlobalEvent(this, "on_show_leaderboard");

            winners = new RecordCollection();
            ParentAdvanced.DoGlobalEvent(this, "on_winners_init", winners);

            records = new RecordCollection();
            ParentAdvanced.DoGlobalEvent(this, "on_records_init", records);

            state = States.overall;

            // Opens on the overall board with 5 retries and the loader shown.
            ReqCtr = 5;
            gotResp = false;
            cmd = "get_around";
            SendRequest(cmd);
            ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", true);
        }

        /// <summary>
        /// Nothing is sent while the user name is empty. Otherwise the retry timer restarts at 3
        /// seconds.
        /// </summary>
        private void SendRequest(string cmd)
        {
            if (Controller.UserName.Length > 0)
            {
                sentReq = true;
                ReqTime = 3;
                ParentAdvanced.DoGlobalEvent(this, "on_json_get_with_host", new GetAroundRequest(10, cmd));
            }
        }

        /// <summary>
        /// While a request waits for its answer, each frame lowers ReqTime; at zero, one retry is
        /// used and the request is resent. With ReqCtr at 5, this gives up to six sends about 3
        /// seconds apart.
        /// </summary>
        public override void OnUpdate(params object[] args)
        {
            if (sentReq && ReqCtr > 0 && !gotResp)
            {
                ReqTime -= UnityEngine.Time.deltaTime;
                if (ReqTime <= 0)
                {
                    ReqCtr--;
                    SendRequest(cmd);
                }
            }
            else if (ReqCtr == 0)
                sentReq = false;
        }

        public override void Response(params object[] args)
        {
            switch ((string)args[0])
            {
                case "response_get_update_info":
                    JsonData data = args[1] as JsonData;
                    // The command comes from the reply itself, so ExecuteResponse can drop replies
                    // meant for an earlier period.
                    string cmd = (string)data["cmd"];

                    ExecuteResponse(data, cmd);
                    // The loader is hidden for every update-info reply, whether or not
                    // ExecuteResponse accepted it.
                    ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", false);
                    break;

                // Errors are ignored here; OnUpdate keeps resending until ReqCtr reaches zero.
                case "response_jsonrpc_error":
                case "response_jsonrpc_rpcerror":

                    break;
            }
        }

        void ExecuteResponse(JsonData data, string cmd)
        {
            UnityEngine.Debug.Log(cmd + " " + sentReq + " " + !gotResp);
            switch (cmd)
            {
                case "get_daily":
                case "get_weekly":
                case "get_monthly":
                case "get_around":
                    // The response is accepted only for the current command while a request is
                    // pending and no earlier answer was taken, so duplicate replies from retries
                    // are dropped.
                    if ((string)data["status"] == "OK" && sentReq && !gotResp && cmd == this.cmd)
                    {
                        gotResp = true;
                        // Clear raises no OnRemoved, so it only empties the lists. Rows are
                        // destroyed through RemoveAll in ClearLeaderboard.
                        winners.Clear();
                        records.Clear();
                        string playerName = (string)data["player"]["username"];
                        // The player's rank marks their own entry in both lists.
                        int playerRank = (int)data["player"]["rank"];

                        JsonData topData = data["top"];
                        System.Collections.Generic.List<ScoreTableItem> scores = new System.Collections.Generic.List<ScoreTableItem>();

                        for (int i = 0; i < topData.Count; i++)
                        {
                            scores.Add(JsonMapper.ToObject<ScoreTableItem>(topData[i].ToJson()));
                            if (scores[i].rank == playerRank)
                            {
                                // Winner places are zero-based: rank 1 becomes place 0, which
                                // WinnerRecordView uses as its sprite index.
                                winners.Add(new WinnerRecordModel(scores[i].rank - 1, 12345, (int)scores[i].score, scores[i].username, scores[i].avatar, true));
                            }
                            else
                            {
                                winners.Add(new WinnerRecordModel(scores[i].rank - 1, 12345, (int)scores[i].score, scores[i].username, scores[i].avatar));
                            }
                        }

                        JsonData scoresData = data["scores"];
                        scores = new System.Collections.Generic.List<ScoreTableItem>();

                        for (int i = 0; i < scoresData.Count; i++)
                        {
                            scores.Add(JsonMapper.ToObject<ScoreTableItem>(scoresData[i].ToJson()));
                            // Entries already among the winners are skipped. With top ranks 1 to
                            // 3, a scores entry of rank 2 checks place 1, finds it and adds no
                            // row.
                            if (!winners.ContaiansByPlace(scores[i].rank - 1))
                            {
                                if (scores[i].rank == playerRank)
                                {
                                    // Other rows keep the rank itself as their place, which
                                    // RecordView shows unchanged.
                                    records.Add(new OtherRecordModel(scores[i].rank, 12345, (int)scores[i].score, scores[i].username, scores[i].avatar, true));
                                }
                                else
                                {
                                    records.Add(new OtherRecordModel(scores[i].rank, 12345, (int)scores[i].score, scores[i].username, scores[i].avatar));
                                }
                            }
                        }
                        // The header colour event is raised for the accepted command before both
                        // lists are shown.
                        ParentAdvanced.DoGlobalEvent(this, "on_set_color_leaderboard", cmd);
                        ParentAdvanced.DoGlobalEvent(this, "on_winners_show");
                        ParentAdvanced.DoGlobalEvent(this, "on_records_show");
                    }
                    break;
            }
        }

        public override void End(params object[] args)
        {
            switch ((string)args[0])
            {
                case ("end_canvas_activated"):
                    Start();
                    break;
                case ("end_button_clicked"):
                    // The payload is an object array whose first element is the button name or
                    // header string sent by MainLeaderboardView.
                    args = (object[])args[1];
                    switch ((string)args[0])
                    {
                        case ("escape"):
                            ExitLeaderboard();
                            break;

                        case ("LEADER OF THE DAY"):
                            // Clicking the period already shown does nothing.
                            if (state != States.daily)
                            {
                                ClearLeaderboard();
                                state = States.daily;
                                // Resetting gotResp lets the new response be accepted. ReqCtr is
                                // reset here, so the new request gets the full set of retries.
                                gotResp = false;
                                ReqCtr = 5;
                                cmd = "get_daily";
                                SendRequest(cmd);
                            }
                            break;

                        case ("LEADER OF THE WEEK"):
                            if (state != States.weekly)
                            {
                                ClearLeaderboard();
                                state = States.weekly;
                                ReqCtr = 5;
                                gotResp = false;
                                cmd = "get_weekly";
                                SendRequest(cmd);
                            }

                            break;

                        case ("LEADER OF THE MONTH"):
                            if (state != States.monthly)
                            {
                                ClearLeaderboard();
                                state = States.monthly;
                                ReqCtr = 5;
                                gotResp = false;
                                cmd = "get_monthly";
                                SendRequest(cmd);
                            }

                            break;

                        case ("OVERALL"):
                            if (state != States.overall)
                            {
                                ClearLeaderboard();
                                state = States.overall;
                                ReqCtr = 5;
                                gotResp = false;
                                cmd = "get_around";
                                SendRequest(cmd);
                            }

                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Hides both lists; RemoveAll then fires OnRemoved for each record, so the views destroy
        /// their rows.
        /// </summary>
        void ClearLeaderboard()
        {
            ParentAdvanced.DoGlobalEvent(this, "on_winners_hide");
            ParentAdvanced.DoGlobalEvent(this, "on_records_hide");
            winners.RemoveAll();
            records.RemoveAll();
        }

        /// <summary>
        /// Clears the board before hiding the canvas, then sets "profile" as the active logic.
        /// </summary>
        void ExitLeaderboard()
        {
            ClearLeaderboard();
            ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", "leaderboard");
            ParentAdvanced.SetActiveLogic("profile");
        }
    }
}
