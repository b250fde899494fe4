/*
 * Undo command: undoes the last change when a document is active and always refreshes the display.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;
using Mac.Common.User;

namespace Mac.Common
{
	public class UndoFeature : Feature
	{
		public UndoFeature () : base("Edit.Undo", Mirilix.MacCommon.Properties.ResourcesMac.Undo, Resources.StrUndo, null, FeatureToolbarType.None)
		{
		}

		protected override void FeatureHandler (object sender, EventArgs e)
		{
			if (AApplicationMac.Core.ActiveDocumentContext != null)
			{
				AApplicationMac.Core.Undo.Undo ();
			}

			AApplicationMac.Core.RefreshDisplay ();
		}

		/// <summary>
		/// The getter always reports CanUndo; values passed to the setter reach the base but are
		/// not read back here.
		/// </summary>
		public override bool Enabled {
			get {
				return AApplicationMac.Core.Undo.CanUndo ();
			}
			set
			{
				base.Enabled = value;
			}
		}
	}
}
