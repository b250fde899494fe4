/*
 * Toggle command that flips the Reuse preference in Keg; AToggleFeature handles the flip and the
 * display refresh.
 */
using static Mirilix.PDF.APreferences;
using Mirilix.Apple.Resources;
using Mac.Common.User;

namespace Mac.Common.User
{
	public class ReuseFeature : AToggleFeature
	{
		public ReuseFeature () : base("Toggle.Reuse", string.Empty, Resources.StrReuse)
		{
		}

		protected override bool ToggleValue {
			get {
				return Keg.Reuse;
			}
			set {
				Keg.Reuse = value;
			}
		}
	}
}
