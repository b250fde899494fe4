using AppKit;
using Foundation;
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Mac {
	public static class NSObjectExtensions {

		/// <summary>
		/// Static constructor guarantees platform services exist before the first binding helper
		/// runs.
		/// </summary>
		static NSObjectExtensions() {
			Device.PlatformServices = MacPlatformServices.Singleton;
		}

		public static Binding SetOneWayBinding(this NSObject view, string propertyName, string path, object sourceObject, IValueConverter converter = null) {
			return SetBinding(view, propertyName, path, sourceObject, null, BindingMode.OneWay, converter);
		}

		public static Binding SetOneWayBinding<TSource>(this NSObject view, string propertyName, Expression<Func<TSource, object>> propertyGetter, object sourceObject, IValueConverter converter = null) {
			return SetNestedBinding(view, propertyName, propertyGetter, sourceObject, null, BindingMode.OneWay, converter);
		}

		public static Binding SetTwoWayBinding(this NSObject view, string propertyName, string path, object sourceObject, string updateSourceEventName = null, IValueConverter converter = null) {
			return SetBinding(view, propertyName, path, sourceObject, updateSourceEventName, BindingMode.TwoWay, converter);
		}

		public static Binding SetTwoWayBinding<TSource>(this NSObject view, string propertyName, Expression<Func<TSource, object>> propertyGetter, object sourceObject, string updateSourceEventName, IValueConverter converter = null) {
			return SetNestedBinding(view, propertyName, propertyGetter, sourceObject, updateSourceEventName, BindingMode.TwoWay, converter);
		}

		public static Binding SetOneWayToSourceBinding(this NSObject view, string propertyName, string path, object sourceObject, string updateSourceEventName, IValueConverter converter = null) {
			return SetBinding(view, propertyName, path, sourceObject, updateSourceEventName, BindingMode.OneWayToSource, converter);
		}

		public static Binding SetOneWayToSourceBinding<TSource>(this NSObject view, string propertyName, Expression<Func<TSource, object>> propertyGetter, object sourceObject, string updateSourceEventName, IValueConverter converter = null) {
			return SetNestedBinding(view, propertyName, propertyGetter, sourceObject, updateSourceEventName, BindingMode.OneWayToSource, converter);
		}

		public static Binding SetBinding(this NSObject view, string propertyName, string path, object sourceObject, string updateSourceEventName = null, BindingMode mode = BindingMode.Default, 
			IValueConverter converter = null, object converterParameter = null, string stringFormat = null) {

			var binding = new Binding(path, mode, converter, converterParameter, stringFormat, sourceObject);

			SetBinding(view, propertyName, binding, updateSourceEventName);

			return binding;
		}

		public static Binding SetNestedBinding<TSource>(this NSObject view, string propertyName, Expression<Func<TSource, object>> propertyGetter, object sourceObject, string updateSourceEventName = null, BindingMode mode = BindingMode.Default,
			IValueConverter converter = null, object converterParameter = null, string stringFormat = null) {

			var binding = Binding.Create<TSource>(propertyGetter, mode, converter, converterParameter, stringFormat);
			binding.Source = sourceObject;

			SetBinding(view, propertyName, binding, updateSourceEventName);

			return binding;
		}

		public static void SetBinding(this NSObject view, string propertyName, BindingBase bindingBase, string updateSourceEventName = null) {

			var binding = bindingBase as Binding;

			// An explicit event name wins over the one carried by the binding.
			updateSourceEventName = updateSourceEventName ?? binding?.UpdateSourceEventName;
			// With an event name the target is watched through that event for updates back to the
			// source; the view is read whatever the event's sender is (a text field's Changed is sent by
			// its change notification).
			if (!string.IsNullOrEmpty(updateSourceEventName)) {

				NativeBindingHelpers.SetBinding(view, propertyName, bindingBase, new NativeViewEventListener(view, propertyName, updateSourceEventName));
				return;
			}

			// Null listener means no native change notification is hooked, so values written in
			// the view do not flow back to the source.
			INotifyPropertyChanged notifyPropertyChanged = null;

			NativeBindingHelpers.SetBinding(view, propertyName, bindingBase, notifyPropertyChanged);
		}

		// This will set up a handler on the named event to invoke the command on the specified target source object 
		// (could be the view model, could be grand parent viewmodel from available binding context of the view, etc)
		// and the command name or command path.
		public static Binding BindToCommand(this NSObject view, object sourceObj, string commandName, string updateEventName,
			string commandParameter = null, object commandParamSource = null) {

			var commandBindingObject = new Binding(commandName, BindingMode.OneWay, source: sourceObj);
			// GetRuntimeEvent returns null for an unknown event name; the control then never fires
			// but the binding still applies.
			SetCommandBinding(new ButtonCommandBinding(commandBindingObject, new GenericControl(view.GetType().GetRuntimeEvent(updateEventName), view)), 
		                      sourceObj, commandBindingObject, commandParameter, commandParamSource);
			return commandBindingObject;
		}

		// This will set up a handler on the named event to invoke the command on the specified target source object 
		// (could be the view model, could be grand parent viewmodel from available binding context of the view, etc)
		// and the command name expression denoting the property path of the command.
		public static Binding BindToCommand<TSource>(this NSObject view, object sourceObj, Expression<Func<TSource, object>> commandNameGetter, string updateEventName,
			string commandParameter = null, object commandParamSource = null) {

			// The expression overload sets Source after creation because Create takes no source
			// argument.
			Binding commandBindingObject = Binding.Create(commandNameGetter, BindingMode.OneWay);
			commandBindingObject.Source = sourceObj;

			SetCommandBinding(new ButtonCommandBinding(commandBindingObject, new GenericControl(view.GetType().GetRuntimeEvent(updateEventName), view)),
							  sourceObj, commandBindingObject, commandParameter, commandParamSource);

			return commandBindingObject;
		}

		internal static void SetCommandBinding(ButtonCommandBinding commandBindingObject, object sourceObj, Binding binding,
			string commandParameter = null, object commandParamSource = null) {

			// The command is bound before its parameter, so the first enabled state is computed
			// with a null parameter and recomputed once the parameter arrives.
			NativeBindingHelpers.SetBinding(commandBindingObject, nameof(commandBindingObject.Command), binding);

			if (commandParameter != null) {
				//Treat empty string as a constant object value as the command parameter
				if (commandParameter == string.Empty && commandParamSource != null) {
					commandBindingObject.CommandParameter = commandParamSource;
				}
				else {
					var commandParameterBinding = new Binding(commandParameter, BindingMode.OneWay, null, null, null,
															  (commandParamSource ?? sourceObj));

					NativeBindingHelpers.SetBinding(commandBindingObject, nameof(commandBindingObject.CommandParameter), commandParameterBinding);
				}
			}
		}
	}
}
