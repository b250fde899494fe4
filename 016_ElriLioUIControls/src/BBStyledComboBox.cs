/*
 * Combo box that, when its style needs a layer, draws its own rounded border and two sublayers:
 * one over the text area and one 22 points wide over the drop-down button. Each sublayer has a
 * tracking area owned by a BBStyledResponder, which records whether the mouse is inside and
 * forwards enter and exit to this view; the view then reapplies the style's Hover or Normal state.
 * SetState fills a sublayer's background only while its responder reports the mouse inside.
 * Frame-change notifications trigger a recomputation of the layer frames, the cell's TextRect and
 * the tracking areas.
 */
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using System;

namespace ElriLio.UIControls
{
	[Register("BBStyledComboBox")]
	public class BBStyledComboBox : NSComboBox, IStyledView
	{
		#region Constructors
		private NSTrackingArea _textFieldTrackingArea;
		private NSTrackingArea _buttonTrackingArea;

		private const int OFFSET_WIDTH = -3;
		private const int BUTTON_BORDER_WIDTH = 22;
		private const int OFFSET_Y = 2;

		BBStyledComboBoxCell _styledComboBoxCell;
		CALayer _buttonBorderLayer;
		CALayer _textFieldLayer;
		BBStyledResponder _buttonBorderResponder;
		BBStyledResponder _textBorderResponder;
		/// <summary>
		/// Token from AddObserver, kept so Dispose can remove the frame-change observer.
		/// </summary>
		NSObject _frameChangedObserver;

