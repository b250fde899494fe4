/*
 * Tool strip for file attachments exposing Open, Save, Add and Delete as bindable ICommand
 * objects.
 */
using System.Windows.Input;
using PDF = Mirilix.PDF;
using View = Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
	namespace Tabs
	{
		namespace Properties
		{
			public interface IFileAttachmentsToolStrip: IPanelToolStrip
			{
				ICommand Open { get; set; }
                ICommand Save { get; set; }
                ICommand Add { get; set; }
                ICommand Delete { get; set; }
			}
		}
	}

}
