// Stand-in for Apple's Foundation (Xamarin.Mac): NSObject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using ObjCRuntime;

namespace Foundation
{
	public class NSObject : IDisposable, IEquatable<NSObject>
	{
		static long s_nextHandle = 0x1000;
		static readonly Dictionary<IntPtr, WeakReference<NSObject>> s_objects = new Dictionary<IntPtr, WeakReference<NSObject>>();

		IntPtr m_handle;
		Dictionary<string, NSObject> m_values;
		List<KeyValueObserver> m_observers;

		// Handles are given out on first use, so objects nobody asks the handle of cost the table nothing.
		public NSObject() { }

		public NSObject(IntPtr handle)
		{
			if (handle != IntPtr.Zero)
				Register(handle);
		}

		public NSObject(IntPtr handle, bool owns) : this(handle) { }

		protected NSObject(NSObjectFlag x) { }

		public NSObject(NSCoder coder) { }

		/// <summary>
		/// Handles here come from a counter that steps by 16 and belong to no native object, so
		/// only Lookup in this table resolves them.
		/// </summary>
		static IntPtr NewHandle() => new IntPtr(Interlocked.Add(ref s_nextHandle, 16));

		void Register(IntPtr handle)
		{
			lock (s_objects)
			{
				if (m_handle != IntPtr.Zero)
					s_objects.Remove(m_handle);
				m_handle = handle;
				s_objects[handle] = new WeakReference<NSObject>(this);
				if (s_objects.Count > 4096 && s_objects.Count % 4096 == 0)
				{
					// Drop the entries of objects that are gone.
					foreach (var dead in s_objects.Where(e => !e.Value.TryGetTarget(out _)).Select(e => e.Key).ToList())
						s_objects.Remove(dead);
				}
			}
		}

		internal static NSObject Lookup(IntPtr handle)
		{
			NSObject obj = null;
			lock (s_objects)
			{
				WeakReference<NSObject> weak;
				if (s_objects.TryGetValue(handle, out weak))
					weak.TryGetTarget(out obj);
			}
			return obj;
		}

		public IntPtr Handle
		{
			get
			{
				if (m_handle == IntPtr.Zero)
					Register(NewHandle());
				return m_handle;
			}
			set { Register(value); }
		}

		public virtual IntPtr ClassHandle => IntPtr.Zero;

		public Class Class => new Class(GetType());

		public virtual string Description => "<" + GetType().Name + ": 0x" + Handle.ToString("x") + ">";

		public virtual string DebugDescription => Description;

		/// <summary>The object itself (Objective-C's self).</summary>
		public NSObject Self => this;

		public override string ToString() => Description;

		public virtual bool IsEqual(NSObject anObject) => Equals(anObject);

		public bool Equals(NSObject other) => ReferenceEquals(this, other) || (other != null && IsEqualTo(other));

		/// <summary>Value types (strings, numbers, dates, urls) compare by value.</summary>
		protected virtual bool IsEqualTo(NSObject other) => false;

		public override bool Equals(object obj) => Equals(obj as NSObject);

		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Foundation raises for a class that does not adopt NSCopying, but here any object copies
		/// as a shallow clone, and only the stored key values get a dictionary of their own.
		/// </summary>
		public virtual NSObject Copy()
		{
			// A copy is a new object: its own handle and no observers.
			var copy = (NSObject)MemberwiseClone();
			copy.m_handle = IntPtr.Zero;
			copy.m_observers = null;
			copy.m_values = m_values == null ? null : new Dictionary<string, NSObject>(m_values);
			return copy;
		}

		/// <summary>
		/// This gives a plain copy, where Foundation raises for classes without NSMutableCopying.
		/// </summary>
		public virtual NSObject MutableCopy() => Copy();

		/// <summary>
		/// Retain and release do nothing here, because no reference count is kept, unlike
		/// Foundation.
		/// </summary>
		public void DangerousRetain() { }

		public void DangerousRelease() { }

		public NSObject DangerousAutorelease() => this;

		[Export("awakeFromNib")]
		public virtual void AwakeFromNib() { }

		public virtual void EncodeTo(NSCoder encoder) { }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (m_handle == IntPtr.Zero)
				return;
			lock (s_objects)
				s_objects.Remove(m_handle);
		}

		// Main thread

		public void InvokeOnMainThread(Action action) => MainLoop.Send(action);

