using System;

namespace SelleTro.Message
{
	// This interface declares the fields needed to create an Apple Alert Message, or equivalent on other OS
	public interface IAlertMessage
	{
		/// <summary>
		/// ButtonLabels adds buttons beyond the cancel button, and Action handles the button that
		/// is pressed.
		/// </summary>
		string Title { get; set; }
		string Message { get; set; }
		string CancelButtonTitle { get; set; }
		EventHandler Action { get; set; }
		string[] ButtonLabels { get; set; }
	}
}
