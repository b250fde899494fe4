// Stand-in for Apple's Foundation (Xamarin.Mac): RegisterAttribute.
using System;

namespace Foundation
{
	/// <summary>Names the class under which nibs (customClass) and the runtime find a managed type.</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute() { }
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, bool isWrapper) { Name = name; IsWrapper = isWrapper; }

		public string Name { get; set; }
		public bool IsWrapper { get; set; }
	}
}
