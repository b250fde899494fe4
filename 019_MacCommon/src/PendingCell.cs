/*
 * Builds one row view for a pending server-state item. The row holds an icon chosen from the
 * item's type and markup icon type, followed by a word-wrapping label. The label shows the status
 * in bold grey, then a colon, then the message in white. Constraints set in the constructor fix
 * the layout. GetAttributedString builds the label text once, from the item's StatusString and
 * Message at that moment.
 */
using System;
using AppKit;
using Foundation;

using Mirilix.PDF;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using ElriLio.PDF.Adapter;
using MacUIControls;
using PlatformCommon;

namespace Mac.Common
{

    public class PendingCell : NSView
    {
        public PendingCell(DisplayablePendingItem pItem)
        {
            Item = pItem;

            ImageView = new NSImageView ();
            // Expects the shared core to return a BBImageMac for this platform; ToNSImage converts
            // it to the NSImage the image view needs.
            BBImageMac pIcon = (PlatformCommon.AApplicationBase.Core.GetPendingImage(pItem.Type, pItem.MarkupIconType) as BBImageMac);
            ImageView.Image = pIcon.ToNSImage ();
			ImageView.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview (ImageView);

			NameView = new BBLabel (String.Empty);
			NameView.Editable = false;
            NameView.BackgroundColor = NSColor.Clear;
			NameView.Bezeled = false;
			NameView.AttributedStringValue = GetAttributedString();
            NameView.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview (NameView);

			// Maps the names used in the visual format string to the two subviews; the names must
			// match the format text exactly.
			NSMutableDictionary pDictionary = NSMutableDictionary.FromObjectsAndKeys (
				new NSView[] { ImageView, NameView }, 
				new NSString[] { (NSString)"Image", (NSString)"Name"  });

			// Horizontal chain: a 4-point margin, the icon fixed at 18 wide, a 4-point gap, then
			// the label stretching to 2 points from the right edge.
			NSLayoutConstraint[] pConstraints = NSLayoutConstraint.FromVisualFormat ("|-4-[Image(==18)]-4-[Name]-2-|", 0, null, pDictionary);
            AddConstraints (pConstraints);

            // Multiplier 0 with constant 18 makes the icon a constant 18 points tall, whatever the
            // cell's height.
            NSLayoutConstraint pHeightConstraint = NSLayoutConstraint.Create(ImageView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 0, 18);
            AddConstraint(pHeightConstraint);

            // Multiplier 1 with constant 0 makes the label exactly as tall as the cell; for
            // example, 20 points in PendingPanel's 20-point rows.
            NSLayoutConstraint pNameHeightConstraint = NSLayoutConstraint.Create(NameView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 1, 0);
            AddConstraint(pNameHeightConstraint);
            
        }

        #region Public Properties
        public NSImageView ImageView { get; private set; }

        public BBLabel NameView { get; private set; }

        public DisplayablePendingItem Item { get; private set; }
        #endregion

        public NSAttributedString GetAttributedString()
        {
            // For example, status "Uploading" and message "plan.pdf" combine into "Uploading:
            // plan.pdf", with two spaces after the colon.
            string pStatusString = Item.StatusString +
                ":  ";
            string pMessage = Item.Message;

            NSDictionary pMessageAttributes = NSDictionary.FromObjectsAndKeys (
                new NSObject[]{ NSColor.White, NSFont.SystemFontOfSize(11.5f) }, 
                new NSObject[]{ NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.Font }
                );

            NSDictionary pStatusAttributes = NSDictionary.FromObjectsAndKeys (
                new NSObject[]{ NSColor.Gray, NSFont.BoldSystemFontOfSize(11.5f) }, 
                new NSObject[]{ NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.Font }
            );

            NSAttributedString pStatus = new NSAttributedString (pStatusString, pStatusAttributes);
            NSAttributedString pAttributedMessage = new NSAttributedString (pMessage, pMessageAttributes);

            NSMutableAttributedString pAll = new NSMutableAttributedString ();
            pAll.Append (pStatus);
            pAll.Append (pAttributedMessage);

            NSMutableParagraphStyle pStyle = new NSMutableParagraphStyle ();
            pStyle.LineBreakMode = NSLineBreakMode.ByWordWrapping;
            // The range runs from 0 to the full combined length, so word wrapping covers both the
            // status and the message parts.
            pAll.AddAttribute (NSStringAttributeKey.ParagraphStyle, pStyle, new NSRange (0, pAll.Length));

            return pAll;
        }

    }

}
