/*
 * A Mac subclass of AnnotationPropertyManager that declares no members of its own.
 */
using Mirilix;
using Mirilix.IOS.Common.MarkupMode;

namespace Mac.Common.Support.Annotations
{
    public class AnnotationPropertyManagerMac : AnnotationPropertyManager
    {
    }
}
