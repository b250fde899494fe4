/*
 * Markup-list column for free text. It adds nothing to the base column except reporting the
 * feature-text resource string as its type name.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Columns;

namespace PlatformCommon
{
	/// <summary>
	/// Summary description for CustomColumnText.
	/// </summary>
	public class CustomColumnText : CustomColumn
	{
		//
		// Construct/Destruct
		//
		public CustomColumnText(int pDisplayOrder,
		                        NORLANIAColumnItem pColumnItem,
		                        int pWidth,
		                        bool pVisible) : base(pDisplayOrder, pColumnItem, pWidth, pVisible)
		{
		}

		public override string Type
		{
			get
			{
				return Resources.StrFeatureText;
			}
		}
	}
}
