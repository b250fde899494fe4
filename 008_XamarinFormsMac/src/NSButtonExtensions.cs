using AppKit;
using Foundation;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Xamarin.Forms.Mac {
	public static class NSButtonExtensions {

		/// <summary>
		/// Ensures platform services exist before any button binding is created.
		/// </summary>
		static NSButtonExtensions() {
			Device.PlatformServices = MacPlatformServices.Singleton;
		}

		// This will set up a button command event handler to invoke the command on the specified target source object 
		// (could be the view model, could be grand parent viewmodel from available binding context of the view, etc)
		// and the command name or command path.
		public static Binding BindToCommand(this NSButton button, object sourceObj, string commandName,
			string commandParameter = null, object commandParamSource = null) {

			var commandBindingObject = new Binding(commandName, BindingMode.OneWay, source: sourceObj);
			// The button's Activated event triggers the command, and the button's enabled state
			// follows CanExecute.
			NSObjectExtensions.SetCommandBinding(new ButtonCommandBinding(commandBindingObject, new ButtonControl(button)),
							  sourceObj, commandBindingObject, commandParameter, commandParamSource);
			return commandBindingObject;
		}

		// This will set up a button command event handler to invoke the command on the specified target source object 
		// (could be the view model, could be grand parent viewmodel from available binding context of the view, etc)
		// and the command name expression denoting the property path of the command.
		public static Binding BindToCommand<TSource>(this NSButton button, object sourceObj, Expression<Func<TSource, object>> commandNameGetter,
			string commandParameter = null, object commandParamSource = null) {

			Binding commandBindingObject = Binding.Create(commandNameGetter, BindingMode.OneWay);
			commandBindingObject.Source = sourceObj;

			// The same wiring as the string overload, with the command path taken from the
			// expression.
			NSObjectExtensions.SetCommandBinding(new ButtonCommandBinding(commandBindingObject, new ButtonControl(button)),
							  sourceObj, commandBindingObject, commandParameter, commandParamSource);

			return commandBindingObject;
		}

	}
}
