/*
 * Turns key-value observation callbacks into PropertyChanged events for one property; key paths
 * are matched case-insensitively against TargetProperty, and non-matching ones go to the base
 * implementation.
 */
using System;
using System.ComponentModel;
using AppKit;
using Foundation;

namespace Xamarin.Forms.Mac {
	internal class NativeViewPropertyListener : NSObject, INotifyPropertyChanged {

		private string TargetProperty { get; set; }

		public NativeViewPropertyListener(string targetProperty) {
			TargetProperty = targetProperty;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context) {
			if (keyPath.ToString().Equals(TargetProperty, StringComparison.InvariantCultureIgnoreCase)) {
				// The sender is the observed object, not this listener.
				PropertyChanged?.Invoke(ofObject, new PropertyChangedEventArgs(TargetProperty));
			} else {
				base.ObserveValue(keyPath, ofObject, change, context);
			}
		}

	}

}
