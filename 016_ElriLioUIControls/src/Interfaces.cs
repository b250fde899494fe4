using System.Collections.Generic;
using AppKit;

namespace ElriLio.UIControls
{
	public interface IStyledView
	{
		/// <summary>
		/// Takes a resolved state directly, without going through a style.
		/// </summary>
		void SetState(UIState pState);

		NSView View{ get; }

		IStyle Style{ get; set; }
	}

	public enum UIStateEnum
	{
		Normal,
		Selected,
		Hover,
		Pressed,

		SelectedHover,
		SelectedPress,

		Disabled,

		// Other names the screens use for the same states: the resting look, the hovered
		// (highlighted) look, the pressed look and the disabled look.
		Default = Normal,
		None = Normal,
		Inactive = Normal,
		NORMAL = Normal,
		HIGHLIGHTED = Hover,
		PRESSED = Pressed,
		Depressed = Pressed,
		DISABLED = Disabled,
	}

	public interface IStyle
	{
		/// <summary>
		/// True when applying a state needs the view to be layer-backed.
		/// </summary>
		bool NeedsLayerToApplyState{ get; }

		void AddState(UIStateEnum pEnum, UIState pStyle);

		void ApplyState(UIStateEnum pEnum, IStyledView pStyleView);

		/// <summary>
		/// The looks this style defines, one per state.
		/// </summary>
		Dictionary<UIStateEnum, UIState> States{ get; }

		/// <summary>
		/// The state last applied to a view.
		/// </summary>
		UIStateEnum CurrentState{ get; }
	}
}
