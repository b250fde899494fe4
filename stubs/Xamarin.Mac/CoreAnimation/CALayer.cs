// Stand-in for Apple's CoreAnimation (Xamarin.Mac): CALayer.
using System;
using Foundation;

namespace CoreAnimation
{
	public class CALayer : NSObject
	{
		public CALayer () { }
	}
}
