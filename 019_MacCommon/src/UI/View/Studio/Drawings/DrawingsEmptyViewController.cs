/*
 * Placeholder controller whose code-built view holds one large, half-transparent label with the
 * localized StrNoItems text, centered both ways.
 */
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using System;
using Foundation;

namespace Mac.Common.UI.View.Studio.Drawings
{
	public class DrawingsEmptyViewController : NSViewController
	{
		/// <summary>
		/// The label is built on the first access to HeaderLabel and reused after that, so each
		/// controller has exactly one.
		/// </summary>
		private readonly Lazy<NSTextField> _headerLabel = new Lazy<NSTextField>(CreateHeaderLabel);

		public DrawingsEmptyViewController() : base()
		{
		}

		public DrawingsEmptyViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DrawingsEmptyViewController(NSCoder coder) : base(coder)
		{
		}

		public DrawingsEmptyViewController(NSObjectFlag t) : base(t)
		{
		}

		public DrawingsEmptyViewController(string nibNameOrNull, NSBundle nibBundleOrNull) : base(nibNameOrNull, nibBundleOrNull)
		{
		}

		public NSTextField HeaderLabel => _headerLabel.Value;

		public override void LoadView()
		{
			// The view is created in code as a layer-backed view instead of being loaded from a
			// nib.
			View = new NSView { WantsLayer = true };
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			View.AddSubview(HeaderLabel);
			HeaderLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			// Only centering constraints are set, so the label keeps its natural size.
			HeaderLabel.CenterXAnchor.ConstraintEqualToAnchor(View.CenterXAnchor).Active = true;
			HeaderLabel.CenterYAnchor.ConstraintEqualToAnchor(View.CenterYAnchor).Active = true;
		}

		private static NSTextField CreateHeaderLabel()
		{
			var label = new BBStyledTextLabel()
			{
				StringValue = Resources.StrNoItems,
				Style = new LabelStyle(24),
				AlphaValue = 0.5f
			};

			// Applies the default state of the 24-point style to the label right away.
			label.Style.ApplyState(UIStateEnum.Default, label);

			return label;
		}
	}
}
