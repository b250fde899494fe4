/*
 * Event arguments carrying a single settable ButtonIndex, zero unless assigned.
 */
using System;
namespace SelleTro.Message
{
	public class BBButtonEventArgs : EventArgs
	{
		public BBButtonEventArgs()
		{
		}

		public int ButtonIndex 
		{
			get; set;
		}
	}
}
