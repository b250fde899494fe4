/*
 * Shows one colour swatch in the picker grid. When the represented object is an NSColor, it
 * becomes Color, which fills a colour sublayer. For the picker's clear colour, it also adds a red
 * diagonal strikethrough sublayer. The layer border shows the item's state: SetState stores the
 * style's foreground colour, hover swaps in the control highlight colour, and selection draws a
 * thicker blue border. ViewDidLoad must run before Color is set, because the setter writes to
 * layers that CreateLayers makes there.
 */
namespace ElriLio.UIControls
{
	using Foundation;
	using System;
	using AppKit;
	using CoreGraphics;
	using CoreAnimation;
	
	[Register ("BBStyledColorItemViewController")]
	public class BBStyledColorItemViewController : NSCollectionViewItem, INSCollectionViewElement, IStyledView
	{	
		private NSColor _color;
		private NSTrackingArea _trackingArea;
		private NSColor _currentBorderColor;
		private CAShapeLayer _clearColorStrikethroughLayer;
		private CALayer _colorLayer;

		/// <summary>
		/// Reuse identifier shared by the data source's MakeItem call and the nib registration in
		/// the picker view controller.
		/// </summary>
		public const string ITEM_IDENTIFIER = "colorPickerItem";
		/// <summary>
		/// Fixed swatch size in points. It is also used as the flow layout item size, as the legacy
		/// minimum and maximum item sizes, and as the strikethrough's end point.
		/// </summary>
		public static readonly CGSize ITEM_SIZE = new CGSize(36, 20);

		public BBStyledColorItemViewController (IntPtr handle) : base(handle)
		{
			Initialize (DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
		}

		[Export("initWithCoder:")]
		public BBStyledColorItemViewController (NSCoder coder) : base(coder)
		{
			Initialize (DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
		}

		public BBStyledColorItemViewController () : base("BBStyledColorItemView", NSBundle.MainBundle)
		{
			Initialize (DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
		}

		private void Initialize(IStyle pStyle)
		{
			this.Style = pStyle;
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			AddTracking();

			// The view must be layer-backed before its Layer is read here and in CreateLayers.
			this.View.WantsLayer = true;
			this.View.Layer.BorderWidth = 1;
			CreateLayers ();

            this.Style.ApplyState(UIStateEnum.Normal, this);
        }

		private void CreateLayers()
		{
			_colorLayer = new CALayer ();
			_colorLayer.Frame = this.View.Layer.Frame;

			this.View.Layer.AddSublayer (_colorLayer);

			_clearColorStrikethroughLayer = new CAShapeLayer ();
			_clearColorStrikethroughLayer.Frame = this.View.Layer.Frame;
			var path = new CGPath ();
			var point1 = new CGPoint (0, 0);
			// The line runs from (36, 20) to (0, 0), the full diagonal of a swatch at ITEM_SIZE.
			var point2 = new CGPoint (ITEM_SIZE.Width, ITEM_SIZE.Height);

			path.AddLines (new CGPoint[]{point2, point1});
			_clearColorStrikethroughLayer.Path = path;
			_clearColorStrikethroughLayer.StrokeColor = NSColor.Red.CGColor;
			_clearColorStrikethroughLayer.LineWidth = 3;
		}

		private void AddTracking()
		{
			const NSTrackingAreaOptions trackingAreaOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect;

			_trackingArea = new NSTrackingArea (View.Bounds, trackingAreaOptions, this, new NSDictionary ());
			View.AddTrackingArea (_trackingArea);
		}

		public IStyle Style { get; set; }

		public new BBStyledColorItemView View {
			get {
				return (BBStyledColorItemView)base.View;
			}
		}

		public NSColor Color {
			get {
				return _color;
			}
			set {
				if (_color != value) {
					_color = value;
					SetColorLayer ();
					AddOrRemoveStrikethroughLayer ();
					View.NeedsDisplay = true;
				}
			}
		}

		private void SetColorLayer()
		{
			_colorLayer.BackgroundColor = Color.CGColor;
		}

		private void AddOrRemoveStrikethroughLayer()
		{
			// The comparison goes through CGColor rather than through the NSColor reference.
			var isBBClear = Color.CGColor.Equals(BBStyledColorPickerColors.BBClear.CGColor);

			if (isBBClear) {
				View.Layer.AddSublayer(_clearColorStrikethroughLayer);
			} else {
				_clearColorStrikethroughLayer.RemoveFromSuperLayer();
			}
		}

		public override void MouseEntered(NSEvent theEvent)
		{
			base.MouseEntered(theEvent);
			View.Layer.BorderColor = NSColor.ControlHighlight.CGColor;
		}

		public override void MouseExited(NSEvent theEvent)
		{
			base.MouseExited(theEvent);
			// Restores the border colour last stored by SetState or the Selected setter, so
			// leaving the swatch does not lose the selected blue.
			View.Layer.BorderColor = _currentBorderColor.CGColor;
		}

		[Export("prepareForReuse")]
		public void PrepareForReuse()
		{
			// Before the item is reused for another colour, this resets the border to the normal
			// style, detaches the tracking area and drops the strikethrough.
			this.Style.ApplyState(UIStateEnum.Normal, this);
			View.RemoveTrackingArea(_trackingArea);
			_clearColorStrikethroughLayer.RemoveFromSuperLayer();
		}

		public void SetState (UIState pState)
		{
			_currentBorderColor = pState.ForegroundColor ();
			View.Layer.BorderColor = _currentBorderColor.CGColor;
		}

		public override bool Selected
		{
			get
			{
				return base.Selected;
			}
			set
			{
				base.Selected = value;

				if (value)
				{
					// Selection thickens the border from 1 to 3 and stores the blue tint as the
					// current border colour, so MouseExited keeps it.
					View.Layer.BorderWidth = 3;
					_currentBorderColor = NSColor.FromControlTint(NSControlTint.Blue);
					View.Layer.BorderColor = _currentBorderColor.CGColor;
				}
				else
				{
					View.Layer.BorderWidth = 1;
					// Deselecting restores width 1 and lets the normal style set the border colour
					// again.
					this.Style.ApplyState(UIStateEnum.Normal, this);
				}
			}
		}

		public override Foundation.NSObject RepresentedObject
		{
			get
			{
				return base.RepresentedObject;
			}
			set
			{
				if (base.RepresentedObject != value)
				{
					base.RepresentedObject = value;
					var representedAsNSColor = value as NSColor;
					this.Color = representedAsNSColor;
				}
			}
		}
	}
}
