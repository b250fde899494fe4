/*
 * Opens the insert-blank-page dialog modally for the active document; the dialog itself does the
 * insertion. It is enabled only when security flags exist and allow assembling or editing.
 */
using System;


using Mirilix.Framework.Views;

using Mac.Common;
using Mac.Common.Application;
using Mac.Common.User;

using Mirilix.Core.Framework.DocumentView;
using Mirilix.MacCommon.Properties;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
	public class AddBlankPageDialogFeature : Feature
	{
		public AddBlankPageDialogFeature ()  : base ("Document.InsertBlankPage", ResourcesMac.DocumentInsertBlankPage, Resources.StrFeatureInsertBlankPage)
		{
		}

		protected override void FeatureHandler (object sender, EventArgs e)
		{
			IDocumentContext activeContext = AApplicationMac.Core.ActiveDocumentContext;

			if (activeContext == null)
				return;

			InsertBlankPageDialog addPage = new InsertBlankPageDialog (activeContext);
			// Blocks until the dialog closes; page insertion and page navigation happen in the
			// dialog's OkPressed.
			addPage.RunModal ();
		}

		public override bool Enabled
		{
			get {return AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags != null && AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags.CanAssembleOrEditDocument;}
		}
	}
}
