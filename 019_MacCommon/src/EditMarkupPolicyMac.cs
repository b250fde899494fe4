using Mirilix.Core.Graphics;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Annotations;
using PlatformCommon;

namespace Mac.Common
{
    /// <summary>
    /// Mac handling of pan gestures while a markup is edited. The Mac delivers no pan gestures:
    /// mouse drags reach the edit interaction through MouseDragged, so a pan leaves the markup as
    /// it is, as the interaction base does.
    /// </summary>
    public class EditMarkupPolicyMac : IEditMarkupPolicy
    {
        public void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnn)
        {
        }
    }
}
