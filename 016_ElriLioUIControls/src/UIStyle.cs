/*
 * A style that tracks mouse-over, mouse-down, selected and disabled flags. Any flag change
 * re-resolves StateEnum from the states the style has registered. A change of StateEnum clears the
 * cached UIState and raises StateChanged, so listeners such as row views know to redraw.
 */
using AppKit;
using System;

namespace ElriLio.UIControls
{
	public class UIStyle : Style, IUIStyle
	{
		#region Events

		public event EventHandler StateChanged;

		#endregion

		#region Members

		/// <summary>
		/// Caches the lookup for the current StateEnum; OnStateEnumChanged clears it.
		/// </summary>
		UIState _State;

		UIStateEnum _StateEnum;

		bool _IsMouseOver;
		bool _IsMouseDown;
		bool _IsSelected;
		bool _IsDisabled;

		#endregion

		public UIStyle() : base(false) {
		}

		#region Public Properties

		public UIState State { get {
				// Returns the state found with key = StateEnum, or null if this style has no such state
				return _State ?? (_State = GetStateOrDefault(StateEnum));
			}
		}

		public UIStateEnum StateEnum {
			get { return _StateEnum; }
			set {
				// Equal values are ignored, so a flag change that resolves to the same state
				// raises no event.
				if (_StateEnum != value) {
					_StateEnum = value;
					OnStateEnumChanged ();
				}
			}
		}

		public bool IsMouseOver { 
			get { return _IsMouseOver; } 
			set {
				// Each flag setter resolves again only on a real change, and at most one
				// StateChanged follows.
				if (_IsMouseOver != value) {
					_IsMouseOver = value;
					OnConditionsChanged ();
				}
			}
		}

		public bool IsMouseDown { 
			get { return _IsMouseDown; }
			set {
				if (_IsMouseDown != value) {
					_IsMouseDown = value;
					OnConditionsChanged ();
				}
			}
		}

		public bool IsSelected { 
			get { return _IsSelected; }
			set {
				if (_IsSelected != value) {
					_IsSelected = value;
					OnConditionsChanged ();
				}
			}
		}

		public bool IsDisabled { 
			get { return _IsDisabled; }
			set {
				if (_IsDisabled != value) {
					_IsDisabled = value;
					OnConditionsChanged ();
				}
			}
		}

		#endregion

		#region Methods

		public UIState GetStateOrDefault (UIStateEnum stateEnum) {
			// An unregistered key gives null rather than an exception.
			var result = States.TryGetValue (stateEnum, out UIState state);
			return result == false ? null : state;
		}

		#endregion

		#region Helper Methods

		void RaiseStateChanged () {
			StateChanged?.Invoke (this, EventArgs.Empty);
		}

		void OnStateEnumChanged () {
			// The cache is cleared before the event, so handlers reading State get the new entry.
			_State = null;
			this.RaiseStateChanged ();
		}

		void OnConditionsChanged () {
			this.StateEnum = ResolveStateEnum ();
		}

		/// <summary>
		/// Priority is Disabled, then the Selected family, then Pressed, then Hover, then Normal. A
		/// state only wins if it is registered. For example, take a selected, hovered, not pressed
		/// style with states {Normal, Hover, Selected}: SelectedHover is missing, so the result is
		/// Selected. Normal is returned even when unregistered, in which case State becomes null.
		/// </summary>
		UIStateEnum ResolveStateEnum () {
			var states = States;

			if (IsDisabled && states.ContainsKey (UIStateEnum.Disabled)) {
				return UIStateEnum.Disabled;
			}

			if (IsSelected && states.ContainsKey (UIStateEnum.Selected)) {
				if (IsMouseDown && states.ContainsKey (UIStateEnum.SelectedPress)) {
					return UIStateEnum.SelectedPress;
				}

				if (IsMouseOver && states.ContainsKey (UIStateEnum.SelectedHover)) {
					return UIStateEnum.SelectedHover;
				}

				return UIStateEnum.Selected;
			}

			if (IsMouseDown && states.ContainsKey (UIStateEnum.Pressed)) {
				return UIStateEnum.Pressed;
			}

			if (IsMouseOver && states.ContainsKey (UIStateEnum.Hover)) {
				return UIStateEnum.Hover;
			}

			return UIStateEnum.Normal;
		}
		#endregion
	}
}
