using System;
using System.ComponentModel;

namespace ValviDor.ViewModel.Core.Interfaces
{
	/// <summary>
	/// A value the user types: its text, bound both ways, and whether the text is a valid value.
	/// </summary>
	public interface IValidatedText : INotifyPropertyChanged
	{
		string Text { get; set; }

		bool IsValid { get; }

		event EventHandler IsValidChanged;
	}
}
