// Stand-in for Apple's Foundation (Xamarin.Mac): PreserveAttribute.
using System;

namespace Foundation
{
	/// <summary>Keeps members through linking; nothing is linked here, so it only records the request.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public PreserveAttribute() { }
		public PreserveAttribute(Type type) { }

		public bool AllMembers;
		public bool Conditional;
	}
}