		public BBStyledComboBox()
		{
			Init (DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
		}
		
		public BBStyledComboBox(IFieldStyle pComboBoxStyle)
		{
			Init (pComboBoxStyle);
		}
		
		public BBStyledComboBox(IntPtr pIntPtr) : base(pIntPtr)
		{
			Init (DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
		}
		
				[Export("initWithCoder:")]
		public BBStyledComboBox(NSCoder pCoder) : base(pCoder)
		{
			Init (DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			// Unsubscribed outside the disposing branch, so the singleton's event stops
			// referencing this view on either dispose path.
			DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;

			if (disposing)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver(_frameChangedObserver);
				_styledComboBoxCell.SelectionChanged -= Cell_SelectionChanged;
				RemoveExistingTrackingAreas();
			}

			base.Dispose(disposing);
		}

		private void Init (IFieldStyle pComboBoxStyle)
		{	
			TranslatesAutoresizingMaskIntoConstraints = false;

			DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;

			// The styled cell is installed first, so the properties set below apply to it.
			SetStyledComboBoxCell(new BBStyledComboBoxCell());

			FocusRingType = pComboBoxStyle.FocusRingType;
			Alignment = NSTextAlignment.Left;
			UsesSingleLineMode = true;
			LineBreakMode = NSLineBreakMode.TruncatingTail;
			LayerContentsRedrawPolicy = NSViewLayerContentsRedrawPolicy.DuringViewResize;

			Style = pComboBoxStyle;

            // Only styles that need a layer get the border, sublayers and responders; otherwise
            // those fields stay null, which is why later code checks NeedsLayerToApplyState or
            // uses null-conditional calls before touching them.
            if (Style.NeedsLayerToApplyState)
            {
                WantsLayer = true;

                Layer.BorderWidth = 1;
                Layer.CornerRadius = 3;
                Layer.MasksToBounds = true;

                CreateButtonBorderLayer();
                Layer.AddSublayer(_buttonBorderLayer);

                CreateTextFieldLayer();
                Layer.AddSublayer(_textFieldLayer);

                CreateResponders();

                // The view's own background and button bezel are turned off so the layer colors
                // are what shows.
                DrawsBackground = false; 
                ButtonBordered = false;
                Bordered = true;
                BezelStyle = NSTextFieldBezelStyle.Square;
            }

			Style.ApplyState(UIStateEnum.Normal, this);

			// Passing this as the object limits the observer to this view's own frame changes.
			_frameChangedObserver = NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, FrameChanged, this);
		}

		void Cell_SelectionChanged(NSNotification obj)
		{
			// Re-posts the cell's popup selection as the combo box's
			// SelectionDidChangeNotification, with this control as sender.
			NSNotificationCenter.DefaultCenter.PostNotificationName (SelectionDidChangeNotification, this);
		}

		private void SetStyledComboBoxCell(BBStyledComboBoxCell pStyledComboboxCell)
		{
			_styledComboBoxCell = pStyledComboboxCell;
			_styledComboBoxCell.SelectionChanged += Cell_SelectionChanged;

			// The old cell's title is carried over so replacing the cell keeps the text.
			var title = Cell.Title;

			Cell = _styledComboBoxCell;
			Cell.Title = title;
		}

		private void CreateTextFieldLayer()
		{
			_textFieldLayer = new CALayer();
			// The delegate's default of false suppresses implicit animations, so color and frame
			// changes take effect at once.
			_textFieldLayer.Delegate = new BBStyledCALayerDelegate();
			_textFieldLayer.MasksToBounds = true;
			_textFieldLayer.BorderWidth = 0;
		}

		private void CreateButtonBorderLayer()
		{
			_buttonBorderLayer = new CALayer();
			_buttonBorderLayer.Delegate = new BBStyledCALayerDelegate();
			_buttonBorderLayer.MasksToBounds = true;
			_buttonBorderLayer.BorderWidth = 1;
		}

		private void CreateResponders()
		{
			_buttonBorderResponder = new BBStyledResponder(this);
			_textBorderResponder = new BBStyledResponder(this);
		}

		public IStyle Style { get; set; }

		public NSView View { get { return this;} }

		internal CALayer TextFieldLayer { get { return _textFieldLayer; } }

		/// <summary>
		/// Fixed 93x21; the Frame setter also forces this height.
		/// </summary>
		public override CGSize IntrinsicContentSize { get { return new CGSize(93, 21); } }

		public override CGRect Frame
		{
			get
			{
				return base.Frame;
			}
			set
			{
				if (!DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles)
				{
					// Example: a frame of (10, 20, 100, 30) becomes (10, 22, 97, 21): Y moves by
					// OFFSET_Y, width shrinks by 3, and height is forced to the intrinsic 21.
					value = new CGRect(value.X, value.Y + OFFSET_Y, value.Width + OFFSET_WIDTH, IntrinsicContentSize.Height);
				}
				base.Frame = value;
			}
		}

		public override string StringValue
		{
			get
			{
				return base.StringValue;
			}
			set
			{
				// A null assignment is stored as an empty string, which clears the text.
				if (value != null)
				{
					base.StringValue = value;
				}
				else
				{
					base.StringValue = string.Empty;
				}
			}
		}

		private void HandleColorChanged(object sender, EventArgs e)
		{
			// Reapplying Normal re-reads the style's color lambdas, so theme changes show up.
			Style.ApplyState(UIStateEnum.Normal, this);
		}

		public void SetState(UIState pState)
		{
			if (Style.NeedsLayerToApplyState)
			{
				CGColor backgroundColor = pState.BackgroundColor().CGColor;
				CGColor clear = DefaultColors.Singleton.Clear.CGColor;

				// Only the part under the pointer is filled and the other stays clear; with the
				// pointer over the arrow, just the 22-point button layer gets the background.
				_textFieldLayer.BackgroundColor = _textBorderResponder.IsMouseInside ? backgroundColor : clear;
				_buttonBorderLayer.BackgroundColor = _buttonBorderResponder.IsMouseInside ? backgroundColor : clear;

				// The outer border and both sublayer borders share the state's foreground color.
				this.Layer.BorderColor = pState.ForegroundColor().CGColor;
				_textFieldLayer.BorderColor = pState.ForegroundColor().CGColor;
				_buttonBorderLayer.BorderColor = pState.ForegroundColor().CGColor;
			}

			Font = pState.Font();
			TextColor = pState.TextColor();

			_styledComboBoxCell.CurrentState = pState;
		}

		public override void MouseEntered(NSEvent theEvent)
		{
			base.MouseEntered(theEvent);

			DoMouseEntered();
		}

		protected virtual void DoMouseEntered()
		{
			// While disabled, hovering leaves the current look unchanged.
			if (Enabled)
			{
				Style.ApplyState(UIStateEnum.Hover, this);
			}
		}

		public override void MouseExited(NSEvent theEvent)
		{
			base.MouseExited(theEvent);

			DoMouseExited();
		}

		protected virtual void DoMouseExited()
		{
			if(Enabled)
			{
				Style.ApplyState(UIStateEnum.Normal, this);
			}
		}

		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);
			// A click clears both responders' inside flags; their forwarded exits reach
			// DoMouseExited, so the control drops the hover fill and returns to Normal.
			_textBorderResponder?.MouseExited(theEvent);
			_buttonBorderResponder?.MouseExited(theEvent);
		}

