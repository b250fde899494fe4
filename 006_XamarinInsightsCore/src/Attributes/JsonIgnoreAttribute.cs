using System;

namespace Xamarin.InsightsCore.Attributes
{
	/// <summary>
	/// Marks a field or property that TinyJson leaves out.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field | AttributeTargets.Property)]
	internal class JsonIgnoreAttribute : Attribute
	{
	}
}
