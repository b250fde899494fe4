/*
 * Connects an ICommand obtained through a Binding to an IControl. The constructor hooks the
 * control's execute action and watches for the binding being unapplied. Setting Command runs the
 * changed callback, which sets the control's enabled state and subscribes to CanExecuteChanged;
 * the changing callback first unsubscribes the old command. A new CommandParameter re-evaluates
 * the enabled state against the current command.
 */
using System;
using System.Windows.Input;

namespace Xamarin.Forms.Mac
{
	public class ButtonCommandBinding : BindableObject
	{
		#region Members

		private IControl _control;
		private Binding _binding;

		#endregion

		#region Constructors

		public ButtonCommandBinding(Binding pBinding, IControl pControl)
		{
			_control = pControl;
			// The action reads Command and CommandParameter when the control fires, so commands
			// bound after construction are still used.
			_control.HookupExecuteAction(() =>
			{
				if (Command != null && Command.CanExecute(CommandParameter))
					Command.Execute(CommandParameter);
			});

			_binding = pBinding;
			BindingExtensions.AddBindingUnapplied(pBinding, HandleBindingUnapplied);
		}

		private void HandleBindingUnapplied(object sender, EventArgs e)
		{
			BindingExtensions.RemoveBindingUnapplied(_binding, HandleBindingUnapplied);
			// Setting Command to null runs the changing callback, which detaches this object from
			// the old command's CanExecuteChanged.
			Command = null;
			CommandParameter = null;
			_binding = null;
		}

		#endregion

		#region Properties

		public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(ButtonCommandBinding), null, BindingMode.OneWay, null, (BindableObject bindable, object oldvalue, object newvalue) =>
		{
			var pCommand = (ButtonCommandBinding)bindable;
			var command = (ICommand)newvalue;

			if (command != null)
			{
				// The enabled state is taken at once, so a control whose command cannot run starts
				// out disabled.
				pCommand.SetEnabled(command.CanExecute(pCommand.CommandParameter));
				command.CanExecuteChanged += pCommand.Command_CanExecuteChanged;
			}
		}, (BindableObject bindable, object oldvalue, object newvalue) =>
		{
			var pCommand = (ButtonCommandBinding)bindable;
			var command = (ICommand)oldvalue;

			if (command != null)
				command.CanExecuteChanged -= pCommand.Command_CanExecuteChanged;
		});

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(ButtonCommandBinding), null, BindingMode.OneWay, null, (BindableObject bindable, object oldvalue, object newvalue) =>
		{
			var pCommand = (ButtonCommandBinding)bindable;
			// With no command yet, a parameter change leaves the control's enabled state
			// unchanged.
			if (pCommand.Command != null)
				pCommand.SetEnabled(pCommand.Command.CanExecute(newvalue));
		});

		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}
		#endregion

		#region Methods
		public void SetEnabled(bool pEnabled)
		{
			_control.Enabled = pEnabled;
		}

		private void Command_CanExecuteChanged(object sender, EventArgs e)
		{
			// Enabling is re-evaluated against the current parameter each time the command reports
			// a change.
			_control.Enabled = Command != null && Command.CanExecute(CommandParameter);
		}
		#endregion
	}
}
