/*
 * Draws a table row's background from an IUIStyle in place of the system selection highlight.
 * Every constructor goes through Init, which attaches a style and subscribes to the style's
 * StateChanged and the shared theme's ColorThemeChanged. Both events only mark the view for
 * redraw. Selection changes and mouse enter and exit set flags on the style, and the style turns
 * those flags into a state. DrawBackground then fills with that state's background color. Dispose
 * undoes each subscription made in Init.
 */
using System;
using AppKit;
using CoreGraphics;

namespace ElriLio.UIControls
{
	[Foundation.Register("BBStyledTableRowView")]
	public class BBStyledTableRowView : NSTableRowView
	{
		IUIStyle _Style;
		NSTrackingArea _TrackingArea;

		[Foundation.Export("init")]
		public BBStyledTableRowView()
		{
			// Every constructor calls Init once, so each instance subscribes to each event exactly
			// once.
			this.Init(null);
		}

		public BBStyledTableRowView(IntPtr pIntPtr) : base(pIntPtr)
		{
			Init(null);
		}

		public BBStyledTableRowView (IUIStyle style) : base()
		{
			Init (style);
		}

		void Init(IUIStyle style = null) {
			this._Style = style ?? new DefaultBBTableRowStyle ();
			this._Style.StateChanged += OnStyleStateChanged;
			_TrackingArea = this.AddTrackingArea();
			// The singleton's event holds a reference to this view through the handler until
			// Dispose removes it.
			DefaultColors.Singleton.ColorThemeChanged += OnColorThemeChanged;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_TrackingArea != null)
				{
					this.RemoveTrackingArea(_TrackingArea);
					_TrackingArea.Dispose();
					_TrackingArea = null;
				}

				if (_Style != null)
				{
					_Style.StateChanged -= OnStyleStateChanged;
				}

				DefaultColors.Singleton.ColorThemeChanged -= OnColorThemeChanged;
			}

			base.Dispose(disposing);
		}

		protected IUIStyle Style { get { return _Style; } }

		#region Methods

		public override bool Selected
		{
			get { return base.Selected; }
			set
			{
				// Only a real change is passed on, so assigning the same value again does not
				// touch the style.
				if (base.Selected != value)
				{
					base.Selected = value;
					OnSelectedChanged();
				}
			}
		}

		protected virtual void OnStyleStateChanged(object s, EventArgs e)
		{
			this.NeedsDisplay = true;
		}

		protected virtual void OnColorThemeChanged(object s, EventArgs e)
		{
			this.NeedsDisplay = true;
		}

		protected virtual void OnSelectedChanged()
		{
			if (_Style != null)
			{
				_Style.IsSelected = this.Selected;
			}
		}

		public override void DrawBackground(CGRect dirtyRect)
		{
			base.DrawBackground(dirtyRect);

			// If the style, its current state, the delegate or the color is null, the fill is
			// skipped and only the base background shows. State is null whenever the style has no
			// entry for its current StateEnum.
			if (_Style?.State?.BackgroundColor?.Invoke()?.CGColor is var color && color != null)
			{
				var ctx = NSGraphicsContext.CurrentContext.CGContext;
				ctx.SetFillColor(color);
				ctx.FillRect(dirtyRect);
			}
		}

		#endregion

		#region Drawing

		/// <summary>
		/// The selected look comes from the style's Selected background in DrawBackground instead.
		/// </summary>
		public override void DrawSelection(CGRect dirtyRect)
		{
			//no op, override to not show selection
		}

		#endregion

		#region Events

		public override void MouseEntered(NSEvent theEvent)
		{
			base.MouseEntered(theEvent);

			if (_Style != null)
			{
				_Style.IsMouseOver = true;
			}
		}

		public override void MouseExited(NSEvent theEvent)
		{
			base.MouseExited(theEvent);

			if (_Style != null)
			{
				_Style.IsMouseOver = false;
			}
		}

		#endregion
	}
}
