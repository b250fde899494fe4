using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms.Mac {
	/// <summary>
	/// Ends a binding made by the native binding helpers. Xamarin.Forms 5 keeps unapplying a binding
	/// internal, so Dispose reaches it by reflection, and the handlers that want to hear of it are
	/// kept here per binding.
	/// </summary>
	public static class BindingExtensions {

		static readonly MethodInfo _unapply = typeof(BindingBase).GetMethod("Unapply", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(bool) }, null);

		static readonly ConditionalWeakTable<Binding, EventHandlerHolder> _unappliedHandlers = new ConditionalWeakTable<Binding, EventHandlerHolder>();

		class EventHandlerHolder {
			public EventHandler Handler;
		}

		/// <summary>
		/// Stops the binding in both directions and tells the handlers added for it. A null or
		/// already disposed binding is left as it is.
		/// </summary>
		public static void Dispose(this Binding binding) {
			if (binding == null)
				return;

			_unapply.Invoke(binding, new object[] { false });

			if (_unappliedHandlers.TryGetValue(binding, out EventHandlerHolder holder)) {
				_unappliedHandlers.Remove(binding);
				holder.Handler?.Invoke(binding, EventArgs.Empty);
			}
		}

		public static void AddBindingUnapplied(Binding binding, EventHandler handler) {
			var holder = _unappliedHandlers.GetOrCreateValue(binding);
			holder.Handler += handler;
		}

		public static void RemoveBindingUnapplied(Binding binding, EventHandler handler) {
			if (binding != null && _unappliedHandlers.TryGetValue(binding, out EventHandlerHolder holder))
				holder.Handler -= handler;
		}
	}
}
