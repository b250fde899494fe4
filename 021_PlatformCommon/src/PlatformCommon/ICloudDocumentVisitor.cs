/*
 * Visitor called with a cloud document and its source and destination file paths.
 */
using Mirilix.Framework.Doc.Interface;

namespace PlatformCommon
{
	public interface ICloudDocumentVisitor
	{
		void Visit(ACloudStorageDocument pDocument, string pSrcFile, string pDestFile);
	}
}
