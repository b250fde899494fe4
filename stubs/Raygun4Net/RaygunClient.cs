// Stand-in for Mindscape.Raygun4Net (the Raygun crash reporter): RaygunClient.
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Mindscape.Raygun4Net
{
	/// <summary>
	/// Reports unhandled exceptions. Nothing is sent anywhere: the report (the exception and the custom data
	/// the SendingMessage handlers add) is appended to the crash log beside the program's logs
	/// (~/Library/Logs/&lt;program&gt;/CrashReports.log) and echoed to standard error.
	/// </summary>
	public class RaygunClient
	{
		public RaygunClient(string apiKey)
		{
			ApiKey = apiKey;
		}

		public string ApiKey { get; }

		public static RaygunClient Current { get; private set; }

		public event EventHandler<RaygunSendingMessageEventArgs> SendingMessage;

		/// <summary>Reports every unhandled exception from now on.</summary>
		public static void Attach(string apiKey)
		{
			Current = new RaygunClient(apiKey);
			AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
			{
				if (e.ExceptionObject is Exception ex)
					Current.Send(ex);
			};
		}

		public static string CrashLogPath
		{
			get
			{
				string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify);
				string program = Path.GetFileNameWithoutExtension(Environment.ProcessPath ?? "program");
				return Path.Combine(home, "Library", "Logs", program, "CrashReports.log");
			}
		}

		public void Send(Exception exception)
		{
			var message = new RaygunMessage(exception);
			var args = new RaygunSendingMessageEventArgs(message);
			try
			{
				SendingMessage?.Invoke(this, args);
			}
			catch (Exception handlerError)
			{
				// The report is still written: a failing handler must not lose the crash it reports.
				Console.Error.WriteLine("A SendingMessage handler failed: " + handlerError.Message);
			}
			if (args.Cancel)
				return;

			var report = new StringBuilder();
			report.AppendLine("Crash report " + message.OccurredOn.ToString("u") + ": " + exception);
			if (message.Details.UserCustomData != null)
				foreach (DictionaryEntry entry in message.Details.UserCustomData)
					report.AppendLine(entry.Key + ": " + entry.Value);
			Console.Error.WriteLine("Crash report written to " + CrashLogPath);
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(CrashLogPath));
				File.AppendAllText(CrashLogPath, report.ToString());
			}
			catch (IOException ex)
			{
				Console.Error.WriteLine("The crash report could not be written: " + ex.Message);
			}
			catch (UnauthorizedAccessException ex)
			{
				Console.Error.WriteLine("The crash report could not be written: " + ex.Message);
			}
		}
	}
}
