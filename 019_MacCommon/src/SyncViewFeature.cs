/*
 * Command that flips the shared SynchronizeViews setting and then raises document-context-settled
 * for the active document so listeners pick up the new value. Selected reports the current flag.
 */
using static Mirilix.PDF.APreferences;
using Mac.Common.User;
using Mac.Common.Application;
using Mirilix.MacCommon.Properties;
using System;
using Apple = Mirilix.Apple.Resources;

namespace Mac.Common
{
	public class SyncViewFeature : Feature
	{
		public SyncViewFeature() : base("Toggle.Sync", ResourcesMac.AddBookmark, Apple.Resources.StrSync)
		{

		}

		protected override void FeatureHandler(object sender, EventArgs e)
		{
			Keg.SynchronizeViews = !Keg.SynchronizeViews;
			Mirilix.Core.Application.EventsCore.Dispatcher.RaiseDocumentContextSettled(AApplicationMac.Core.ActiveDocumentContext);
		}

		public override bool Selected
		{
			get
			{
				return Keg.SynchronizeViews;
			}
		}
	}
}
