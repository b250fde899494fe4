/*
 * A text field that records a key combination instead of taking typed text. Both constructors
 * install InterceptDelegate, which refuses to start editing, so the field never accepts typed
 * text. While the field or its field editor is first responder, key-equivalent presses and key-up
 * events are both turned into a shortcut. That shortcut is built from the event's modifier flags
 * and its characters ignoring modifiers. Assigning it to Shortcut raises ShortCutChanged when the
 * value differs.
 */
using System;
using AppKit;
using Foundation;
using Mac.Common.Application;
using ElriLio.UIControls;
using ValviDor.Model.Core.KeyboardShortcuts;
using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;

namespace Mac.Common
{
    [Register("KeyboardShortcutEditorView2")]
    public class KeyboardShortcutEditorView : BBStyledTextField
    {
		private IKeyboardShortCut _shortcut;
        public event EventHandler ShortCutChanged;

        public KeyboardShortcutEditorView()
        {
            //Since the default is just a placeholder, NSTextView.StartEdit may be triggered when for example, dialog opened, a newly inserted NSTextView 
            //will EXCLUSIVELY become the first responder and swallow all key down events. So try to intercept NSText.StartEdit. 
            Delegate = new InterceptDelegate();
        }

        [Export("initWithCoder:")]
    	public KeyboardShortcutEditorView (Foundation.NSCoder coder) : base (coder)
        {
            Delegate = new InterceptDelegate();
        }

		public override bool PerformKeyEquivalent(NSEvent theEvent)
		{
			NSResponder responder = Window?.FirstResponder;
			// Hand the event to normal processing unless this field, or its active field editor,
			// is the window's first responder.
			if (responder == null || (responder != this && (CurrentEditor == null || responder != CurrentEditor)))
				return base.PerformKeyEquivalent(theEvent);

			UpdateKeyMapping(theEvent);

			// Returning true marks the key equivalent as handled, so it is recorded here rather
			// than triggering another command.
			return true;
		}

        /// <summary>
        /// Left empty so key presses are not passed to the base handling and insert no text;
        /// recording happens on key up instead.
        /// </summary>
        public override void KeyDown(NSEvent theEvent)
        {
        }

        public override void KeyUp(NSEvent theEvent)
        {
            UpdateKeyMapping(theEvent);
        }

        private void UpdateKeyMapping(NSEvent theEvent)
		{
            IKeyboardShortCut shortcut = CreateKeyboardShortcut(theEvent);
			Shortcut = shortcut;
		}

		public IKeyboardShortCut Shortcut
		{
			get
			{
				return _shortcut;
			}
            set
            {
                // Uses the != comparison, so assigning an equal value raises no event.
                if (_shortcut != value)
                {
                    _shortcut = value;
                    ShortCutChanged?.Invoke(this, EventArgs.Empty);
                }
            }
		}

        private IKeyboardShortCut CreateKeyboardShortcut(NSEvent theEvent)
        {
            return new Mac.Common.User.Shortcuts.KeyboardShortcut((int)AApplicationMac.Core.GetModifierFlags(theEvent.ModifierFlags), theEvent.CharactersIgnoringModifiers);
        }
	}
}
