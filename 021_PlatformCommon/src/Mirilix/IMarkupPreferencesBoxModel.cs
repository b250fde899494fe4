/*
 * Markup preferences box with a single ReuseMarkupTools flag.
 */
using Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
	namespace PDF.User.Preferences
	{
		public interface IMarkupPreferencesBoxModel : IBoxPanel, IModel
		{
			bool ReuseMarkupTools { get; set; }
		}
	}
}
