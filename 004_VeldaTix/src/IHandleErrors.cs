/*
 * Exposes an observable on which errors are published as untyped objects.
 */
using System;

namespace VeldaTix
{
    public interface IHandleErrors
    {
        IObservable<object> Exceptions { get; }
    }
}
