// Stand-in for Apple's Foundation (Xamarin.Mac): PreserveAttribute.
using System;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers { get; set; }
	}
}
