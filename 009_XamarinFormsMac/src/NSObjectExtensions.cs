/*
 * Binds properties of native AppKit objects to Forms source objects, and binds commands to their
 * events. The one-way, two-way and one-way-to-source helpers only choose a BindingMode and build a
 * Binding from a string path or a typed expression. All of them end in SetBinding, which passes
 * the binding to NativeBindingHelpers with either an update event name or a property listener.
 * Command binding wraps the view in a GenericControl inside a ButtonCommandBinding and goes
 * through SetCommandBinding.
 */
using System;
using Foundation;
using System.ComponentModel;
using AppKit;
using System.Linq.Expressions;
using System.Reflection;

namespace Xamarin.Forms.Mac
{
	public static class NSObjectExtensions
	{
        static NSObjectExtensions ()
        {
			// Installs the Mac platform services before any binding here is created.
			Device.PlatformServices = MacPlatformServices.Singleton;
        }
		
        #region Bindable Extensions
        /// <summary>
        /// One-way needs no update event, because values flow only from the source to the view.
        /// </summary>
        public static void SetOneWayBinding(this NSObject view, string propertyName, string path, object sourceObject, IValueConverter converter = null)
        {
            SetBinding(view, propertyName, path, sourceObject, null, BindingMode.OneWay, converter);
        }

		public static void SetOneWayBinding<TSource> (this NSObject view, string propertyName, Expression<Func<TSource, object>> propertyGetter, object sourceObject, IValueConverter converter = null)
		{
			SetNestedBinding(view, propertyName, propertyGetter, sourceObject, null, BindingMode.OneWay, converter);
		}

		/// <summary>
		/// updateSourceEventName names the view event after which the view's value is written back
		/// to the source.
		/// </summary>
		public static void SetTwoWayBinding(this NSObject view, string propertyName, string path, object sourceObject, string updateSourceEventName, IValueConverter converter = null)
		{
			SetBinding(view, propertyName, path, sourceObject, updateSourceEventName, BindingMode.TwoWay, converter);
		}

		public static void SetTwoWayBinding<TSource>(this NSObject view, string propertyName, Expression<Func<TSource, object>> propertyGetter, object sourceObject, string updateSourceEventName, IValueConverter converter = null)
		{
			SetNestedBinding(view, propertyName, propertyGetter, sourceObject, updateSourceEventName, BindingMode.TwoWay, converter);
		}

		public static void SetOneWayToSourceBinding(this NSObject view, string propertyName, string path, object sourceObject, string updateSourceEventName, IValueConverter converter = null)
		{
			SetBinding(view, propertyName, path, sourceObject, updateSourceEventName, BindingMode.OneWayToSource, converter);
		}

		public static void SetOneWayToSourceBinding<TSource>(this NSObject view, string propertyName, Expression<Func<TSource, object>> propertyGetter, object sourceObject, string updateSourceEventName, IValueConverter converter = null)
		{
			SetNestedBinding(view, propertyName, propertyGetter, sourceObject, updateSourceEventName, BindingMode.OneWayToSource, converter);
		}

		public static void SetBinding(this NSObject view, string propertyName, string path, object sourceObject, string updateSourceEventName = null, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null, string stringFormat = null)
		{
			var binding = new Binding(path, mode, converter, converterParameter, stringFormat, sourceObject);

			SetBinding(view, propertyName, binding, updateSourceEventName);
		}

		public static void SetNestedBinding<TSource>(this NSObject view, string propertyName, Expression<Func<TSource, object>> propertyGetter, object sourceObject, string updateSourceEventName = null, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null, string stringFormat = null)
		{
			var binding = Binding.Create(propertyGetter, mode, converter, converterParameter, stringFormat);
			binding.Source = sourceObject;

			SetBinding(view, propertyName, binding, updateSourceEventName);
		}

		public static void SetBinding (this NSObject view, string propertyName, BindingBase bindingBase, string updateSourceEventName = null)
		{
			var binding = bindingBase as Binding;
			// An explicit event name wins. Otherwise the Binding's own UpdateSourceEventName is
			// used, and a BindingBase that is not a Binding gives null here.
			updateSourceEventName = updateSourceEventName ?? binding?.UpdateSourceEventName;

			if (!string.IsNullOrEmpty (updateSourceEventName)) {
				NativeBindingHelpers.SetBinding (view, propertyName, bindingBase, updateSourceEventName);
				return;
			}

			// The typed local selects the listener overload of NativeBindingHelpers.SetBinding. A
			// bare null would match the string overload as well.
			NativeViewPropertyListener listener = null;
			NativeBindingHelpers.SetBinding (view, propertyName, bindingBase, listener);
		}
       #endregion


		#region NSButton Command Extensions
		public static void BindToCommand(this NSObject view, object sourceObj, string commandName, string updateEventName, string commandParameter = null, object commandParamSource = null)
		{
			var binding = new Binding(commandName, BindingMode.OneWay, null, null, null, sourceObj);

		    // GetRuntimeEvent looks up the named event on the view's runtime type. If none
		    // matches, GenericControl gets null and the command is never triggered.
		    var control = new GenericControl(view.GetType().GetRuntimeEvent(updateEventName), view);
            var commandBinding = new ButtonCommandBinding(control);
            SetCommandBinding(commandBinding, sourceObj, binding, commandParameter, commandParamSource);
		}

		public static void BindToCommand<TSource>(this NSObject view, object sourceObj, Expression<Func<TSource, object>> commandNameGetter, string updateEventName, string commandParameter = null, object commandParamSource = null)
		{
			var binding = Binding.Create(commandNameGetter, BindingMode.OneWay);
			binding.Source = sourceObj;

		    var control = new GenericControl(view.GetType().GetRuntimeEvent(updateEventName), view);
		    var commandBinding = new ButtonCommandBinding(control);
            SetCommandBinding(commandBinding, sourceObj, binding, commandParameter, commandParamSource);
		}


        /// <summary>
        /// Command is bound first, so the control's Enabled state follows the command. A null
        /// commandParameter means no parameter. An empty string together with a parameter source
        /// sets that object itself as a fixed parameter. Any other value is a path bound one-way on
        /// commandParamSource, or on sourceObj when commandParamSource is null.
        /// </summary>
        internal static void SetCommandBinding(ButtonCommandBinding commandBindingObject, object sourceObj, Binding binding, string commandParameter = null, object commandParamSource = null)
        {
            NativeBindingHelpers.SetBinding(commandBindingObject, "Command", binding);

            if (commandParameter == null)
                return;

            // For example, "" with commandParamSource obj makes CommandParameter obj, which is
            // never updated afterwards. "Id" with no parameter source binds CommandParameter to
            // the Id property of sourceObj.
            if (commandParameter == string.Empty && commandParamSource != null)
            {
                commandBindingObject.CommandParameter = commandParamSource;
                return;
            }

            binding = new Binding(commandParameter, BindingMode.OneWay, null, null, null, commandParamSource ?? sourceObj);
            NativeBindingHelpers.SetBinding(commandBindingObject, "CommandParameter", binding);
        }
        #endregion

	}
}
