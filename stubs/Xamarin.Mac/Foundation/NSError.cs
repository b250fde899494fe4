// Stand-in for Apple's Foundation (Xamarin.Mac): NSError.
namespace Foundation
{
	public class NSError : NSObject
	{
		public static readonly NSString LocalizedDescriptionKey = new NSString("NSLocalizedDescription");
		public static readonly NSString LocalizedFailureReasonErrorKey = new NSString("NSLocalizedFailureReason");
		public static readonly NSString CocoaErrorDomain = new NSString("NSCocoaErrorDomain");
		public static readonly NSString NSUrlErrorDomain = new NSString("NSURLErrorDomain");

		public NSError() : this(new NSString(""), 0, null) { }

		public NSError(NSString domain, nint code) : this(domain, code, null) { }

		public NSError(NSString domain, nint code, NSDictionary userInfo)
		{
			Domain = domain?.ToString();
			Code = code;
			UserInfo = userInfo ?? new NSDictionary();
		}

		public static NSError FromDomain(NSString domain, nint code, NSDictionary userInfo) => new NSError(domain, code, userInfo);

		public string Domain { get; }

		public nint Code { get; }

		public NSDictionary UserInfo { get; }

		/// <summary>
		/// Without a description in UserInfo, this always builds the generic sentence, even for
		/// Cocoa error codes that Foundation describes with its own text.
		/// </summary>
		public string LocalizedDescription => UserInfo.ObjectForKey(LocalizedDescriptionKey)?.ToString()
			?? "The operation couldn't be completed. (" + Domain + " error " + Code + ".)";

		public string LocalizedFailureReason => UserInfo.ObjectForKey(LocalizedFailureReasonErrorKey)?.ToString();

		public override string Description => "Error Domain=" + Domain + " Code=" + Code + " \"" + LocalizedDescription + "\"";
	}

	public class NSErrorException : System.Exception
	{
		public NSErrorException(NSError error) : base(error?.LocalizedDescription) { Error = error; }

		public NSError Error { get; }

		public nint Code => Error.Code;

		public string Domain => Error.Domain;
	}
}
