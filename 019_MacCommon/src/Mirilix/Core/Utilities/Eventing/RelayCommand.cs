using System;

namespace Mirilix.Core.Utilities.Eventing
{
    /// <summary>
    /// A relay command whose parameter is of type T: the framework's RelayCommand with the
    /// parameter cast for the delegates. A parameter that is not a T reaches them as T's default.
    /// </summary>
    public class RelayCommand<T> : Mirilix.Core.Framework.RelayCommand, IBBCommand
    {
        public RelayCommand(Action<T> pExecute)
            : this(pExecute, null)
        {
        }

        public RelayCommand(Action<T> pExecute, Predicate<T> pCanExecute)
            : base(ToExecute(pExecute), o => pCanExecute == null || pCanExecute(Cast(o)))
        {
        }

        private static Action<object> ToExecute(Action<T> pExecute)
        {
            if (pExecute == null)
                throw new ArgumentNullException(nameof(pExecute));
            return o => pExecute(Cast(o));
        }

        private static T Cast(object pParameter)
        {
            return pParameter is T value ? value : default(T);
        }
    }
}
