// Stand-in for Apple's Foundation (Xamarin.Mac): ExportAttribute.
using System;

namespace Foundation
{
	/// <summary>Names the selector a method or property answers to.</summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute() { }
		public ExportAttribute(string selector) { Selector = selector; }

		public string Selector { get; set; }
	}
}
