using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Core.Graphics;

namespace ValviDor.ViewModel.Core.Interfaces
{
	/// <summary>
	/// The create-stamp dialog: subject, author, size in the application's units, opacity in
	/// percent, a template that gives the size, and the text and line colours.
	/// </summary>
	public interface ICreateStampViewModel : IViewModel, INotifyPropertyChanged
	{
		ObservableCollection<string> TemplateOptions { get; }

		string SelectedTemplateOption { get; set; }

		string UnitTypeName { get; }

		string Subject { get; set; }

		string Author { get; set; }

		IValidatedText Width { get; }

		IValidatedText Height { get; }

		IValidatedText Opacity { get; }

		BBColor TextColor { get; set; }

		BBColor LineColor { get; set; }

		ICommand OkCommand { get; }

		ICommand CancelCommand { get; }
	}
}
