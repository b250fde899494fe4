using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Core.Application.StudioRemote.Reporting;
using Mirilix.Core.Framework;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.Utilities;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Finishing the session (full control only): the finish dialog says what becomes of its
    /// documents, each saved with the session's markups over its original, into a folder, or not
    /// at all; the report is written when asked for; then the session is finished on the server
    /// for everyone and left.
    /// </summary>
    public partial class StudioSessionViewModel
    {
        async Task FinishSession()
        {
            var session = _session;
            if (_dialogService == null || session == null)
            {
                return;
            }
            var documentsFolder = global::PlatformCommon.PlatformCommonUtilities.DocumentsFolder;
            var finish = new FinalizeSessionViewModel(session, _sessionAttendeesList) { ReportPath = documentsFolder, SpecifiedFolderPath = documentsFolder };
            finish.SelectReportPath = new RelayCommand(o => ChooseFolder(p => finish.ReportPath = p));
            finish.SelectOutputFolder = new RelayCommand(o => ChooseFolder(p => finish.SpecifiedFolderPath = p));
            finish.ShowReportSettingsOptions = new RelayCommand(o => EditReportSettings());
            if (!_dialogService.PresentFinishSessionDialog(finish))
            {
                return;
            }
            try
            {
                if (finish.SaveOption != SaveOption.DoNotSave)
                {
                    await session.RefreshDocuments();
                    foreach (var document in session.Documents.ToList())
                    {
                        var target = SavePath(finish, session, document);
                        if (target != null)
                        {
                            await SaveDocument(session, document, target, finish.CloseFiles);
                        }
                    }
                }
                if (finish.ReportEnabled)
                {
                    OnMain(() => WriteReport(ReportSettings, Path.Combine(finish.ReportPath, (session.Name ?? session.ID) + ".pdf")));
                }
                StopFollowing();
                Session = null;
                await session.Finish();
            }
            catch (LegacyStudioException ex)
            {
                var dialogs = _dialogService as global::Mac.Common.StudioDialogService;
                if (dialogs != null)
                {
                    await dialogs.PresentMessage(ex.Message);
                }
            }
        }

        /// <summary>
        /// Where a document is saved: over the file it was added from (only the user's own
        /// documents), or into the chosen folder (in a subfolder named after the session when
        /// asked for).
        /// </summary>
        static string SavePath(FinalizeSessionViewModel pFinish, StudioSession pSession, StudioSessionDocument pDocument)
        {
            if (pFinish.SaveOption == SaveOption.OverwriteOriginals)
            {
                var data = pDocument.Info?.data;
                return data != null && data.UploaderID == pSession.UserID && !string.IsNullOrEmpty(data.Source) ? data.Source : null;
            }
            var folder = pFinish.SessionSubfolderEnabled ? Path.Combine(pFinish.SpecifiedFolderPath, pSession.Name ?? pSession.ID) : pFinish.SpecifiedFolderPath;
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, pDocument.Id.name);
        }

        /// <summary>
        /// Writes the document with the session's markups to pTarget: the copy open in the
        /// application has them; otherwise the session's copy is read and its markups added.
        /// </summary>
        async Task SaveDocument(StudioSession pSession, StudioSessionDocument pDocument, string pTarget, bool pClose)
        {
            var path = CachePath(pSession, pDocument);
            var documents = Mirilix.Framework.Redline.Core.Documents;
            var open = documents.FirstOrDefault(d => d.LocalFileName == path);
            if (open != null)
            {
                OnMain(() =>
                {
                    open.SaveAsTempFile(pTarget);
                    if (pClose)
                    {
                        open.IsDirty = false;
                        global::Mac.Common.Application.AApplicationMac.Core.DocumentViewManager.Close(open);
                    }
                });
                return;
            }
            if (!File.Exists(path))
            {
                var content = await pSession.DownloadDocument(pDocument);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, content);
            }
            var markups = await pSession.GetMarkups(pDocument);
            var data = await Task.WhenAll(markups.Select(m => pSession.DownloadMarkup(pDocument.Id.id, m.Item1)));
            OnMain(() =>
            {
                // read in a collection of its own, which the program does not show
                var background = new Mirilix.PDF.Documents(documents.GlobalPDFRes);
                var copy = background.Open(path, true, out Mirilix.PDF.Documents.DocumentOpenResultEnu result, false);
                if (copy == null)
                {
                    return;
                }
                for (int i = 0; i < markups.Count; i++)
                {
                    if (markups[i].Item2 >= 0 && markups[i].Item2 < copy.Pages.Count)
                    {
                        copy.Pages[markups[i].Item2].Annotations.Add(markups[i].Item3, Encoding.UTF8.GetString(data[i]), true, false);
                    }
                }
                copy.SaveAsTempFile(pTarget);
                background.Close(copy, false);
            });
        }

        void ChooseFolder(Action<string> pChosen)
        {
            var panel = global::MacUIControls.BBOpenPanel.OpenPanel;
            panel.CanChooseDirectories = true;
            panel.CanChooseFiles = false;
            if (panel.RunModal() == 1 && panel.Urls != null && panel.Urls.Length > 0)
            {
                pChosen(panel.Urls[0].Path);
            }
        }
    }
}
