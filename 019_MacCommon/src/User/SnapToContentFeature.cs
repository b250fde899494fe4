/*
 * Toggle command bound to the SnapToContent preference in Keg; clicking flips it through
 * AToggleFeature, and the command shows as selected while it is on.
 */
using static Mirilix.PDF.APreferences;
using Mirilix.PDF.Framework.User;
using Mirilix.Apple.Resources;
using Mac.Common.User;

namespace Mac.Common.User
{
	public class SnapToContentFeature : AToggleFeature
	{
		public SnapToContentFeature () : base(
			"Toggle.ContentSnap",
			string.Empty,
			Resources.StrSnapToContent)
		{
		}

		protected override bool ToggleValue {
			get {
				return Keg.SnapToContent;
			}
			set {
				Keg.SnapToContent = value;
			}
		}
	}
}
