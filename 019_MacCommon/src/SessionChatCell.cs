/*
 * Builds one chat row: the message index, an icon, and an attributed text with the sender's name
 * in bold followed by the wrapped message. All views and constraints are created once in the
 * constructor, and the text comes from the chat passed in at that time, so later changes to the
 * chat are not shown. The width of the number column is measured from its own content.
 */
using System;
using AppKit;
using ElriLio.UIControls;
using Mirilix.Studio.Client.SDK.Sessions;
using CoreGraphics;
using Foundation;

namespace Mac.Common
{
	public class SessionChatCell : BBViewLayerBacked
	{
		public const int NON_TEXT_BUFFER = 48;

		public StudioSessionChat Chat {get; private set;}
		public NSImageView ImageView {get; private set;}
		public BBStyledTextLabel NameView {get; private set;}
		public BBStyledTextLabel NumberLabel {get; private set;}

		#region constructor
		public SessionChatCell (StudioSessionChat pChat, NSImage pIcon)
		{
			Chat = pChat;

			ImageView = new NSImageView () {
				Image = pIcon,
                TranslatesAutoresizingMaskIntoConstraints = false
			};
			AddSubview (ImageView);

			NameView = new BBStyledTextLabel ("") {
				Editable = false,
				BackgroundColor = NSColor.Clear,
				Bezeled = false,
				AttributedStringValue = GetAttributedString(),
				TranslatesAutoresizingMaskIntoConstraints = false
			};

			AddSubview (NameView);
			
			NumberLabel = new BBStyledTextLabel (Chat.Index.ToString ()) {
				TranslatesAutoresizingMaskIntoConstraints = false
			};

			AddSubview (NumberLabel);
			
			//--CONSTRAINTS--//

			var nsDict = NSMutableDictionary.FromObjectsAndKeys (new NSObject[] { ImageView, NameView, NumberLabel }, 
				new NSString[] { new NSString ("Image"), new NSString ("Name"), new NSString ("Number") });

			// Determine the width for the Number label based on the size of the [non-wrapping] label.
			// Will be AT LEAST 24pt wide.
			var intrinsicSize = NumberLabel.SizeThatFits (new CGSize (nfloat.PositiveInfinity, nfloat.PositiveInfinity));
			// Content wider than 24 points gets 2 extra points: a measured width of 30 gives 32,
			// while a measured width of 20 gives the minimum of 24.
			var numLabelWidth = intrinsicSize.Width > nfloat.Parse ("24") ? intrinsicSize.Width + nfloat.Parse ("2") : nfloat.Parse ("24");

			AddConstraints (NSLayoutConstraint.FromVisualFormat (string.Format ("|-2-[Number(=={0})][Image(==18)]-4-[Name]-2-|", numLabelWidth), (NSLayoutFormatOptions)0,
				null, nsDict));

			// With a multiplier of 0 and a constant of 20, the image is a fixed 20 points high
			// whatever the row height, and the format string fixes its width at 18.
			AddConstraint (NSLayoutConstraint.Create (ImageView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 0, 20));

			// The name text spans the full row height, while the number below is pinned only to
			// the top, so it stays at the first line of a multi-line message.
			AddConstraint (NSLayoutConstraint.Create (NameView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 1, 0));

			AddConstraint (NSLayoutConstraint.Create (NumberLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 0));
		}
		#endregion

		/// <summary>
		/// The name is bold and the message regular, both at 11.5 points in the primary text color,
		/// with two spaces after the colon.
		/// </summary>
		public NSAttributedString GetAttributedString ()
		{
			// Un-bold the message. The "Name" is bolded below.
			var textAttrib = NSDictionary.FromObjectsAndKeys (
				new object[] {DefaultColors.Singleton.DefaultPrimaryText, Fonts.BBFontOfSize(11.5f)},
				new object[] {NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.Font} );

			var boldedAttrib = NSDictionary.FromObjectsAndKeys (
				new object[] { DefaultColors.Singleton.DefaultPrimaryText, Fonts.BBBoldFontOfSize(11.5f) },
				new object[] { NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.Font} );

			var attribString = new NSMutableAttributedString ();
			attribString.Append (new NSAttributedString (Chat.Name + ":  ", boldedAttrib));
			attribString.Append (new NSAttributedString (Chat.Message, textAttrib));

			var pStyle = new NSMutableParagraphStyle() { LineBreakMode = NSLineBreakMode.ByWordWrapping };
			// The word-wrapping paragraph style covers the whole string, from 0 to its full
			// length.
			attribString.AddAttribute (NSStringAttributeKey.ParagraphStyle, pStyle, new NSRange (0,attribString.Length));

			return attribString;
		}
	}
}
