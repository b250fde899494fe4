/*
 * Combo box data source for strings that returns each item as an NSString.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;

namespace Xamarin.Forms.Mac
{
    public class BindableComboBoxDataSourceDefault : ABindableComboBoxDataSource<string>
    {
        public BindableComboBoxDataSourceDefault(NSComboBox comboBox) : base(comboBox)
        {}

        /// <summary>
        /// Looks up the item by position with ElementAt on each call.
        /// </summary>
        public override Foundation.NSObject ObjectValueForItem(NSComboBox comboBox, nint index)
        {
            return new NSString(ItemsSource.ElementAt((int)index));
        }
    }
}
