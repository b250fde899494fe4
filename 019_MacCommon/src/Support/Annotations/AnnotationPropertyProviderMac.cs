/*
 * Mac property provider that refreshes views through the platform layer and works out font styles
 * for overlay and callout text.
 */
using System;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Util;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.Type1.Standard14;
using PlatformCommon;

namespace Mac.Common.Support.Annotations
{
	public class AnnotationPropertyProviderMac : AnnotationPropertyProviderApple
	{
		public AnnotationPropertyProviderMac(IBatchAnnotationManager pAnnotationManager) : base(pAnnotationManager)
		{

		}

		#region Base Class Overrides

		public override void DoViewRefresh()
		{
			if (ActiveDocumentContext != null)
			{
				PlatformRedlineBase.Platform.DoViewRefresh(ActiveDocumentContext.Document);
			}
		}

		public override Standard14.FontStyleEnu GetFontStyle(object pValue, AnnotationPropertyEnu pProperty)
		{
			// pValue is the new state of one toggle: Bold for overlay text, Italic for callout
			// text, while the other style keeps its current value. For example, overlay text with
			// Italic set and pValue true gives Italic | Bold. Any other property returns Regular.
			var lOn = Convert.ToBoolean(pValue);

			var lStyle = Standard14.FontStyleEnu.Regular;
			if (pProperty == AnnotationPropertyEnu.OverlayText)
			{
				if (Italic)
				{
					lStyle |= Standard14.FontStyleEnu.Italic;
				}

				if (lOn)
				{
					lStyle |= Standard14.FontStyleEnu.Bold;
				}
			}
			else if (pProperty == AnnotationPropertyEnu.CalloutText)
			{
				if (Bold)
				{
					lStyle |= Standard14.FontStyleEnu.Bold;
				}

				if (lOn)
				{
					lStyle |= Standard14.FontStyleEnu.Italic;
				}
			}

			return lStyle;
		}

		#endregion
	}
}
