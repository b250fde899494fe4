/*
 * Picks between system-look and custom-look style objects using one flag. Every getter builds a
 * new instance on each read, so controls never share a style object. Changing
 * UseSystemDefaultStyles affects only later reads; controls that already hold a style keep it.
 */
namespace ElriLio.UIControls
{
	public class DefaultStyles : IDefaultStyles
	{
		/// <summary>
		/// Internal, so only this assembly creates instances; DefaultStyleSingleton passes true.
		/// </summary>
		internal DefaultStyles (bool pUseSystemDefaultStyles)
		{
			UseSystemDefaultStyles = pUseSystemDefaultStyles;
		}

		bool _useSystemDefaultStyles;
		/// <summary>
		/// Settable at run time through the shared instance, for example to switch new controls to
		/// the custom look.
		/// </summary>
		public bool UseSystemDefaultStyles
		{
			get
			{
				return _useSystemDefaultStyles;
			}
			set {
				_useSystemDefaultStyles = value;
			}
		}

		public IFieldStyle DefaultFieldStyle
		{
			get
			{
				// The cast gives both branches of the conditional a common type, since the two
				// concrete classes differ.
				return UseSystemDefaultStyles ? (IFieldStyle)new DefaultSystemFieldStyle () : new DefaultBBFieldStyle ();
			}
		}

		public ILabelStyle DefaultLabelStyle
		{
			get
			{
				return UseSystemDefaultStyles ? (ILabelStyle)new DefaultSystemLabelStyle () : new DefaultBBLabelStyle ();
			}
		}

		public IStyle DefaultTabControlStyle
		{
			get
			{
				return UseSystemDefaultStyles ? (IStyle)new DefaultSystemTabControlStyle () : new DefaultBBTabControlStyle ();
			}
		}

		public IStyle DefaultTabStyle
		{
			get
			{
				return UseSystemDefaultStyles ? (IStyle)new DefaultSystemTabStyle () : new DefaultBBTabStyle ();
			}
		}

		public IStyle DefaultCheckBoxStyle
		{
			get
			{
				return UseSystemDefaultStyles ? (IStyle)new DefaultSystemCheckBoxStyle () : new DefaultBBCheckBoxStyle ();
			}
		}

		public IStyle DefaultButtonStyle
		{
			get
			{
				// Read by BBStyledButton's constructors and by its Type setter, which gets a new
				// object on each call.
				return UseSystemDefaultStyles ? (IStyle)new DefaultSystemButtonStyle () : new DefaultBBButtonStyle ();
			}
		}

		public IStyle DefaultPositiveButtonStyle
		{
			get
			{
				return UseSystemDefaultStyles ? (IStyle)new DefaultSystemPositiveButtonStyle () : new DefaultBBPositiveButtonStyle ();
			}
		}

		public IStyle DefaultDestructiveButtonStyle
		{
			get
			{
				return UseSystemDefaultStyles ? (IStyle)new DefaultSystemDestructiveButtonStyle () : new DefaultBBDestructiveButtonStyle ();
			}
		}

		public IDropdownButtonStyle DefaultDropdownButtonStyle
		{
			get
			{
				return UseSystemDefaultStyles ? (IDropdownButtonStyle)new DefaultSystemDropdownButtonStyle () : new DefaultBBDropdownButtonStyle ();
			}
		}

		public IStyle DefaultRadioButtonStyle
		{
			get
			{
				return UseSystemDefaultStyles ? (IStyle)new DefaultSystemRadioButtonStyle () : new DefaultBBRadioButtonStyle ();
			}
		}

		/// <summary>
		/// A field that can also show a selected look; the system look has no such state.
		/// </summary>
		public IFieldStyle DefaultToggleableFieldStyle
		{
			get
			{
				// The system branch returns the same plain field style as DefaultFieldStyle.
				return UseSystemDefaultStyles ? (IFieldStyle)new DefaultSystemFieldStyle () : new DefaultBBToggleableFieldStyle ();
			}
		}

		public IStyle DefaultSeparatorStyle
		{
			get
			{
				return UseSystemDefaultStyles ? (IStyle)new DefaultSystemSeparatorStyle () : new DefaultBBSeparatorStyle ();
			}
		}

		public IStyle DefaultLinkLabelStyle
		{
			get
			{
				return UseSystemDefaultStyles ? (IStyle)new DefaultSystemLinkLabelStyle () : new DefaultBBLinkLabelStyle ();
			}
		}
	}
}
