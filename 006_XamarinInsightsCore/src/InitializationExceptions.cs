/*
 * Exception types for setup problems: one carries a message, the other has none.
 */
using System;

namespace Xamarin.InsightsCore
{
	class InvalidInitialization: Exception 
	{
		public InvalidInitialization(string message): base(message) {}
	}

	class InsightsIsNotInitialized: Exception {}
}
