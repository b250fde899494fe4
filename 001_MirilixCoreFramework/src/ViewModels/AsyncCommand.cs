/*
 * Exposes a Task-returning delegate as a bindable command. CanExecute consults an optional
 * predicate, and a null predicate means always executable. CanExecuteChanged forwards
 * subscriptions to the supplied command manager's RequerySuggested event, so requery notifications
 * come from that manager.
 */
using System;
using System.Threading.Tasks;

namespace Mirilix.Core.Framework.ViewModels
{
  public class AsyncCommand : IAsyncCommand
  {
    private readonly Func<object, Task> _AsyncExecute;
    private readonly Predicate<object> _CanExecute;

    private readonly ICommandManager _CommandManager;

    public AsyncCommand(Func<object, Task> pExecute, ICommandManager pCommandManager)
      : this(pExecute, obj => true, pCommandManager) { }
    
    public AsyncCommand(Func<object, Task> pAsyncExecute, Predicate<object> pCanExecute, ICommandManager pCommandManager)
    {
      if (pAsyncExecute == null)
        throw new ArgumentNullException("execute");

      _AsyncExecute = pAsyncExecute;
      _CanExecute = pCanExecute;
      // The manager is stored as given, with no fallback to a framework default.
      _CommandManager = pCommandManager;
    }

    [System.Diagnostics.DebuggerStepThrough]
    public bool CanExecute(object pParameter)
    {
      return _CanExecute == null ? true : _CanExecute(pParameter);
    }

    public event EventHandler CanExecuteChanged
    {
      add { _CommandManager.RequerySuggested += value; }
      remove { _CommandManager.RequerySuggested -= value; }
    }

    /// <summary>
    /// Fire-and-forget entry point for ICommand callers, who cannot await completion; ExecuteAsync
    /// returns the task instead.
    /// </summary>
    public async void Execute(object pParameter)
    {
      await _AsyncExecute(pParameter);
    }

    public async Task ExecuteAsync(object pParameter)
    {
      await _AsyncExecute(pParameter);
    }
  }
}
