// Stand-in for Apple's Foundation (Xamarin.Mac): NSAppleEventManager, AEEventClass and AEEventID.
using System;
using System.Collections.Generic;
using ObjCRuntime;

namespace Foundation
{
	/// <summary>Keeps the handler registered for each Apple event; Dispatch delivers an event to it.</summary>
	public class NSAppleEventManager : NSObject
	{
		public static NSAppleEventManager SharedAppleEventManager { get; } = new NSAppleEventManager();

		readonly Dictionary<(AEEventClass, AEEventID), (NSObject, Selector)> m_handlers = new Dictionary<(AEEventClass, AEEventID), (NSObject, Selector)>();

		public void SetEventHandler(NSObject handler, Selector handleEventSelector, AEEventClass eventClass, AEEventID eventID)
			=> m_handlers[(eventClass, eventID)] = (handler, handleEventSelector);

		public void RemoveEventHandler(AEEventClass eventClass, AEEventID eventID) => m_handlers.Remove((eventClass, eventID));

		/// <summary>Hands the event to the handler registered for its class and id; false when there is none.</summary>
		public bool Dispatch(AEEventClass eventClass, AEEventID eventID, NSAppleEventDescriptor theEvent, NSAppleEventDescriptor reply)
		{
			(NSObject, Selector) h;
			if (!m_handlers.TryGetValue((eventClass, eventID), out h))
				return false;
			var method = Exports.Find(h.Item1.GetType(), h.Item2.Name);
			if (method == null)
				return false;
			method.Invoke(h.Item1, method.GetParameters().Length == 2 ? new object[] { theEvent, reply } : new object[] { theEvent });
			return true;
		}
	}

	public enum AEEventClass : uint
	{
		Internet = 0x4755524C, // 'GURL'
		AppleEvent = 0x61657674, // 'aevt'
		Core = 0x61657674,
	}

	public enum AEEventID : uint
	{
		GetUrl = 0x4755524C, // 'GURL'
		OpenApplication = 0x6F617070, // 'oapp'
		OpenDocuments = 0x6F646F63, // 'odoc'
		QuitApplication = 0x71756974, // 'quit'
	}
}
