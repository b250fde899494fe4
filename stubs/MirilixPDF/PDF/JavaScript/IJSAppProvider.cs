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

namespace Mirilix.PDF.JavaScript
{
	using System.Collections.Generic;

	/// <summary>A script property's getter or setter.</summary>
	public delegate bool JSPropertyOp (IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp);

	/// <summary>A script method.</summary>
	public delegate bool JSNative (IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval);

	/// <summary>What the platform adds to a script object: its properties and methods.</summary>
	public interface IJSExtender
	{
		void BuildProperties ();
		void BuildMethods ();
	}

	/// <summary>An object document scripts see, with the properties and methods built on it.</summary>
	public abstract partial class JSObject
	{
		public enum JSErrorEnum { NOT_ALLOWED, TOO_MANY_ARGUMENTS }

		readonly Dictionary<string, (JSPropertyOp Get, JSPropertyOp Set)> m_oProperties = new Dictionary<string, (JSPropertyOp, JSPropertyOp)> ();
		readonly Dictionary<string, JSNative> m_oMethods = new Dictionary<string, JSNative> ();

		public void BuildProperty (JSPropertyOp pGetter, JSPropertyOp pSetter, string pName, int pFlags) => m_oProperties [pName] = (pGetter, pSetter);
		public void BuildMethod (JSNative pMethod, string pName, int pArgCount) => m_oMethods [pName] = pMethod;

		/// <summary>The arguments given, by the names of the parameters in their order.</summary>
		public Dictionary<string, IntPtr> ProcessOptionalParameters (IntPtr cx, uint argc, IntPtr[] argv, string[] pNames)
		{
			var d = new Dictionary<string, IntPtr> ();
			for (int i = 0; i < argc && i < (argv?.Length ?? 0) && i < pNames.Length; i++)
				d [pNames [i]] = argv [i];
			return d;
		}

		/// <summary>Reports the error to the script; the call fails.</summary>
		public static bool ThrowError (IntPtr cx, JSErrorEnum pError) => false;
	}

	/// <summary>The doc object of a document's scripts.</summary>
	public partial class JSDoc : JSObject
	{
		public JSDoc (Document pDocument) { Document = pDocument; }
		public Document Document { get; }
	}

	/// <summary>Values passed between scripts and the host. With no script engine, a value is the number it holds.</summary>
	public static partial class JavaScriptEngine
	{
		public static void SetIntRVal (IntPtr cx, int pValue, ref IntPtr vp) => vp = new IntPtr (pValue);
		public static int JSVAL_TO_INT (IntPtr vp) => (int) vp.ToInt64 ();
		public static bool JSVAL_TO_BOOLEAN (IntPtr vp) => vp != IntPtr.Zero;
		/// <summary>No script strings exist without an engine: there is nothing to convert.</summary>
		public static IntPtr JS_ValueToString (IntPtr cx, IntPtr vp) => IntPtr.Zero;
		public static string JS_GetStringBytes (IntPtr cx, IntPtr pString) => null;
	}
}
