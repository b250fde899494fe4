/*
 * Sets up the dock that sits along the bottom edge. The constructor marks this root, its slider's
 * nubbie and the slider itself as bottom-docked. Load then stacks three views in the root view,
 * from top to bottom: a 1-point slider, a 1-point black separator and the panel view, which takes
 * the remaining height, each as wide as the root view. The Initialized flag keeps later Load calls
 * from adding the subviews and constraints a second time. The cursor overrides show an up-down
 * resize cursor over the slider.
 */
using Mac.Common.Dock.Nubbie;
using Mac.Common.Dock.Slider;
using AppKit;
using Mirilix.Foundation.Core.DockTabs;
using MacUIControls;
using Foundation;
using CoreGraphics;

namespace Mac.Common.Dock
{
	public class DockBottomRoot : DockRoot
	{
		public DockBottomRoot(DockSlider pSlider) : base (pSlider)
		{
			Position = DockPanelContainer.DockPanelPositionType.Bottom;
			pSlider.Nubbie.Position = BBNubbie.NubbiePosition.Bottom;
			pSlider.Dock = DockTabStyle.Bottom;
			Dock = DockTabStyle.Bottom;
		}

		public override void Load ()
		{
			base.Load ();

			if (!Initialized)
			{
				BBViewLayerBacked oBottomDockSeparator = new BBViewLayerBacked ();
				View.AddSubview (oBottomDockSeparator);
				oBottomDockSeparator.TranslatesAutoresizingMaskIntoConstraints = false;
				oBottomDockSeparator.BackgroundColor = NSColor.Black;
				View.ApplyEqualWidthConstraint(oBottomDockSeparator, View);

				View.AddSubview (Slider);
				Slider.TranslatesAutoresizingMaskIntoConstraints = false;
				Slider.BackgroundColor = Constants.JUICY_BLUE;

				// The keys are the names the visual-format strings refer to. "DockPanel" is added
				// further down, before the second format string uses it.
				NSMutableDictionary oDictionaryViews = NSMutableDictionary.FromObjectAndKey(Slider, new NSString ("BottomSlider"));
				oDictionaryViews.Add (new NSString ("Separator"), oBottomDockSeparator);

				// Pins the slider to the top at a height of 1, with the 1-point separator directly
				// below it.
				NSLayoutConstraint[] vertSliderConstraints = NSLayoutConstraint.FromVisualFormat ("V:|[BottomSlider(==1)][Separator(==1)]", 
				                                                                         NSLayoutFormatOptions.None, new NSDictionary (), oDictionaryViews);

				NSLayoutConstraint horSliderConstraints = NSLayoutConstraint.Create (Slider, NSLayoutAttribute.Width, NSLayoutRelation.Equal,
				                                                                            View, NSLayoutAttribute.Width, 1, 0);
				View.AddConstraints (vertSliderConstraints);
				View.AddConstraint (horSliderConstraints);

				View.AddSubview(Panel.View);
				Panel.View.TranslatesAutoresizingMaskIntoConstraints = false;

				oDictionaryViews.Add (new NSString ("DockPanel"),  Panel.View);
				// Places the panel under the separator and pins it to the bottom edge, so a root
				// view 300 points high leaves 298 for the panel.
				NSLayoutConstraint[] panelLayoutConstraints = NSLayoutConstraint.FromVisualFormat ("V:[BottomSlider][Separator][DockPanel]|", 
				                                                                                   NSLayoutFormatOptions.None, new NSDictionary (), oDictionaryViews);

				View.AddConstraints (panelLayoutConstraints);

				View.ApplyEqualWidthConstraint (Panel.View, View);

				Initialized = true;
			}
		}

		/// <summary>
		/// Replaces the left-right cursor that DockRoot returns, because this dock is resized
		/// vertically.
		/// </summary>
		public override NSCursor GetCursor ()
		{
			return NSCursor.ResizeUpDownCursor;
		}

		/// <summary>
		/// The cursor rectangle is the slider's frame, so the resize cursor only shows over that
		/// thin strip.
		/// </summary>
		public override CoreGraphics.CGRect GetCursorArea ()
		{
			return Slider.Frame;
		}
	}
}
