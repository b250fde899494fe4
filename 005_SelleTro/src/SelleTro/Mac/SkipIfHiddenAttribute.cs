/*
 * Attribute whose SkipIfHidden flag is true unless a user sets it false.
 */
using System;

namespace SelleTro.Mac
{
	public class SkipIfHiddenAttribute : Attribute
	{
		public SkipIfHiddenAttribute ()
		{
			SkipIfHidden = true;
		}

		public bool SkipIfHidden
		{
			get; 
			set;
		}
	}
}
