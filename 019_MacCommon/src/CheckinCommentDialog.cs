/*
 * Collects a check-in comment of at most 512 characters and hands it to a caller-supplied
 * callback. The constructor stores the callback and builds a label and a scrolling text view. It
 * subscribes to the text storage's editing event so that over-long text gets cut back. The label
 * is placed below the title and the scroll view below the label. When OK is pressed, the current
 * text goes to the callback before the base panel's own OK handling runs.
 */
using AppKit;
using Mirilix.Apple.Resources;
using Foundation;
using System;
using MacUIControls;
using System.Drawing;
using CoreGraphics;

namespace Mac.Common
{
    public class CheckinCommentDialog : BBPanel
    {
        private const int MAX_TEXT_LENGTH = 512;
        private Action<string> _action;

        public NSTextField FilePathField { get; private set; }
        public BBLabel CommentLabel { get; private set; }
        public NSTextView TextView { get; private set; }
        public NSScrollView ScrollView { get; private set; }
        protected override int Width => 400;
        protected override int Height => 300;
        protected override bool HasCancelButton => true;

        public CheckinCommentDialog(Action<string> pAction) : base(Resources.StrEnterCommentForCheckin)
        {
            _action = pAction;

            CommentLabel = new BBLabel(Resources.StrComment);
            CommentLabel.TranslatesAutoresizingMaskIntoConstraints = false;

            var frame = new RectangleF(20, 50, 360, 220);
            ScrollView = new NSScrollView(frame);
            ScrollView.HasVerticalScroller = true;

            // The text view is narrowed by the vertical scroller's width so that its text does not
            // run underneath the scroller inside the 360-wide frame.
            TextView = new NSTextView(new CGRect(0, 0, frame.Width - NSScroller.GetScrollerWidth(ScrollView.VerticalScroller.ControlSize, NSScroller.PreferredScrollerStyle), frame.Height));
            TextView.VerticallyResizable = true;
            TextView.AutomaticQuoteSubstitutionEnabled = false;
            ScrollView.DocumentView = TextView;
            TextView.Editable = true;

            // Subscribing to the text storage catches typed and pasted text alike, so the cap
            // applies however the text arrives.
            TextView.TextStorage.TextStorageWillProcessEditing += ProcessEditingHandler;

            ContentView.AddSubview(CommentLabel);
            AddStandardHeightConstraint(CommentLabel);
            AddFullWidthConstraint(CommentLabel);
            LayoutViewBelowTitle(CommentLabel);

            ContentView.AddSubview(ScrollView);
            AddStandardHeightConstraint(ScrollView);
            AddFullWidthConstraint(ScrollView);

            LayoutViewBelowView(ScrollView, CommentLabel);
        }

        public void ProcessEditingHandler(object sender, EventArgs pArgs)
        {
            // If the text is longer than 512 characters, it is truncated. For example, pasting 600
            // characters leaves the first 512; null or shorter text is left unchanged.
            if (TextView.Value != null && TextView.Value.Length > MAX_TEXT_LENGTH)
            {
                TextView.Value = TextView.Value.Substring(0, MAX_TEXT_LENGTH);
            }
        }

        public override void OkPressed()
        {
            // The callback receives the text before base.OkPressed runs.
            _action(TextView.Value);
            base.OkPressed();
        }
    }
}
