/*
 * Posts named notifications with an object. AddObserver returns the handle that RemoveObserver
 * later takes to stop that observer.
 */
using System;

namespace SelleTro.Notifications
{
	public interface INotificationCenter
	{
		void PostNotification(string pNotificationName, object pObject);

		object AddObserver(string pNotificationName, Action<object> pAction);

		void RemoveObserver(object pObserverObject);
	}
}
