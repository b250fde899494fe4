/*
 * Collects small static helpers for the Mac UI: a vertical background gradient, case-insensitive
 * path comparison, a counter for view IDs, a preset label and a status icon for project documents.
 * The only shared state is the view ID counter, which a lock object created in the static
 * constructor guards.
 */
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using PDF = Mirilix.PDF;
using static Mirilix.PDF.Documents;
using Mirilix.PDF.Remote;
using Foundation;
using Mac.Common.Application;
using AppKit;
using System;
using System.IO;
using CoreGraphics;

namespace Mac.Common.Util
{
	public static class CommonUtilities
	{
		private static int s_iUniqueViewID;

		private static object s_oSyncRoot;

		static CommonUtilities()
		{
			s_oSyncRoot = new object();
		}

		public static CGColor GetCGColor(NSColor pColor)
		{
			return pColor.CGColor;
		}

		public static void DrawViewGradient(CGContext pContext, CGRect pRect)
		{
			// creating the "gradient" background
			var colorspace = CGColorSpace.CreateDeviceRGB();
			// There are two color stops, at the start and the end. The eight components give one
			// RGBA color per stop.
			var locations = new nfloat[2] { 0, 1 };
			var components = new nfloat[8] { 0.26666668f, 0.26666668f, 0.26666668f, 1, 0.13333334f, 0.13333334f, 0.13333334f, 1 };
			var gradient = new CGGradient(colorspace, components, locations);
			var gradientTopPoint = new CGPoint(pRect.X, pRect.Y);
			var gradientBottomPoint = new CGPoint(pRect.X, pRect.Height);

			pContext.DrawLinearGradient(gradient, gradientTopPoint, gradientBottomPoint, CGGradientDrawingOptions.DrawsBeforeStartLocation);
		}

		public static bool ComparePaths(string pPath1, string pPath2)
		{
			// Path.Combine adds a separator only when one is missing, so appending a dummy segment
			// makes a trailing separator irrelevant. For example, "/Docs/" and "/docs" both become
			// "/docs/x". A null path throws from ToLower.
			var one = Path.Combine(pPath1.ToLower(), "x");
			var two = Path.Combine(pPath2.ToLower(), "x");
			return one == two;
		}

		public static int GetUniqueViewID()
		{
			var iReturn = 0;

			lock (s_oSyncRoot)
			{
				// The post-increment happens under the lock, so the first call returns 0, the next
				// returns 1, and no two threads get the same value.
				iReturn = s_iUniqueViewID++;
			}

			return iReturn;
		}

		public static NSTextField GetLabel()
		{
			// DrawsBackground is false, so the dark grey background color shows only if a caller
			// turns drawing on.
			NSTextField label = new NSTextField()
			{
				TranslatesAutoresizingMaskIntoConstraints = false,
				DrawsBackground = false,
				Editable = false,
				Bezeled = false,
				Selectable = false,
				BackgroundColor = Constants.DARK_GREY,
				TextColor = NSColor.White
			};

			return label;
		}

		public static NSImage GetProjectDocumentStatusIcon(PDF.Document pDocument)
		{
			// Non-project documents get no icon. Otherwise the first matching state wins, in this
			// order: revision, conflict, rogue edit, editable, locked.
			if(!(pDocument.DMSDocument is ProjectDocumentSource)) { return null; }

			var projDocSource = pDocument.DMSDocument as ProjectDocumentSource;
			NSImage statusIcon = null;

			if (projDocSource.IsRevisionDocument)
			{
				statusIcon = ImageUtilities.GetImage(ResourcesMac.RevisionHistoryIcon);
			}
			else if (projDocSource.IsInConflict)
			{
				statusIcon = ImageUtilities.GetImage(ResourcesMac.ConflictIcon);
			}
			else if (projDocSource.IsRogueEdit)
			{
				statusIcon = ImageUtilities.GetImage(ResourcesMac.RogueEditIcon);
			}
			else if (projDocSource.CanEdit(false))
			{
				statusIcon = ImageUtilities.GetImage(ResourcesMac.CheckedFileIcon);
			}
			else
			{
				statusIcon = ImageUtilities.GetImage(ResourcesMac.LockedFileIcon);
			}

			return statusIcon;
		}

	}
}
