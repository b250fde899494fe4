using System.Collections.Generic;
using System.Windows.Input;

namespace ValviDor.ViewModel.Core
{
	/// <summary>
	/// A menu entry a view model offers: its text, the command it runs, and the entries under it.
	/// </summary>
	public class CommandMenuItem
	{
		public CommandMenuItem(string pText, ICommand pCommand, IEnumerable<CommandMenuItem> pChildren = null)
		{
			Text = pText;
			Command = pCommand;
			Children = new List<CommandMenuItem>(pChildren ?? new CommandMenuItem[0]);
		}

		public string Text { get; private set; }

		public ICommand Command { get; private set; }

		public IList<CommandMenuItem> Children { get; private set; }
	}
}
