// Stand-in for the PDF engine: IJSAppProvider, what the platform gives document JavaScript's app object (alerts, mail, views, URLs), with the types its calls carry; no script runs in the stand-in.
using System;

namespace Mirilix.PDF.JavaScript
{
	public enum AlertButtonTypeEnum { Ok, OkCancel, YesNo, YesNoCancel }

	/// <summary>An alert a script asks the app to show.</summary>
	public partial class AlertData
	{
		public string Title { get; set; }
		public string Message { get; set; }
		public AlertButtonTypeEnum ButtonType { get; set; }
	}

	/// <summary>A question a script asks the user to answer with text.</summary>
	public partial class ResponseData
	{
	}

	/// <summary>The script context a call runs in.</summary>
	public abstract partial class AJavaScriptContext
	{
	}

	/// <summary>The app object of document JavaScript.</summary>
	public partial class JSApp
	{
	}

	/// <summary>A form field as document JavaScript sees it.</summary>
	public partial class JSField
	{
		/// <summary>Set while a keystroke script runs, so focus changes wait until it ends.</summary>
		public static bool DELAY_FOCUS;
	}

	public interface IJSAppProvider
	{
		int PresentAlert (AlertData pData);
		void Beep (Int32 pType);
		Boolean ExecDialog (JSApp pApp, IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval);
		Boolean ExecuteCommand (AJavaScriptContext pContext, IntPtr cx, String pCommand);
		Boolean Mail (Boolean pUI, String pTo, String pCc, String pBcc, String pSubject, String pMsg);
		Boolean Open (AJavaScriptContext pContext, IntPtr cx, Document pRelativeDoc, String pPath, Boolean pHidden, String pDestination, ref IntPtr rval);
		Boolean PopUpMenu (IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval);
		Boolean PopupMenuEx (IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval);
		String PresentResponse (ResponseData pResponse);
		void PreviousView ();
		void NextView ();
		Boolean LaunchURL (AJavaScriptContext pContext, IntPtr cx, String pURL);
		string[] PrinterNames { get; }
		string VersionNumber { get; }
		String DefaultDialogTitle { get; }
		String Platform { get; }
	}
}

namespace Mirilix.PDF.Dependencies
{
	public abstract partial class AFactoryComponents
	{
		/// <summary>The platform's app object for document JavaScript; none unless the platform gives one.</summary>
		public virtual Mirilix.PDF.JavaScript.IJSAppProvider GetJSAppProvider () => null;
	}
}
