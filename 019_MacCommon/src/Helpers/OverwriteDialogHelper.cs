using System;
using System.Threading.Tasks;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Types.Core.Enums;

namespace Mac.Common.Helpers
{
	/// <summary>
	/// Asks what to do with a file that already exists locally: overwrite it, keep the local file
	/// or skip it. The answer's second item is true when the user cancelled.
	/// </summary>
	public static class OverwriteDialogHelper
	{
		public static Task<Tuple<FileOverwriteEnum, bool>> ShowFileOverwriteDialog(string pFileName, bool pShowCancel)
		{
			var alert = new NSAlert();
			alert.MessageText = string.Format(Resources.XAlreadyExists, pFileName);
			alert.InformativeText = Resources.OverwriteFileMessage;
			alert.AddButton(Resources.OverwriteFileButton);
			alert.AddButton(Resources.KeepOriginalFileButton);
			alert.AddButton(Resources.StrSkip);
			if (pShowCancel)
			{
				alert.AddButton(Resources.Cancel);
			}

			// The buttons answer First, Second, Third and Fourth in the order they were added.
			var response = (long)alert.RunModal();
			Tuple<FileOverwriteEnum, bool> result;
			if (response == (long)NSAlertButtonReturn.First)
			{
				result = Tuple.Create(FileOverwriteEnum.Overwrite, false);
			}
			else if (response == (long)NSAlertButtonReturn.Second)
			{
				result = Tuple.Create(FileOverwriteEnum.Keep, false);
			}
			else if (response == (long)NSAlertButtonReturn.Third)
			{
				result = Tuple.Create(FileOverwriteEnum.Skip, false);
			}
			else
			{
				result = Tuple.Create(FileOverwriteEnum.Skip, true);
			}
			return Task.FromResult(result);
		}
	}
}
