/*
 * Implements IControlFactory by handing out the dark BB controls, with each Create call returning
 * a new instance. OptionsView passes one to every CheckmarkLabelView, and SnapToolbar builds its
 * show-grid button from whichever factory it is given.
 */
using AppKit;

namespace Mac.Common
{
    public class DarkControlFactory : MacUIControls.IControlFactory
    {
        public DarkControlFactory()
        {
        }

        #region Button

        public NSButton CreateButton()
        {
            return new BBButton();
        }

        #endregion

        #region Checkbox

        public NSButton CreateCheckBox()
        {
            return new BBCheckBox();
        }

        #endregion

        #region TextField

        public NSTextField CreateTextField()
        {
            return new BBTextField();
        }

        #endregion

        #region ComboBox

        public NSComboBox CreateComboBox()
        {
            return new BBComboBox();
        }

        #endregion

        #region DropdownButton

        public NSPopUpButton CreateDropdownButton()
        {
            return new BBDropdownButton();
        }

        #endregion     
    }
}
