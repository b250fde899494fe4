// Stand-in for Apple's Foundation (Xamarin.Mac): NSUserNotificationCenter and NSUserNotificationCenterDelegate.
using System;
using System.Collections.Generic;

namespace Foundation
{
	/// <summary>Delivers notifications: each is kept in DeliveredNotifications and, when the delegate lets it be
	/// presented, written to standard error (there is no notification centre to show it in).</summary>
	public class NSUserNotificationCenter : NSObject
	{
		readonly List<NSUserNotification> m_delivered = new List<NSUserNotification>();

		public static NSUserNotificationCenter DefaultUserNotificationCenter { get; } = new NSUserNotificationCenter();

		public NSUserNotificationCenterDelegate Delegate { get; set; }

		public NSUserNotification[] DeliveredNotifications => m_delivered.ToArray();

		public void DeliverNotification(NSUserNotification notification)
		{
			notification.DeliveryDate = NSDate.Now;
			m_delivered.Add(notification);
			Delegate?.DidDeliverNotification(this, notification);
			// Nothing is presented unless a delegate says yes, unlike macOS, which shows the
			// notification when the application is not frontmost.
			notification.Presented = Delegate?.ShouldPresentNotification(this, notification) ?? false;
			if (notification.Presented)
				Console.Error.WriteLine("Notification: " + notification.Title + (string.IsNullOrEmpty(notification.InformativeText) ? "" : " — " + notification.InformativeText));
		}

		public void RemoveDeliveredNotification(NSUserNotification notification) => m_delivered.Remove(notification);

		public void RemoveAllDeliveredNotifications() => m_delivered.Clear();
	}

	public class NSUserNotificationCenterDelegate : NSObject
	{
		[Export("userNotificationCenter:didDeliverNotification:")]
		public virtual void DidDeliverNotification(NSUserNotificationCenter center, NSUserNotification notification) { }

		[Export("userNotificationCenter:didActivateNotification:")]
		public virtual void DidActivateNotification(NSUserNotificationCenter center, NSUserNotification notification) { }

		[Export("userNotificationCenter:shouldPresentNotification:")]
		public virtual bool ShouldPresentNotification(NSUserNotificationCenter center, NSUserNotification notification) => false;
	}
}
