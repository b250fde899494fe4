/*
 * An abstract NSButton base whose colours, font and drawn text come from a pluggable IStyle that
 * moves the button between Default, Hover, Pressed and Disabled states as the mouse moves and
 * Enabled changes. All four constructors go through Init, which falls back to the default button
 * style, applies the Default state, subscribes to theme changes and installs a mouse tracking
 * area. The style hands a UIState back through SetState. The colour and font getters read that
 * state, and the attributed Text stays cached in _text until the title, the state or the theme
 * changes.
 */
using System;

using AppKit;
using CoreGraphics;

using Foundation;

using Mirilix.Core.Graphics;
using ElriLio.UIControls;

namespace Mac.Common.UI.View.Studio
{
	public abstract class ACustomButton : NSButton, IStyledView
	{
		private IStyle _style;
		private NSTrackingArea _trackingArea;

		#region Lifecycle

		[Export( "init" )]
		protected ACustomButton()
		{
			Init();
		}

		[Export( "initWithFrame:" )]
		protected ACustomButton( CGRect frameRect ) : base( frameRect )
		{
			Init();
		}

		[Export( "initWithCoder:" )]
		protected ACustomButton( NSCoder coder ) : base( coder )
		{
			Init();
		}

		/// <summary>
		/// The style set here survives Init, because Init only replaces a null _style.
		/// </summary>
		protected ACustomButton( IStyle style )
		{
			_style = style;
			Init();
		}

		private void Init()
		{
			// The other constructors leave _style null, so they get the shared default button
			// style.
			_style = _style ?? DefaultStyleSingleton.DefaultStyles.DefaultButtonStyle;
			_style.ApplyState( UIStateEnum.Default, this );
			// The cached text holds resolved colours, so a theme change must rebuild it. The
			// handler is attached to a singleton and is detached in Dispose.
			DefaultColors.Singleton.ColorThemeChanged += OnColorThemeChanged;

			AddTracking();
		}

		private void OnColorThemeChanged( object s, EventArgs e )
		{
			_text = null;
			NeedsDisplay = true;
		}

		protected override void Dispose( bool disposing )
		{
			DefaultColors.Singleton.ColorThemeChanged -= OnColorThemeChanged;
			base.Dispose( disposing );
		}

		#endregion

		private NSAttributedString _text;

		#region ACustomButton Protocol implementation

		public NSView View => this;

		/// <summary>
		/// Built lazily on first read. Any code that sets _text to null forces a rebuild from the
		/// current title, font and text colour.
		/// </summary>
		public NSAttributedString Text => _text ?? ( _text = CreateText() );

		public NSColor TextColor
		{
			get
			{
				// Before any UiState has been set, the text falls back to black, while the
				// background and foreground fall back to clear.
				return UiState?.TextColor.Invoke() ?? ( NSColor.Black );
			}
		}

		public NSColor BackgroundColor
		{
			get
			{
				return UiState?.BackgroundColor.Invoke() ?? ( NSColor.Clear );
			}
		}

		public NSColor ForegroundColor
		{
			get
			{
				return UiState?.ForegroundColor.Invoke() ?? ( NSColor.Clear );
			}
		}

		public NSImage Icon { get; set; }

		public UIState UiState { get; set; }

		public IStyle Style
		{
			get
			{
				return _style;
			}

			set
			{
				// The current state is carried over to the new style, so swapping styles during a
				// hover keeps the hover look.
				if( _style != value )
				{
					var oldState = _style.CurrentState;
					_style = value;
					_style.ApplyState( oldState, this );
				}
			}
		}

		#endregion

		#region NSButton overrides

		public override NSFont Font
		{
			get { return UiState?.Font?.Invoke() ?? ( base.Font ); }
		}

		public override string Title
		{
			get
			{
				return base.Title;
			}

			set
			{
				// Only a real change clears the cached text and schedules a redraw.
				if( base.Title != value )
				{
					base.Title = value;
					_text = null;
					NeedsDisplay = true;
				}
			}
		}

		public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}

			set
			{
				if( base.Enabled != value )
				{
					base.Enabled = value;
					OnEnabledChanged();
				}
			}
		}

		public override void MouseEntered( NSEvent theEvent )
		{
			base.MouseEntered( theEvent );

			// A disabled button keeps its Disabled look, because hover states are applied only
			// while the button is enabled.
			if( Enabled )
			{
				Style.ApplyState( UIStateEnum.Hover, this );
			}
		}

		public override void MouseExited( NSEvent theEvent )
		{
			base.MouseExited( theEvent );

			if( Enabled )
			{
				Style.ApplyState( UIStateEnum.Default, this );
			}
		}

		public override void MouseDown( NSEvent theEvent )
		{
			// Pressed has to be applied before base.MouseDown. NSButton runs its own tracking loop
			// there and returns only after mouse-up, so Hover is restored afterwards.
			if( Enabled )
			{
				Style.ApplyState( UIStateEnum.Pressed, this );
			}

			base.MouseDown( theEvent );

			if( Enabled )
			{
				Style.ApplyState( UIStateEnum.Hover, this );
			}
		}

		#endregion

		#region Action Handlers

		protected void OnEnabledChanged()
		{
			// Enabling adds the tracking area again so hover works. Disabling removes it so that
			// entered and exited events stop.
			if( Enabled )
			{
				AddTracking();
				Style.ApplyState( UIStateEnum.Default, this );
			}
			else
			{
				RemoveTracking();
				Style.ApplyState( UIStateEnum.Disabled, this );
			}
		}

		#endregion

		public void SetState( UIState pState )
		{
			UiState = pState;
			_text = null;
			NeedsDisplay = true;
		}

		#region Private Methods

		private void AddTracking()
		{
			if( _trackingArea == null )
			{
				// InVisibleRect makes the area follow the visible rect, so the Bounds captured
				// below never need refreshing on resize.
				NSTrackingAreaOptions options = NSTrackingAreaOptions.ActiveInKeyWindow |
												NSTrackingAreaOptions.MouseEnteredAndExited |
												NSTrackingAreaOptions.MouseMoved |
												NSTrackingAreaOptions.InVisibleRect;

				_trackingArea = new NSTrackingArea( this.Bounds, options, this, null );
				AddTrackingArea( _trackingArea );
			}
		}

		private void RemoveTracking()
		{
			if( _trackingArea != null )
			{
				this.RemoveTrackingArea( _trackingArea );
				_trackingArea.Dispose();
				_trackingArea = null;
			}
		}

		private NSAttributedString CreateText()
		{
			// With no attributed title this draws an empty string, using the Font and TextColor
			// resolved from UiState.
			return new NSAttributedString( AttributedTitle?.Value ?? string.Empty, Font, TextColor );
		}

		#endregion
	}
}
