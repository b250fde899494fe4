/*
 * A style that turns four condition flags into a current UIStateEnum and raises StateChanged when
 * that state changes. State may be null when no entry exists for it.
 */
using System;

namespace ElriLio.UIControls
{
	public interface IUIStyle {
		event EventHandler StateChanged;
		UIState State { get; }
		UIStateEnum StateEnum { get; }

		UIState GetStateOrDefault (UIStateEnum stateEnum);

		bool IsMouseOver { get; set; }
		bool IsMouseDown { get; set; }
		bool IsSelected { get; set; }
		bool IsDisabled { get; set; }
	}
}
