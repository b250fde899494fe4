// Stand-in for Apple's AppKit (Xamarin.Mac): NSApplication.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// The application. Main loads the main nib that Info.plist names (NSMainNibFile), which creates the delegate
	/// and the main menu, runs the delegate's launch, then reads standard input a line at a time on the main
	/// thread's run loop: "menu" prints the main menu's titles, "File > Open…" chooses that item, "quit" or the end
	/// of input terminates.
	/// </summary>
	public class NSApplication : NSResponder
	{
		static NSApplication s_shared;

		readonly Stack<ModalSession> m_modal = new Stack<ModalSession>();
		volatile bool m_terminated;

		public NSApplication() { }

		protected internal NSApplication(IntPtr handle) : base(handle) { }

		public static bool CheckForIllegalCrossThreadCalls { get; set; } = true;

		public static NSApplication SharedApplication
		{
			get
			{
				if (s_shared == null)
					Interlocked.CompareExchange(ref s_shared, new NSApplication(), null);
				return s_shared;
			}
		}

		/// <summary>Makes the calling thread the main thread and lets nibs reach the application.</summary>
		public static void Init()
		{
			MainLoop.ClaimMainThread();
			NibLoader.Application = () => SharedApplication;
			NibLoader.SetMainMenu = menu => SharedApplication.MainMenu = menu as NSMenu;
		}

		public static void Main(string[] args)
		{
			Init();
			var app = SharedApplication;
			var nib = NSBundle.MainBundle.ObjectForInfoDictionary("NSMainNibFile")?.ToString();
			if (nib == null)
				Console.Error.WriteLine("Info.plist names no main nib (NSMainNibFile); there is no main menu.");
			else if (!NSBundle.MainBundle.LoadNibNamed(nib, app, out _))
				Console.Error.WriteLine("The main nib \"" + nib + "\" could not be loaded.");
			if (app.Delegate == null)
				Console.Error.WriteLine("No application delegate: the class registered as \"AppDelegate\" is not in the build. Menu commands are still read.");
			app.m_arguments = args ?? new string[0];
			app.Run();
		}

		string[] m_arguments = new string[0];

		public NSApplicationDelegate Delegate { get; set; }

		public NSMenu MainMenu { get; set; }

		public NSWindow KeyWindow => NSWindow.CurrentKeyWindow;

		public NSWindow MainWindow => NSWindow.CurrentMainWindow;

		public NSWindow ModalWindow => m_modal.Count > 0 ? m_modal.Peek().Window : null;

		public bool Active { get; private set; }

		public bool Running { get; private set; }

		public bool IsHidden { get; private set; }

		// Launch and the command loop

		public void Run()
		{
			Init();
			Running = true;
			Notify(d => d.WillFinishLaunching(Note("NSApplicationWillFinishLaunchingNotification")), "WillFinishLaunching");
			AddEditMenuSystemItems();
			Notify(d => d.DidFinishLaunching(Note("NSApplicationDidFinishLaunchingNotification")), "DidFinishLaunching");
			ActivateIgnoringOtherApps(true);
			var files = m_arguments.Where(a => !a.StartsWith("-", StringComparison.Ordinal) && System.IO.File.Exists(a)).Select(System.IO.Path.GetFullPath).ToArray();
			if (files.Length > 0)
				Notify(d => d.OpenFiles(this, files), "OpenFiles");

			var reader = new Thread(ReadCommands) { IsBackground = true, Name = "stdin commands" };
			reader.Start();
			MainLoop.Run(() => m_terminated);
			Running = false;
		}

		/// <summary>For a host that runs the delegate's DidFinishLaunching steps itself (a test): WillFinishLaunching
		/// as Run does it, then pDidFinishLaunching in place of the delegate's, then the main loop on the calling
		/// thread, reading no standard input, until the application terminates.</summary>
		public void RunLaunch(Action pDidFinishLaunching)
		{
			Init();
			m_terminated = false;
			Notify(d => d.WillFinishLaunching(Note("NSApplicationWillFinishLaunchingNotification")), "WillFinishLaunching");
			AddEditMenuSystemItems();
			pDidFinishLaunching();
			ActivateIgnoringOtherApps(true);
			MainLoop.Run(() => m_terminated);
		}

		NSNotification Note(string name) => new NSNotification(name, this, null);

		/// <summary>As the system does at launch, the main menu's Edit menu ends with its own items (dictation and the
		/// character palette) after a separator; the program counts them when it inserts items by position.</summary>
		void AddEditMenuSystemItems()
		{
			var edit = MainMenu?.ItemWithTitle("Edit")?.Submenu;
			if (edit == null || edit.ItemWithTitle("Start Dictation\u2026") != null)
				return;
			edit.AddItem(NSMenuItem.SeparatorItem);
			edit.AddItem(new NSMenuItem("Start Dictation\u2026", new Selector("startDictation:"), string.Empty));
			edit.AddItem(new NSMenuItem("Emoji & Symbols", new Selector("orderFrontCharacterPalette:"), string.Empty));
		}

		/// <summary>An exception thrown by the delegate is reported and the application goes on, as AppKit does.</summary>
		void Notify(Action<NSApplicationDelegate> call, string what)
		{
			if (Delegate == null)
				return;
			try
			{
				call(Delegate);
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("The application delegate's " + what + " failed: " + ex);
			}
		}

		readonly System.Collections.Concurrent.BlockingCollection<string> m_lines = new System.Collections.Concurrent.BlockingCollection<string>();
		static readonly System.Collections.Concurrent.ConcurrentQueue<string> s_answers = new System.Collections.Concurrent.ConcurrentQueue<string>();
		static readonly System.Collections.Concurrent.ConcurrentQueue<Action<NSWindow>> s_modalAnswers = new System.Collections.Concurrent.ConcurrentQueue<Action<NSWindow>>();

		/// <summary>Answers for the next panels and alerts, in order, as a person would give them: a panel takes a
		/// path (several, separated by ';', for a multiple choice; an empty answer cancels), an alert a button's title.
		/// For a test, which has no standard input to answer with.</summary>
		public static void QueueAnswers(params string[] pAnswers)
		{
			foreach (var answer in pAnswers)
				s_answers.Enqueue(answer ?? string.Empty);
		}

		/// <summary>What the next window run modal gets done to it once it runs (a click on its button, say), for a
		/// test.</summary>
		public static void QueueModalAnswer(Action<NSWindow> pAnswer) => s_modalAnswers.Enqueue(pAnswer);

		/// <summary>Does to the window what the next queued modal answer does, if one is queued (a panel that runs without a
		/// modal loop of its own).</summary>
		internal static void RunQueuedModalAnswer(NSWindow window)
		{
			Action<NSWindow> answer;
			if (s_modalAnswers.TryDequeue(out answer))
				answer(window);
		}

		/// <summary>Drops the answers no panel, alert or modal window took, for a test that begins afresh.</summary>
		public static void ClearQueuedAnswers()
		{
			while (s_answers.TryDequeue(out _)) { }
			while (s_modalAnswers.TryDequeue(out _)) { }
		}

		/// <summary>The next queued answer, or null when none is queued.</summary>
		internal static string TakeQueuedAnswer(string prompt)
		{
			string answer;
			if (!s_answers.TryDequeue(out answer))
				return null;
			Console.Out.WriteLine(prompt + " " + answer);
			return answer;
		}

		/// <summary>Standard input, a line at a time: each line is queued and a turn of the main loop runs it as a
		/// command, unless a modal prompt (ReadInputLine) has taken it first.</summary>
		void ReadCommands()
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				m_lines.Add(line.Trim());
				MainLoop.Post(() =>
				{
					string command;
					if (m_lines.TryTake(out command) && command.Length > 0)
						RunCommand(command);
				});
			}
			m_lines.CompleteAdding();
			MainLoop.Post(() => TerminateNow());
		}

		/// <summary>For a modal panel that needs an answer: a queued answer, else prints the prompt and takes the
		/// next line of standard input (null at the end of input, or when no command loop runs).</summary>
		internal string ReadInputLine(string prompt)
		{
			string answer = TakeQueuedAnswer(prompt);
			if (answer != null || !Running)
				return answer;
			Console.Out.WriteLine(prompt);
			try
			{
				return m_lines.Take();
			}
			catch (InvalidOperationException)
			{
				return null;
			}
		}

		/// <summary>Runs one command line: "menu", "quit", or a menu path such as "File > Open…".</summary>
		public bool RunCommand(string command)
		{
			if (command == "menu")
			{
				PrintMenu(Console.Out);
				return true;
			}
			if (command == "quit")
			{
				Terminate(this);
				return true;
			}
			var item = FindMenuItem(command);
			if (item == null)
			{
				Console.Error.WriteLine("No menu item \"" + command + "\" (\"menu\" lists them).");
				return false;
			}
			if (!Validate(item))
			{
				Console.Error.WriteLine("The menu item \"" + command + "\" is disabled.");
				return false;
			}
			try
			{
				if (Perform(item))
					return true;
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("\"" + command + "\" failed: " + ex);
				return false;
			}
			Console.Error.WriteLine("Nothing answers the menu item \"" + command + "\"" + (item.Action != null ? " (" + item.Action.Name + ")" : "") + ".");
			return false;
		}

		/// <summary>Chooses the menu item: its Activated handler runs, else its action is sent; true when something took it.</summary>
		internal bool Perform(NSMenuItem item)
		{
			if (item.HasActivated)
			{
				item.RaiseActivated();
				return true;
			}
			return item.Action != null && SendAction(item.Action, item.Target, item);
		}

		/// <summary>Finds a main-menu item by its titles, e.g. "File > Open…" ("..." matches "…", any case).</summary>
		public NSMenuItem FindMenuItem(string path) => FindMenuItem(MainMenu, path);

		/// <summary>A whole title first, then the title up to each '>' in turn with the rest in its submenu (a title may
		/// hold one, as "<New Custom>"); among the items given, else the menu's.</summary>
		internal static NSMenuItem FindMenuItem(NSMenu menu, string path, IEnumerable<NSMenuItem> items = null)
		{
			if (menu == null)
				return null;
			foreach (int end in Enumerable.Range(0, path.Length + 1).Where(i => i == path.Length || path[i] == '>').Reverse())
			{
				var found = (items ?? menu.Items).FirstOrDefault(i => !i.IsSeparatorItem && Normalize(i.ShownTitle) == Normalize(path.Substring(0, end)));
				var item = found == null || end == path.Length ? found : FindMenuItem(found.Submenu, path.Substring(end + 1));
				if (item != null)
					return item;
			}
			return null;
		}

		static string Normalize(string title) => (title ?? string.Empty).Trim().Replace("...", "…").ToLowerInvariant();

		/// <summary>Prints the main menu's titles, each submenu's items indented under its title.</summary>
		public void PrintMenu(System.IO.TextWriter output)
		{
			if (MainMenu == null)
			{
				output.WriteLine("(no main menu)");
				return;
			}
			Print(MainMenu, 0, output);
		}

		static void Print(NSMenu menu, int depth, System.IO.TextWriter output)
		{
			foreach (var item in menu.Items)
			{
				if (item.Hidden)
					continue;
				output.WriteLine(new string(' ', depth * 2) + (item.IsSeparatorItem ? "-" : item.Title) + (item.IsSeparatorItem || item.Submenu != null || SharedApplication.Validate(item) ? "" : " (disabled)"));
				if (item.Submenu != null)
					Print(item.Submenu, depth + 1, output);
			}
		}

		/// <summary>As AppKit does before an item is shown or chosen: in a menu that auto-enables its items, an item
		/// with an action is enabled when something answers the action (its target, or the first in the chain), during a
		/// modal run only the modal window or its sheet or one in their chains or one that answers worksWhenModal with
		/// YES, and then as that receiver's validateMenuItem: or validateUserInterfaceItem: says; other items keep the flag
		/// set on them.</summary>
		public bool Validate(NSMenuItem item)
		{
			if (item.Action == null || item.Menu == null || !item.Menu.AutoEnablesItems || item.HasActivated)
				return item.Enabled;
			var receiver = item.Target ?? ResponderChain().FirstOrDefault(o => o != null && Exports.Find(o.GetType(), item.Action.Name) != null);
			object answer = true;
			try
			{
				item.Enabled = receiver != null && Exports.Find(receiver.GetType(), item.Action.Name) != null
					&& (ModalWindow == null || new[] { ModalWindow, ModalWindow.AttachedSheet }.Where(w => w != null).SelectMany(WindowChain).Contains(receiver) || Exports.TryInvoke(receiver, "worksWhenModal", null, out answer) && answer is bool works && works)
					&& (!Exports.TryInvoke(receiver, "validateMenuItem:", item, out answer) && !Exports.TryInvoke(receiver, "validateUserInterfaceItem:", item, out answer) || answer is bool b && b);
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("Validating the menu item \"" + item.Title + "\" failed: " + ex.Message);
			}
			return item.Enabled;
		}

		/// <summary>Sends the action to the target, or with no target to the first in the responder chain that answers
		/// the selector.</summary>
		[Export("sendAction:to:from:")]
		public bool SendAction(Selector theAction, NSObject theTarget, NSObject sender)
		{
			object ignored;
			if (theTarget != null)
				return Exports.TryInvoke(theTarget, theAction.Name, sender, out ignored);
			return ResponderChain().Any(o => o != null && Exports.TryInvoke(o, theAction.Name, sender, out ignored));
		}

		/// <summary>Where an action with no target goes, in AppKit's order: for the key window, then the main window, its
		/// first responder and that one's next responders (a view's superviews), the window, its delegate and its
		/// controller; then the application and its delegate.</summary>
		IEnumerable<NSObject> ResponderChain()
		{
			foreach (var responder in new[] { KeyWindow, MainWindow }.Distinct().Where(w => w != null).SelectMany(WindowChain))
				yield return responder;
			yield return this;
			yield return Delegate;
		}

		/// <summary>The window's first responder and that one's next responders, the window, its delegate and its controller.</summary>
		static IEnumerable<NSObject> WindowChain(NSWindow window)
		{
			for (var responder = window.FirstResponder; responder != null && responder != window; responder = responder.NextResponder)
				yield return responder;
			yield return window;
			yield return window.Delegate;
			yield return window.WindowController;
		}

		/// <summary>A key press as AppKit dispatches it: with Command or a function key it is first a key equivalent, for the key
		/// window and then the main menu; one that neither takes goes to the key window, as does a change of the modifier
		/// keys. A mouse event goes to the window its window number names (else the key window), where the mouse then is
		/// (NSEvent.CurrentMouseLocation); a drag or move carries its move from the last mouse event, as the window server
		/// gives it (DeltaY down the screen); a press closes the transient popovers outside it. Each
		/// event goes first to the local monitors (NSEvent.Monitored), and one returning null stops it.</summary>
		public void SendEvent(NSEvent theEvent)
		{
			bool keys = theEvent.Type == NSEventType.KeyDown || theEvent.Type == NSEventType.KeyUp || theEvent.Type == NSEventType.FlagsChanged;
			var window = keys ? KeyWindow : NSWindow.WithNumber(theEvent.WindowNumber) ?? KeyWindow;
			if ((theEvent = NSEvent.Monitored(theEvent)) == null)
				return;
			if (theEvent.Type == NSEventType.KeyDown && (theEvent.ModifierFlags & (NSEventModifierMask.CommandKeyMask | NSEventModifierMask.FunctionKeyMask)) != 0
				&& (window?.PerformKeyEquivalent(theEvent) == true || MainMenu?.PerformKeyEquivalent(theEvent) == true))
				return;
			if (!keys && window != null)
			{
				var at = window.ConvertBaseToScreen(theEvent.LocationInWindow);
				if (theEvent.Type == NSEventType.LeftMouseDragged || theEvent.Type == NSEventType.MouseMoved)
				{
					theEvent.DeltaX = at.X - NSEvent.CurrentMouseLocation.X;
					theEvent.DeltaY = NSEvent.CurrentMouseLocation.Y - at.Y;
				}
				NSEvent.CurrentMouseLocation = at;
			}
			if (theEvent.Type == NSEventType.LeftMouseDown || theEvent.Type == NSEventType.RightMouseDown)
				NSPopover.PressedIn(window);
			window?.SendEvent(theEvent);
		}

		// Termination

		[Export("terminate:")]
		public void Terminate(NSObject sender)
		{
			// as AppKit does, a window running modal keeps the application from terminating, the delegate not asked
			if (m_modal.Any(s => !s.Stopped))
				return;
			var reply = NSApplicationTerminateReply.Now;
			if (Delegate != null)
			{
				try
				{
					reply = Delegate.ApplicationShouldTerminate(this);
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine("The application delegate's ApplicationShouldTerminate failed: " + ex);
				}
			}
			if (reply == NSApplicationTerminateReply.Cancel)
			{
				Console.Error.WriteLine("The application delegate cancelled termination.");
				return;
			}
			if (reply == NSApplicationTerminateReply.Now)
				TerminateNow();
		}

		/// <summary>The end of input: no dialog can be answered any more, so the delegate is only told.</summary>
		void TerminateNow()
		{
			if (m_terminated)
				return;
			Notify(d => d.WillTerminate(Note("NSApplicationWillTerminateNotification")), "WillTerminate");
			m_terminated = true;
			if (m_modal.Count > 0)
				Environment.Exit(0);
		}

		public void Stop(NSObject sender) => m_terminated = true;

		// Activation and hiding

		[Export("activateIgnoringOtherApps:")]
		public void ActivateIgnoringOtherApps(bool flag)
		{
			if (Active)
				return;
			Notify(d => d.WillBecomeActive(Note("NSApplicationWillBecomeActiveNotification")), "WillBecomeActive");
			Active = true;
			Notify(d => d.DidBecomeActive(Note("NSApplicationDidBecomeActiveNotification")), "DidBecomeActive");
		}

		[Export("hide:")]
		public void Hide(NSObject sender) => IsHidden = true;

		[Export("unhide:")]
		public void Unhide(NSObject sender) => IsHidden = false;

		[Export("unhideAllApplications:")]
		public void UnhideAllApplications(NSObject sender) => IsHidden = false;

		[Export("hideOtherApplications:")]
		public void HideOtherApplications(NSObject sender) { }

		/// <summary>Window > Bring All to Front: the shown windows come to the front, in the order they are in.</summary>
		[Export("arrangeInFront:")]
		public void ArrangeInFront(NSObject sender)
		{
			foreach (var window in NSWindow.Shown)
				window.OrderFront(sender);
		}

		public nint RequestUserAttention(NSRequestUserAttentionType requestType) => 0;

		/// <summary>AppKit's standard About panel: the application's name and its version (and build) from the bundle's
		/// Info.plist, printed.</summary>
		[Export("orderFrontStandardAboutPanel:")]
		public void OrderFrontStandardAboutPanel(NSObject sender)
		{
			Func<string, string> info = key => NSBundle.MainBundle.ObjectForInfoDictionary(key)?.ToString();
			Console.Out.WriteLine("About " + info("CFBundleName") + ": Version " + info("CFBundleShortVersionString") + " (" + info("CFBundleVersion") + ")");
		}

		// Sheets: as AppKit does, the sheet is attached to the window and shown, and it is the key window (its fields take
		// the keys typed) until it ends, when the window is key again.

		public void BeginSheet(NSWindow sheet, NSWindow docWindow)
		{
			docWindow.AttachedSheet = sheet;
			sheet.SheetParent = docWindow;
			sheet.OrderFront(this);
			sheet.MakeKeyWindow();
		}

		public void BeginSheet(NSWindow sheet, NSWindow docWindow, NSObject modalDelegate, Selector didEndSelector, IntPtr contextInfo) => BeginSheet(sheet, docWindow);

		public void EndSheet(NSWindow sheet) => EndSheet(sheet, (nint)(long)NSModalResponse.Stop);

		public void EndSheet(NSWindow sheet, nint returnCode)
		{
			var docWindow = sheet?.SheetParent;
			if (docWindow != null)
				docWindow.AttachedSheet = null;
			if (sheet != null)
				sheet.SheetParent = null;
			if (docWindow != null && sheet.IsKeyWindow)
				docWindow.MakeKeyWindow();
		}

		// Modal runs: the main thread's loop runs (and reads commands) until the modal run is stopped.

		class ModalSession
		{
			public NSWindow Window;
			public bool Stopped;
			public nint Code = (nint)(long)NSModalResponse.Stop;
		}

		/// <summary>The window becomes key while it runs modal, and the window below it again after; a queued modal
		/// answer runs once the modal loop does.</summary>
		public nint RunModalForWindow(NSWindow theWindow)
		{
			var session = new ModalSession { Window = theWindow };
			var below = KeyWindow;
			m_modal.Push(session);
			theWindow.OrderFront(this);
			theWindow.MakeKeyWindow();
			Action<NSWindow> answer;
			if (s_modalAnswers.TryDequeue(out answer))
				MainLoop.Post(() => answer(theWindow));
			try
			{
				MainLoop.Run(() => session.Stopped || m_terminated);
			}
			finally
			{
				m_modal.Pop();
				if (below != null && below != theWindow && below.IsVisible)
					below.MakeKeyWindow();
			}
			return session.Code;
		}

		public void StopModal() => StopModalWithCode((nint)(long)NSModalResponse.Stop);

		public void StopModalWithCode(nint returnCode)
		{
			if (m_modal.Count == 0)
				return;
			var session = m_modal.Peek();
			session.Code = returnCode;
			session.Stopped = true;
		}

		public NSModalSession BeginModalSession(NSWindow theWindow)
		{
			var session = new ModalSession { Window = theWindow };
			m_modal.Push(session);
			return new NSModalSession(session);
		}

		public nint RunModalSession(NSModalSession session)
		{
			MainLoop.RunPending();
			var s = (ModalSession)session.State;
			return s.Stopped ? s.Code : (nint)(long)NSModalResponse.Continue;
		}

		public void EndModalSession(NSModalSession session)
		{
			if (m_modal.Count > 0 && m_modal.Peek() == session.State)
				m_modal.Pop();
		}
	}

	public enum NSRequestUserAttentionType : ulong
	{
		CriticalRequest = 0,
		InformationalRequest = 10,
	}

	/// <summary>A modal session begun by NSApplication.BeginModalSession.</summary>
	public class NSModalSession
	{
		internal NSModalSession(object state) { State = state; }

		internal object State { get; }
	}
}
