/*
 * Adapts any object with an EventHandler-compatible event, found by reflection, to IControl, so a
 * command runs when that event fires. Enabled is only stored and does not change the target.
 */
using System;
using System.Reflection;

namespace Xamarin.Forms.Mac
{
    public class GenericControl : IControl
    {
        private EventInfo _event;
        private object _target;

        public GenericControl(EventInfo pEvent, object pTarget)
        {
            _event = pEvent;
            _target = pTarget;
        }

        public bool Enabled { get; set; }

        public void HookupExecuteAction(Action pExecuteAction)
        {

            EventHandler handleEvent = (sender, e) => {
                pExecuteAction();
            };

            // A null event leaves the action unhooked, so the command never runs.
            if (_event != null)
            {
                _event.AddEventHandler(_target, handleEvent);
            }
        }
    }
}
