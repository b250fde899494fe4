using System;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Columns;

namespace PlatformCommon
{
	/// <summary>
	/// Summary description for CustomColumnFormula.
	/// </summary>
	public class CustomColumnFormula : CustomColumnNumber
	{
		//
		// Construct/Destruct
		//
		public CustomColumnFormula(int pDisplayOrder,
		                           NORLANIAColumnItem pColumnItem,
		                           int pWidth,
		                           bool pVisible) : base(pDisplayOrder, pColumnItem, pWidth, pVisible)
		{
		}

		/// <summary>
		/// A formula column shows and totals like a number column but can never be edited.
		/// </summary>
		public override string Type
		{
			get
			{
				return Resources.StrFormula;
			}
		}

		/// <summary>
		/// Whether or not the column can be edited.
		/// </summary>
		/// <param name="pAnnotation">The selected annotation.</param>
		/// <returns>True iff the column can be edited.</returns>
		public override bool CanEditColumn(IAnnotationNode pAnnotation)
		{
			return false;
		}
	}
}
