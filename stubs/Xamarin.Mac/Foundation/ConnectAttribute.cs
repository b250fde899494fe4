// Stand-in for Apple's Foundation (Xamarin.Mac): ConnectAttribute.
using System;

namespace Foundation
{
	/// <summary>Marks a property backed by a nib connection.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ConnectAttribute : Attribute
	{
		public ConnectAttribute() { }
		public ConnectAttribute(string name) { Name = name; }

		public string Name { get; set; }
	}
}
