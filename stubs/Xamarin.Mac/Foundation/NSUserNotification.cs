// Stand-in for Apple's Foundation (Xamarin.Mac): NSUserNotification.
namespace Foundation
{
	public class NSUserNotification : NSObject
	{
		public static readonly NSString NSUserNotificationDefaultSoundName = new NSString("DefaultSoundName");

		public string Identifier { get; set; }

		public string Title { get; set; }

		public string Subtitle { get; set; }

		public string InformativeText { get; set; }

		public string SoundName { get; set; }

		public NSDictionary UserInfo { get; set; }

		public bool Presented { get; internal set; }

		public NSDate DeliveryDate { get; set; }
	}
}
