using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using AppKit;
using ElriLio.Registration;
using ElriLio.Utilities;
using Foundation;
using Mac.Common;
using Mac.Common.Application;
using ValviDor.Mac;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValviDor.Tests.Launch
{
	/// <summary>The tests that run the launched program share it, one at a time.</summary>
	[CollectionDefinition("Launched")]
	public class LaunchedCollection { }

	/// <summary>
	/// The program as its start joins it: MainMenu.xib creates the "AppDelegate", WillFinishLaunching runs, then
	/// DidFinishLaunching's steps (the factories, MainWindowController(new RevuFactory()), SetTheme,
	/// LaunchMainWindow, RunFirstLaunchWelcome), on a main thread of its own that then runs the main loop. The
	/// licence check's answer is the test's own: it is given after the main window is built and before the Help
	/// menu asks for it. The user's home folder is a fresh one, so the first launch is a new user's.
	/// </summary>
	public static class Launched
	{
		static readonly object s_lock = new object();
		static Thread s_main;
		static readonly AutoResetEvent s_launch = new AutoResetEvent(false);
		static ManualResetEventSlim s_ready;
		static Exception s_error;
		static bool s_running;
		static bool s_registered = true;

		public static readonly string Home = Path.Combine(Path.GetTempPath(), "valvidor-home-" + Guid.NewGuid().ToString("N"));

		/// <summary>Files the tests write, under the fresh home folder.</summary>
		public static string Files => Directory.CreateDirectory(Path.Combine(Home, "Files")).FullName;

		public static AppDelegateBase Delegate { get; private set; }

		/// <summary>The file names of the documents open right after the first launch.</summary>
		public static string[] OpenedAtFirstLaunch { get; private set; }

		public static AApplicationMac Core => AApplicationMac.Core;

		/// <summary>Launches the program unless it runs already; pRegistered is the licence answer.</summary>
		public static void Start(bool pRegistered = true)
		{
			lock (s_lock)
			{
				// a test begins with no answer an earlier test queued and nothing took
				if (s_running)
				{
					NSApplication.ClearQueuedAnswers();
					return;
				}
				s_registered = pRegistered;
				if (s_main == null)
				{
					Directory.CreateDirectory(Home);
					Environment.SetEnvironmentVariable("HOME", Home);
					// the folder where LocalApplicationData lives must exist, else .NET gives an empty path
					Directory.CreateDirectory(Path.Combine(Home, ".local", "share"));
					// as a Mac user's home has its Documents folder
					Directory.CreateDirectory(Path.Combine(Home, "Documents"));
					// as Program.cs does before NSApplication.Main
					NSObject version;
					NSBundle.MainBundle.InfoDictionary.TryGetValue(new NSString("CFBundleVersion"), out version);
					MainClass.StartTelemetry(version);
					// the first launch shows the licence agreement: accepted as a click would
					NSApplication.QueueModalAnswer(w => ((global::Mac.Common.AgreementDialog)w).AcceptAgreement());
					s_main = new Thread(MainThread) { IsBackground = true, Name = "main" };
					s_main.Start();
				}
				s_ready = new ManualResetEventSlim(false);
				s_error = null;
				s_launch.Set();
				if (!s_ready.Wait(TimeSpan.FromMinutes(2)))
					throw new TimeoutException("the launch did not finish");
				if (s_error != null)
					throw new Exception("the launch failed", s_error);
				s_running = true;
			}
		}

		static void MainThread()
		{
			while (true)
			{
				s_launch.WaitOne();
				var app = NSApplication.SharedApplication;
				try
				{
					NSApplication.Init();
					var nib = NSBundle.MainBundle.ObjectForInfoDictionary("NSMainNibFile")?.ToString();
					if (!NSBundle.MainBundle.LoadNibNamed(nib, app, out _))
						throw new Exception("the main nib was not loaded");
					Delegate = (AppDelegateBase)app.Delegate;
				}
				catch (Exception ex)
				{
					s_error = ex;
					s_ready.Set();
					continue;
				}
				app.RunLaunch(() =>
				{
					try
					{
						DidFinishLaunching();
					}
					catch (Exception ex)
					{
						s_error = ex;
					}
					s_ready.Set();
				});
			}
		}

		/// <summary>AppDelegateBase.DidFinishLaunching, step by step, with the licence answer given before the
		/// main window is launched.</summary>
		static void DidFinishLaunching()
		{
			NSUserDefaults.StandardUserDefaults.SetBool(false, "NSFullScreenMenuItemEverywhere");
			FactoryRegistrationMac.Create(true);
			FactoryUtilitiesMac.Create(true);
			MacFrameworkFactory.Create();
			var controller = new MainWindowController((RevuFactory)Call("GetAppFactory"));
			typeof(AppDelegateBase).GetField("mainWindowController", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Delegate, controller);
			Call("SetTheme");
			typeof(AApplicationMac).GetField("_isRegistered", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(AApplicationMac.Core, (bool?)s_registered);
			Delegate.LaunchMainWindow();
			Call("RunFirstLaunchWelcome");
			if (OpenedAtFirstLaunch == null)
				OpenedAtFirstLaunch = Mirilix.Framework.Redline.Core.Documents.Select(d => Path.GetFileName(d.FullFileName)).ToArray();
		}

		static object Call(string pName) =>
			typeof(AppDelegateBase).GetMethod(pName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Delegate, null);

		/// <summary>Runs pWork on the main thread and gives back its result; then lets the main loop run what the
		/// work posted.</summary>
		public static T OnMain<T>(Func<T> pWork)
		{
			T result = default(T);
			Exception error = null;
			using (var done = new ManualResetEventSlim(false))
			{
				NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
				{
					try { result = pWork(); }
					catch (Exception ex) { error = ex; }
					finally { done.Set(); }
				});
				if (!done.Wait(TimeSpan.FromMinutes(2)))
					throw new TimeoutException("the main thread did not answer");
			}
			if (error != null)
				throw new Exception("on the main thread: " + error.Message, error);
			Settle();
			return result;
		}

		public static void OnMain(Action pWork) => OnMain<object>(() => { pWork(); return null; });

		/// <summary>Waits until the work posted to the main loop so far has run.</summary>
		public static void Settle()
		{
			for (int i = 0; i < 3; i++)
			{
				using (var done = new ManualResetEventSlim(false))
				{
					NSApplication.SharedApplication.BeginInvokeOnMainThread(() => done.Set());
					done.Wait(TimeSpan.FromMinutes(1));
				}
			}
		}

		/// <summary>Opens files as the Finder does (the delegate's OpenFiles); gives back the active document.</summary>
		public static Mirilix.PDF.Document Open(params string[] pPaths)
		{
			OnMain(() => Delegate.OpenFiles(NSApplication.SharedApplication, pPaths.Select(Path.GetFullPath).ToArray()));
			return OnMain(() => Core.ActiveDocument);
		}

		/// <summary>Chooses a main-menu item by its titles, e.g. "File > Close"; false when it is missing or disabled
		/// or nothing answers it.</summary>
		public static bool Menu(string pPath) => OnMain(() => NSApplication.SharedApplication.RunCommand(pPath));

		/// <summary>What the program prints on standard output (where the stand-ins tell what they are asked to open)
		/// while pWork runs.</summary>
		public static string Printed(Action pWork)
		{
			var printed = new StringWriter();
			var standard = Console.Out;
			Console.SetOut(printed);
			try { pWork(); }
			finally { Console.SetOut(standard); }
			return printed.ToString();
		}

		/// <summary>What the program prints on standard error (where the main loop tells of an exception it caught, from any
		/// thread) while pWork runs.</summary>
		public static string PrintedOnError(Action pWork)
		{
			var printed = new StringWriter();
			var standard = Console.Error;
			Console.SetError(TextWriter.Synchronized(printed));
			try { pWork(); }
			finally { Console.SetError(standard); }
			return printed.ToString();
		}

		/// <summary>Quits as File > Quit does (or as pQuit, run on the main thread, does); the next Start launches the
		/// program again, in the same home folder.</summary>
		public static void Quit(Action pQuit = null)
		{
			lock (s_lock)
			{
				if (!s_running)
					return;
				using (var done = new ManualResetEventSlim(false))
				{
					NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
					{
						try
						{
							(pQuit ?? (() => NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication)))();
							// the terminate shut the recovery files; a relaunch in this process starts them
							// afresh as a new process would (its launch keeps a recovery manager it finds)
							Core.Undo.ResetRecoveryManager();
						}
						finally { done.Set(); }
					});
					done.Wait(TimeSpan.FromMinutes(2));
				}
				s_running = false;
			}
		}

		/// <summary>Writes a small PDF of our own: one page per size given (width, height, rotation).</summary>
		public static string WritePdf(string pName, params (int Width, int Height, int Rotate)[] pPages) =>
			WriteTextPdf(pName, pPages.Select(p => (p.Width, p.Height, p.Rotate, (string[])null)).ToArray());

		/// <summary>A PDF of our own whose pages hold real content: each given line of text is shown in Helvetica 24
		/// from the top left down (BT /F1 24 Tf x y Td (line) Tj ET, 30 points apart, from 72, height - 100), and a page
		/// with text also strokes a box (36 36 144 72 re S) below it. A page with no lines has no content.</summary>
		public static string WriteTextPdf(string pName, params (int Width, int Height, int Rotate, string[] Lines)[] pPages)
		{
			var objects = new List<string> { null, null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" };
			var kids = new List<string>();
			foreach (var page in pPages)
			{
				string content = "";
				if (page.Lines != null)
				{
					var stream = new StringBuilder("1 w 36 36 144 72 re S\n");
					for (int i = 0; i < page.Lines.Length; i++)
						stream.Append("BT /F1 24 Tf 72 ").Append(page.Height - 100 - 30 * i).Append(" Td (")
							.Append(page.Lines[i].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj ET\n");
					objects.Add("<< /Length " + stream.Length + " >>\nstream\n" + stream + "endstream");
					content = " /Contents " + objects.Count + " 0 R /Resources << /Font << /F1 3 0 R >> >>";
				}
				kids.Add((objects.Count + 1) + " 0 R");
				objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + page.Width + " " + page.Height + "] /Rotate " + page.Rotate + content + " >>");
			}
			objects[0] = "<< /Type /Catalog /Pages 2 0 R >>";
			objects[1] = "<< /Type /Pages /Kids [" + string.Join(" ", kids) + "] /Count " + pPages.Length + " >>";
			var pdf = new StringBuilder("%PDF-1.4\n");
			var offsets = new List<int>();
			for (int i = 0; i < objects.Count; i++)
			{
				offsets.Add(pdf.Length);
				pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
			}
			int xref = pdf.Length;
			pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
			foreach (int offset in offsets)
				pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
			pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
			string path = Path.Combine(Files, pName);
			File.WriteAllText(path, pdf.ToString(), Encoding.ASCII);
			return path;
		}

		/// <summary>A letter-size plan of 3 pages and 7 lines of text, the second page turned 90: 'plan' is on pages 1 and 3.</summary>
		public static string WritePlanPdf(string pName) => WriteTextPdf(pName,
			(612, 792, 0, new[] { "Check the plan dimensions", "Wall thickness 200 mm", "Door opening 900 mm" }),
			(612, 792, 90, new[] { "Window schedule", "Roof slope 30 degrees" }),
			(612, 792, 0, new[] { "Revised plan issued", "Sign off by the architect" }));

		/// <summary>The text strings a PDF file's content streams show (Tj, and each string of TJ), in file order; Flate-compressed
		/// streams are inflated.</summary>
		public static List<string> ShownText(string pPath)
		{
			var text = new List<string>();
			foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(Encoding.Latin1.GetString(File.ReadAllBytes(pPath)),
				@"\bobj\b(.*?)\bstream\r?\n(.*?)\r?\nendstream", System.Text.RegularExpressions.RegexOptions.Singleline))
			{
				string data = m.Groups[2].Value;
				if (m.Groups[1].Value.Contains("/FlateDecode"))
					using (var z = new System.IO.Compression.ZLibStream(new MemoryStream(Encoding.Latin1.GetBytes(data)), System.IO.Compression.CompressionMode.Decompress))
					using (var read = new StreamReader(z, Encoding.Latin1))
						data = read.ReadToEnd();
				foreach (System.Text.RegularExpressions.Match t in System.Text.RegularExpressions.Regex.Matches(data, @"\(((?:\\.|[^\\)])*)\)\s*(?=Tj|[^\[]*\]\s*TJ)"))
					text.Add(System.Text.RegularExpressions.Regex.Replace(t.Groups[1].Value, @"\\(.)", "$1"));
			}
			return text;
		}

		/// <summary>A PDF of pCount letter-size pages.</summary>
		public static string WritePdf(string pName, int pCount) =>
			WritePdf(pName, Enumerable.Repeat((612, 792, 0), pCount).ToArray());
	}
}
