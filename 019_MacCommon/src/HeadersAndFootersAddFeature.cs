/*
 * Menu feature that adds headers and footers: it keeps the add id, has no icon, and opens the
 * dialog in non-editing mode.
 */
using Mirilix.Apple.Resources;

namespace Mac.Common
{
    public class HeadersAndFootersAddFeature : HeadersAndFootersFeature
    {
        public HeadersAndFootersAddFeature() 
            : base("Document.HeadersAndFootersAdd", null, Resources.StrAdd)
        {

        }

        public override bool IsEditing
        {
            get
            {
                return false;
            }
        }
    }
}
