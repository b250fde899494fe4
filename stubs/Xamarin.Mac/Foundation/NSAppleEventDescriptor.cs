// Stand-in for Apple's Foundation (Xamarin.Mac): NSAppleEventDescriptor.
using System.Collections.Generic;

namespace Foundation
{
	/// <summary>An Apple event or one of its parameters: a string value and the parameters kept under their keywords.</summary>
	public class NSAppleEventDescriptor : NSObject
	{
		readonly Dictionary<uint, NSAppleEventDescriptor> m_params = new Dictionary<uint, NSAppleEventDescriptor>();

		public NSAppleEventDescriptor() { }

		public static NSAppleEventDescriptor DescriptorWithString(string str) => new NSAppleEventDescriptor { StringValue = str };

		public static NSAppleEventDescriptor NullDescriptor => new NSAppleEventDescriptor();

		public string StringValue { get; private set; }

		public NSAppleEventDescriptor ParamDescriptorForKeyword(uint keyword)
		{
			NSAppleEventDescriptor d;
			return m_params.TryGetValue(keyword, out d) ? d : null;
		}

		public void SetParamDescriptorforKeyword(NSAppleEventDescriptor descriptor, uint keyword) => m_params[keyword] = descriptor;
	}
}
