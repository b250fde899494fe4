// Stand-in for Apple's Foundation (Xamarin.Mac): NSNotification.
namespace Foundation
{
	public class NSNotification : NSObject
	{
		public NSNotification(string name, NSObject obj, NSDictionary userInfo)
		{
			Name = name;
			Object = obj;
			UserInfo = userInfo;
		}

		public static NSNotification FromName(string name, NSObject obj) => new NSNotification(name, obj, null);

		public static NSNotification FromName(string name, NSObject obj, NSDictionary userInfo) => new NSNotification(name, obj, userInfo);

		public string Name { get; }

		public NSObject Object { get; }

		public NSDictionary UserInfo { get; }
	}
}
