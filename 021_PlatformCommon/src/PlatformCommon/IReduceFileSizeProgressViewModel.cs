/*
 * Progress view model for file size reduction, with a title, a type, settable progress and
 * success, the shared data, a cancel command, change notification and a Finish method.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.PDF.PDFGraphics.Cleanse.ReduceFileSize;

namespace PlatformCommon
{
	public interface IReduceFileSizeProgressViewModel
	{	
		//Ui properties
		string Title { get; }
		string Type { get; }
		double Progress { get; set; }
		bool Success { get; set; }

		//Called from platform
		ReduceFileSizeData Data { get; }

		//Commands
		ICommand CancelPressedCommand { get; }

		event PropertyChangedEventHandler PropertyChanged;

		void Finish ();
	}
}
