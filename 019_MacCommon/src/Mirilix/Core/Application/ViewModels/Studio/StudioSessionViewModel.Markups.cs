using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Mirilix.PDF.Annotations;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.Utilities;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The markups of the session's documents as the user has them open (each from the session
    /// cache): a markup the user adds or changes goes to the session (its type and its data as
    /// the annotation gives it), and one another attendee adds or changes comes into the user's
    /// open copy.
    /// </summary>
    public partial class StudioSessionViewModel
    {
        readonly Dictionary<Annotation, int> _markupIds = new Dictionary<Annotation, int>();
        bool _receivingMarkup;

        /// <summary>
        /// Where the session's document is kept on this computer: under the session cache, in a
        /// folder of the session and one of the document's number, by its name.
        /// </summary>
        static string CachePath(StudioSession pSession, StudioSessionDocument pDocument)
        {
            return System.IO.Path.Combine(new global::Mac.Common.Application.StudioSessionCacheRootPathProvider().GetBasePath(),
                pSession.ID, pDocument.Id.id.ToString(), pDocument.Id.name);
        }

        void HookMarkups(StudioSession pSession)
        {
            pSession.MarkupChanged += OnMarkupChanged;
            Mirilix.Framework.Redline.Core.Documents.OnAnnotationAdd += SendMarkup;
            Mirilix.Framework.Redline.Core.Documents.OnAnnotationUpdate += SendMarkup;
        }

        void UnhookMarkups(StudioSession pSession)
        {
            pSession.MarkupChanged -= OnMarkupChanged;
            if (Mirilix.Framework.Redline.Core?.Documents != null)
            {
                Mirilix.Framework.Redline.Core.Documents.OnAnnotationAdd -= SendMarkup;
                Mirilix.Framework.Redline.Core.Documents.OnAnnotationUpdate -= SendMarkup;
            }
            _markupIds.Clear();
        }

        /// <summary>
        /// The session document whose cached copy pDocument is; null for any other document.
        /// </summary>
        StudioSessionDocument SessionDocumentOf(StudioSession pSession, Mirilix.PDF.Document pDocument)
        {
            var path = pDocument?.LocalFileName;
            return path == null ? null : pSession.Documents.FirstOrDefault(d => d.Id != null && CachePath(pSession, d) == path);
        }

        void SendMarkup(Annotation pAnnotation)
        {
            var session = _session;
            var page = pAnnotation?.Page;
            if (_receivingMarkup || session == null || !session.IsConnected || page == null)
            {
                return;
            }
            var document = SessionDocumentOf(session, page.Document);
            if (document == null)
            {
                return;
            }
            _markupIds.TryGetValue(pAnnotation, out int markupId);
            var type = pAnnotation.GetType().ToString();
            var data = Encoding.UTF8.GetBytes(pAnnotation.GetData());
            var pageIndex = page.Index;
            Task.Run(async () =>
            {
                try
                {
                    var id = await session.UploadMarkup(document, markupId, pageIndex, type, data);
                    OnMain(() => _markupIds[pAnnotation] = id);
                }
                catch (LegacyStudioException)
                {
                }
            });
        }

        async void OnMarkupChanged(int pDocumentId, int pMarkupId, int pUserId, int pPage, string pType)
        {
            var session = _session;
            var document = session?.Documents.FirstOrDefault(d => d.Id != null && d.Id.id == pDocumentId);
            if (document == null || pUserId == session.UserID)
            {
                return;
            }
            byte[] content;
            try
            {
                content = await session.DownloadMarkup(pDocumentId, pMarkupId);
            }
            catch (LegacyStudioException)
            {
                return;
            }
            var path = CachePath(session, document);
            OnMain(() =>
            {
                var open = Mirilix.Framework.Redline.Core.Documents.FirstOrDefault(d => d.LocalFileName == path);
                if (session != _session || open == null || pPage < 0 || pPage >= open.Pages.Count)
                {
                    return;
                }
                _receivingMarkup = true;
                try
                {
                    var data = Encoding.UTF8.GetString(content);
                    var known = _markupIds.FirstOrDefault(m => m.Value == pMarkupId).Key;
                    if (known != null)
                    {
                        known.SetData(data, true, true);
                    }
                    else
                    {
                        var added = open.Pages[pPage].Annotations.Add(pType, data, true, true);
                        if (added != null)
                        {
                            _markupIds[added] = pMarkupId;
                        }
                    }
                }
                finally
                {
                    _receivingMarkup = false;
                }
            });
        }
    }
}
