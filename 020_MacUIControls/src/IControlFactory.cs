using AppKit;
using System;

namespace MacUIControls
{
    /// <summary>
    /// Central point for creating common AppKit controls, so callers get them from this factory
    /// instead of constructing them directly. Each method returns a new control, and a check box is
    /// an NSButton configured as a switch rather than a separate type.
    /// </summary>
    public interface IControlFactory
    {
        /// <summary>
        /// Creates an NSButton
        /// </summary>
        /// <returns>An NSButton instance</returns>
        NSButton CreateButton();

        /// <summary>
        /// Creates an NSButton with NSButton.Type set to Switch
        /// </summary>
        /// <returns>An NSButton instance</returns>
        NSButton CreateCheckBox();

        /// <summary>
        /// Creates an NSTextField
        /// </summary>
        /// <returns>An NSTextField instance</returns>
        NSTextField CreateTextField();

        /// <summary>
        /// Creates an NSCombobox
        /// </summary>
        /// <returns>An NSCombobox instance</returns>
        NSComboBox CreateComboBox();

        /// <summary>
        /// Creates an NSPopupButton
        /// </summary>
        /// <returns>An NSPopupButton instance</returns>
        NSPopUpButton CreateDropdownButton();

    }
}
