using Mirilix.Apple.Resources;
using Mirilix.PDF.Framework.User;

namespace Mac.Common.User
{
    /// <summary>
    /// The Control Point submenu: add and subtract a vertex. Enabled while either of them is.
    /// </summary>
    public class ControlPointFeatureGroup : FeatureGroup
    {
        public ControlPointFeatureGroup() :
                base(Features.ControlPoint,
                     Resources.StrControlPoint,
                     string.Empty,
                     Features.AddControlPoint,
                     Features.SubControlPoint) { }
    }
}
