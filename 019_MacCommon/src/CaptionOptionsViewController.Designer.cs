// WARNING
//
// This file has been generated automatically by Visual Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;
using System.CodeDom.Compiler;

namespace Mac.Common
{
    partial class CaptionOptionsViewController
    {
        [Outlet]
        AppKit.NSStackView _captionOptionsStackView { get; set; }


        [Outlet]
        ElriLio.UIControls.BBStyledSeparator _optionsSeparator { get; set; }


        [Outlet]
        AppKit.NSStackView _parentStackView { get; set; }


        [Outlet]
        ElriLio.UIControls.BBStyledCheckbox _showCaptionCheckbox { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (_captionOptionsStackView != null) {
                _captionOptionsStackView.Dispose ();
                _captionOptionsStackView = null;
            }

            if (_showCaptionCheckbox != null) {
                _showCaptionCheckbox.Dispose ();
                _showCaptionCheckbox = null;
            }

            if (_optionsSeparator != null) {
                _optionsSeparator.Dispose ();
                _optionsSeparator = null;
            }

            if (_parentStackView != null) {
                _parentStackView.Dispose ();
                _parentStackView = null;
            }
        }
    }
}
