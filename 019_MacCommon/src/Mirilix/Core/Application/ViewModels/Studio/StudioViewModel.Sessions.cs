using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.Utilities;
using AppleResources = Mirilix.Apple.Resources.Resources;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Creating and joining sessions for the signed-in user: the create-session and join-by-id
    /// dialogs' state with their commands, and the session joined, which the session view model
    /// then shows.
    /// </summary>
    public partial class StudioViewModel
    {
        /// <summary>
        /// The create-session dialog's state: documents are added from the disk or from the open
        /// documents, and OK creates the session on the server, uploads them and joins it. An
        /// empty name is refused; the dialog stays open (IsBusy false) after a refusal.
        /// </summary>
        public CreateSessionViewModel CreateCreateSessionViewModel()
        {
            var create = new CreateSessionViewModel { CanMarkup = true, CanAddDocuments = true, CanPrint = true, CanSaveAs = true };
            create.AddSessionDocumentsCommand = new RelayCommand(o => Dialogs?.PresentSystemFileBrowser(files => AddDocuments(create, files), null, false, true), this);
            create.AddOpenFilesCommand = new RelayCommand(o => AddDocuments(create, OpenDocumentFiles()), o => OpenDocumentFiles().Any(), this);
            create.RemoveSessionDocumentCommand = new RelayCommand(
                o => create.AddedDocuments = create.AddedDocuments.Where(d => d != create.SelectedDocument).ToList(), o => create.SelectedDocument != null, this);
            create.CreateSessionCommand = new AsyncCommand(o => CreateSession(create), this);
            return create;
        }

        /// <summary>
        /// The join-by-id dialog's state; OK joins the session with the id typed in.
        /// </summary>
        public JoinByIDViewModel CreateJoinByIDViewModel()
        {
            var join = new JoinByIDViewModel();
            join.JoinByIDCommand = new AsyncCommand(o => JoinSession(join.StudioID), this);
            return join;
        }

        /// <summary>
        /// Joins the session with the public id for the signed-in user and shows it; a refusal is
        /// shown with the server's reason.
        /// </summary>
        public async Task<bool> JoinSession(string pSessionId)
        {
            if (!IsLoggedIn || StudioUser.authenticatedConnection == null)
            {
                return false;
            }
            try
            {
                Enter(await StudioUser.authenticatedConnection.JoinSession(pSessionId));
                return true;
            }
            catch (LegacyStudioException ex)
            {
                await ShowRefusal(ex);
                return false;
            }
        }

        async Task CreateSession(CreateSessionViewModel pCreate)
        {
            if (string.IsNullOrWhiteSpace(pCreate.SessionName))
            {
                pCreate.IsBusy = false;
                if (Dialogs != null)
                {
                    await Dialogs.PresentMessage(AppleResources.StrPleaseEnterAValidName);
                }
                return;
            }
            if (!IsLoggedIn)
            {
                return;
            }
            pCreate.IsBusy = true;
            try
            {
                var session = await StudioUser.authenticatedConnection.CreateSession(pCreate.SessionName.Trim(), pCreate.RestrictAttendees,
                    pCreate.SessionExpires ? pCreate.SessionExpirationDate : (DateTime?)null);
                foreach (var file in pCreate.AddedDocuments)
                {
                    await session.AddDocument(file.FilePath);
                }
                await session.RefreshDocuments();
                Enter(session);
            }
            catch (LegacyStudioException ex)
            {
                pCreate.IsBusy = false;
                await ShowRefusal(ex);
            }
        }

        void Enter(StudioSession pSession)
        {
            OnMain(() =>
            {
                SessionViewModel.Session = pSession;
                CurrentViewModel = SessionViewModel;
            });
        }

        Task ShowRefusal(Exception pRefusal)
        {
            return Dialogs == null ? Task.CompletedTask : Dialogs.PresentMessage(pRefusal.Message);
        }

        /// <summary>
        /// The PDFs open in the application that are saved on the disk.
        /// </summary>
        IEnumerable<FileModel> OpenDocumentFiles()
        {
            var documents = Descriptor?.Documents;
            if (documents == null)
            {
                return Enumerable.Empty<FileModel>();
            }
            return documents.Where(d => !string.IsNullOrEmpty(d.LocalFileName) && System.IO.File.Exists(d.LocalFileName))
                .Select(d => new FileModel(d.LocalFileName, string.Empty, true, string.Empty, string.Empty)).ToList();
        }

        static Task AddDocuments(CreateSessionViewModel pCreate, IEnumerable<FileModel> pFiles)
        {
            pCreate.AddedDocuments = pCreate.AddedDocuments.Concat(pFiles.Where(f => !pCreate.AddedDocuments.Any(d => d.FilePath == f.FilePath))).ToList();
            return Task.CompletedTask;
        }
    }
}
