/*
 * A text view styled through the default field style, with an optional rounded border. Init
 * applies the Normal state and subscribes to the shared colour-theme event so that theme changes
 * restyle the view, and Dispose detaches the handler. SetState copies the background, text colour
 * and font from the state. The view is layer-backed only while ShowsLayerBorder is set.
 */
using System;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

namespace ElriLio.UIControls
{
    [Register("BBStyledTextView")]
    public class BBStyledTextView : NSTextView, IStyledView
    {
        /// <summary>
        /// Returned as the intrinsic size regardless of content: 93 by 21 points.
        /// </summary>
        public static readonly CGSize MINIMUM_INTRINSIC_SIZE = new CGSize (93, 21);

        bool _showsLayerBorder;

        public BBStyledTextView()
        {
            Init();
        }

        public BBStyledTextView(IntPtr pIntPtr):base(pIntPtr)
        {
            Init();
        }

        [Export("initWithCoder:")]
        public BBStyledTextView(NSCoder pCoder):base(pCoder)
        {
            Init();
        }

        public BBStyledTextView(CGRect pRect):base(pRect)
        {
            Init();
        }

        void Init()
        {
            Style = DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle;
            Style.ApplyState(UIStateEnum.Normal, this);

            DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;
        }

        protected override void Dispose(bool disposing)
        {
            DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;

            base.Dispose(disposing);
        }

        void HandleColorChanged(object sender, EventArgs e)
        {
            Style.ApplyState(UIStateEnum.Normal, this);
        }

        public override CGSize IntrinsicContentSize => MINIMUM_INTRINSIC_SIZE;

        public IStyle Style { get; set; }

        public NSView View {get{return this;}}

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:ElriLio.UIControls.BBStyledTextView"/> shows layer border.
        /// </summary>
        /// <value><c>true</c> if shows last state layer border; otherwise, <c>false</c>.</value>
        public bool ShowsLayerBorder
        {
            get { return _showsLayerBorder; }
            set
            {
                if (_showsLayerBorder != value)
                {
                    _showsLayerBorder = value;
                    // The view is restyled at once because SetState reads this flag to decide on
                    // layer backing and the border.
                    Style.ApplyState(UIStateEnum.Normal, this);
                }
            }
        }

        public void SetState(UIState pState)
        {
            BackgroundColor = pState.BackgroundColor();
            TextColor = pState.TextColor();
            Font = pState.Font();
            // WantsLayer follows the flag. The 1-point border, 3-point corner radius and
            // foreground-coloured outline are set only when the flag is true.
            WantsLayer = ShowsLayerBorder;

            if (ShowsLayerBorder)
            {
                Layer.BorderWidth = 1;
                Layer.CornerRadius = 3;
                Layer.BorderColor = pState.ForegroundColor().CGColor;
            }
        }
    }
}
