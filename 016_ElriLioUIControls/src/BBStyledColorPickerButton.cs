/*
 * Shows a bordered swatch button that opens a popover grid of colours and displays the chosen
 * colour as its layer background. Initialize wires the click to ToggleColorPicker and builds the
 * popover and its controller. It then builds the data source, which reads the controller's
 * collection view, and applies the normal style. A pick in the grid reaches HandleColorSelected
 * through the data source's event, which raises ColorSelected and closes the popover; setting
 * SelectedColor in code takes the same path. Hover, press and colour theme changes reapply style
 * states, and SetState repaints border and background from the current selection.
 */
using Foundation;
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using CoreAnimation;

namespace ElriLio.UIControls
{
	[Register ("BBStyledColorPickerButton")]
	public class BBStyledColorPickerButton : NSButton, IStyledView
	{
		private CGSize _buttonSize;

		/// <summary>
		/// The size the button asks the layout for; until it is set the button has no size of its
		/// own.
		/// </summary>
		public CGSize ButtonSize
		{
			get { return _buttonSize; }
			set { _buttonSize = value; }
		}

		public override CGSize IntrinsicContentSize
		{
			// An empty ButtonSize, as before it is set, falls back to the base NSButton size.
			get { return _buttonSize.Equals(CGSize.Empty) ? base.IntrinsicContentSize : _buttonSize; }
		}

