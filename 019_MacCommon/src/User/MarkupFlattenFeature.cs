/*
 * Flattens the selected markups of the active document and then refreshes that document context.
 * It does nothing without a document context that has at least one active annotation. Any
 * exception is passed to the PDF error reporter instead of escaping the handler.
 */
using System;
using AppKit;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Views;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Security;
using Mirilix.PDF.Util;
using Mac.Common.Application;
using MacMirilixPDF;
using PlatformCommon;

namespace Mac.Common.User
{
	public class MarkupFlattenFeature: AFlattenFeature
	{
		public MarkupFlattenFeature(): base("Markup.Flatten", ResourcesMac.Flatten, Mirilix.Apple.Resources.Resources.StrFeatureFlatten)
		{
		}

		override protected void Apply(object sender, EventArgs e)
		{
			try
			{
				var pDocCtx = AApplicationMac.Core.ActiveDocumentContext;
				if (pDocCtx != null && pDocCtx.ActiveAnnotations.Count > 0)
				{
					// Only the selected markups are flattened; the selected set finds their pages.
					FlattenMarkupOptions options = new FlattenMarkupOptions(Mirilix.Framework.Redline.Core.Documents, true, true);
					options.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.SelectedMarkups;

					AApplicationMac.Core.ApplyFlattenMarkups(pDocCtx.Document, null, -1, options, true, false);
					Refresh(pDocCtx);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

        public override bool Enabled
		{
			get
			{
                var asp = AApplicationMac.Core.ActiveAnnotationsStateProvider;
				// Enabled only for a flattenable markup selection whose security flags allow
				// editing. Assigned values are stored but never read here.
				return asp.IsMarkup && asp.DocSecurityFlags.CanEdit && asp.IsFlattenable;
			}
			set
			{
				base.Enabled = value;
			}
		}
	}
}
