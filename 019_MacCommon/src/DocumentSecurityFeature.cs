/*
 * Registers a document-security feature that opens the document properties dialog modally for the
 * active document. It reports itself enabled only while an active document context exists.
 */
using System;
using Mirilix.Core.Registration;
using Mirilix.MacCommon.Properties;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;
using Mirilix.PDF.Commands;
using Mac.Common.Application;
using Mac.Common.User;
using Mirilix.PDF.Framework.User;

namespace Mac.Common
{
    public class DocumentSecurityFeature : Mac.Common.User.Feature
    {
		public DocumentSecurityFeature() : base("Document.Security",
										ResourcesMac.Security,
		                                Resources.StrSecurity, 
		                                null, 
				                        FeatureToolbarType.None)
		{
			
		}

		protected override void FeatureHandler(object sender, EventArgs e)
		{
			(new DocPropertiesDialog(AApplicationMac.Core.ActiveDocument)).RunModal();
		}

        /// <summary>
        /// The getter ignores any value passed to the setter and returns whether
        /// AApplicationMac.Core has an active document context. The setter only forwards the value
        /// to the base.
        /// </summary>
        public override bool Enabled
        {
			get
			{
				IDocumentContext context				= AApplicationMac.Core.ActiveDocumentContext;
				return (context != null);
			}
			set
			{
				base.Enabled							= value;
			}
        }

    }

}
