/*
 * Resolves and converts file paths for PDF link actions, stamps and launches. Relative paths come
 * from URI arithmetic against the document's BaseFileName. Full-path and relativity checks go to
 * IOUtilities. Launching hands targets to the hyperlink launcher or to the container's URL
 * launcher. Several members pass their input back unchanged or return fixed results.
 */
using System;

namespace PlatformCommon
{
    public class ApplePathResolver : Mirilix.PDF.Dependencies.IPDFPathResolver
    {
        public ApplePathResolver()
        { }

        private string GetRelativePath(string pPath, Mirilix.PDF.Dependencies.IDocumentPaths pDoc)
        {
            Uri tRelativeURI = null;
            try
            {
                Uri tFullURI = new Uri(pDoc.BaseFileName);
                Uri tRef = new Uri(pPath);

                tRelativeURI = tFullURI.MakeRelativeUri(tRef);
            }
            catch (Exception exc)
            {
                Mirilix.PDF.Util.PDFUtil.Report.Err(exc);
                return pPath;
            }

            return Mirilix.PDF.Util.WebUtil.BBUrlDecode(tRelativeURI.OriginalString);
        }

        public string GetRelativePathForAction(Mirilix.PDF.Dependencies.IDocumentPaths pDocument, string pTargetPath, ref bool pIsURI)
        {
            // pIsURI is neither read nor changed.
            return GetRelativePath(pTargetPath, pDocument);
        }

        public string GetFullPathForGoToRFullFileName(Mirilix.PDF.Dependencies.IDocumentPaths pDocument, string pTargetPath)
        {
            // The target is resolved against the folder containing BaseFileName, not against the
            // file itself.
            return GetFullPath(System.IO.Path.GetDirectoryName(pDocument.BaseFileName), pTargetPath);
        }

        public string GetFullPathForEditRelative(Mirilix.PDF.Dependencies.IDocumentPaths pDocument, string pTargetPath, ref bool pIsURI, out bool pIsRelative)
        {
            throw new NotImplementedException();
        }

        public string GetFullPathForUpdateFileSpec(Mirilix.PDF.Dependencies.IDocumentPaths pDocument, ref bool pIsURI)
        {
            // Returns BaseFileName whatever pIsURI holds.
            return pDocument.BaseFileName;
        }

        public string GetURIForStamp(Mirilix.PDF.Document pDocument, string pPath)
        {
            return pPath;
        }

        public string ResolveActionDestinationPath(Mirilix.PDF.Page pSourcePage, string pSourceFileName, bool pRelativeRequested, string pTargetFileName, out bool pIsRelative, out bool pSupportsGoToR)
        {
            throw new NotImplementedException();
        }

        public string GetRelatedHyperlinkPath(Mirilix.PDF.Document pDocument)
        {
            throw new NotImplementedException();
        }

        public string GetRelativePath(string pPathFrom, string pPath)
        {
            return SelleTro.IO.IOUtilities.GetRelativePath(pPathFrom, pPath).FullName;
        }

        public string GetFullPath(string pPathFrom, string pPath)
        {
            return SelleTro.IO.IOUtilities.GetFullPath(pPathFrom, pPath);
        }

        public bool IsRelative(string pFileName)
        {
            return SelleTro.IO.IOUtilities.IsRelative(pFileName);
        }

        public bool ComparePaths(string pPath1, string pPath2)
        {
            throw new NotImplementedException();
        }

        public bool IsStampPath(string pFileName)
        {
            if (pFileName == null)
            {
                // A null name counts as not a stamp path instead of throwing.
                return false;
            }
            // A culture-aware, case-sensitive prefix test against the stamp folder string.
            return pFileName.StartsWith(PlatformCommon.Stamp.StampUtil.GetStampFolder(), StringComparison.CurrentCulture);
        }

        public bool IsSummaryTemplatePath(string pFileName)
        {
            return false;
        }

        public bool LaunchPath(Mirilix.PDF.Document pDocument, string pTarget, string pParameters, bool pIsOpenAction, out Mirilix.PDF.Documents.DocumentOpenResultEnu pOpenResult)
        {
            // Success is set before launching, and true is returned without checking what
            // OpenAndActivateDocument did. pParameters and pIsOpenAction are not used.
            pOpenResult = Mirilix.PDF.Documents.DocumentOpenResultEnu.Success;
            HyperlinkLauncher.OpenAndActivateDocument(pDocument, pTarget, null, Mirilix.Framework.Redline.Core.Container, Mirilix.Framework.Redline.Factory.GetExternalFileOpener());
            return true;
        }

        public bool LaunchURI(Mirilix.PDF.Document pDocument, string pDMSPath, string pURI)
        {
            // pDocument and pDMSPath are not used; only pURI reaches the container.
            Mirilix.Framework.Redline.Core.Container.LaunchURL(pURI);
            return true;
        }

        public string ReplaceSlashes(string pString)
        {
            // For example, a\b\c becomes a/b/c.
            return pString.Replace("\\", "/");
        }
    }
}