		public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);

		public void InvokeOnMainThread(Selector sel, NSObject obj) => MainLoop.Send(() => PerformNow(sel, obj));

		public void BeginInvokeOnMainThread(Selector sel, NSObject obj) => MainLoop.Post(() => PerformNow(sel, obj));

		// Selectors

		public virtual bool RespondsToSelector(Selector sel) => sel != null && Exports.Find(GetType(), sel.Name) != null;

		public virtual NSObject PerformSelector(Selector sel) => PerformNow(sel, null);

		public virtual NSObject PerformSelector(Selector sel, NSObject obj) => PerformNow(sel, obj);

		/// <summary>
		/// Calls with or without a delay always go to the main loop here, whereas Foundation queues
		/// them on the run loop of the calling thread.
		/// </summary>
		public virtual void PerformSelector(Selector sel, NSObject obj, double delay)
		{
			if (delay <= 0)
			{
				MainLoop.Post(() => PerformNow(sel, obj));
				return;
			}
			var timer = default(Timer);
			timer = new Timer(_ => { timer.Dispose(); MainLoop.Post(() => PerformNow(sel, obj)); }, null, TimeSpan.FromSeconds(delay), Timeout.InfiniteTimeSpan);
		}

		NSObject PerformNow(Selector sel, NSObject obj)
		{
			object result;
			if (!Exports.TryInvoke(this, sel?.Name, obj, out result))
				throw new ObjCException("unrecognized selector sent to instance: " + sel?.Name);
			return result as NSObject;
		}

		// Key-value coding and observing

		public virtual NSObject ValueForKey(NSString key)
		{
			// An undefined key gives the stored value or null here, where Foundation raises an
			// undefined-key exception.
			string name = key?.ToString();
			var prop = Exports.FindProperty(GetType(), name);
			if (prop != null)
				return FromObject(prop.GetValue(this));
			NSObject value = null;
			m_values?.TryGetValue(name, out value);
			return value;
		}

		public virtual void SetValueForKey(NSObject value, NSString key)
		{
			string name = key?.ToString();
			WillChangeValue(name);
			var prop = Exports.FindProperty(GetType(), name);
			// A key with no writable exported or outlet property is stored in a private dictionary
			// instead of raising as Foundation does. A property gets the NSObject as it is, with
			// no unboxing of numbers.
			if (prop != null && prop.CanWrite)
				prop.SetValue(this, value);
			else
				(m_values ??= new Dictionary<string, NSObject>())[name] = value;
			DidChangeValue(name);
		}

		public virtual NSObject ValueForKeyPath(NSString keyPath)
		{
			NSObject current = this;
			foreach (var part in keyPath.ToString().Split('.'))
			{
				if (current == null)
					return null;
				current = current.ValueForKey(new NSString(part));
			}
			return current;
		}

		public virtual void WillChangeValue(string forKey) { }

		public virtual void DidChangeValue(string forKey)
		{
			if (m_observers == null)
				return;
			// Observers get an empty change dictionary here, without the kind, new or old entries
			// that Foundation fills in from the options.
			var change = new NSDictionary();
			foreach (var o in m_observers.Where(o => o.KeyPath == forKey).ToArray())
			{
				if (o.Block != null)
					o.Block(new NSObservedChange(ValueForKey(new NSString(forKey)), null));
				else
					o.Observer.ObserveValue(new NSString(forKey), this, change, o.Context);
			}
		}

		/// <summary>
		/// Only the Initial option has an effect here, and a key path is notified only by
		/// DidChangeValue with that same string, not by changes of the objects along a dotted path
		/// as in Foundation.
		/// </summary>
		public virtual void AddObserver(NSObject observer, NSString keyPath, NSKeyValueObservingOptions options, IntPtr context)
		{
			(m_observers ??= new List<KeyValueObserver>()).Add(new KeyValueObserver { Observer = observer, KeyPath = keyPath.ToString(), Context = context });
			if ((options & NSKeyValueObservingOptions.Initial) != 0)
				observer.ObserveValue(keyPath, this, new NSDictionary(), context);
		}

		/// <summary>Calls the block with each change of the key; disposing the result stops the observing.</summary>
		/// <summary>Cocoa binding: takes the observed object's value now and again each time it changes.</summary>
		public virtual void Bind(string binding, NSObject observable, string keyPath, NSDictionary options)
		{
			if (observable == null)
				return;
			SetValueForKey(observable.ValueForKeyPath(new NSString(keyPath)), new NSString(binding));
			observable.AddObserver(keyPath, NSKeyValueObservingOptions.New, change => SetValueForKey(change.NewValue, new NSString(binding)));
		}

		public IDisposable AddObserver(string key, NSKeyValueObservingOptions options, Action<NSObservedChange> observer)
		{
			var o = new KeyValueObserver { KeyPath = key, Block = observer };
			(m_observers ??= new List<KeyValueObserver>()).Add(o);
			if ((options & NSKeyValueObservingOptions.Initial) != 0)
				observer(new NSObservedChange(ValueForKey(new NSString(key)), null));
			return new Unobserve(() => m_observers.Remove(o));
		}

		sealed class Unobserve : IDisposable
		{
			Action m_action;

			public Unobserve(Action action) { m_action = action; }

			public void Dispose()
			{
				m_action?.Invoke();
				m_action = null;
			}
		}

		public virtual void RemoveObserver(NSObject observer, NSString keyPath)
		{
			m_observers?.RemoveAll(o => o.Observer == observer && o.KeyPath == keyPath.ToString());
		}

		public virtual void RemoveObserver(NSObject observer, NSString keyPath, IntPtr context)
		{
			m_observers?.RemoveAll(o => o.Observer == observer && o.KeyPath == keyPath.ToString() && o.Context == context);
		}

		public void AddObserver(NSObject observer, string keyPath, NSKeyValueObservingOptions options, IntPtr context) => AddObserver(observer, new NSString(keyPath), options, context);

		public void RemoveObserver(NSObject observer, string keyPath) => RemoveObserver(observer, new NSString(keyPath));

		public void RemoveObserver(NSObject observer, string keyPath, IntPtr context) => RemoveObserver(observer, new NSString(keyPath), context);

		[Export("observeValueForKeyPath:ofObject:change:context:")]
		public virtual void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context) { }

		class KeyValueObserver
		{
			public NSObject Observer;
			public string KeyPath;
			public IntPtr Context;
			public Action<NSObservedChange> Block;
		}

		// Boxing

		public static NSObject FromObject(object obj)
		{
			switch (obj)
			{
				case null: return null;
				case NSObject o: return o;
				case string s: return new NSString(s);
				case bool b: return NSNumber.FromBoolean(b);
				case int i: return NSNumber.FromInt32(i);
				case long l: return NSNumber.FromInt64(l);
				case uint ui: return NSNumber.FromUInt32(ui);
				case ulong ul: return NSNumber.FromUInt64(ul);
				case short sh: return NSNumber.FromInt16(sh);
				case byte by: return NSNumber.FromByte(by);
				case float f: return NSNumber.FromFloat(f);
				case double d: return NSNumber.FromDouble(d);
				case nfloat nf: return NSNumber.FromNFloat(nf);
				case DateTime dt: return (NSDate)dt;
				case Uri u: return new NSUrl(u.ToString());
				case Enum e: return FromObject(Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType())));
				default: throw new ArgumentException("Cannot box an object of type " + obj.GetType() + " into an NSObject");
			}
		}
	}

	/// <summary>Finds the members a type exports under a selector (methods, then properties).</summary>
	internal static class Exports
	{
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static MethodInfo Find(Type type, string selector)
		{
			if (type == null || string.IsNullOrEmpty(selector))
				return null;
			lock (s_methods)
			{
				MethodInfo found;
				if (s_methods.TryGetValue((type, selector), out found))
					return found;
				for (var t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (var m in t.GetMethods(All | BindingFlags.DeclaredOnly))
					{
						var export = m.GetCustomAttribute<ExportAttribute>(false);
						if (export != null && (export.Selector ?? m.Name) == selector)
						{
							found = m;
							break;
						}
					}
				}
				s_methods[(type, selector)] = found;
				return found;
			}
		}

		public static PropertyInfo FindProperty(Type type, string key)
		{
			if (string.IsNullOrEmpty(key))
				return null;
			for (var t = type; t != null; t = t.BaseType)
			{
				foreach (var p in t.GetProperties(All | BindingFlags.DeclaredOnly))
				{
					var export = p.GetCustomAttribute<ExportAttribute>(false);
					if (export != null && (export.Selector ?? p.Name) == key)
						return p;
					if (p.GetCustomAttribute<ConnectAttribute>(false) != null && p.Name == key)
						return p;
				}
			}
			return null;
		}

		/// <summary>Calls the method exported under the selector with the sender (when it takes one).</summary>
		public static bool TryInvoke(object target, string selector, object sender, out object result)
		{
			result = null;
			var method = target == null ? null : Find(target.GetType(), selector);
			if (method == null)
				return false;
			var parameters = method.GetParameters();
			var args = new object[parameters.Length];
			if (args.Length > 0 && (sender == null || parameters[0].ParameterType.IsInstanceOfType(sender)))
				args[0] = sender;
			try
			{
				result = method.Invoke(target, args);
			}
			catch (TargetInvocationException ex) when (ex.InnerException != null)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
			}
			return true;
		}
	}
}
