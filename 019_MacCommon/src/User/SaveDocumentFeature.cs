/*
 * Saves the active document with a PDFSaver built from the save/open utilities, a registration
 * callback and the document save mode preference. When the save succeeds and the document is a
 * stamp, it reports that a stamp was added. The feature is enabled only when there is an active
 * document context whose document is dirty and whose security flags allow saving.
 */
using System;
using System.Reactive.Linq;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;
using ElriLio.Registration;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Views;
using Mirilix.PDF.Remote;
using Mirilix.PDF.Dependencies;
using PlatformCommon.Stamp;

namespace Mac.Common.User
{
	/// <summary>
	/// The Document save feature
	/// </summary>
	public class SaveDocumentFeature : Feature
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SaveDocumentFeature"/> class.
		/// </summary>
		public SaveDocumentFeature () :
            base ("Document.Save", ResourcesMac.Save, Resources.StrSaveFeature, null, FeatureToolbarType.None)
		{
			// The base Handler is replaced, so invoking the feature runs SaveDocument.
			Handler = SaveDocument;
		}

		/// <summary>
		/// Save the document
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Arguments</param>
		private void SaveDocument (object sender, EventArgs e)
		{
			ISaveOpenUtilities iSave = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetSaveOpenUtilities ();
			HandlerRetBool onRegistration = new HandlerRetBool (AApplicationMac.Core.ShowRegistration);

			PDFSaver pSave = new PDFSaver (iSave, onRegistration, APreferences.Keg.DocumentSaveMode);
			// Because && short-circuits, IsStamp is checked only after Save returns true, so a
			// failed save never reports a stamp.
			if (pSave.Save(AApplicationMac.Core.ActiveDocument) && AApplicationMac.Core.ActiveDocument.IsStamp == true){
				StampUtil.StampAdded();
			}
		}

		public override bool Enabled {
			get {
				var document = AApplicationMac.Core.ActiveDocumentContext;
				if (document != null)
				{
					// A clean document, or one whose security flags deny saving, leaves the
					// command disabled.
					return document.Document.IsDirty && document.Document.DocSecurityFlags.CanSave;
				}

				// With no active document context there is nothing to save.
				return false;
			}
			set { base.Enabled = value; }
		}
	}
}
