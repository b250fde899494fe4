using System;
using Mirilix.PDF.Framework.User;

namespace Mac.Common
{
	/*** MeasurementFeature ***
	 * A feature that sets an interaction and is enabled while a document is open.
	 * */
	public class MeasurementFeature : FeatureInteraction
	{
		/// <summary>
		/// A tool feature that is available only while a document is active.
		/// </summary>
		public MeasurementFeature (string pKey, string pImagePath, string pDisplayString, EventHandler pHandler, string pInteractionKey, FeatureToolbarType pType = FeatureToolbarType.Toontext)
            : base(pKey, pImagePath, pDisplayString, pHandler, pInteractionKey, pType)
		{
		}

        #region Public Properties

        public override bool Enabled
        {
            get
            {
                // Re-evaluated on every read, so the state follows document open and close with no
                // event needed.
                return !(Application.AApplicationMac.Core.ActiveDocumentContext == null);
            }
        }

        #endregion
	}
}
