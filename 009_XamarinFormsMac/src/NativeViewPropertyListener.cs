/*
 * Relays key-value observation notices for one native property as PropertyChanged events, so that
 * property can serve as a change source for bindings.
 */
using System;
using Foundation;
using System.ComponentModel;

namespace Xamarin.Forms.Mac
{
	class NativeViewPropertyListener : NSObject, INotifyPropertyChanged
	{
		public NativeViewPropertyListener(string targetProperty)
		{
			TargetProperty = targetProperty;
		}

		string TargetProperty { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
		{
			// Key paths are matched case-insensitively, and notices for any other key path go to
			// the base NSObject handler. The event's sender is the observed object, not the
			// listener.
			if (keyPath.ToString().Equals(TargetProperty, StringComparison.OrdinalIgnoreCase))
			{
				if (PropertyChanged == null)
					return;

				PropertyChanged(ofObject, new PropertyChangedEventArgs(TargetProperty));
				return;
			}

			base.ObserveValue(keyPath, ofObject, change, context);
		}
	}
}
