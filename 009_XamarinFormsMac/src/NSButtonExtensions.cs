/*
 * Binds an NSButton to a command on a source object, by property path or by typed expression. Both
 * overloads wrap the button in ButtonControl and ButtonCommandBinding and pass the binding to
 * NSObjectExtensions.SetCommandBinding. That method also binds the optional command parameter.
 */
using System;
using AppKit;
using System.Linq.Expressions;

namespace Xamarin.Forms.Mac
{
	public static class NSButtonExtensions
	{
        static NSButtonExtensions ()
        {
			// Installs the Mac platform services before either BindToCommand overload runs.
			Device.PlatformServices = MacPlatformServices.Singleton;
        }

		public static void BindToCommand(this NSButton button, object sourceObj, string commandName, string commandParameter = null, object commandParamSource = null)
		{
			var binding = new Binding(commandName, BindingMode.OneWay, null, null, null, sourceObj);
			var commandBinding = new ButtonCommandBinding(new ButtonControl(button));
			NSObjectExtensions.SetCommandBinding(commandBinding, sourceObj, binding, commandParameter, commandParamSource);
		}

		public static void BindToCommand<TSource>(this NSButton button, object sourceObj, Expression<Func<TSource, object>> commandNameGetter, string commandParameter = null, object commandParamSource = null)
		{
			var binding = Binding.Create(commandNameGetter, BindingMode.OneWay);
			// Binding.Create is given no source, so Source is set afterwards to point the
			// expression's path at sourceObj.
			binding.Source = sourceObj;
			var commandBinding = new ButtonCommandBinding(new ButtonControl(button));
			NSObjectExtensions.SetCommandBinding(commandBinding, sourceObj, binding, commandParameter, commandParamSource);
		}
	}
}
