using Mac.Common.Support.DrawingTools;
using Mac.Common;
using PlatformCommon;

using Mac.Common.GUI.Containers.PDFCanvas.Controls;
using Mirilix.Framework;
using Mac.Common.Support.Annotations;

namespace ValviDor.Mac
{
    /// <summary>
    /// Class defining a Redline
    /// </summary>
    public class RevuRedline : PlatformRedlineBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValviDor.Mac.RevuRedline"/> class.
        /// </summary>
        /// <param name="pContainer">The Redline container.</param>
        public RevuRedline(IRedlineContainer pContainer)
            : base(pContainer)
        {
        }

    }
}
