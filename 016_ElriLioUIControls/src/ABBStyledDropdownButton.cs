using System;
using System.Diagnostics;
using AppKit;
using CoreGraphics;
using Foundation;

namespace ElriLio.UIControls
{
	/// <summary>
	/// Base for styled dropdowns; subclasses must pass a BBStyledDropdownCell, which SetState casts
	/// to.
	/// </summary>
	public abstract class ABBStyledDropdownButton<T> : Xamarin.Forms.Mac.ABindableDropdownButton<T>, IStyledView
	{
		/*
         * A general strategy for __Common things should work:
         * https://developer.xamarin.com/guides/ios/advanced_topics/extending_uikit/ 
         * Specifically, applying style more than once should not be destructive or have a negative effect.
         */
		NSTrackingArea _trackingArea;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IStyle _style;

		public IStyle Style
		{
			get { return _style; }
			set { _style = value; }
		}

		private void AssertCellIsTextFieldCellOrSubclass()
		{
			if (!Cell.GetType().IsSubclassOf(typeof(BBStyledDropdownCell)) && !(Cell is BBStyledDropdownCell))
			{
				throw new ArgumentException(
					string.Format("ABBDropdown's Cell must be a (or a subclass of) {0}.", nameof(BBStyledDropdownCell)));
			}
		}


		#region Constructors

        /// <summary>
        /// Default contructor necessary for safe registration
        /// </summary>
        protected ABBStyledDropdownButton(BBStyledDropdownCell pDropdownCell): this(DefaultStyleSingleton.DefaultStyles.DefaultDropdownButtonStyle, pDropdownCell)
		{
		}

		/// <summary>
		/// Called when created from code
		/// </summary>
		protected ABBStyledDropdownButton(IDropdownButtonStyle pStyle, BBStyledDropdownCell pDropdownCell)
        {
            // The cell is set before Init because Init asserts its type.
            Cell = pDropdownCell;
            Init(pStyle);
        }



        /// <summary>
        /// Called when created directly from a XIB file
        /// </summary>
        /// <param name="pCoder"></param>
        protected ABBStyledDropdownButton(NSCoder pCoder) : base(pCoder)
		{
			Init(DefaultStyleSingleton.DefaultStyles.DefaultDropdownButtonStyle);
		}

		/// <summary>
		/// Called when created from unmanaged code (from IB outlet connection)
		/// </summary>
		/// <param name="pIntPtr"></param>
		protected ABBStyledDropdownButton(IntPtr pIntPtr) : base(pIntPtr)
		{
			Init(DefaultStyleSingleton.DefaultStyles.DefaultDropdownButtonStyle);
		}

		protected override void Dispose(bool disposing)
		{
			// Detaches from the singleton so the shared event does not keep a disposed button
			// alive.
			DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;
			base.Dispose(disposing);
		}
		#endregion

		private void Init(IDropdownButtonStyle pStyle)
		{

			AssertCellIsTextFieldCellOrSubclass();

			// Each constructor path runs Init once, so the handler is attached exactly once.
			DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;
			/* Common things that are handled in initializers should go here, If it doesn't need to run in
             * every case it belongs is one of the constructors, above.
             * Constructors run top to bottom, with the last being the first one run.
             */
			TranslatesAutoresizingMaskIntoConstraints = false;
			FocusRingType = pStyle.FocusRingType;
			Alignment = NSTextAlignment.Left;
			UsesSingleLineMode = true;
			LineBreakMode = NSLineBreakMode.TruncatingTail;
			Style = pStyle;
			// Style is assigned first because ApplyState is expected to call SetState, which reads
			// Style.
			Style.ApplyState(UIStateEnum.Normal, this);
			LayerContentsRedrawPolicy = NSViewLayerContentsRedrawPolicy.DuringViewResize;
		}

		protected virtual void HandleColorChanged(object sender, EventArgs e)
		{
			Style.ApplyState(UIStateEnum.Normal, this);
		}

		public NSView View
		{
			get { return this; }
		}

		public void SetState(UIState pState)
		{
			if (Style.NeedsLayerToApplyState)
			{
				WantsLayer = true;
				// The native bezel is turned off so it does not draw over the layer's border and
				// corner radius.
				Bordered = false;
				Layer.BackgroundColor = pState.BackgroundColor().CGColor;
				Layer.BorderColor = pState.ForegroundColor().CGColor;
				Layer.BorderWidth = 1.0f;
				Layer.CornerRadius = 3.0f;
				// The tracking area is created once; repeated SetState calls reuse it.
				if (_trackingArea == null)
				{
					var trackingOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect;
					NSDictionary dict = new NSDictionary();
					_trackingArea = new NSTrackingArea(View.Bounds, trackingOptions, this, dict);

					View.AddTrackingArea(_trackingArea);
				}
			}
			Font = pState.Font();

			// update cell
			(Cell as BBStyledDropdownCell).UIState = pState;
		}

		public override void MouseEntered(NSEvent theEvent)
		{
			base.MouseEntered(theEvent);
			if (Enabled)
				Style.ApplyState(UIStateEnum.Hover, this);
		}
		public override void MouseExited(NSEvent theEvent)
		{
			base.MouseExited(theEvent);
			if (Enabled)
				Style.ApplyState(UIStateEnum.Normal, this);
		}

		public override void ViewDidMoveToWindow()
		{
			// Runs again on entering a window in case the cell was replaced after construction.
			AssertCellIsTextFieldCellOrSubclass();

			base.ViewDidMoveToWindow();
		}
	}
}
