/*
 * Attaches an ICommand to a target with a stream of parameters.
 */
using System;
using System.Windows.Input;

namespace VeldaTix
{
    public interface IBindCommand
    {
        IDisposable BindCommand(ICommand pCommand, object pTarget, IObservable<object> pCommandParameter);
    }
}
