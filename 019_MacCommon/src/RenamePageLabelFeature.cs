/*
 * Registers the page-label rename command, which forwards to the thumbnails dock tab's active
 * page. It is offered only when the document's security flags allow both editing and remote
 * saving.
 */
using System;
using AppKit;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using Mac.Common.Docks.Thumbnails;
using Mac.Common.User;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.Security;
using Redline = Mirilix.Framework.Redline;

namespace Mac.Common
{
	public class RenamePageLabelFeature : Feature
	{
		public RenamePageLabelFeature()
			: base("Document.PageLabelRename", string.Empty, Resources.StrReLabel, null, FeatureToolbarType.None)
		{ }

		protected override void FeatureHandler(object sender, EventArgs e)
		{
			var thumbTab = Redline.Core.DockTabs["Thumbnails"] as ThumbnailTab;
			thumbTab.RenameActivePage();
		}

		public override bool Enabled
		{
			get
			{
				DocSecurityFlags flags = AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags;
				// Casting to object compares the reference itself with null and skips any
				// overloaded equality; when the flags are missing, the command is disabled.
				return (object) flags != null && flags.CanEdit && flags.CanSaveRemote;
			}
		}
	}
}
