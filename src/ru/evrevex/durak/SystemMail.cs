/*
 * A system mail item carrying a title, text, banner, action id and action data, all fixed at
 * construction and read through getters. Only View can change later, to attach the view that
 * displays the mail.
 */
namespace ru.evrevex.durak
{
    public class SystemMail : Mail
    {
        private int actionId;
        private SystemMailView view;

        private string title = string.Empty;
        private string text = string.Empty;
        private string banner = string.Empty;
        private string actionData = string.Empty;
        

        /// <summary>
        /// Text comes before title in the parameter list, so callers must pass them in that order.
        /// Null arguments replace the empty-string defaults.
        /// </summary>
        public SystemMail(int id, int msgId, string text, string title, string banner, int actionId,string actionData)
            : base(id,msgId)
        {
            this.title = title;
            this.text = text;
            this.banner = banner;
            this.actionId = actionId;
            this.actionData = actionData;
        }

        

        public SystemMailView View
        {
            get { return view; }
            set { view = value; }
        }
        
        public string Title
        {
            get { return title; }
        }
        public string Text
        {
            get { return text; }
        }
        public string Banner
        {
            get { return banner ; }
        }
        public int ActionId
        {
            get { return actionId; }
        }
        public string ActionData
        {
            get { return actionData; }
        }

        

        
    }
}
