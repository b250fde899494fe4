/*
 * Pairs an underline mode with a display name in a small value type whose two auto-properties can
 * be read and set independently.
 */
using System;
using System.Runtime.InteropServices;
using Mirilix.DIContainer;
using Mirilix.PDF.MarkupMode;
using Mirilix.Tabs.Properties;
namespace Mirilix.IOS.Common.MarkupMode
{
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    public struct UnderlineModeStyle {
        public Mirilix.PDF.Annotations.AnnotationUnderline.UnderlineModeEnum Mode {
            get;
            set;
        }
        
        public String Name {
            get;
            set;
        }
    }
}
