// Stand-in for the PDF engine: the interfaces the platform implements for the engine (page renderer, path resolver, attachment previewer).
using System;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;

namespace Mirilix.PDF.Dependencies
{
	/// <summary>Draws a page for the engine.</summary>
	public interface IPageRenderer
	{
		bool DrawPage (APDFGraphics g, Page pPage, BBRectangleF pRect, int pProgressID, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDimPage);
		bool DrawPage (APDFGraphics g, Page pPage, BBRectangleF pRect, int pProgressID, int pRotation, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDimPage);
		bool DrawPage (APDFGraphics g, Page pPage, BBRectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawAnnotations, bool pOverrideDrawPopups, bool pDrawTextSelection);
		bool DrawPage (APDFGraphics g, Page pPage, BBRectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawPage, bool pDrawAnnotations, bool pOverrideDrawPopups, bool pDrawTextSelection, DrawParams pDrawParams);
	}

	/// <summary>The paths a document's links are relative to.</summary>
	public interface IDocumentPaths
	{
		string BaseFileName { get; }
	}

	/// <summary>Turns link paths between relative and full and opens them, for the platform's file system.</summary>
	public interface IPDFPathResolver
	{
		string GetRelativePathForAction (IDocumentPaths pDocument, string pTargetPath, ref bool pIsURI);
		string GetFullPathForGoToRFullFileName (IDocumentPaths pDocument, string pTargetPath);
		string GetFullPathForEditRelative (IDocumentPaths pDocument, string pTargetPath, ref bool pIsURI, out bool pIsRelative);
		string GetFullPathForUpdateFileSpec (IDocumentPaths pDocument, ref bool pIsURI);
		string GetURIForStamp (Document pDocument, string pPath);
		string ResolveActionDestinationPath (Page pSourcePage, string pSourceFileName, bool pRelativeRequested, string pTargetFileName, out bool pIsRelative, out bool pSupportsGoToR);
		string GetRelatedHyperlinkPath (Document pDocument);
		string GetRelativePath (string pPathFrom, string pPath);
		string GetFullPath (string pPathFrom, string pPath);
		bool IsRelative (string pFileName);
		bool ComparePaths (string pPath1, string pPath2);
		bool IsStampPath (string pFileName);
		bool IsSummaryTemplatePath (string pFileName);
		bool LaunchPath (Document pDocument, string pTarget, string pParameters, bool pIsOpenAction, out Documents.DocumentOpenResultEnu pOpenResult);
		bool LaunchURI (Document pDocument, string pDMSPath, string pURI);
		string ReplaceSlashes (string pString);
	}

	/// <summary>Shows a file attachment's contents.</summary>
	public partial interface IFileAttachmentPreviewer : IDisposable
	{
		bool IsVideo (FileAttachment pFileAttachment);
	}
}

namespace Mirilix.PDF
{
	public partial class Document : Mirilix.PDF.Dependencies.IDocumentPaths
	{
	}
}
