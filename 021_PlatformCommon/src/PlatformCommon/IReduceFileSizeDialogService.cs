/*
 * Dialog service for file size reduction, with present and dismiss pairs for the analyze, options,
 * reduction and results dialogs, each taking the shared ReduceFileSizeData. Save-as has no dismiss
 * method and reports through a completion taking a native-sized integer and a string, and the
 * analyze dialog returns a boolean.
 */
using System;
using Mirilix.PDF.PDFGraphics.Cleanse.ReduceFileSize;

namespace PlatformCommon
{
	public interface IReduceFileSizeDialogService
	{
		bool PresentAnalyzeDialog (ReduceFileSizeData pData);
		void DismissAnalyzeDialog ();
		void PresentOptionsDialog (ReduceFileSizeData pData);
		void DismissOptionsDialog ();
		void PresentSaveAsDialog (ReduceFileSizeData pData, Action<nint, string> pCompletion);
		void PresentReductionDialog (ReduceFileSizeData pData);
		void DismissReductionDialog ();
		void PresentResultsDialog (ReduceFileSizeData pData);
		void DismissResultsDialog ();
	}
}
