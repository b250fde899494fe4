/*
 * General preferences box with a default-viewer flag and a command to reset hidden messages.
 */
using System.Windows.Input;
using Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
	namespace PDF.User.Preferences
	{
        public interface IGeneralPreferencesBoxModel : IBoxPanel, IModel
        {
            bool SetAsDefaultPDFViewer { get; set; }
            ICommand ResetHiddenMessages { get; set; }
        }
	}
}
