/*
 * Binds an ICommand to an AppKit control: each Activated event runs the command if it can execute,
 * and each CanExecuteChanged event pushes the new CanExecute result into the control's Enabled
 * property by reflection. Disposing the returned composite detaches both.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows.Input;
using AppKit;
using VeldaTix;

namespace VeldaTix.Cocoa
{
    public class UIControlBinding : IBindCommand
    {
        public UIControlBinding() { }

        public IDisposable BindCommand(ICommand pCommand, object pTarget, IObservable<object> pCommandParameter)
        {
            NSControl lControl = pTarget as NSControl;

            IDisposable lSubscription = lControl.ObserveButtonTap()
            .Subscribe(_ =>
            {
                // The control itself, not the pCommandParameter stream, is what CanExecute and
                // Execute receive.
                if (pCommand != null && pCommand.CanExecute(pTarget))
                {
                    pCommand.Execute(pTarget);
                }
            });

            Type lType = lControl.GetType();
            PropertyInfo lPropertyInfo = lType.GetProperty("Enabled");

            MethodInfo lSetter = lPropertyInfo.GetSetMethod();

            // A null command gets an empty disposable so the composite below still has two parts.
            IDisposable lCanExecuteSubscription = pCommand == null ? Disposable.Empty : Observable.FromEventPattern(x => pCommand.CanExecuteChanged += x, x => pCommand.CanExecuteChanged -= x)
            .Select(_ => pCommand.CanExecute(pTarget))
            .Subscribe(x =>
            {
                if (lSetter != null)
                {
                    lSetter.Invoke(pTarget, new object[] { x });
                }
            });

            return new CompositeDisposable(lSubscription, lCanExecuteSubscription);
        }
    }
}
