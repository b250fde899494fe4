using System.Linq;
using AppKit;
using CoreGraphics;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Jobs
{
	/// <summary>The fixed keyboard shortcuts, pressed in the launched program's key window.</summary>
	[Collection("Launched")]
	public class KeyboardShortcutJobTests
	{
		internal static void Press(string pKey, ushort pCode, NSEventModifierMask pFlags = 0) => Launched.OnMain(() => Send(pKey, pCode, pFlags));

		/// <summary>The key pressed and released, sent as AppKit sends them, on the main thread.</summary>
		internal static void Send(string pKey, ushort pCode, NSEventModifierMask pFlags)
		{
			var app = NSApplication.SharedApplication;
			// the flag a Mac keyboard puts on a function key (its character from U+F700 on: the arrows, Home, End, Page Up and Down, forward Delete, F1…)
			if (pKey.Length == 1 && pKey[0] >= '\uF700')
				pFlags |= NSEventModifierMask.FunctionKeyMask;
			app.SendEvent(NSEvent.KeyEvent(NSEventType.KeyDown, CGPoint.Empty, pFlags, 0, 0, null, pKey, pKey, false, pCode));
			app.SendEvent(NSEvent.KeyEvent(NSEventType.KeyUp, CGPoint.Empty, pFlags, 0, 0, null, pKey, pKey, false, pCode));
		}

		/// <summary>Clicks the command bar's Save button pX(button) points right of its left edge, as the bar lays it out.</summary>
		static void ClickSave(System.Func<global::Mac.Common.GUI.Toolbars.ButtonSplit, float> pX) => Launched.OnMain(() =>
		{
			var bar = (global::Mac.Common.GUI.Bar.ButtonBar)Launched.Core.BarManager.ButtonBar;
			var save = bar.ActiveGroup.OfType<global::Mac.Common.GUI.Toolbars.ButtonSplit>().Single(b => b.Key == "Document.Save");
			var at = bar.BarView.ConvertPointToView(new CGPoint(bar.GetButtonBounds(save).X + pX(save), 20), null);
			bar.BarView.MouseDown(NSEvent.MouseEvent(NSEventType.LeftMouseDown, at, 0, 0, bar.BarView.Window.WindowNumber, null, 0, 1, 1));
			bar.BarView.MouseUp(NSEvent.MouseEvent(NSEventType.LeftMouseUp, at, 0, 0, bar.BarView.Window.WindowNumber, null, 0, 1, 1));
		});

		/// <summary>Types the text, key by key, into the key window (on the main thread); '\b' is Backspace.</summary>
		internal static void Type(string pText)
		{
			foreach (char c in pText)
				Send(c == '\b' ? "\u007f" : c.ToString(), (ushort)(c == '\b' ? 51 : c == '\r' ? 36 : 0), 0);
		}

		/// <summary>A left click at the point of the window (in its coordinates): the mouse down and up, sent as AppKit
		/// sends them (NSApplication.SendEvent), on the main thread.</summary>
		internal static void ClickAt(NSWindow pWindow, CGPoint pInWindow)
		{
			foreach (var type in new[] { NSEventType.LeftMouseDown, NSEventType.LeftMouseUp })
				NSApplication.SharedApplication.SendEvent(NSEvent.MouseEvent(type, pInWindow, 0, 0, pWindow.WindowNumber, null, 0, 1, 1));
		}

		/// <summary>A left drag from the point of the window (in its coordinates) pBy points to the right (negative: left)
		/// and pUp points up (negative: down): the mouse down, four dragged events and up, sent as AppKit sends them
		/// (NSApplication.SendEvent), with the modifier keys pFlags held.</summary>
		internal static void DragAt(NSWindow pWindow, CGPoint pFrom, float pBy, float pUp = 0, NSEventModifierMask pFlags = 0)
		{
			var app = NSApplication.SharedApplication;
			app.SendEvent(NSEvent.MouseEvent(NSEventType.LeftMouseDown, pFrom, pFlags, 0, pWindow.WindowNumber, null, 0, 1, 1));
			for (int i = 1; i <= 4; i++)
				app.SendEvent(NSEvent.MouseEvent(NSEventType.LeftMouseDragged, new CGPoint(pFrom.X + pBy * i / 4, pFrom.Y + pUp * i / 4), pFlags, 0, pWindow.WindowNumber, null, 0, 1, 1));
			app.SendEvent(NSEvent.MouseEvent(NSEventType.LeftMouseUp, new CGPoint(pFrom.X + pBy, pFrom.Y + pUp), pFlags, 0, pWindow.WindowNumber, null, 0, 1, 1));
		}

		/// <summary>The mouse wheel turned pLines lines (negative: towards the user) and pSideways lines (negative: to the
		/// right) with the pointer at the point of the window, as the window server sends it: a Quartz scroll wheel event at
		/// that place of the screen (its origin at the top left), sent as AppKit sends it (NSApplication.SendEvent), on the
		/// main thread.</summary>
		internal static void ScrollAt(NSWindow pWindow, CGPoint pInWindow, int pLines, int pSideways = 0)
		{
			var at = pWindow.ConvertBaseToScreen(pInWindow);
			using (var wheel = new CGEvent(null, CGScrollEventUnit.Line, pLines, pSideways) { Location = new CGPoint(at.X, NSScreen.MainScreen.Frame.Height - at.Y) })
				NSApplication.SharedApplication.SendEvent(NSEvent.EventWithCGEvent(wheel.Handle));
		}

		/// <summary>The wheel turned (ScrollAt) in the middle of the clip view that the view is in, down and sideways, until
		/// the rectangle (in the view's coordinates) is in the middle of it, as far as the document goes; its window is
		/// brought to the front first (the wheel turns what is seen under the pointer, and after a relaunch in this process
		/// the program's window may be behind the one before).</summary>
		internal static void WheelTo(NSView pView, CGRect pRect)
		{
			var clip = pView.Superview;
			while (!(clip is NSClipView))
				clip = clip.Superview;
			clip.Window.OrderFront(null);
			var r = pView.ConvertRectToView(pRect, clip);
			var b = clip.Bounds;
			int down = (int)System.Math.Round((r.GetMidY() - b.GetMidY()) / 10);
			ScrollAt(clip.Window, clip.ConvertPointToView(new CGPoint(b.GetMidX(), b.GetMidY()), null), ((NSClipView)clip).DocumentView.IsFlipped ? -down : down,
				-(int)System.Math.Round((r.GetMidX() - b.GetMidX()) / 10));
		}

		/// <summary>A left click in the middle of the view, in its window (ClickAt).</summary>
		internal static void ClickIn(NSView pView) =>
			ClickAt(pView.Window, pView.ConvertPointToView(new CGPoint(pView.Bounds.Width / 2, pView.Bounds.Height / 2), null));

		/// <summary>A click on the view (a point within it), as AppKit sends it.</summary>
		internal static void Click(NSView pView) =>
			pView.MouseDown(NSEvent.MouseEvent(NSEventType.LeftMouseDown, pView.ConvertPointToView(new CGPoint(5, 5), null), 0, 0, pView.Window.WindowNumber, null, 0, 1, 1));

		[Fact]
		public void FixedShortcutsReachSaveDeleteUndoRedoAndTurnThePageAndAnUnboundKeyDoesNothing()
		{
			Launched.Start();
			var doc = Canvas.Open(Launched.WritePdf("keys.pdf", 2));
			// The Unsplit buttons of the navigation bar and of the command bar's Window tab show their default shortcut by the keys pressed: shift, command and 2
			Assert.EndsWith(" (⇧⌘2)", Launched.OnMain(() => BookmarkJobTests.Find<global::Mac.Common.ToolStrip.ToolStripButton>(NSApplication.SharedApplication.MainWindow.ContentView, b => b.ButtonFeature?.Key == "Unsplit").ToolTip));
			Assert.EndsWith(" (⇧⌘2)", Launched.OnMain(() =>
			{
				var bar = (global::Mac.Common.GUI.Bar.ButtonBar)Launched.Core.BarManager.ButtonBar;
				bar.Groups.Cast<global::Mac.Common.GUI.Bar.ButtonGroup>().Single(g => g.Key == "Window").MouseUp(new NSEvent());
				var hover = Enumerable.Range(0, 1000).Select(x => new CGPoint(x, 20)).First(p => bar.GetButtonFromPoint((float)p.X, (float)p.Y)?.Key == "Unsplit");
				return bar.BarView.StringForTooltip(bar.BarView, null, hover, System.IntPtr.Zero).ToString();
			}));
			Launched.OnMain(() => { Canvas.Run("Markup.Rectangle"); Canvas.Drag(100, 100, 220, 200); });
			var square = Assert.Single(doc.Pages[0].Annotations);

			Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActiveAnnotation = square);
			Press("\u007f", 51);
			Assert.Empty(doc.Pages[0].Annotations);
			Press("z", 6, NSEventModifierMask.CommandKeyMask);
			Assert.Single(doc.Pages[0].Annotations);
			Press("Z", 6, NSEventModifierMask.ShiftKeyMask | NSEventModifierMask.CommandKeyMask);
			Assert.Empty(doc.Pages[0].Annotations);

			// Cmd-S runs Save of the document the delete changed, which first asks for the licence: its key files are not here, so nothing is saved
			Assert.Contains("LicenseMac.Key", Assert.ThrowsAny<System.Exception>(() => Press("s", 1, NSEventModifierMask.CommandKeyMask)).ToString());
			Assert.True(doc.IsDirty);
			// the command bar's Save button: a click on the arrow it paints shows its menu, where Publish As > Flattened asks
			// for the licence first; a click on its image runs Save, which asks for it as Cmd-S does
			NSApplication.QueueAnswers(Mirilix.Apple.Resources.Resources.StrPublish + " > " + Mirilix.Apple.Resources.Resources.StrFeatureFlattenAs);
			Assert.Matches(@"LicenseMac\.Key[\s\S]*PublishAsFlattenedFeature", Assert.ThrowsAny<System.Exception>(() => ClickSave(b => b.ImageSize.Width + 7)).ToString());
			Assert.Matches(@"LicenseMac\.Key[\s\S]*SaveDocumentFeature", Assert.ThrowsAny<System.Exception>(() => ClickSave(b => b.ImageSize.Width / 2)).ToString());

			// Page Down turns to the next page in the single page layout a file opens in, Page Up back, End to the last
			Press("\uF72D", 121);
			Assert.Equal(1, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex));
			Press("\uF72C", 116);
			Assert.Equal(0, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex));
			Press("\uF72B", 119);
			Assert.Equal(1, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex));

			Press("k", 40, NSEventModifierMask.CommandKeyMask);
			Press("k", 40);
			Assert.Empty(doc.Pages[0].Annotations);
			Assert.Equal(1, Launched.OnMain(() => Launched.Core.ActiveDocumentContext.ActivePageIndex));

			// the app menu's keys: Cmd-H hides the program, Cmd-, opens Preferences
			Press("h", 4, NSEventModifierMask.CommandKeyMask);
			Assert.True(NSApplication.SharedApplication.IsHidden);
			Launched.OnMain(() => NSApplication.SharedApplication.Unhide(null));
			// Cmd-, while the Flatten dialog of Document > Flatten runs modal does nothing (no Preferences over it), nor while
			// Preferences runs; Cmd-Q there does nothing either: no save prompt (the answer queued for the next one's), and the
			// program runs on
			NSWindow prefs = null, flatten = null;
			bool asked = false, quit = false;
			NSApplication.QueueModalAnswer(w => { flatten = w; Send(",", 43, NSEventModifierMask.CommandKeyMask); ((global::Mac.Common.FlattenDialog)w).CancelPressed(); });
			Assert.True(Launched.Menu("Document > Flatten"));
			Assert.IsType<global::Mac.Common.FlattenDialog>(flatten);
			NSApplication.QueueModalAnswer(w => { prefs = w; Send(",", 43, NSEventModifierMask.CommandKeyMask); Send("q", 12, NSEventModifierMask.CommandKeyMask); w.Close(); });
			NSApplication.QueueModalAnswer(w => { asked = true; ((global::Mac.Common.SaveChangesDialog)w).CancelPressed(); });
			Press(",", 43, NSEventModifierMask.CommandKeyMask);
			Assert.IsType<global::Mac.Common.PreferencesDialog>(prefs);
			Assert.False(asked);
			// Cmd-Q asks to save the changed document: Cancel keeps it open, Don't Save quits
			Press("q", 12, NSEventModifierMask.CommandKeyMask);
			Assert.True(asked && Launched.OnMain(() => doc.IsDirty && Mirilix.Framework.Redline.Core.Documents.Contains(doc)));
			Launched.OnMain(() => Mirilix.Framework.Redline.Core.OnApplicationTerminate += () => quit = true);
			NSApplication.QueueModalAnswer(w => ((global::Mac.Common.SaveChangesDialog)w).NoPressed());
			Launched.Quit(() => Send("q", 12, NSEventModifierMask.CommandKeyMask));
			Assert.True(quit);
		}
	}
}
