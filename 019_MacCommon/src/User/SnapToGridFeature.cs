/*
 * Toggle command for the SnapToGrid preference in Keg, flipped and reflected as the selected state
 * by AToggleFeature.
 */
using static Mirilix.PDF.APreferences;
using Mirilix.Apple.Resources;
using Mac.Common.User;

namespace Mac.Common.User
{
	public class SnapToGridFeature : AToggleFeature
	{
		public SnapToGridFeature () : base(
			"Toggle.GridSnap",
			string.Empty,
			Resources.StrSnapToGrid)
		{
		}

		protected override bool ToggleValue {
			get {
				return Keg.SnapToGrid;
			}
			set {
				Keg.SnapToGrid = value;
			}
		}
	}
}
