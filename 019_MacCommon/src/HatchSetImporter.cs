/*
 * Imports hatch pattern files (.bhx), either picked in an open panel or passed as paths, by
 * copying each one into the preference folder, then reloads hatch patterns and reports the result
 * through callbacks. Import walks the paths in order. A name not yet in the folder is copied
 * directly, while a clash asks the overwrite alerter whether to replace the file or keep both
 * under a numbered name. Every helper adds the destination file name to a success or failure list
 * shared across the loop. NotifyFailure and NotifySuccess are static and have signatures matching
 * the two callbacks.
 */
using System.IO;
using AppKit;
using Mirilix.PDF.Util;
using ValviDor.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using SelleTro.Redline;
using Foundation;
using MacUIControls;
using Mac.Common.Application;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mac.Common
{
	public class HatchSetImporter : IHatchSetImporter
	{
		private readonly IAlerter _overwriteAlerter;

		public HatchSetImporter(IAlerter overwriteAlerter)
		{
			_overwriteAlerter = overwriteAlerter;
		}

		public void PromptForImport(Action success, Action<List<string>> failure)
		{
			IBBOpenPanel openPanel = BBOpenPanel.OpenPanel;
			openPanel.AllowedFileTypes = new string[]{"bhx"};
			openPanel.AllowsMultipleSelection = true;
			// Only a RunModal result of 1 with a URL list goes on to import; in every other case
			// neither callback runs.
			if (openPanel.RunModal() == 1 && openPanel.Urls != null)
			{
				Import(openPanel.Urls.Select(u => u.Path).ToList(),success, failure);
			}
		}

		public void Import(List<string> hatchsetUrls, Action success, Action<List<string>> failure)
		{
			var failedFiles = new List<string>();
			var succeededFiles = new List<string>();

			foreach (var url in hatchsetUrls)
			{
				// The destination keeps the source's file name, e.g. /a/b/x.bhx becomes x.bhx
				// inside the preference folder.
				string fileName = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, Path.GetFileName(url));
			
				if (!File.Exists(fileName))
				{
					TryCopyFile(succeededFiles, failedFiles, url, fileName);
				}
				else
				{
					// The prompt is shown once for each clashing file. If the user picks neither
					// option, that file is skipped and is listed as neither success nor failure.
					PromptForOverwrite(Path.GetFileName(url), () =>
													{
														TryReplaceFile(succeededFiles, failedFiles, url, fileName);
													},
													() =>
													{
														TrySolveCollision(succeededFiles, failedFiles, url, fileName);
													});
				}
			}

			// Patterns are reloaded even when nothing was copied.
			AApplicationMac.Core.HatchSetManager.ReloadHatchPatterns();
			// If any file failed, only failure is invoked, even when others succeeded. With no
			// successes and no failures, e.g. when every clash was skipped, neither callback runs.
			if (failedFiles.Count > 0)
			{
				failure?.Invoke(failedFiles);
			}
			else if (succeededFiles.Count>0)
			{
				success?.Invoke();
			}
		}

		private void PromptForOverwrite(string file, Action overwriteAction, Action keepbothAction)
		{
			var result = _overwriteAlerter.PresentAlertViewForFileOverwrite("Overwrite",String.Format("Hatch pattern {0} already exists, would you like to overwrite?", file));
				if (result.OverwriteOption == FileOverwriteEnum.Overwrite)
				{
					overwriteAction?.Invoke();
				}
				else if (result.OverwriteOption == FileOverwriteEnum.KeepBoth)
				{
					keepbothAction?.Invoke();
				}
		}

		public static void NotifyFailure(List<string> failedFiles)
		{
			var alert = new AlerterMac();
			alert.PresentAlertView("Failure",
								   "Failed to import the following Hatch sets:\n" + String.Join("\n", failedFiles),
								   "Ok");
		}

		public static void NotifySuccess()
		{
			var notification = new NSUserNotification();
			// Adding the current time makes the identifier differ from one import to the next.
			notification.Identifier = $"HatchsetImportSuccess {DateTime.Now}";
			notification.Title = "Success";
			notification.InformativeText = "Hatches successfully imported to Revu";
			notification.SoundName = (string)NSUserNotification.NSUserNotificationDefaultSoundName;

			NSUserNotificationCenter.DefaultUserNotificationCenter.DeliverNotification(notification);
		}

		/// <summary>
		/// Inserts a counter before the extension until a free name is found, e.g. x.bhx, then
		/// x(1).bhx, then x(2).bhx.
		/// </summary>
		private static void TrySolveCollision(List<string> successes, List<string> failures, string from, string to)
		{
			var altTo = to;
			var count = 0;
			while (File.Exists(altTo))
			{
				count++;
				altTo = String.Format("{0}({1}){2}", Path.Combine(Path.GetDirectoryName(to), Path.GetFileNameWithoutExtension(to)), count, Path.GetExtension(to));
			}
			TryCopyFile(successes, failures, from, altTo);
		}

		private static void TryReplaceFile(List<string> successes, List<string> failures, string from, string to)
		{
			// A file already in the preference folder being imported onto itself counts as a
			// success and is not deleted, since removing it first would also remove the source.
			if (String.Equals(Path.GetFullPath(from), Path.GetFullPath(to)))
			{
				successes.Add(Path.GetFileName(to));
				return;
			}
			if (NSFileManager.DefaultManager.FileExists(to))
			{
				NSError error;
				// If removal fails, no copy is tried and the file is listed as failed.
				if (!NSFileManager.DefaultManager.Remove(to, out error))
				{
					PDFUtil.Report.Err(error.ToString());
					failures.Add(Path.GetFileName(to));
					return;
				}	
			}
			TryCopyFile(successes, failures, from, to);
		}

		/// <summary>
		/// Records the destination name, not the source path, so copies renamed after a clash
		/// appear under their new name.
		/// </summary>
		private static void TryCopyFile(List<string> successes, List<string> failures, string from, string to)
		{
			if (!CopyFile(from, to))
			{
				failures.Add(Path.GetFileName(to));
			}
			else
			{
				successes.Add(Path.GetFileName(to));
			}
		}

		private static bool CopyFile(string from, string to)
		{
			NSError error;
			if (!NSFileManager.DefaultManager.Copy(from, to, out error))
			{
				PDFUtil.Report.Err(error.ToString());
				return false;
			}
			return true;
		}
	}
}
