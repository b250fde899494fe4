/*
 * Markups tab box holding a float dim percentage for filtered annotations and an export exclusion
 * flag.
 */
using Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
	namespace PDF.User.Preferences
	{
		public interface IMarkupsTabPreferencesBoxModel: IBoxPanel, IModel
		{
			float FilteredAnnotationDimPercent { get; set; }

			bool ExcludeFilteredMarkupsOnExport { get; set; }
		}
	}
}
