/*
 * Opens the target of a document hyperlink once the container's markup-mode check runs its
 * callback. The link is unescaped and tried in order: first as a mailto link, which sends an email
 * with the current document attached. Next comes an absolute URI that is not an existing file,
 * which may switch the studio server before a chosen handler opens it. Anything else is treated as
 * a path relative to the current document's local folder and opened externally, through the
 * project view model, locally, or through the container's cloud opening. Any failure shows an
 * error alert naming the link and reports the exception.
 */
namespace PlatformCommon
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Threading.Tasks;
	using AppKit;
	using Mirilix.Apple.Resources;
	using Mirilix.Core.Application;
	using Mirilix.Core.Application.ViewModels.Studio;
	using Mirilix.Core.Utilities;
	using Mirilix.PDF;
	using Mirilix.PDF.Actions;
	using Mirilix.PDF.Dependencies;
	using Mirilix.PDF.Util;
	using Mirilix.Framework;
	using Mirilix.Framework.Doc.Interface;
	using Mirilix.Framework.Util;
	using Foundation;

	public static class HyperlinkLauncher
	{
		public static void OpenAndActivateDocument(Document pCurrentDocument, string pFileName, ActionGoToR pActionGoToR, IRedlineContainer pContainer, IExternalFileOpener externalFileOpener)
		{
			pContainer.CheckInMarkupMode(async () =>
			{
				try
				{
					// Unescaped once here so that file checks, path building and mail parsing all
					// see the real characters.
					string unescapedFilePath = Uri.UnescapeDataString(pFileName);
					bool parseSuccess = Uri.TryCreate(unescapedFilePath, UriKind.Absolute, out var uri);
					Dictionary<string, string> dict;
					string entireResult;
					// Tried first, so a mailto link is never treated as a file path.
					if (WebUtil.TryParseMailtoLink(unescapedFilePath, out entireResult, out dict))
					{
						if (!dict.TryGetValue("subject", out var subject))
						{
							subject = Resources.StrSubmitEmailSubject + " " + System.IO.Path.GetFileName(pCurrentDocument.FileName);
						}

						if (!dict.TryGetValue("body", out var body))
						{
							body = string.Format(Resources.StrSubmitEmailContents, PDFFactory.Worker.GetProductInformation().ProductNameShort).Replace(@"\r", "\r");
						}

						if (!dict.TryGetValue("cc", out var cc))
						{
							cc = null;
						}

						if (!dict.TryGetValue("bcc", out var bcc))
						{
							bcc = null;
						}

						var ext = System.IO.Path.GetExtension(pCurrentDocument.FileName).ToLower();
						// The attachment gets a PDF MIME type only for a .pdf current document;
						// any other extension sends an empty type.
						var messageType = (ext == ".pdf") ? "application/pdf" : string.Empty;

						externalFileOpener.SendEmail(entireResult, cc, bcc, subject, body, pCurrentDocument.LocalFileName, messageType);
					}
					else if (parseSuccess && !File.Exists(unescapedFilePath))
					{
						//check if it is a Studio link

						var studioViewModelRef = AApplicationBase.Core.StudioViewModel;
						// Spaces and '#' are escaped again for NSUrl, where an unescaped '#' would
						// start a fragment.
						var nsUrl = EscapeSpecialCharacters(unescapedFilePath);
						// The server is settled before a handler is chosen, so the handler works
						// against the server the user chose.
						await SwitchToCorrectStudioServer(nsUrl, studioViewModelRef);

						//Open Hyperlink
						var pFactory = Redline.Factory as IPlatformCommonFactory;
						var urlChooser = pFactory.CreateStudioUrlHandlerChooser();
						var handler = urlChooser.ChooseUrlHandler(nsUrl.Path, studioViewModelRef);
						// The handler gets a callback that navigates within the document active in
						// the container at that moment.
						await handler.HandleUrlAsync(pActionGoToR, () => GoToDestination(pContainer.ActiveDocumentContext.Document, pActionGoToR));
					}
					else
					{
						string fullPath = null;
						var currentDocumentDirectory = System.IO.Path.GetDirectoryName(pCurrentDocument.LocalFileName);
						// Relative links resolve against the current file's local folder, and
						// GetFullPath collapses dot segments. For example, folder /docs/a and link
						// ../b/x.pdf give /docs/b/x.pdf.
						fullPath = System.IO.Path.Combine(currentDocumentDirectory, unescapedFilePath);
						fullPath = System.IO.Path.GetFullPath(fullPath);

						var acloudstoragedocument = pCurrentDocument.DMSDocument as ACloudStorageDocument;

						//If it is not a PDF then open it externally
						if (System.IO.Path.GetExtension(fullPath).ToLower() != ".pdf" && !string.IsNullOrEmpty(System.IO.Path.GetExtension(fullPath)))
						{
							if (File.Exists(fullPath))
							{
								externalFileOpener.OpenFileExternally(fullPath);
								return;
							}
							else if (acloudstoragedocument != null)
							{
								pContainer.OpenCloudDocument(acloudstoragedocument, unescapedFilePath, currentDocumentDirectory, pActionGoToR, () => externalFileOpener.OpenFileExternally(fullPath));
								return;
							}
						}

						//check if there is a current document and it is a StudioDocument
						if (pCurrentDocument.DMSDocument is ProjectDocumentSource)
						{
							var studioDocument = pCurrentDocument.DMSDocument as ProjectDocumentSource;
							// For a project document, the link is resolved against the current
							// file's remote URL, and the part after the host's first path segment
							// is passed to the project view model.
							var currentUri = new Uri(studioDocument.RemoteFilePath);
							var hyperlinkUri = new Uri(currentUri, unescapedFilePath);
							var relativePath = GetRelativePath(hyperlinkUri.LocalPath);
							await AApplicationBase.Core.StudioViewModel.ProjectViewModel.OpenProjectHyperlink(relativePath);

							var currentDocument = Redline.Core.Documents.GetActiveAndInactiveDocument(fullPath);
							AApplicationBase.Core.ActivateDocument(currentDocument);
							GoToDestination(currentDocument, pActionGoToR);

							return;
						}
						// A local current document opens the target directly, and navigation
						// happens only if that open returned a document.
						if (acloudstoragedocument == null)
						{
							var d = Redline.Core.OpenLocalDocument(fullPath);
							if (d != null)
							{
								GoToDestination(d, pActionGoToR);
							}
						}
						else
						{
							pContainer.OpenCloudDocument(acloudstoragedocument, unescapedFilePath, currentDocumentDirectory, pActionGoToR);
						}
					}
				}
				catch (Exception exc)
				{
					// The alert shows the link as it was received, before unescaping.
					AApplicationBase.Core.ShowErrorAlert(Resources.StrError, Resources.StrCouldNotResolveDestination + ":\n" + pFileName);
					PDFUtil.Report.Err(exc);
				}
			});
		}

		public static void GoToDestination(Document goToDoc, ActionGoToR pActionGoToR)
		{
			Destination destination = null;
			if (pActionGoToR != null)
			{
				// The action is pointed at the opened document before its remote destination is
				// read. With no action, the document is activated with a null destination.
				pActionGoToR.RemoteDocument = goToDoc;
				destination = pActionGoToR.RemoteDestination;
			}
			Redline.Core.ActivateDocumentWithDestination(goToDoc, destination);
		}

		private static string GetRelativePath(string pPath)
		{
			// Drops the first path segment. For example, /a/b/c.pdf splits into ["", "a", "b",
			// "c.pdf"], and the loop keeps "b/", giving /b/c.pdf.
			var sb = new StringBuilder("/");
			var pathParts = pPath.Split('/');
			for (var i = 2; i < pathParts.Length - 1; i++)
			{
				sb.Append(pathParts[i] + "/");
			}

			sb.Append(pathParts[pathParts.Length - 1]);
			return sb.ToString();
		}

		public static async Task<bool> SwitchToCorrectStudioServer(NSUrl pUrl, StudioViewModel pViewModel)
		{
			var scheme = pUrl.Scheme.ToLower();

			var pathParts = pUrl.Path.Split('/');
			var aServer = pUrl.Host;

			// Only links with the studio scheme whose host differs from the active server need a
			// change; the scheme check ignores case.
			var serverNeedsToChange = pViewModel.ActiveServer != aServer && scheme == "studio";
			if (serverNeedsToChange)
			{
				var decision = await SwitchServersDialog(aServer, pViewModel);
				if (decision)
				{
					// A logged-in user goes through the switch command, while otherwise the server
					// is only marked active.
					if (pViewModel.IsLoggedIn)
					{
						await pViewModel.SwitchServerCommand.ExecuteAsync(aServer);
					}
					else
					{
						pViewModel.SetActive(aServer);
					}
				}
			}
			// true when the link's server is (now) the active one, or the link needs no Studio server
			return !serverNeedsToChange || pViewModel.ActiveServer == aServer;
		}

		public static NSUrl EscapeSpecialCharacters(string fileName)
		{
			// Only spaces and '#' are escaped; all other characters pass through unchanged.
			return NSUrl.FromString(fileName.Replace(" ", "%20").Replace("#", "%23"));
		}

		private static async Task<bool> SwitchServersDialog(string pServer, StudioViewModel pViewModel)
		{
			var decision = await pViewModel.Descriptor.DialogService.PresentAlertViewYesNoAsync(
				Resources.StrSwitchServers,
				string.Format(Resources.StrServerSwitchOnLink, pServer),
				YesNoDialogType.YesNo
			);

			return decision;
		}
	}
}
