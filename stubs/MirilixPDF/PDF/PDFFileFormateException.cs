// Stand-in for the PDF engine: the exception for a file whose format cannot be read.
using System;

namespace Mirilix.PDF
{
	public class PDFFileFormateException : Exception
	{
		public PDFFileFormateException (string pMessage) : base (pMessage) { }
	}
}
