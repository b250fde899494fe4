// Stand-in for Apple's Objective-C runtime (Xamarin.Mac): Selector.
using System;
using System.Collections.Generic;

namespace ObjCRuntime
{
	/// <summary>A method name; the same name always gives the same handle.</summary>
	public class Selector : IEquatable<Selector>
	{
		static readonly Dictionary<string, IntPtr> s_handles = new Dictionary<string, IntPtr>();
		static readonly Dictionary<IntPtr, string> s_names = new Dictionary<IntPtr, string>();

		public Selector(string name)
		{
			Name = name ?? throw new ArgumentNullException(nameof(name));
			lock (s_handles)
			{
				IntPtr handle;
				if (!s_handles.TryGetValue(name, out handle))
				{
					handle = new IntPtr(0x10000 + s_handles.Count * 8);
					s_handles[name] = handle;
					s_names[handle] = name;
				}
				Handle = handle;
			}
		}

		public Selector(IntPtr sel)
		{
			lock (s_handles)
			{
				string name;
				// A handle that was never registered from a name gets a null Name here, whereas
				// Xamarin.Mac asks the runtime for the name.
				Name = s_names.TryGetValue(sel, out name) ? name : null;
			}
			Handle = sel;
		}

		public string Name { get; }

		public IntPtr Handle { get; }

		public static IntPtr GetHandle(string name) => new Selector(name).Handle;

		public static Selector FromHandle(IntPtr sel) => new Selector(sel);

		public static Selector Register(IntPtr handle) => new Selector(handle);

		public static bool operator ==(Selector l, Selector r) => l is null ? r is null : l.Equals(r);

		public static bool operator !=(Selector l, Selector r) => !(l == r);

		/// <summary>
		/// Compares Name, whereas Xamarin.Mac compares Handle.
		/// </summary>
		public bool Equals(Selector other) => other is not null && other.Name == Name;

		public override bool Equals(object obj) => Equals(obj as Selector);

		public override int GetHashCode() => Name?.GetHashCode() ?? 0;

		public override string ToString() => Name;
	}
}
