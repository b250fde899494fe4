// Stand-in for System.ServiceModel.Web: WebInvokeAttribute.
using System;

namespace System.ServiceModel.Web
{
	/// <summary>Describes the HTTP method and URI template of a service operation.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class WebInvokeAttribute : Attribute
	{
		public string Method { get; set; }

		public string UriTemplate { get; set; }
	}
}
