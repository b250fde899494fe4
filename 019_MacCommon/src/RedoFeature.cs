/*
 * Redo command: redoes the last undone change when a document is active and always refreshes the
 * display.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;
using Mac.Common.User;

namespace Mac.Common
{
	public class RedoFeature : Feature
	{
		public RedoFeature () : base("Edit.Redo", Mirilix.MacCommon.Properties.ResourcesMac.Redo, Resources.StrRedo, null, FeatureToolbarType.None)
		{
		}

		protected override void FeatureHandler (object sender, EventArgs e)
		{
			if (AApplicationMac.Core.ActiveDocumentContext != null)
			{
				AApplicationMac.Core.Undo.Redo ();
			}

			AApplicationMac.Core.RefreshDisplay ();
		}

		/// <summary>
		/// The getter always reports CanRedo; values passed to the setter reach the base but are
		/// not read back here.
		/// </summary>
		public override bool Enabled {
			get {
				return AApplicationMac.Core.Undo.CanRedo ();
			}
			set
			{
				base.Enabled = value;
			}
		}
	}
}
