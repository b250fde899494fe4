/*
 * Registers the "Document.ExtractPages" feature. Its constructor builds one ExtractPagesViewModel,
 * backed by a PDF saver, and keeps it for every use. Invoking the feature copies the active
 * document's page count and active page index into that view model and runs the extract pages
 * dialog modally. Enabled follows the active document's CanExtract security flag.
 */
using System;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.PDF;
using Mirilix.MacCommon.Properties;
using Mirilix.Framework;
using Mac.Common.Application;
using Mirilix.Core.Application;
using Mirilix.Framework.Views;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Apple.Resources;
using PlatformCommon;
namespace Mac.Common.User
{
	public class ExtractPagesFeature : Feature
	{
		public ExtractPagesFeature() : base(
			"Document.ExtractPages",
			ResourcesMac.DocumentExtractPages,
			Resources.StrFeatureExtractPages)
		{
			var saveOpenUtilities = UtilitiesFactory.Worker.GetSaveOpenUtilities();
			var registrationHandler = new HandlerRetBool(AApplicationMac.Core.ShowRegistration);
			var pdfSaver = new PDFSaver(saveOpenUtilities, registrationHandler, APreferences.Keg.DocumentSaveMode);
			ViewModel = new ExtractPagesViewModel (pdfSaver, AApplicationMac.Core.PresentAlertView);
			base.Handler = new EventHandler(ExtractPages);
		}

		/// <summary>
		/// The getter ignores any value stored through the setter: the feature is enabled only when
		/// an active document context exists and its document allows extraction.
		/// </summary>
		public override bool Enabled {
			get {
				var docContext = AApplicationBase.Core.ActiveDocumentContext;
				if(docContext != null)
				{
					return docContext.Document.DocSecurityFlags.CanExtract;
				}
				return false;
			}
			set {
				base.Enabled = value;
			}
		}

		public ExtractPagesViewModel ViewModel {get; private set;}

		/// <summary>
		/// This requires an active document context, which Enabled ensures before the feature can
		/// be used. The view model is shared across calls, so the remaining options keep their
		/// values from the previous run unless the dialog resets them.
		/// </summary>
		public void ExtractPages(object sender, EventArgs e)
		{
			ViewModel.CurrentPageCount = AApplicationBase.Core.ActiveDocumentContext.Document.DocCatalog.Pages.Count;
			ViewModel.CurrentPageIndex = AApplicationBase.Core.ActiveDocumentContext.ActivePageIndex;
			var extractPagesDialog = new ExtractPagesDialog (Resources.StrExtractPages, ViewModel);
			extractPagesDialog.RunModal ();
		}
	}
}
