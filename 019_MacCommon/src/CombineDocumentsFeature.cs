using System;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Framework.User;
using Mac.Common.User;

namespace Mac.Common
{
    /// <summary>
    /// Menu feature that opens the combine dialog; it needs no open document, since the files to
    /// combine are picked in the dialog.
    /// </summary>
    public class CombineDocumentsFeature : Feature
    {
        public CombineDocumentsFeature() : base("CombinePDFs", Mirilix.MacCommon.Properties.ResourcesMac.CombinePDFs, Resources.StrFeatureCombineDocuments, null, FeatureToolbarType.None)
        {
            Handler = CombineDocuments;
        }

        public void CombineDocuments(object sender, EventArgs e)
        {
            var dialog = new CombineDocumentsDialog(Resources.StrCombineDocuments, new CombineDocumentsViewModel());
            dialog.RunModal();
        }
    }
}
