using System;

namespace ValviDor.ViewModel.Core.EventArgs
{
    /// <summary>
    /// Reports a value that changed, such as a view controller's data context: the value before and
    /// the value after.
    /// </summary>
    public class ValueChangedEventArgs<T> : System.EventArgs
    {
        public ValueChangedEventArgs(T pOldValue, T pNewValue)
        {
            OldValue = pOldValue;
            NewValue = pNewValue;
        }

        public T OldValue { get; private set; }

        public T NewValue { get; private set; }
    }
}
