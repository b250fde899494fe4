// Stand-in for the PDF engine: Documents, an open document looked up by its file's full path.
using System;
using System.Linq;

namespace Mirilix.PDF
{
	public partial class Documents
	{
		/// <summary>The open document whose full file name is exactly the path, or null.</summary>
		public Document this [string pFullFileName] => m_oDocuments.FirstOrDefault (d => string.Equals (d.FullFileName, pFullFileName, StringComparison.Ordinal));
	}
}
