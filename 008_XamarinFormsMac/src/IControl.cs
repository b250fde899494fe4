/*
 * Contract for a control that can be enabled and given an action.
 */
using System;

namespace Xamarin.Forms.Mac
{
    public interface IControl
    {
        bool Enabled { get; set; }

        void HookupExecuteAction(Action pExecuteAction);
    }
}
