using System;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using ValviDor.Tests.Launch;

namespace ValviDor.Tests.Jobs
{
	/// <summary>The user's hand on the active document's page (call on the main thread): clicks and drags at PDF points.</summary>
	static class Canvas
	{
		public static void Run(string pFeature) => Launched.Core.FeatureManager[pFeature].Execute(null, EventArgs.Empty);

		/// <summary>Opens the files, the active page at the zoom the program opens it with.</summary>
		public static Document Open(params string[] pPaths) => Launched.Open(pPaths);

		static BBPointF Screen(float x, float y) => Launched.Core.ActiveDocumentContext.DocumentCanvas.PDFToScreen(new BBPointF(x, y));

		public static void Click(float x, float y, int pClicks = 1)
		{
			var s = Screen(x, y);
			Launched.Core.InputManager.MouseDown(new BBMouseEventArgs(BBMouseButtons.Left, pClicks, (int)s.X, (int)s.Y, 0));
			Launched.Core.InputManager.MouseUp(s, pClicks);
		}

		/// <summary>A right-click, sent to the canvas's window as AppKit sends it (its context menu takes a queued pick).</summary>
		public static void RightClick(float x, float y)
		{
			var view = ((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).DocumentCanvasView;
			var s = Screen(x, y);
			AppKit.NSApplication.SharedApplication.SendEvent(AppKit.NSEvent.MouseEvent(AppKit.NSEventType.RightMouseDown,
				view.ConvertPointToView(new CoreGraphics.CGPoint(s.X, s.Y), null), 0, 0, view.Window.WindowNumber, null, 0, 1, 1));
		}

		/// <summary>A press at the page point, dragged pBy screen points to the right and pUp up and released, sent to the canvas's
		/// window as AppKit sends it (KeyboardShortcutJobTests.DragAt, with the modifier keys pFlags held); gives the page point it is released at.</summary>
		public static BBPointF DragAt(float x, float y, float pBy, float pUp = 0, AppKit.NSEventModifierMask pFlags = 0)
		{
			var view = ((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).DocumentCanvasView;
			var s = Screen(x, y);
			var from = view.ConvertPointToView(new CoreGraphics.CGPoint(s.X, s.Y), null);
			KeyboardShortcutJobTests.DragAt(view.Window, from, pBy, pUp, pFlags);
			var to = view.ConvertPointFromView(new CoreGraphics.CGPoint(from.X + pBy, from.Y + pUp), null);
			return Launched.Core.ActiveDocumentContext.DocumentCanvas.ScreenToPDF(new BBPointF((float)to.X, (float)to.Y));
		}

		/// <summary>A click at the page point, sent to the canvas's window as AppKit sends it (KeyboardShortcutJobTests.ClickAt).</summary>
		public static void ClickAt(float x, float y)
		{
			var view = ((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).DocumentCanvasView;
			var s = Screen(x, y);
			KeyboardShortcutJobTests.ClickAt(view.Window, view.ConvertPointToView(new CoreGraphics.CGPoint(s.X, s.Y), null));
		}

		/// <summary>A click sent to the canvas's view, as AppKit sends it (the view becomes its window's first responder).</summary>
		public static void ClickView(float x, float y)
		{
			var view = ((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).DocumentCanvasView;
			var s = Screen(x, y);
			var click = AppKit.NSEvent.MouseEvent(AppKit.NSEventType.LeftMouseDown, view.ConvertPointToView(new CoreGraphics.CGPoint(s.X, s.Y), null), 0, 0, view.Window.WindowNumber, null, 0, 1, 1);
			view.MouseDown(click);
			view.MouseUp(click);
		}

		/// <summary>The mouse moved to the point, no button down, sent to the canvas's window as AppKit sends it.</summary>
		public static void Move(float x, float y)
		{
			var view = ((global::Mac.Common.Windows.View.DocumentCanvas)Launched.Core.ActiveDocumentContext.DocumentCanvas).DocumentCanvasView;
			var s = Screen(x, y);
			AppKit.NSApplication.SharedApplication.SendEvent(AppKit.NSEvent.MouseEvent(AppKit.NSEventType.MouseMoved,
				view.ConvertPointToView(new CoreGraphics.CGPoint(s.X, s.Y), null), 0, 0, view.Window.WindowNumber, null, 0, 0, 0));
		}

		/// <summary>The mouse is at whole screen points and the canvas places the page where it centres it: a click
		/// lands within a screen point of the PDF point aimed at.</summary>
		public static bool Near(BBPointF pPoint, float x, float y)
		{
			BBPointF a = Screen(pPoint.X, pPoint.Y), b = Screen(x, y);
			return Math.Abs(a.X - b.X) <= 1 && Math.Abs(a.Y - b.Y) <= 1;
		}

		public static void Drag(float x, float y, float x2, float y2)
		{
			var s = Screen(x, y);
			var s2 = Screen(x2, y2);
			Launched.Core.InputManager.MouseDown(new BBMouseEventArgs(BBMouseButtons.Left, 1, (int)s.X, (int)s.Y, 0));
			Launched.Core.InputManager.Drag(s2, 1);
			Launched.Core.InputManager.MouseUp(s2, 1);
		}

		/// <summary>Closes the documents as File > Close does, unsaved.</summary>
		public static void Close(params Document[] pDocuments)
		{
			foreach (var doc in pDocuments)
			{
				Launched.OnMain(() => { doc.IsDirty = false; Launched.Core.ActivateDocument(doc); });
				Launched.Menu("File > Close");
				Xunit.Assert.DoesNotContain(doc, Launched.OnMain(() => Mirilix.Framework.Redline.Core.Documents.ToList()));
			}
		}
	}
}
