/*
 * Interaction feature that switches input to the "SelectSnapshot" interaction. The same name is
 * passed to the base constructor. The feature is only enabled when a document is open and its
 * security flags allow copying.
 */
using System;
using Mirilix.Core.Framework.DocumentView;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Views;
using Mirilix.Apple.Resources;
using Mirilix.Framework.User;
using Mirilix.PDF;
using Mirilix.PDF.Framework.User;

namespace Mac.Common.User
{
    public class SnapshotFeature : FeatureInteraction
    {
        /// <summary>
        /// Constructor
        /// </summary>
		public SnapshotFeature() : base("Snapshot", Mirilix.MacCommon.Properties.ResourcesMac.Snapshot, Resources.StrFeatureSnapshot, null, "SelectSnapshot") { }

        /// <summary>
        /// controls the feature functionality
        /// </summary>
        protected override void FeatureHandler(object sender, EventArgs e)
		{
			// Makes SelectSnapshot the current interaction, so later input is handled by that
			// interaction.
			Application.AApplicationMac.Core.InputManager.SetCurrentInteraction("SelectSnapshot");
		}

        /// <summary>
        /// Indicates if the feature is enabled
        /// </summary>
        public override bool Enabled
        {
            get
            {
                Mirilix.PDF.Document activeDocument = Application.AApplicationMac.Core.ActiveDocument;
                // A missing document disables the feature before its security flags are read.
                return (activeDocument != null && activeDocument.DocSecurityFlags.CanCopy);
            }
        }
    }
}
