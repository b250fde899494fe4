/*
 * These are contracts for the default styles that controls draw on, plus a UseSystemDefaultStyles
 * flag. The dropdown, field and label style interfaces extend IStyle with focus-ring and bezel
 * settings.
 */
using AppKit;
using System.Runtime.CompilerServices;

namespace ElriLio.UIControls
{
	public interface IDefaultStyles
	{
		bool UseSystemDefaultStyles{ get; set; }

		IStyle DefaultButtonStyle{ get; }
		IStyle DefaultPositiveButtonStyle{ get; }
		IStyle DefaultDestructiveButtonStyle{ get; }
		IStyle DefaultCheckBoxStyle{ get; }
		IStyle DefaultLinkLabelStyle{ get; }
		IFieldStyle DefaultFieldStyle{ get; }
		ILabelStyle DefaultLabelStyle{ get; }
		IStyle DefaultRadioButtonStyle{ get; }

		IStyle DefaultTabControlStyle{ get; }
		IStyle DefaultTabStyle{ get; }

		IDropdownButtonStyle DefaultDropdownButtonStyle{ get; }

		IFieldStyle DefaultToggleableFieldStyle{ get; }
		IStyle DefaultSeparatorStyle{ get; }
	}

	public interface IDropdownButtonStyle : IStyle
	{
		NSFocusRingType FocusRingType{ get; }
	}

	/// <summary>
	/// A field style carries both a bezel flag and a focus ring type. A label style has only the
	/// bezel flag, and a dropdown style has only the focus ring type.
	/// </summary>
	public interface IFieldStyle : IStyle
	{
		bool Bezeled{ get; }
		NSFocusRingType FocusRingType{ get; }
	}

	public interface ILabelStyle : IStyle
	{
		bool Bezeled{ get; }
	}
}
