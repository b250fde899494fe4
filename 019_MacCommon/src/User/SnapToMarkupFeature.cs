/*
 * Toggle command for the SnapToMarkup preference in Keg; AToggleFeature flips it and shows it as
 * the selected state.
 */
using static Mirilix.PDF.APreferences;
using Mirilix.Apple.Resources;
using Mac.Common.User;

namespace Mac.Common.User
{
	public class SnapToMarkupFeature : AToggleFeature
	{
		public SnapToMarkupFeature () : base(
			"Toggle.MarkupSnap",
			string.Empty,
			Resources.StrSnapToMarkup)
		{
		}

		protected override bool ToggleValue {
			get {
				return Keg.SnapToMarkup;
			}
			set {
				Keg.SnapToMarkup = value;
			}
		}
	}
}
