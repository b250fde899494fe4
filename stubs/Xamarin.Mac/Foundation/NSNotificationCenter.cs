// Stand-in for Apple's Foundation (Xamarin.Mac): NSNotificationCenter.
using System;
using System.Collections.Generic;
using System.Linq;
using ObjCRuntime;

namespace Foundation
{
	/// <summary>Delivers each posted notification to the observers registered for its name (and sender), in the
	/// order they registered, on the posting thread.</summary>
	public class NSNotificationCenter : NSObject
	{
		public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter();

		readonly List<Observer> m_observers = new List<Observer>();

		sealed class Observer : NSObject
		{
			public string Name;
			public NSObject Sender;
			public Action<NSNotification> Handler;
			public NSObject Target;
		}

		public NSObject AddObserver(NSString aName, Action<NSNotification> notify, NSObject fromObject)
		{
			var o = new Observer { Name = aName?.ToString(), Sender = fromObject, Handler = notify };
			lock (m_observers)
				m_observers.Add(o);
			return o;
		}

		public NSObject AddObserver(NSString aName, Action<NSNotification> notify) => AddObserver(aName, notify, null);

		public NSObject AddObserver(NSString name, NSObject obj, NSOperationQueue queue, Action<NSNotification> handler)
			=> AddObserver(name, n => { if (queue == null) handler(n); else queue.AddOperation(() => handler(n)); }, obj);

		public void AddObserver(NSObject observer, Selector aSelector, NSString aName, NSObject anObject)
		{
			// When no method is exported under the selector, the target is skipped silently here,
			// whereas Cocoa raises an unrecognized-selector exception on posting.
			var o = new Observer
			{
				Name = aName?.ToString(),
				Sender = anObject,
				Target = observer,
				Handler = n => { object ignored; Exports.TryInvoke(observer, aSelector.Name, n, out ignored); },
			};
			lock (m_observers)
				m_observers.Add(o);
		}

		public void RemoveObserver(NSObject observer)
		{
			lock (m_observers)
				m_observers.RemoveAll(o => o == observer || (o.Target != null && o.Target == observer));
		}

		public void RemoveObserver(NSObject observer, NSString aName, NSObject anObject)
		{
			lock (m_observers)
				m_observers.RemoveAll(o => (o == observer || o.Target == observer) && (aName == null || o.Name == aName.ToString()) && (anObject == null || o.Sender == anObject));
		}

		public void RemoveObservers(IEnumerable<NSObject> keys)
		{
			foreach (var key in keys)
				RemoveObserver(key);
		}

		public void PostNotification(NSNotification notification)
		{
			Observer[] targets;
			lock (m_observers)
				targets = m_observers.Where(o => (o.Name == null || o.Name == notification.Name) && (o.Sender == null || o.Sender == notification.Object)).ToArray();
			foreach (var o in targets)
				o.Handler(notification);
		}

		public void PostNotificationName(string aName, NSObject anObject) => PostNotification(new NSNotification(aName, anObject, null));

		public void PostNotificationName(string aName, NSObject anObject, NSDictionary aUserInfo) => PostNotification(new NSNotification(aName, anObject, aUserInfo));

		public void PostNotificationName(NSString aName, NSObject anObject) => PostNotificationName(aName?.ToString(), anObject);

		public void PostNotificationName(NSString aName, NSObject anObject, NSDictionary aUserInfo) => PostNotificationName(aName?.ToString(), anObject, aUserInfo);
	}
}
