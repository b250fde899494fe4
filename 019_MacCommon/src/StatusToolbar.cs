/*
 * Dark status bar holding a page-size view on the left and a snap toolbar on the right. Both are
 * refreshed whenever the application refreshes its display or the measurement units change, so
 * their contents track the current document and units.
 */
using AppKit;
using Foundation;
using MacUIControls;
using Mirilix.Types.Core.Enums;

namespace Mac.Common
{
	public class StatusToolbar : BBViewLayerBacked
	{
		public StatusToolbar ()
		{
			BackgroundColor = Constants.DARK_GREY;
			LayoutToolStrips ();

			Mac.Common.Application.AApplicationMac.Core.OnRefreshDisplay += HandleOnRefreshDisplay;
			Mirilix.PDF.APreferences.Keg.OnUnitsChanged += APreferences_Keg_OnUnitsChanged;
		}

		void APreferences_Keg_OnUnitsChanged (UnitsEnu pNewUnits)
		{
			HandleOnRefreshDisplay ();
		}

		void HandleOnRefreshDisplay ()
		{
			RightToolStrip.Refresh ();
			LeftView.Refresh ();
		}

		public SnapToolbar RightToolStrip{ get; private set;}

		public PageSizeToolbar LeftView{ get; private set;}

		void LayoutToolStrips ()
		{
			RightToolStrip = new SnapToolbar (new DarkControlFactory ());
			LeftView = new PageSizeToolbar ();
			RightToolStrip.TranslatesAutoresizingMaskIntoConstraints = false;
			LeftView.TranslatesAutoresizingMaskIntoConstraints = false;

			RightToolStrip.BackgroundColor = Constants.DARK_GREY;
			LeftView.BackgroundColor = Constants.DARK_GREY;

			AddSubview (RightToolStrip);
			AddSubview (LeftView);
			// Both strips match this view's height; the format below sets the horizontal layout:
			// standard margin, page-size view, then the snap toolbar at least 550 points wide
			// against the trailing edge with no gap.
			ConstraintUtilities.ApplyEqualHeightConstraint (this, RightToolStrip, this);
			ConstraintUtilities.ApplyEqualHeightConstraint (this, LeftView, this);

			var views = NSMutableDictionary.FromObjectsAndKeys (new NSView[]{ LeftView, RightToolStrip }, new NSString[]{ new NSString ("Left"), new NSString ("Right") });

			var constraints = NSLayoutConstraint.FromVisualFormat ("|-[Left][Right(>=550)]|", 0, null, views);
			AddConstraints (constraints);
		}
	}
}