		[Export("initWithCoder:")]
		public BBStyledColorPickerButton (NSCoder pCoder) : base(pCoder)
		{
			Initialize (DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
		}

		public BBStyledColorPickerButton (IntPtr pIntptr) : base(pIntptr)
		{
			Initialize (DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
		}

		public BBStyledColorPickerButton () : this (DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle)
		{
		}

		public BBStyledColorPickerButton (IFieldStyle pStyle)
		{
			Initialize (pStyle);
		}

		/// <summary>
		/// A picker whose colour grid offers "no colour" only when pClearAllowed is set.
		/// </summary>
		public BBStyledColorPickerButton (IFieldStyle pStyle, bool pClearAllowed) : this (pStyle)
		{
			ItemsSource = new BBStyledColorPickerColors (pClearAllowed);
		}

		protected override void Dispose(bool disposing)	
		{
			// Detaches from the shared theme singleton, whose event would otherwise still
			// reference this button.
			DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;
			base.Dispose(disposing);
		}

		private void Initialize (IFieldStyle pStyle)
		{
			// Open color picker popup when this button is pressed
			Activated += (sender, e) =>
			{
				ToggleColorPicker();
			};
			DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;

			Cell.Bordered = false;

			// The popover must be created first, because CreateColorPickerDataSource reads the
			// collection view from the controller it makes.
			CreateColorPickerPopover ();
			CreateColorPickerDataSource ();

			this.Style = pStyle;

			this.WantsLayer = true;

			this.Style.ApplyState(UIStateEnum.Normal, this);

			const NSTrackingAreaOptions trackingAreaOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect;

			var trackingArea = new NSTrackingArea (View.Bounds, trackingAreaOptions, this, new NSDictionary ());
			View.AddTrackingArea (trackingArea);
			// This is set after the normal state is applied, so the button's initial background is
			// the picker's clear colour.
			this.Layer.BackgroundColor = BBStyledColorPickerColors.BBClear.CGColor;
		}

		private void HandleColorChanged(object sender, EventArgs e)
		{
			this.Style.ApplyState(UIStateEnum.Normal, this);
		}

		public NSView View 
		{ 
			get
			{
				return this;
			}
		}

		public IStyle Style { get; set; }

		public event EventHandler ColorSelected;

		private IBBStyledColorPickerDataSource _colorPickerDataSource;

		private NSPopover _colorPickerPopover;

		private BBStyledColorPickerViewController _colorPickerController;

		public BBStyledCollectionView ColorPickerCollection { 
			get {
				return _colorPickerController.ColorPickerCollectionView;
			}	
		}

		public NSColor SelectedColor
		{
			get
			{
				return _colorPickerDataSource == null ? null : _colorPickerDataSource.SelectedColor;
			}
			set
			{
				if (_colorPickerDataSource != null)
				{
					_colorPickerDataSource.SelectedColor=value;
					// Setting a colour in code also raises ColorSelected and closes the popover,
					// just like a pick in the grid. With no data source, the value is ignored.
					HandleColorSelected(this, EventArgs.Empty);
				}
			}
		}

		public IEnumerable<NSColor> ItemsSource
		{
			get
			{
				return _colorPickerDataSource == null ? null : _colorPickerDataSource.ItemsSource;
			}
			set
			{
				if (_colorPickerDataSource != null)
				{
                _colorPickerDataSource.ItemsSource = value;
			}
		}
		}

		/// <summary>
		/// The fraction of the state's background colour mixed into the selected colour, so hover
		/// and press tints show through: 70% background, 30% swatch.
		/// </summary>
		private const float BACKGROUND_BLEND_FRACTION = 0.7f;

		private void CreateColorPickerPopover ()
		{
			_colorPickerPopover = new NSPopover {
				Behavior = NSPopoverBehavior.Semitransient
			};

			_colorPickerController = new BBStyledColorPickerViewController ();
			_colorPickerController.SetCollectionViewDataSourceAndDelegate (_colorPickerDataSource);

			_colorPickerPopover.ContentViewController = _colorPickerController;
		}

		private void CreateColorPickerDataSource()
		{
			var collectionView = _colorPickerController.ColorPickerCollectionView;

			// Version 10.11 and later get the data-source based collection view; earlier systems
			// use the binding-based legacy source.
			if (BBStyledColorPickerViewController.IsOSVersionElCapitanOrLater()) 
			{
				_colorPickerDataSource = new BBStyledColorPickerDataSource(collectionView);
			} 
			else 
			{
				_colorPickerDataSource = new BBStyledColorPickerLegacyDataSource(collectionView);
			}

			_colorPickerDataSource.ColorSelected += HandleColorSelected;
			_colorPickerController.SetCollectionViewDataSourceAndDelegate (_colorPickerDataSource);
		}

		private void HandleColorSelected (object sender, EventArgs e)
		{
			if (ColorSelected != null) {
				ColorSelected (this, EventArgs.Empty);
			}

			CloseColorPickerWithSelectedColor (_colorPickerDataSource.SelectedColor);
		}

		private void CloseColorPickerWithSelectedColor(NSColor pSelectedColor)
		{
			Layer.BackgroundColor = pSelectedColor == null ? null : pSelectedColor.CGColor;
			NeedsDisplay = true;
			_colorPickerPopover.Close ();
		}

		private void ToggleColorPicker()
		{
			if (_colorPickerPopover.Shown)
			{
				// With no selection, the colour is recovered from the current layer background, so
				// closing keeps what is shown.
				CloseColorPickerWithSelectedColor(_colorPickerDataSource.SelectedColor ?? NSColor.FromCGColor(Layer.BackgroundColor));
			}
			else
			{
				// Each opening builds a fresh popover and controller and attaches the existing
				// data source to it.
				CreateColorPickerPopover();
				// An empty positioning rect makes the popover use the button's bounds.
				_colorPickerPopover.Show(CGRect.Empty, this, NSRectEdge.MaxYEdge);
			}
		}

		public void SetState(UIState pState)
		{
				Layer.BorderColor = pState.ForegroundColor ().CGColor;
				Layer.BorderWidth = 1;
				Layer.CornerRadius = 3;

			if (ShouldBlendColorPickerButton (pState)) 
			{
				// For example, a red selection under a white hover background becomes 70% white
				// and 30% red. With no selection, the background is cleared.
				Layer.BackgroundColor = _colorPickerDataSource.SelectedColor == null ? null : _colorPickerDataSource.SelectedColor.BlendedColor (BACKGROUND_BLEND_FRACTION, pState.BackgroundColor ()).CGColor;
			} 
			else 
			{
				Layer.BackgroundColor = _colorPickerDataSource.SelectedColor == null ? null : _colorPickerDataSource.SelectedColor.CGColor;
			}
		}

		private bool ShouldBlendColorPickerButton (UIState pState)
		{
			// Styles whose background equals the picker's clear colour show the selected colour
			// unblended.
			return !pState.BackgroundColor ().IsEqual (BBStyledColorPickerColors.BBClear);
		}

		public override void MouseEntered(NSEvent theEvent)
		{
			base.MouseEntered(theEvent);
			if (Enabled) {
				this.Style.ApplyState(UIStateEnum.Hover, this);
			}
		}

		public override void MouseExited(NSEvent theEvent)
		{
			base.MouseExited(theEvent);
			if (Enabled) {
				this.Style.ApplyState(UIStateEnum.Normal, this);
			}
		}

		public override void MouseDown(NSEvent theEvent)
		{
			// Pressed is shown while base.MouseDown tracks the click, which returns only after
			// release, and Normal is restored afterwards.
			this.Style.ApplyState(UIStateEnum.Pressed, this);
			base.MouseDown(theEvent);
			this.Style.ApplyState(UIStateEnum.Normal, this);
		}
	}
}
