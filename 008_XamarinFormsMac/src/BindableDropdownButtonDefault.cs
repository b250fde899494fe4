using System;
using Foundation;

using AppKit;

namespace Xamarin.Forms.Mac
{
    /// <summary>
    /// An implementation of the ABindableDropdownButton in which you just need to create an NSMenuItem for
    /// each input you'd like to populate the dropdown button with and set the <see cref="ItemsSource"/> and <see cref="ABindableDropdownButton{T}.SelectedObject"/> to be safe.
    /// 
    /// ItemsSource - is the binding for the enumerable collection of items to display in the dropdown.
    /// SelectedObject - is the binding for setting the selected object bidirectionally. The native dropdown will ensure the SelectedObject is a valid one from the ItemsSource
    /// </summary>
    [Register("BindableDropdownButtonDefault")]
    public class BindableDropdownButtonDefault : ABindableDropdownButton<object>
    {
        #region Constructors
        public BindableDropdownButtonDefault() : base() { }

        public BindableDropdownButtonDefault(IntPtr pIntPtr) : base(pIntPtr) { }

        public BindableDropdownButtonDefault(NSCoder pCoder) : base(pCoder) { }
        #endregion

        protected override NSMenuItem CreateMenuItem(object pItem)
        {
            // The item's ToString is the title, so a null item throws here.
            return new NSMenuItem(pItem.ToString());
        }
    }
}
