using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;

namespace Xamarin.Forms.Mac
{
    /// <summary>
    /// An implementation of the ABindableDropdownButton that generically typed to a Tuple. The first object is the bound value,
    /// the second object is the string to be displayed in the dropdown. The SelectedValue binding is synced with the first element
    /// in the tuple for the selected item in the dropdown.
    /// 
    /// ItemsSource - is the binding for the enumerable collection of items to display in the dropdown. Enumerable of Tuple<T, string>
    /// SelectedObject - is the binding for setting the selected object bidirectionally. The native dropdown will ensure the SelectedObject is a tuple valid one from the ItemsSource
    /// 
    /// Example:
    /// List<Tuple<string, string>>
    /// new Tuple<string, string>("value", "display")
    /// API Call: dropdown.BindSelectedItem("SelectedRowValue", this, BindingMode.TwoWay);
    /// Input String: "value"
    /// Displayed in Dropdown: "display"
    /// Set the SelectedRowValue to something in the List of tuples or use the dropdown to set it. The Input String will reflect the selected tuple's value
    /// then, and the setting of the Dropdown button's selection will show whatever the second number in the tuple for the selected row.
    /// </summary>
    /// <typeparam name="T">The Type you want to populate each tuple value in the dropdown with. Example: tuple('value', 'display') or tuple(0.5m, '50%') T = value</typeparam>
    public class BindableDropdownButtonValueToDisplay<T> : ABindableDropdownButton<Tuple<T, string>>
    {
        #region Constructors
        public BindableDropdownButtonValueToDisplay() : base() { }

        public BindableDropdownButtonValueToDisplay(IntPtr pIntPtr) : base(pIntPtr) { }

        public BindableDropdownButtonValueToDisplay(NSCoder pCoder) : base(pCoder) { }
        #endregion

        #region Binding Results

        /// <summary>
        /// The tuple that is currently selected, or null when nothing is selected.
        /// </summary>
        Tuple<T, string> SelectedValueToDisplay => SelectedObject;

        /// <summary>
        /// Syncs the SelectedObject with the first value of the tuple when setting. Setting it
        /// purely updates the displayed value in the dropdown with the second value in the tuple.
        /// </summary>
        public T SelectedValue
        {
            get
            {
                return SelectedValueToDisplay != null ? SelectedValueToDisplay.Item1 : default(T);
            }
            set
            {
                // A null Item1 never counts as equal, so setting the same null value searches the
                // list again.
                if (SelectedObject != null && (SelectedObject.Item1?.Equals(value) ?? false))
                    return;

                // The first tuple whose Item1 equals the value wins. No match sets SelectedObject
                // to null, which clears the selection. A tuple with a null Item1 throws here.
                var selectedObject = ItemsSource?.FirstOrDefault(item => item.Item1.Equals(value));
                SelectedObject = selectedObject;
            }
        }
        public string SelectedDisplay
        {
            get
            {
                // Gives an empty string, not null, when nothing is selected.
                return SelectedValueToDisplay != null ? SelectedValueToDisplay.Item2 : string.Empty;
            }
        }
        #endregion

        protected override NSMenuItem CreateMenuItem(Tuple<T, string> pItem)
        {
            // Only Item2 is shown. Item1 is the value that the bindings read and write.
            return new NSMenuItem(pItem.Item2);
        }
    }
}
