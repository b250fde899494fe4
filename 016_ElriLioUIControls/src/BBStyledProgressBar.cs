/*
 * A bar-style macOS progress indicator that joins the styling scheme only by holding an IStyle.
 * Its SetState ignores the state, so the bar keeps AppKit's own drawing.
 */
using System;
using AppKit;
using Foundation;
using Xamarin.Forms.Platform.MacOS;

namespace ElriLio.UIControls
{
    [Register("BBStyledProgressBar")]
    public class BBStyledProgressBar : NSProgressIndicator, IStyledView
    {
        public BBStyledProgressBar() 
        {
            Init();
        }
        public BBStyledProgressBar(IntPtr pIntPtr):base(pIntPtr)
        {
            Init();
        }
        [Export("initWithCoder:")]
        public BBStyledProgressBar(NSCoder pCoder):base(pCoder)
        {
            Init();
        }

        void Init()
        {
            TranslatesAutoresizingMaskIntoConstraints = false;

            Style = DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle;
            Style.ApplyState(UIStateEnum.Normal, this);

            // The IStyle property hides NSProgressIndicator.Style, so base is needed to reach the
            // native style and make this a bar rather than a spinner.
            base.Style = NSProgressIndicatorStyle.Bar;
        }

        public new IStyle Style {get; set;}

        public NSView View {get{return this;}}

        public void SetState(UIState pState)
        {
        }
    }
}
