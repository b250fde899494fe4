/*
 * Serves plain strings to an NSComboBox: each item is shown as an NSString, and typed text is
 * matched through DataSourceHelper.IndexOf on the string itself.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using Xamarin.Forms.Mac;

namespace Xamarin.Forms.Mac
{
    public class BindableComboBoxDataSourceDefault : ABindableComboBoxDataSource<string>
    {
        public BindableComboBoxDataSourceDefault(NSComboBox comboBox) : base(comboBox)
        {
        }

        public override int GetIndexOfItemWithString(string pValue)
        {
            return DataSourceHelper.IndexOf(ItemsSource, pValue);
        }

        public override Foundation.NSObject ObjectValueForItem(AppKit.NSComboBox comboBox, nint index)
        {
            return new NSString(ItemsSource.ElementAt((int)index));
        }
    }
}
