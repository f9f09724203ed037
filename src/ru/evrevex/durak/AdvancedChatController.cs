/*
 * Turns chat traffic into entries of a message collection and routes chat button clicks to events
 * on the owning game controller. Incoming responses are split on '|' and dispatched on their first
 * field: free-text and numbered template messages both land in collection, but only free text also
 * raises a show event. Outgoing text is wrapped in a request command and queued on the parent's
 * socket request queue. The parent passed to the constructor supplies the player count, chat
 * flags, event dispatch and that queue.
 */
namespace ru.evrevex.durak {
    using System;
    using System.Text;
    using ru.evrevex.logic;
    using UnityEngine;
    using ru.evrevex.utils;

    public class AdvancedChatController
    {
        public MainGameController parent;

        public MessageCollection collection;
        private ChatMsgController chatMsgController;

        public AdvancedChatController(MainGameController _parent)
        {
            parent = _parent;
            
            collection = new MessageCollection();
            chatMsgController = new ChatMsgController();
        }

        /// <summary>
        /// Codes other than 121 and 81 are ignored; for those two, field 1 must be "1" and the
        /// parent's ChatActive must be true, otherwise the message is dropped. Once both checks
        /// pass, fields 2 to 4 are read, so a short response or a non-numeric field throws.
        /// </summary>
        public void OnMessageReceived(string response)
        {
            string[] data = response.Split('|');
            switch (data[0])
            {
                case "121":
					if(data[1] == "1")
					{
                        if (parent.ChatActive)
                        {
                            // Field 3 goes through DurakUtils.IndexTranslator with the player
                            // count and field 2, and the result is the index stored with the
                            // message and sent with the show event.
                            int index = DurakUtils.IndexTranslator(int.Parse(data[3]), parent.CountPlayers, 0, int.Parse(data[2]));
                            string text = data[4];
                            collection.Add(new AdvancedChatMsg(index, text));
                            parent.DoGlobalEvent(this, "on_show_advancedchat_message", index, text);
                            Debug.Log(text.ToString());
                        }
					}
                    break;
                case "81":
                    {
                        if (data[1] == "1")
                        {
                            if (parent.ChatActive)
                            {
                                int index = DurakUtils.IndexTranslator(int.Parse(data[3]), parent.CountPlayers, 0, int.Parse(data[2]));
                                // Field 4 is a template key: an unknown key is ignored, and a
                                // known one is turned into display text through
                                // TextManager.GetString before being stored; unlike code 121, no
                                // show event is raised here.
                                int msg = int.Parse(data[4]);
                                if (chatMsgController.messages.ContainsKey(msg))
                                {
                                    string text = TextManager.GetString(chatMsgController.messages[msg].Msg);
                                    collection.Add(new AdvancedChatMsg(index, text));
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Empty text is not sent; anything longer is wrapped in an AdvancedChatMessageRequestCmd
        /// and queued on the parent's socketRequestQueue.
        /// </summary>
        public void OnMessageSend(string text)
        {
            if (text.Length>0)
            {
                Debug.Log(text.ToString());
                parent.socketRequestQueue.Enqueue(new AdvancedChatMessageRequestCmd(text));
            }           
        }

        public void OnBtnClick(string nameBtn)
        {
            switch (nameBtn)
            {
                // Reports the current ChatActive through on_chat_active_changed before
                // on_show_advancedchat is raised.
                case "chat_show":
                    parent.IsAdvancedChatShow = true;
                    parent.DoGlobalEvent(this, "on_chat_active_changed", parent.ChatActive);
                    parent.DoGlobalEvent(this, "on_show_advancedchat");                    
                    break;
                // Closing also hides the template scroll view that the templates button opens.
                case "chat_close":
                    parent.IsAdvancedChatShow = false;
                    parent.DoGlobalEvent(this, "on_hide_advancedchat");
                    parent.DoGlobalEvent(this, "on_hide_chat_scroll_view");
                    break;
                case "templates":
                    parent.DoGlobalEvent(this, "on_show_chat_scroll_view");
                    break;
            }
        }

        /// <summary>
        /// Only the message collection is emptied; the parent's chat flags are left as they are.
        /// </summary>
        public void Clear()
        {
            collection.RemoveAll();
        }
    }
}
