/*
 * Provides an AppKit view with the two constructors native loading needs: one wraps an existing
 * native handle, and one is exported as initWithCoder: for unarchiving.
 */
using System;
using Mirilix.Core.Utilities;
using CoreGraphics;
using Foundation;
using ImageIO;

using AppKit;
using Mirilix.Studio.Client.SDK;
using Mirilix.Types;

namespace Mac.Common
{

	public class CompareDocumentsView : NSView
	{
		
        public CompareDocumentsView(IntPtr handle) : base (handle)
        {

		}

        [Export ("initWithCoder:")]
        public CompareDocumentsView(NSCoder coder) : base(coder)
        {

        }

		public override void AwakeFromNib ()
        {
			base.AwakeFromNib ();
		}
		
	}
}
