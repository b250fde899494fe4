/*
 * Menu feature that edits existing headers and footers: it opens the shared dialog in editing
 * mode. It is enabled only when a document is active,
 * PageHeaderFooter.CanEnableEditHeadersAndFooters accepts that document, and the base feature is
 * enabled too.
 */
using Mirilix.Apple.Resources;
using Mirilix.PDF.HeaderFooter;

namespace Mac.Common
{
    public class HeadersAndFootersEditFeature : HeadersAndFootersFeature
    {
        public HeadersAndFootersEditFeature()
            : base("Document.HeadersAndFootersEdit", null, Resources.StrEdit)
        {
            
        }

        public override bool IsEditing
        {
            get
            {
                return true;
            }
        }

        public override bool Enabled
        {
	        get 
	        {
                var activeDocContext = Application.AApplicationMac.Core.ActiveDocumentContext;
                if (activeDocContext == null)
	            {
                    return false;
	            }
        		        
	            var document = activeDocContext.Document;
	            if (document == null)
	            {
                    return false;
	            }

	            if (!PageHeaderFooter.CanEnableEditHeadersAndFooters(document))
	            {
                    return false;
	            }

	            // base.Enabled is the HeadersAndFootersFeature getter, so the document must also
	            // carry the CanEdit security flag. Both conditions are needed.
	            return base.Enabled;
	        }
            set
            {
                base.Enabled = value;
            }
        }
    }
}
