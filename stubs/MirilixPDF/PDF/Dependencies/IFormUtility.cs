// Stand-in for the PDF engine: IFormUtility and IOpenFile, the platform's message boxes and file picker that form actions call back.
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GUI;

namespace Mirilix.PDF.Dependencies
{
	public interface IFormUtility
	{
		IOpenFile GetOpenFile ();
		BBDialogResult MessageBox (string pText, string pMessage, BBMessageBoxButtons pButtons, BBMessageBoxIcon pIcon);
		BBDialogResult MessageBox (string pText);
		void DoEvents ();
		BBSize ScreenDPI { get; }
	}

	public interface IOpenFile
	{
		BBDialogResult ShowDialog ();
		string Filter { get; set; }
		string FileName { get; set; }
		BBRectangleF Rectangle { get; set; }
		HandlerString Completion { get; set; }
	}

	public abstract partial class AFactoryComponents
	{
		/// <summary>The platform's form utility; the engine has none of its own.</summary>
		public virtual IFormUtility GetFormUtility () => null;

		/// <summary>The platform's report factory; the engine has none of its own.</summary>
		public virtual Mirilix.PDF.Util.Report.IReportFactory GetReportFactory () => null;
	}
}
