/*
 * Ties AppKit controls to Forms commands and supplies small value converters for bindings.
 * ButtonCommandBinding is a BindableObject whose Command and CommandParameter properties are the
 * targets of Forms bindings. It reaches the real control only through IControl, so buttons, menu
 * items and other event sources share one path. The control's Enabled state is set from CanExecute
 * whenever the command or its parameter changes, or the command raises CanExecuteChanged.
 * Activating the control runs the command when CanExecute allows it. NSMenuItemExtensions builds
 * the command binding and passes it with a MenuItemControl to
 * NSObjectExtensions.SetCommandBinding.
 */
using System;
using AppKit;
using System.Windows.Input;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;


namespace Xamarin.Forms.Mac
{
    /// <summary>
    /// Hands each direction to a supplied function. Target type, parameter and culture are not
    /// passed on.
    /// </summary>
    public class GenericValueConverter : IValueConverter
    {
        private Func<object, object> _convert;
        private Func<object, object> _back;

        public GenericValueConverter(Func<object, object> convert, Func<object, object> back = null)
        {
            _convert = convert;
            _back = back;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return _convert(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return _back(value);
        }
    }

    public class CheckBoxConverter : IValueConverter
    {
        public CheckBoxConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A bool true gives On and false gives Off. Unboxing throws when the value is not a
            // bool.
            return (bool)value == true ? NSCellStateValue.On : NSCellStateValue.Off;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only On maps back to true, so both Off and Mixed give false.
            return (NSCellStateValue)value == NSCellStateValue.On;
        }
    }

    public class BoolNegationConverter : IValueConverter
    {
        public BoolNegationConverter()
        {
        }

        /// <summary>
        /// Both directions negate, so a value round-trips through Convert and ConvertBack
        /// unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }
    }

    public class ButtonCommandBinding : BindableObject
    {

        /// <summary>
        /// The property-changed callback sets Enabled from CanExecute with the current parameter
        /// and subscribes to CanExecuteChanged. The property-changing callback runs before the new
        /// value is stored and unsubscribes from the old command, so only the current command
        /// drives Enabled. Setting Command to null leaves Enabled at its last value.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(ButtonCommandBinding),
            default(ICommand), BindingMode.TwoWay, null,
            (BindableObject bindable, object oldvalue, object newvalue) =>
            {
                var buttonItem = (ButtonCommandBinding)bindable;
                var command = (ICommand)newvalue;
                if (command != null)
                {
                    buttonItem.SetEnabled(command.CanExecute(buttonItem.CommandParameter));
                    command.CanExecuteChanged += buttonItem.Command_CanExecuteChanged;
                }
            },
            (BindableObject bindable, object oldvalue, object newvalue) =>
            {
                var buttonItem = (ButtonCommandBinding)bindable;
                var command = (ICommand)oldvalue;
                if (command != null)
                {
                    command.CanExecuteChanged -= buttonItem.Command_CanExecuteChanged;
                }
            });
        /// <summary>
        /// CanExecute can depend on the parameter, so Enabled is recomputed with the new value.
        /// With no command, nothing happens.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(ButtonCommandBinding),
            default(object), BindingMode.TwoWay, null,
            (bindable, oldvalue, newvalue) =>
            {
                var buttonItem = (ButtonCommandBinding)bindable;
                if (buttonItem.Command != null)
                {
                    buttonItem.SetEnabled(buttonItem.Command.CanExecute(newvalue));
                }
            });


        /// <summary>
        /// The wrapped control: CanExecute drives its Enabled state, and activating it runs the
        /// command.
        /// </summary>
        private IControl _control;

        public ButtonCommandBinding(IControl pControl)
        {
            _control = pControl;
            // The action is hooked once here and reads Command and CommandParameter only when it
            // fires. Later bindings of either therefore take effect without hooking again.
            _control.HookupExecuteAction(new Action(() =>
            {
                if (this.Command != null && this.Command.CanExecute(this.CommandParameter))
                {
                    this.Command.Execute(this.CommandParameter);
                }
            }));

        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }


        public void SetEnabled(bool pEnabled)
        {
            _control.Enabled = pEnabled;
        }

        /// <summary>
        /// Handles CanExecuteChanged of the current command. A null command disables the control.
        /// </summary>
        void Command_CanExecuteChanged(object sender, EventArgs e)
        {
            _control.Enabled = Command == null ? false : Command.CanExecute(CommandParameter);
            return;

        }
    }

    public class ButtonControl : IControl
    {
        private NSButton _button;

        public ButtonControl(NSButton pButton)
        {
            _button = pButton;
        }

        public bool Enabled
        {
            get
            {
                return _button.Enabled;
            }
            set
            {
                _button.Enabled = value;
            }
        }

        /// <summary>
        /// Each call adds another Activated handler, so hooking twice runs the action twice per
        /// click.
        /// </summary>
        public void HookupExecuteAction(Action pExecuteAction)
        {
            _button.Activated += (sender, e) =>
            {
                pExecuteAction();
                return;
            };
        }
    }


	public class MenuItemControl : IControl
	{
		private NSMenuItem _item;

		public MenuItemControl(NSMenuItem pItem)
		{
			_item = pItem;
		}

		public bool Enabled
		{
			get
			{
				return _item.Enabled;
			}
			set
			{
				_item.Enabled = value;
			}
		}

		public void HookupExecuteAction(Action pExecuteAction)
		{
			_item.Activated += (sender, e) =>
			{
				pExecuteAction();
				return;
			};
		}
	}

	public static class NSMenuItemExtensions
	{
		/// <summary>
		/// Installs the Mac platform services before any extension method in this class runs.
		/// </summary>
		static NSMenuItemExtensions ()
		{
			Device.PlatformServices = MacPlatformServices.Singleton;
		}

		public static void BindToCommand(this NSMenuItem item, object sourceObj, string commandName, string commandParameter = null, object commandParamSource = null)
		{
			// commandName is a binding path on sourceObj to the property holding the ICommand. In
			// OneWay mode, replacing the command on the source rebinds the menu item.
			var binding = new Binding(commandName, BindingMode.OneWay, null, null, null, sourceObj);

			SetMenuItemBinding(item, sourceObj, binding, commandParameter, commandParamSource);
		}

		public static void BindToCommand<TSource>(this NSMenuItem item, object sourceObj, Expression<Func<TSource, object>> commandNameGetter, string commandParameter = null, object commandParamSource = null)
		{
			var binding = Binding.Create(commandNameGetter, BindingMode.OneWay);
			binding.Source = sourceObj;


			SetMenuItemBinding(item, sourceObj, binding, commandParameter, commandParamSource);
		}

		private static void SetMenuItemBinding(this NSMenuItem item, object sourceObj, Binding binding, string commandParameter = null, object commandParamSource = null)
		{
			// disable autoEnablesItems.  This will make sure the binding to enabled property really does work.
			if (item.Menu != null)
				item.Menu.AutoEnablesItems = false;

			var commandBinding = new ButtonCommandBinding(new MenuItemControl(item));
			NSObjectExtensions.SetCommandBinding(commandBinding, sourceObj, binding, commandParameter, commandParamSource);
		}
	}
}
