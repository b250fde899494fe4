/*
 * Holds an alert's title, message, cancel caption, callback and extra button captions, with
 * shorter constructors chaining into the full one.
 */
using System;

namespace SelleTro.Message
{
    public class AlertMessage : IAlertMessage
    {
        public AlertMessage() : this(string.Empty, string.Empty, string.Empty)
        {
		}
		/// <summary>
		/// An empty delegate keeps Action non-null, and passing no params leaves ButtonLabels an
		/// empty array.
		/// </summary>
		public AlertMessage(string pTitle, string pMessage, string pCancelText) : this(pTitle, pMessage, pCancelText, delegate { }) { }

		public AlertMessage(string pTitle, string pMessage, string pCancelText, EventHandler pAction, params string[] pButtonLabels)
        {
			Title = pTitle;
			Message = pMessage;
			CancelButtonTitle = pCancelText;
			Action = pAction;
			ButtonLabels = pButtonLabels;
        }

		public string Title { get; set; }

		public string Message { get; set; }

		public string CancelButtonTitle { get; set; }

		public EventHandler Action { get; set; }

		public string[] ButtonLabels { get; set; }
    }
}
