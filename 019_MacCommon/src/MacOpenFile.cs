/*
 * Runs a modal open panel limited to the extensions listed in Filter and, on success, stores the
 * chosen path in FileName.
 */
using System;

using Foundation;
using AppKit;

using MacUIControls;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GUI;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;

namespace Mac.Common
{
	public class MacOpenFile : IOpenFile
	{
        public MacOpenFile()
        {

        }

		#region IOpenFile implementation
		public BBDialogResult ShowDialog()
		{
			IBBOpenPanel openPanel = BBOpenPanel.OpenPanel;
            // Filter must be set before ShowDialog. For "*.pdf;*.txt", splitting on "*." gives
            // "pdf;" and "txt", and the loop removes semicolons to leave pdf and txt.
            string[] types = Filter.Split( new string[] { "*." },  StringSplitOptions.RemoveEmptyEntries );

            for( int i = 0; i < types.Length; i++ ) {
                types[i] = types[i].Replace( ";", string.Empty );
            }

            openPanel.AllowedFileTypes = types;

			nint nResult = openPanel.RunModal();

			// nResult equal to 1 is NSOKButton
			if (openPanel.Url != null && nResult == 1) {
				FileName = openPanel.Url.Path;
				return BBDialogResult.OK;
			}

			// Returned when the user cancels or no URL was chosen; FileName is left unchanged.
			return BBDialogResult.Cancel;
		}

		public string Filter {
			set;
			get;
		}

		public string FileName {
			set;
			get;
		}

		/// <summary>
		/// Rectangle and Completion are only stored; ShowDialog reads neither.
		/// </summary>
		public BBRectangleF Rectangle {
			set;
			get;
		}

		public HandlerString Completion {
			set;
			get;
		}
		#endregion
	}
}
