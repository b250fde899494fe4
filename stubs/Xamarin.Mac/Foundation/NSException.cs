// Stand-in for Apple's Foundation (Xamarin.Mac): NSException.
namespace Foundation
{
	public class NSException : NSObject
	{
		public NSException(string name, string reason, NSDictionary userInfo)
		{
			Name = name;
			Reason = reason;
			UserInfo = userInfo;
		}

		public string Name { get; }

		public string Reason { get; }

		public NSDictionary UserInfo { get; }

		/// <summary>
		/// Always empty in this stub, whereas Foundation fills it with the call stack when the
		/// exception is raised.
		/// </summary>
		public string[] CallStackSymbols => new string[0];

		public override string Description => Name + ": " + Reason;
	}
}
