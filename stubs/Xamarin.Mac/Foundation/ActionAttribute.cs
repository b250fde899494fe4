// Stand-in for Apple's Foundation (Xamarin.Mac): ActionAttribute.
using System;

namespace Foundation
{
	/// <summary>Marks a method that nib loading connects as a control's action.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ActionAttribute : ExportAttribute
	{
		public ActionAttribute() { }
		public ActionAttribute(string selector) : base(selector) { }
	}
}
