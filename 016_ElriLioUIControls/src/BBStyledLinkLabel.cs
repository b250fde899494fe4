/*
 * A borderless, underlined link-style button whose look comes from a style object and follows
 * hover, the Enabled state and color theme changes. Init installs a BBStyledButtonCell, keeps the
 * existing title, subscribes to theme changes, adds a tracking area and applies the Normal state.
 * SetState writes color, font and underline into the cell's TitleAttributes, which the cell uses
 * when it draws its title.
 */
using System;
using System.Drawing;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
    [Register("BBStyledLinkLabel")]
	public class BBStyledLinkLabel : NSButton, IStyledView
    {
		private BBStyledButtonCell _styledButtonCell;

		public BBStyledLinkLabel() : this(new BBStyledButtonCell())
        {
        }

		public BBStyledLinkLabel(BBStyledButtonCell pStyledButtonCell)
		{
			Init(DefaultStyleSingleton.DefaultStyles.DefaultLinkLabelStyle, pStyledButtonCell);
		}

        public BBStyledLinkLabel(IntPtr pIntPtr) : base(pIntPtr)
        {
			Init(DefaultStyleSingleton.DefaultStyles.DefaultLinkLabelStyle, new BBStyledButtonCell());
        }

        public BBStyledLinkLabel(ButtonType pType = ButtonType.Normal)
        {
			Init(DefaultStyleSingleton.DefaultStyles.DefaultLinkLabelStyle, new BBStyledButtonCell());
        }

        [Export("initWithCoder:")]
		public BBStyledLinkLabel(NSCoder pCoder) : base(pCoder)
        {
			Init(DefaultStyleSingleton.DefaultStyles.DefaultLinkLabelStyle, new BBStyledButtonCell());
        }

        void Init(IStyle pStyle, BBStyledButtonCell pButtonCell)
        {
        	_styledButtonCell = pButtonCell;
			// The title is read before the cell is replaced and then copied onto the new cell, so
			// text set earlier survives the swap.
			var title = Title;
			Cell = pButtonCell;
			Cell.Title = title;
            
            Bordered = false;
			TranslatesAutoresizingMaskIntoConstraints = false;
            DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;

            // With InVisibleRect the tracked region follows the visible rect, so the Bounds passed
            // here need no update on resize; its events drive hover styling and CursorUpdate.
            AddTrackingArea(new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect, this, new NSDictionary()));

            Style = pStyle;
            Style.ApplyState(UIStateEnum.Normal, this);
        }

		IStyle _style;
		public IStyle Style
		{
			get { return _style; }
			set { _style = value; }
		}

		public NSView View
		{
			get { return this; }
		}

		public override bool Enabled
		{
			get { return base.Enabled; }
			set 
			{ 
				base.Enabled = value;

				// Applies Disabled or Normal to match the new value and rebuilds the cursor rects
				// so the cursor shape follows.
				if (!Enabled)
				{
					Style.ApplyState(UIStateEnum.Disabled, this);
				}
				else
				{
					Style.ApplyState(UIStateEnum.Normal, this);
				}

				ResetCursorRects();
			}
		}

		public override void CursorUpdate(NSEvent theEvent)
		{
			var cursor = Enabled ? NSCursor.PointingHandCursor : NSCursor.ArrowCursor;

			ResetCursorRects();
			AddCursorRect(Bounds, cursor);

			base.CursorUpdate(theEvent);
		}

        public void SetState(UIState pState)
        {
            Font = pState.Font();

			// The attributes at index 0 of the current attributed title serve as the base. An
			// empty title has no index 0, so it starts from an empty dictionary.
			if (!String.IsNullOrEmpty(Cell.AttributedTitle.Value))
			{
				NSRange range;
            	_styledButtonCell.TitleAttributes = new NSMutableDictionary(Cell.AttributedTitle.GetAttributes(0, out range));
			}
			else
			{
				_styledButtonCell.TitleAttributes = new NSMutableDictionary();
	        }

			_styledButtonCell.TitleAttributes.SetValueForKey(pState.TextColor(), NSStringAttributeKey.ForegroundColor);
			_styledButtonCell.TitleAttributes.SetValueForKey(pState.Font(), NSStringAttributeKey.Font);
			// An underline style of 1 is a single underline.
			_styledButtonCell.TitleAttributes.SetValueForKey(NSNumber.FromInt32(1), NSStringAttributeKey.UnderlineStyle);

			(Cell as BBStyledButtonCell).CurrentState = pState;

			// Forces a redraw, so the cell's DrawTitle rebuilds the title with the new attributes.
			NeedsDisplay = true;
        }

        void HandleColorChanged(object sender, EventArgs e)
        {
			// A theme change resolves the state's colors again; the state is chosen from Enabled,
			// so a disabled label stays disabled.
			if (Enabled)
			{
				Style.ApplyState(UIStateEnum.Normal, this);
			}
			else
			{
				Style.ApplyState(UIStateEnum.Disabled, this);
			}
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
    }
}
