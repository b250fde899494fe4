/*
 * Adapts an event looked up on an object into an IControl: the execute action is attached as an
 * EventHandler to that event on the target.
 */
using System;
using System.Reflection;

namespace Xamarin.Forms.Mac
{
	public class GenericControl : IControl
	{
		#region Constructors
		public GenericControl(EventInfo pEvent, object pTarget)
		{
			_event = pEvent;
			_target = pTarget;
		}
		#endregion

		#region Events
		private EventInfo _event;
		private object _target;
		#endregion

		#region IControl implementation

		/// <summary>
		/// A plain stored flag that is not passed to the target.
		/// </summary>
		public bool Enabled { get; set; }

		public void HookupExecuteAction(Action pExecuteAction)
		{
			EventHandler d = (object sender, EventArgs e) => pExecuteAction.Invoke();
			// A null event leaves the action unattached.
			if (_event != null)
				_event.AddEventHandler(_target, d);
		}

		#endregion
	}
}
