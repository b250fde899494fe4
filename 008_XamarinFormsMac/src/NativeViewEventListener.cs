using System;
using System.ComponentModel;
using System.Reflection;

namespace Xamarin.Forms.Mac {
	/// <summary>
	/// Reports the view's property as changed each time the view raises the named event, with the view as sender
	/// whatever the event's own sender is: a text field's Changed is sent by its change notification, not by the field.
	/// </summary>
	internal class NativeViewEventListener : INotifyPropertyChanged {

		static readonly MethodInfo s_handler = typeof(NativeViewEventListener).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);

		private object View { get; }

		private string TargetProperty { get; }

		public NativeViewEventListener(object view, string targetProperty, string eventName) {
			View = view;
			TargetProperty = targetProperty;
			var evt = view.GetType().GetRuntimeEvent(eventName) ?? throw new ArgumentException($"No declared or accessible event {eventName} on {view.GetType()}", nameof(eventName));
			evt.AddEventHandler(view, s_handler.CreateDelegate(evt.EventHandlerType, this));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		void OnEvent(object sender, EventArgs e) {
			PropertyChanged?.Invoke(View, new PropertyChangedEventArgs(TargetProperty));
		}
	}
}
