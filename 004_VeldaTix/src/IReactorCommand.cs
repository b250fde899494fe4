using System;
using System.Windows.Input;

namespace VeldaTix
{
    /// <summary>
    /// A command whose executions can be observed and whose errors are reported as a stream.
    /// </summary>
    public interface IReactorCommand : ICommand, IObservable<object>, IHandleErrors
    {
    }
}
