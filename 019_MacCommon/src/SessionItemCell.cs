/*
 * Builds table-row views for a studio sessions list. SessionItemCell turns a session view model
 * into a three-column row of icon, name and id. It passes !IsArchived to each column builder, and
 * it rebuilds its columns whenever the shared color theme changes. It stays subscribed to that
 * singleton event until it is disposed. SessionPendingCell shows one pending change to a session
 * as an icon followed by a bold status prefix and a wrapped message, laid out with Auto Layout
 * constraints created once in its constructor.
 */
using System;
using System.Linq;
using AppKit;
using ElriLio.PDF.Adapter;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using CoreGraphics;
using Foundation;
using PlatformCommon;

namespace Mac.Common
{
    public class SessionItemCell : MultiViewRow
    {
        public DockTabStudioItemSessionViewModel ViewModel { get; }

        public SessionItemCell(DockTabStudioItemSessionViewModel pSessionItem)
        {
            ViewModel = pSessionItem;
            // Subscribing before Initialize means a theme change at any later point rebuilds the
            // row; the singleton holds a reference to this cell through the handler until Dispose
            // removes it.
            DefaultColors.Singleton.ColorThemeChanged += OnColorThemeChanged;
            Initialize();
        }

        private void Initialize()
        {
            // Each column builder gets !IsArchived, so an archived session's icon, name and id are
            // all built with that flag false; a null Name or Id becomes an empty label.
            var imageView = GetCellImageView(new VectorThemedIcon(ViewModel.Icon), !ViewModel.IsArchived);
            Views = new NSView[]
            {
                imageView,
                GetCellTextView(ViewModel?.Name ?? "", !ViewModel.IsArchived),
                GetCellTextView(ViewModel?.Id ?? "", !ViewModel.IsArchived)
            };

            // Index 2 is the id label; the type check leaves alignment unchanged if the builder
            // returns some other view type.
            if (Views[2] is BBStyledTextLabel idTextLabel)
                idTextLabel.Cell.Alignment = NSTextAlignment.Right;

            ToolTip = ViewModel.ToolTip;
            // Visual-format size predicates per column: icon exactly 20 points, name at least 50,
            // id at most 100.
            Widths = new[] {"(==20)", "(>=50)", "(<=100)"};
            // Four spacing strings go with three views; the second is empty and the others use
            // visual-format spacer syntax of 2, 8 and 4 points.
            Paddings = new[] {"-2-", "", "-8-", "-4-"};
            UpdateViews();
        }

        private void OnColorThemeChanged(object sender, EventArgs e)
        {
            // Rather than patching the existing views, this creates new icon and label views and
            // reassigns tooltip, widths and paddings.
            Initialize();
        }

        private void AddAlertCount(NSView pView, string pAlertCount)
        {
            // Draws a 12 by 12 point badge inside pView, pinned 1 point in from its bottom-right
            // corner, with the count centered on the badge.
            var alertImageView = GetCellImageView(new VectorThemedIcon("Resources/Studio/studio_session_alert_circle.svg"));
            alertImageView.AddConstraint(NSLayoutConstraint.Create(alertImageView, NSLayoutAttribute.Height,
                NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1f, 12));
            alertImageView.AddConstraint(NSLayoutConstraint.Create(alertImageView, NSLayoutAttribute.Width,
                NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1f, 12));
            pView.AddSubview(alertImageView);
            pView.AddConstraint(NSLayoutConstraint.Create(alertImageView, NSLayoutAttribute.Right,
                NSLayoutRelation.Equal, pView, NSLayoutAttribute.Right, 1f, -1f));
            pView.AddConstraint(NSLayoutConstraint.Create(alertImageView, NSLayoutAttribute.Bottom,
                NSLayoutRelation.Equal, pView, NSLayoutAttribute.Bottom, 1f, -1f));

            var countLabel = new BBStyledTextLabel(pAlertCount);
            // White 8-point text on a clear background; the foreground color is copied from the
            // label's current state, so only the listed parts change.
            countLabel.SetState(new UIState
            {
                Font = () => NSFont.SystemFontOfSize(8),
                TextColor = () => NSColor.White,
                BackgroundColor = () => DefaultColors.Singleton.Clear,
                ForegroundColor = countLabel.State.ForegroundColor,
            });
            countLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            // Single-line mode with middle truncation keeps a long count on one line inside the
            // 12-point circle instead of wrapping.
            countLabel.Cell.UsesSingleLineMode = true;
            countLabel.Cell.LineBreakMode = NSLineBreakMode.TruncatingMiddle;
            countLabel.Alignment = NSTextAlignment.Center;

            alertImageView.AddSubview(countLabel);

            alertImageView.AddConstraint(NSLayoutConstraint.Create(countLabel, NSLayoutAttribute.CenterX,
                NSLayoutRelation.Equal, alertImageView,
                NSLayoutAttribute.CenterX, 1f, 0));
            alertImageView.AddConstraint(NSLayoutConstraint.Create(countLabel, NSLayoutAttribute.CenterY,
                NSLayoutRelation.Equal, alertImageView,
                NSLayoutAttribute.CenterY, 1f, 0));
        }

