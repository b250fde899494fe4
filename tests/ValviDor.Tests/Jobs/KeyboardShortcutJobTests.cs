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
		internal static void Press(string pKey, ushort pCode, NSEventModifierMask pFlags = 0) => Launched.OnMain(() =>
		{
			var app = NSApplication.SharedApplication;
			app.SendEvent(NSEvent.KeyEvent(NSEventType.KeyDown, CGPoint.Empty, pFlags, 0, 0, null, pKey, pKey, false, pCode));
			app.SendEvent(NSEvent.KeyEvent(NSEventType.KeyUp, CGPoint.Empty, pFlags, 0, 0, null, pKey, pKey, false, pCode));
		});

		[Fact]
		public void FixedShortcutsReachSaveDeleteUndoRedoAndTurnThePageAndAnUnboundKeyDoesNothing()
		{
			Launched.Start();
			var doc = Canvas.Open(Launched.WritePdf("keys.pdf", 2));
			// Unsplit's default shortcut, as the program's shortcuts load it, is shown by the keys pressed: shift, command and 2
			Assert.Equal("⇧⌘2", Launched.OnMain(() => Launched.Core.ShortcutManager.ShortcutToFeatureMap.Single(s => s.Value == "Unsplit").Key.DisplayString));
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
			Canvas.Close(doc);
		}
	}
}
