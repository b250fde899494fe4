// Stand-in for Apple's Foundation (Xamarin.Mac): OutletAttribute.
using System;

namespace Foundation
{
	/// <summary>Marks a property that nib loading connects to an object of the nib.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class OutletAttribute : ExportAttribute
	{
		public OutletAttribute() { }
		public OutletAttribute(string name) : base(name) { }
	}
}