		public override void MouseUp(NSEvent theEvent)
		{
			base.MouseUp (theEvent);

			Style.ApplyState(UIStateEnum.Normal, this);
		}

		private void FrameChanged(NSNotification pNotification)
		{
			if (Style.NeedsLayerToApplyState)
			{
				// The button layer is placed first because the text layer's width is taken from
				// its bounds.
				CalculateAndSetButtonLayerFrame(Bounds);
				CalculateAndSetTextLayerFrame(Bounds, _buttonBorderLayer.Bounds);

				UpdateTrackingAreas();
			}
		}

		private void CalculateAndSetButtonLayerFrame(CGRect pComboBoxFrame)
		{
			CGRect frame = pComboBoxFrame;
			frame.Width = BUTTON_BORDER_WIDTH;
			frame.Height = pComboBoxFrame.Height;
			// Example: bounds (0, 0, 93, 21) put the button layer at x 71 with width 22.
			frame.X = pComboBoxFrame.GetMaxX () - frame.Width;
			frame.Y = pComboBoxFrame.Y;
			_buttonBorderLayer.Frame = frame;
		}

		private void CalculateAndSetTextLayerFrame(CGRect pComboBoxFrame, CGRect pButtonBorderFrame)
		{
			CGRect frame = pComboBoxFrame;
			// Continuing the example, the text layer spans x 0 to 71 with width 71, and the same
			// rect becomes the cell's TextRect for text drawing and the field editor.
			frame.Width = frame.Width - pButtonBorderFrame.Width;
			frame.Y = pComboBoxFrame.Y;
			_textFieldLayer.Frame = frame;

			_styledComboBoxCell.TextRect = frame;
		}

		public override void UpdateTrackingAreas()
		{
			base.UpdateTrackingAreas();

			if (Style.NeedsLayerToApplyState)
			{
				// A tracking area's rect is fixed when it is created, so both areas are rebuilt to
				// follow layers that may have moved.
				RemoveExistingTrackingAreas();
				CreateAndAddTrackingAreasIfNull();

				// Resyncs the hover look after the rebuild, because the pointer may now be inside
				// or outside without any enter or exit event.
				if (this.IsMouseInside())
				{
					DoMouseEntered();
				}
				else
				{
					DoMouseExited();
				}
			}
		}

		void RemoveExistingTrackingAreas()
		{
			if (_textFieldTrackingArea != null)
			{
				View.RemoveTrackingArea(_textFieldTrackingArea);
				_textFieldTrackingArea.Dispose();
				_textFieldTrackingArea = null;
			}

			if (_buttonTrackingArea != null)
			{
				View.RemoveTrackingArea(_buttonTrackingArea);
				_buttonTrackingArea.Dispose();
				_buttonTrackingArea = null;
			}
		}

		void CreateAndAddTrackingAreasIfNull()
		{
			if (_textFieldTrackingArea == null)
			{
				var trackingAreaOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways;
				// The responder, not this view, owns each area, so enter and exit go to
				// BBStyledResponder first and it records which part the mouse is over.
				_textFieldTrackingArea = new NSTrackingArea(_textFieldLayer.Frame, trackingAreaOptions, _textBorderResponder, new NSDictionary());
				View.AddTrackingArea(_textFieldTrackingArea);
			}

			if (_buttonTrackingArea == null)
			{
				var trackingAreaOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways;
				_buttonTrackingArea = new NSTrackingArea(_buttonBorderLayer.Frame, trackingAreaOptions, _buttonBorderResponder, new NSDictionary()); 
				View.AddTrackingArea(_buttonTrackingArea);
			}
		}

		public override bool ResignFirstResponder()
		{
			// Losing focus resets the look to Normal before the base resignation runs.
			Style.ApplyState(UIStateEnum.Normal, this);
			return base.ResignFirstResponder();
		}
	}
}
