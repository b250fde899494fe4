using AppKit;
using System;
using System.Linq.Expressions;

namespace Xamarin.Forms.Mac
{
    public static class NSMenuItemExtensions
    {
        /// <summary>
        /// Ensures platform services exist before any menu item binding is created.
        /// </summary>
        static NSMenuItemExtensions()
        {
            Device.PlatformServices = MacPlatformServices.Singleton;
        }

        public static Binding BindToCommand(this NSMenuItem item, object sourceObj, string commandName, string commandParameter = null, object commandParamSource = null)
        {
            var commandBindingObject = new Binding(commandName, BindingMode.OneWay, source: sourceObj);

            SetMenuItemBinding(item, sourceObj, commandBindingObject, commandParameter, commandParamSource);

            return commandBindingObject;
        }

        // This will set up a menu item activation handler to invoke the command on the specified target source object 
        // (could be the view model, could be grand parent viewmodel from available binding context of the view, etc)
        // and the command name expression denoting the property path of the command.
        public static Binding BindToCommand<TSource>(this NSMenuItem item, object sourceObj, Expression<Func<TSource, object>> commandNameGetter, string commandParameter = null, object commandParamSource = null)
        {
            Binding commandBindingObject = Binding.Create(commandNameGetter, BindingMode.OneWay);
            commandBindingObject.Source = sourceObj;

            SetMenuItemBinding(item, sourceObj, commandBindingObject, commandParameter, commandParamSource);

            return commandBindingObject;
        }

        private static void SetMenuItemBinding(this NSMenuItem item, object sourceObj, Binding binding, string commandParameter = null, object commandParamSource = null)
        {
            // Menu auto enabling would override the enabled state set from CanExecute, so it is
            // turned off for the whole owning menu, affecting its other items too.
            if (item.Menu != null)
            {
                // An item not yet placed in a menu keeps the menu's default, which may re-enable
                // it regardless of CanExecute.
                item.Menu.AutoEnablesItems = false;
            }

            // Activation of the item runs the command through the shared command binding.
            NSObjectExtensions.SetCommandBinding(new ButtonCommandBinding(binding, new MenuItemControl(item)),
                              sourceObj, binding, commandParameter, commandParamSource);
        }
    }
}
