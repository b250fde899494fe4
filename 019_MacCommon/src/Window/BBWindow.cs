/*
 * A window that forwards modifier, key and cancel events to the application's input manager. It
 * accepts dropped files only when every dropped filename has an opener. DraggingEntered offers a
 * copy only if each file has an opener, and PerformDrag then opens each one.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using Mirilix.Foundation.Core.Features;
using Mirilix.Framework.User;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;

namespace Mac.Common.Window
{
	[Register ("BBWindow")]
	public class BBWindow : NSWindow
	{

		public BBWindow(CGRect pContentRect, NSWindowStyle pStyle, NSBackingStore pBackingStore, bool pDeferCreation) : base (pContentRect, pStyle, pBackingStore, pDeferCreation)
		{
			// Only this constructor sets a white background; the handle constructor keeps the
			// default.
			BackgroundColor = NSColor.White;
			RegisterForDragging();
		}

		public BBWindow(IntPtr pParent) : base (pParent)
		{
			RegisterForDragging();
		}

		private Dictionary<string, ADraggedFileAcceptor> DraggedFileAcceptors { get; set; }

		private void RegisterForDragging()
		{
			// File drags are the only drag type registered.
			var importData = new[] { (string)NSPasteboard.NSFilenamesType };
			RegisterForDraggedTypes(importData);
		}

		public override void FlagsChanged(NSEvent theEvent)
		{
			base.FlagsChanged(theEvent);

			Application.AApplicationMac.Core.InputManager.FlagsChanged(theEvent);
		}

		/// <summary>
		/// Key events go only to the input manager; the base class never sees them.
		/// </summary>
		public override void KeyDown(NSEvent theEvent)
		{
			Application.AApplicationMac.Core.InputManager.KeyDown(theEvent);
		}

		public override void KeyUp(NSEvent theEvent)
		{
			Application.AApplicationMac.Core.InputManager.KeyUp(theEvent);
			// Releasing any key also clears the key pan direction.
			Application.AApplicationMac.Core.InputManager.SetKeyPanDirection(PlatformCommon.AInputManager.KeyPanDirectionEnu.None);
		}

		[Export("cancelOperation:")]
		public void CancelOperation(NSObject pObject) 
		{
			Application.AApplicationMac.Core.InputManager.CancelOperation();
		}


		[Export("performDragOperation:")]
		public bool PerformDrag(NSDraggingInfo pDragInfo)
		{
			NSPasteboard oPasteboard = pDragInfo.DraggingPasteboard;
			NSArray oArray = oPasteboard.GetPropertyListForType(NSPasteboard.NSFilenamesType) as NSArray;
			NSString[] oFiles = NSArray.FromArray<NSString>(oArray);
			bool bRet = true;
			// All files are attempted even after one fails. The result is true only if every file
			// has an opener and every Open call returns Success.
			foreach (NSString oFile in oFiles)
			{
				IFileOpener oOpener;
				if (TryGetOpener(oFile, out oOpener))
				{
					bRet &= oOpener.Open(oFile) == FileOpenResult.Success;
				}
				else { 
					bRet = false;
				}
			}
			return bRet;
		}

		[Export("draggingEntered:")]
		public NSDragOperation DraggingEntered(NSDraggingInfo pInfo)  
		{
			NSPasteboard oPasteboard = pInfo.DraggingPasteboard;
			NSArray oArray = oPasteboard.GetPropertyListForType(NSPasteboard.NSFilenamesType) as NSArray;
			// A drag without a filename list is refused.
			if (oArray == null)
			{
				return NSDragOperation.None;
			}
			NSString[] oFiles = NSArray.FromArray<NSString>(oArray); 
			foreach (NSString oFile in oFiles)
			{
				IFileOpener oOpener;
				if (!TryGetOpener(oFile, out oOpener))
				{
					// One file with no opener refuses the whole drag.
					return NSDragOperation.None;
				}
			}
			return NSDragOperation.Copy;
		}

		private bool TryGetOpener(string pFilename, out IFileOpener pOpener)
		{
			// The handler is fetched again from the factory on each call. A null opener means the
			// file type is not handled.
			IFileOpenHandler oHandler = Redline.Factory.GetFileOpenHandler();
			pOpener = oHandler.GetOpener(pFilename);
			return pOpener != null;
		}
	}
}
