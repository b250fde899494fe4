/*
 * Styled dropdown button whose items are sequence reset modes, each shown in the menu by its UI
 * string. Registered under its class name, it can be built in code, from a native handle, or
 * decoded from an interface archive.
 */
using AppKit;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core;
using Mirilix.Types.Core;
using Foundation;
using Xamarin.Forms;

namespace Mac.Common
{
    [Register("ResetSequenceDropdownButton")]
    public class ResetSequenceDropdownButton : ABBStyledDropdownButton<SequenceResetModeEnum>
    {
        public ResetSequenceDropdownButton()
            : base(new BBStyledDropdownCell())
        {

        }

        public ResetSequenceDropdownButton(System.IntPtr pIntPtr)
            : base(pIntPtr)
        {
            
        }

        [Export("initWithCoder:")]
        public ResetSequenceDropdownButton(NSCoder pCoder) : base(pCoder)
        {

        }

        protected override NSMenuItem CreateMenuItem(SequenceResetModeEnum pItem)
        {
            return new NSMenuItem(pItem.ToUIString());
        }
    }
}
