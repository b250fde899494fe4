namespace Mirilix.Core.Framework
{
  using System;
  using System.Windows.Input;

  // This class allows delegating the commanding logic to methods passed as parameters,
  // and enables a View to bind commands to objects that are not part of the element tree.
  public class RelayCommand : ICommand
  {
    private readonly Action<object> _Execute;
    private readonly Predicate<object> _CanExecute;
    private readonly EventHandler _ExecuteHandler;
    private readonly EventArgs _ExecuteEventArgs;
    private readonly ICommandManager _CommandManager;

    /// <summary>
    /// Alternative AlertView or ActionSheet Ok button handler constructor.
    /// </summary>
    /// <param name="pExecute">Function to Execute.</param>
    public RelayCommand(Action<object> pExecute)
      : this(pExecute, obj => true, null)
    {
    }

    /// <summary>
    /// Alternative AlertView or ActionSheet Ok button handler constructor.
    /// </summary>
    /// <param name="pExecute">Function to Execute.</param>
    /// <param name="pCanExecute">Predicate to decide if it can be executed.</param>
    public RelayCommand(Action<object> pExecute, Predicate<object> pCanExecute)
      : this(pExecute, pCanExecute, null)
    {
    }

    /// <summary>
    /// Alternative AlertView or ActionSheet Ok button handler constructor.
    /// </summary>
    /// <param name="pExecute">Function to Execute.</param>
    /// <param name="pCommandManager">Alternative Mirilix.Core.CommandManager</param>
    public RelayCommand(Action<object> pExecute, ICommandManager pCommandManager)
      : this(pExecute, obj => true, pCommandManager)
    {
    }

    /// <summary>
    /// Alternative AlertView or ActionSheet Ok button handler constructor.
    /// </summary>
    /// <param name="pExecute">Function to Execute.</param>
    /// <param name="pCanExecute">Predicate to decide if it can be executed.</param>
    /// <param name="pCommandManager">Alternative Mirilix.Core.CommandManager</param>
    public RelayCommand(Action<object> pExecute, Predicate<object> pCanExecute, ICommandManager pCommandManager)
    {
      // Either an action or an event handler is set per instance, never both; Execute runs
      // whichever is present.
      if (pExecute == null)
        throw new ArgumentNullException("execute");

      _Execute = pExecute;
      _CanExecute = pCanExecute;

      if (pCommandManager != null)
      {
        _CommandManager = pCommandManager;
      }
      else
      {
        // Without an explicit manager the framework-wide command manager supplies requery notices.
        _CommandManager = AFramework.Core.CommandManager;
      }
    }

    /// <summary>
    /// Alternative AlertView or ActionSheet Ok button handler constructor.
    /// </summary>
    /// <param name="pExecute">Function to Execute.</param>
    public RelayCommand(EventHandler pExecute)
      : this(pExecute, null, obj => true, null)
    {
    }

    /// <summary>
    /// Alternative AlertView or ActionSheet Ok button handler constructor.
    /// </summary>
    /// <param name="pExecute">Function to Execute.</param>
    /// <param name="pCommandManager">Alternative Mirilix.Core.CommandManager</param>
    public RelayCommand(EventHandler pExecute, ICommandManager pCommandManager)
      : this(pExecute, null, obj => true, pCommandManager)
    {
    }

    /// <summary>
    /// Alternative AlertView or ActionSheet Ok button handler constructor.
    /// </summary>
    /// <param name="pExecute">Function to Execute.</param>
    /// <param name="pCanExecute">Predicate to decide if it can be executed.</param>
    public RelayCommand(EventHandler pExecute, Predicate<object> pCanExecute)
      : this(pExecute, null, pCanExecute, null)
    {
    }

    public RelayCommand(EventHandler pExecute, EventArgs pExecuteArgs)
      : this(pExecute, pExecuteArgs, obj => true, null)
    {
    }

    public RelayCommand(EventHandler pExecute, EventArgs pExecuteArgs, ICommandManager pCommandManager)
      : this(pExecute, pExecuteArgs, obj => true, pCommandManager)
    {
    }

    /// <summary>
    /// The event handler receives the command parameter as sender and the stored arguments, which
    /// may be null.
    /// </summary>
    public RelayCommand(EventHandler pExecute, EventArgs pExecuteArgs, Predicate<object> pCanExecute, ICommandManager pCommandManager)
    {
      if (pExecute == null)
        throw new ArgumentNullException("execute");

      _ExecuteHandler = pExecute;
      _ExecuteEventArgs = pExecuteArgs;
      _CanExecute = pCanExecute;

      if (pCommandManager != null)
      {
        _CommandManager = pCommandManager;
      }
      else
      {
        _CommandManager = AFramework.Core.CommandManager;
      }
    }

    [System.Diagnostics.DebuggerStepThrough]
    public bool CanExecute(object pParameter)
    {
      return _CanExecute == null ? true : _CanExecute(pParameter);
    }

    /// <summary>
    /// Subscriptions live on the command manager, so it holds a reference to each subscriber until
    /// removed.
    /// </summary>
    public event EventHandler CanExecuteChanged
    {
      add { _CommandManager.RequerySuggested += value; }
      remove { _CommandManager.RequerySuggested -= value; }
    }

    public void Execute(object pParameter)
    {
      if (_Execute != null)
      {
        _Execute(pParameter);
      }
      else if (_ExecuteHandler != null)
      {
        _ExecuteHandler(pParameter, _ExecuteEventArgs);
      }
    }
  }
}
