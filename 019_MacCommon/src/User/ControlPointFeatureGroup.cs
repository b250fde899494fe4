using Mirilix.Apple.Resources;
using Mirilix.PDF.Framework.User;

namespace Mac.Common.User
{
    /// <summary>
    /// The Control Point submenu: add and subtract a vertex. Enabled, and shown in a markup's
    /// context menu, while either of them is (on a poly markup's segment or vertex).
    /// </summary>
    public class ControlPointFeatureGroup : FeatureGroup
    {
        public ControlPointFeatureGroup() :
                base(Features.ControlPoint,
                     Resources.StrControlPoint,
                     string.Empty,
                     Features.AddControlPoint,
                     Features.SubControlPoint) { }

        public override bool Visible
        {
            get { return Enabled; }
        }
    }
}
