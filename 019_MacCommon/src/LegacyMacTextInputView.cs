/*
 * Wraps a LegacyTextView in a layer-backed NSView that casts a drop shadow. For stamp documents,
 * it also places a dynamic-text button just below the text area. Most ITextInputView members
 * forward to the inner text view, which holds the real text, insets and EditRichText. The Frame
 * setter grows the outer view by the button height so the text keeps the requested size. Callers
 * pair BeginEditing, which starts editing and takes keyboard focus, with EndEditing, which ends
 * editing and gives focus back.
 */
using AppKit;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using CoreGraphics;
using Foundation;
using PlatformCommon;

namespace Mac.Common
{
    public class LegacyMacTextInputView:NSView, ITextInputView
    {
        private LegacyTextView m_oTextView;
        private NSButton m_oDynamicTextButton;
        public const int SHADOW=10;

        public LegacyMacTextInputView(CGRect pFrame, AEditRichText pInteraction):base(pFrame)
        {
            WantsLayer = true;
            // Bounds are not masked so the shadow, drawn outside the view's bounds, is not
            // clipped.
            Layer.MasksToBounds = false;
            var shadow = new NSShadow();
            shadow.ShadowColor = NSColor.Black;
            // The shadow is shifted SHADOW points right and down and blurred by the same amount.
            shadow.ShadowOffset = new CGSize(SHADOW, SHADOW);
            shadow.ShadowBlurRadius = SHADOW;
            Shadow = shadow;
            m_oTextView = new LegacyTextView(pFrame, this);
            // The setter forwards to m_oTextView, so the text view must be created first; the next
            // line also reads the document back through it.
            EditRichText = pInteraction;
            if (EditRichText.DocumentCanvas.DocumentContext.Document.IsStamp)
            {
                m_oDynamicTextButton = new LegacyMacDynamicTextButton(m_oTextView);
                AddSubview(m_oDynamicTextButton);
            }

            AddSubview(m_oTextView);
        }

        public bool DoNotScroll
        {
            get { return m_oTextView.DoNotScroll; }
            set { m_oTextView.DoNotScroll = value;}
        }

        public BBRectangleF PDFTextArea { get; set; }

        public BBSizeF GetPreferredSize()
        {
            return PDFTextArea.Size;
        }

        /// <summary>
        /// A flipped coordinate system makes y grow downward, so the button placed at y = text
        /// height sits below the text.
        /// </summary>
        public override bool IsFlipped => true;

        public void SetInsets()
        {
            m_oTextView.SetInsets();
        }

        public void SetTextProperties()
        {
            m_oTextView.SetTextProperties();
        }

        public AEditRichText EditRichText
        {
            get { return m_oTextView.EditRichText; }
            set { m_oTextView.EditRichText = value; }
        }
        
        public int TextLength
        {
            get { return m_oTextView.Value.Length; }
        }

        public override CGRect Frame
        {
            get => base.Frame;
            set
            {
                if (m_oDynamicTextButton!=null)
                {
                    // For example, a value 300 wide and 100 high with a 20-high button puts the
                    // button at y 100. The outer frame becomes 120 high, and the text view keeps
                    // 300 by 100.
                    m_oDynamicTextButton.Frame = new CGRect(0, value.Height, m_oDynamicTextButton.Frame.Width, m_oDynamicTextButton.Frame.Height);
                    base.Frame = new CGRect(value.X, value.Y, value.Width, value.Height + m_oDynamicTextButton.Frame.Height);
                }
                else
                {
                    base.Frame = value;
                }
                // Equal min and max sizes pin the text view to exactly the requested size.
                m_oTextView.MinSize = value.Size;
                m_oTextView.MaxSize = value.Size;
                m_oTextView.Frame =new CGRect(0,0,value.Width,value.Height);
            }
        }
        
        public void BeginEditing()
        {
            m_oTextView.EditingStarted();
            // This expects the view to be in a window already, since Window is used without a null
            // check.
            this.Window.MakeFirstResponder(m_oTextView);
            
        }
        public void EndEditing()
        {
            m_oTextView.EditingEnded();
            // Focus is cleared only if the text view holds it, so focus held by another control is
            // left alone.
            if (Window != null && Window.FirstResponder == m_oTextView)
            {
                Window.MakeFirstResponder(null);
            }
        }

        public int GetTextSelectionStart()
        {
            // Without focus on the text view, the start and end both read as 0.
            if ((Window != null) && (Window.FirstResponder == m_oTextView))
            {
                return (int)m_oTextView.SelectedRange.Location;
            }
            return 0;
        }

        public int GetTextSelectionEnd()
        {
            if ((Window != null) && (Window.FirstResponder == m_oTextView))
            {
                return (int)(m_oTextView.SelectedRange.Location+m_oTextView.SelectedRange.Length);
            }
            return 0;
        }
        public void SetBackgroundColor(NSColor pColor)
        {
            m_oTextView.BackgroundColor = pColor;
        }
    }
}
