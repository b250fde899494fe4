// Stand-in for the PDF engine: AImageStream, reading the rows of a decoded image stream.
using System.IO;

namespace Mirilix.PDF.PDFTypes.Filters
{
	public abstract partial class AImageStream
	{
		/// <summary>Fills the buffer with the next row; a stream that ends early leaves the rest zero.</summary>
		public static int ReadImageLine (Stream pStream, byte[] pBuffer)
		{
			int total = 0;
			while (total < pBuffer.Length) {
				int n = pStream.Read (pBuffer, total, pBuffer.Length - total);
				if (n <= 0)
					break;
				total += n;
			}
			for (int i = total; i < pBuffer.Length; i++)
				pBuffer [i] = 0;
			return total;
		}
	}
}
