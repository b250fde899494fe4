/*
 * Defines named visual states and applies them to styled views. A Style keeps one UIState per
 * UIStateEnum value, each holding font and color factories rather than values. ApplyState hands
 * the matching UIState to the view's SetState.
 */
using System;
using System.Collections.Generic;
using AppKit;

namespace ElriLio.UIControls
{
    public class UIState
    {
        public UIState()
        {
        }

        public Func<NSFont> Font
        {
            get;
            set;
        }

        public Func<NSColor> TextColor
        {
            get;
            set;
        }

        public Func<NSColor> BackgroundColor
        {
            get;
            set;
        }

        public Func<NSColor> ForegroundColor
        {
            get;
            set;
        }

        public Func<NSColor> TextSelectionColor
        {
            get;
            set;
        }        

        public Func<NSColor> BorderColor
        {
            get;
            set;
        }
    }

    public class Style : IStyle
    {
        private Dictionary<UIStateEnum, UIState> _states;

        public Style(bool pNeedsLayerToApplyState = false)
        {
            _states = new Dictionary<UIStateEnum, UIState>();
            NeedsLayerToApplyState = pNeedsLayerToApplyState;
        }

        public bool NeedsLayerToApplyState
        {
            get;
            private set;
        }

        public void AddState(UIStateEnum pEnum, UIState pStyle)
        {
            // Registering the same state twice throws, since Dictionary.Add rejects duplicate
            // keys.
            _states.Add(pEnum, pStyle);
        }

        public void ApplyState(UIStateEnum pEnum, IStyledView pStyleView)
        {
            UIState state;
            // An unregistered state is skipped silently and leaves CurrentState unchanged.
            if(_states.TryGetValue(pEnum, out state))
            {
                CurrentState = pEnum;
                pStyleView.SetState(state);
            }
        }

        public Dictionary<UIStateEnum, UIState> States
        {
            get { return _states; }
        }

        /// <summary>
        /// One Style can serve many views, as it does for the tab headers, so this records the last
        /// state applied to any of them, not a state per view.
        /// </summary>
        public UIStateEnum CurrentState
        {
            get;
            private set;
        }
    }
}
