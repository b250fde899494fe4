using static Mirilix.PDF.Documents;
using Mac.Common.Application;
using Redline = Mirilix.Framework.Redline;

namespace Mac.Common
{
    /// <summary>
    /// Accepts the drop of a particular type of file.
    /// </summary>
    public abstract class ADraggedFileAcceptor
    {
        /// <summary>
        /// The extension should include the dot, as in ".pdf".
        /// </summary>
        public ADraggedFileAcceptor(string pFileExtension)
        {
            this.FileExtension = pFileExtension;
        }

        /// <summary>
        /// File extension of file type to accept in the form ".pdf"
        /// </summary>
        public string FileExtension
        {
            get;
            private set;
        }

        /// <summary>
        /// Called when a file is dragged over the tile panel to verify that the file can be opened
        /// </summary>
        /// <param name="pFile">The path to the file</param>
        public virtual bool CanAcceptFile(string pFile)
        {
            return true;
        }

        /// <summary>
        /// Called when a file is dropped onto the tile panel to open the file.
        /// </summary>
        /// <param name="pFile">The path to the file</param>
        /// <returns>True if the file was accepted</returns>
        public abstract bool AcceptFile(string pFile);
    }

    /// <summary>
    /// Opens a dropped PDF file.
    /// </summary>
    public class PDFFileAcceptor : ADraggedFileAcceptor
    {
        public PDFFileAcceptor() : base(".pdf")
        {

        }

        /// <summary>
        /// Returns true only when the document reports a successful open; any other result counts
        /// as not accepted.
        /// </summary>
        public override bool AcceptFile(string pFile)
        {
            DocumentOpenResultEnu lResult = DocumentOpenResultEnu.None;
            Redline.Core.Documents.Open(pFile, out lResult);
            if (lResult == DocumentOpenResultEnu.Successful)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Opens a dropped BTX file
    /// </summary>
	public class BTXFileAcceptor : ADraggedFileAcceptor
    {
        public BTXFileAcceptor() : base(".btx")
        {
        }

        /// <summary>
        /// Always returns true, whatever the result of the import.
        /// </summary>
        public override bool AcceptFile(string pFile)
        {
            AApplicationMac.Core.ToolChest.ImportBTXFile(pFile);
            return true;
        }
    }

    /// <summary>
    /// Opens a dropped custom markup list XML file.
    /// </summary>
	public class XMLFileAcceptor : ADraggedFileAcceptor
    {
        public XMLFileAcceptor() : base(".xml")
        {
        }

        /// <summary>
        /// Always returns true, whatever the result of the import.
        /// </summary>
        public override bool AcceptFile(string pFile)
        {
            AApplicationMac.Core.MarkupList.ImportCustomColumnFile(pFile);
            return true;
        }
    }
}