        #region Implementation of IDisposable

        protected override void Dispose(bool disposing)
        {
            // The theme handler is removed only on explicit disposal; the finalizer path skips
            // touching the singleton.
            if (disposing)
            {
                DefaultColors.Singleton.ColorThemeChanged -= OnColorThemeChanged;
            }
            base.Dispose(disposing);
        }

        #endregion
    }

    /// <summary>
    /// Cell contained in a studio session which shows an ongoing update to the content of a session (adding, updating or deleting markups etc)
    /// </summary>
    public class SessionPendingCell : BBViewLayerBacked
    {
        private NSImageView ImageView { get; }
        private BBStyledTextLabel NameView { get; }
        /// <summary>
        /// The label text is computed from this item only once, in the constructor, so later
        /// changes to the item do not show until GetAttributedString is applied again.
        /// </summary>
        public DisplayablePendingItem Item { get; private set; }

        public SessionPendingCell(DisplayablePendingItem pItem)
        {
            Item = pItem;

            // The image is chosen by the pending item's type and markup icon type through the
            // application core.
            ImageView = new NSImageView
            {
                Image = (AApplicationBase.Core.GetPendingImage(pItem.Type, pItem.MarkupIconType) as BBImageMac).ToNSImage(),
                TranslatesAutoresizingMaskIntoConstraints = false
            };
            AddSubview(ImageView);

            NameView = new BBStyledTextLabel("")
            {
                Editable = false,
                Bezeled = false,
                AttributedStringValue = GetAttributedString(),
                TranslatesAutoresizingMaskIntoConstraints = false
            };
            AddSubview(NameView);

            // These keys must match the names in the visual format string below, or parsing the
            // format fails.
            var queryDictionary = NSMutableDictionary.FromObjectsAndKeys(new NSView[] {ImageView, NameView},
                new NSString[] {new NSString("Image"), new NSString("Name")});

            // Horizontally: 4-point leading margin, 18-point-wide image, 4-point gap, the name
            // taking the remaining width, then a 2-point trailing margin.
            var constraints =
                NSLayoutConstraint.FromVisualFormat("|-4-[Image(==18)]-4-[Name]-2-|", NSLayoutFormatOptions.None, null,
                    queryDictionary);
            AddConstraints(constraints);

            // and then set the height to 'full'
            var heightConstraint = NSLayoutConstraint.Create(ImageView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 0, 18);
            AddConstraint(heightConstraint);

            // Unlike the image, the name label follows the cell's full height, which gives wrapped
            // text room.
            var heightConstraintName = NSLayoutConstraint.Create(NameView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 1, 0);
            AddConstraint(heightConstraintName);
        }

        /// <summary>
        /// Builds "Status:  Message" with the status, colon and two spaces in bold and the message
        /// regular, both at 11.5 points in the primary text color; for status "Adding" the first 9
        /// characters are bold.
        /// </summary>
        public NSAttributedString GetAttributedString()
        {
            var textAttributes = NSDictionary.FromObjectsAndKeys(new object[]
                {
                    DefaultColors.Singleton.DefaultPrimaryText,
                    Fonts.BBFontOfSize(11.5f)
                },
                new object[] { NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.Font });

            var boldAttributes = NSDictionary.FromObjectsAndKeys(new object[] { DefaultColors.Singleton.DefaultPrimaryText, Fonts.BBBoldFontOfSize(11.5f) }, 
                                                                                new object[] { NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.Font });
            var attributedString = new NSMutableAttributedString();

            attributedString.Append(new NSAttributedString(Item.StatusString + ":  ", boldAttributes));
            attributedString.Append(new NSAttributedString(Item.Message, textAttributes));

            // Word wrapping is applied over the whole string's range, so the bold prefix and the
            // message wrap as one paragraph.
            var paragraphStyle = new NSMutableParagraphStyle {LineBreakMode = NSLineBreakMode.ByWordWrapping};
            attributedString.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraphStyle, new NSRange(0, attributedString.Length));
            return attributedString;
        }
    }
}
