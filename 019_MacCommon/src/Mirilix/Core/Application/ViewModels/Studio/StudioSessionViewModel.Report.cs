using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Application.StudioRemote.Reporting;
using Mirilix.PDF.Util.Report;
using Mirilix.Studio.Client.SDK.Sessions;
using Resources = Mirilix.Apple.Resources.Resources;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The session report: its settings are kept for the session (from the Report button or the
    /// finish dialog's Settings), and the report is a PDF of its title, notes, attendees,
    /// documents and the session record, written from the Report button to the file the user
    /// names, or at finishing into the report folder.
    /// </summary>
    public partial class StudioSessionViewModel
    {
        const float REPORT_MARGIN = 36f;

        SessionReportViewModel _reportSettings;

        SessionReportViewModel ReportSettings
        {
            get
            {
                if (_reportSettings == null || _reportSettings.SessionID != _session.ID)
                {
                    _reportSettings = new SessionReportViewModel(_session.ID, SessionTitle, new SessionReportOptions());
                }
                return _reportSettings;
            }
        }

        bool EditReportSettings()
        {
            return _dialogService != null && InSession && _dialogService.PresentSessionReportDialog(ReportSettings);
        }

        async void SessionReport()
        {
            var dialogs = _dialogService as global::Mac.Common.StudioDialogService;
            if (dialogs == null || !EditReportSettings())
            {
                return;
            }
            var file = await dialogs.PresentSaveFileDialog(ReportSettings.Title + ".pdf", "pdf");
            if (file.OK && InSession)
            {
                WriteReport(ReportSettings, file.FileName);
            }
        }

        /// <summary>
        /// Writes the report onto pages of the chosen size and orientation, a line at a time.
        /// Record entries hidden by the record's filters are left out unless asked for; each record
        /// line gives the entry's number, the columns chosen, its author and its message.
        /// </summary>
        void WriteReport(SessionReportViewModel pReport, string pPath)
        {
            float width = ReportPageWidths[(int)pReport.PageSize], height = ReportPageHeights[(int)pReport.PageSize];
            if (pReport.PageOrientation == PageOrientationEnum.Landscape)
            {
                float swap = width;
                width = height;
                height = swap;
            }
            var documents = Mirilix.Framework.Redline.Core.Documents;
            var document = documents.CreateNewDocument(pPath, false);
            var builder = new ReportBuilder(document);
            float y = 0;
            void Line(float pSize, string pText)
            {
                if (builder.Page == null || y - pSize * 1.15f < REPORT_MARGIN)
                {
                    builder.NewPage(width, height);
                    y = height - REPORT_MARGIN;
                }
                y -= pSize * 1.15f;
                builder.PCB.BeginText();
                builder.PCB.TextStartLine(REPORT_MARGIN, y);
                builder.TextShow("Helvetica", "Normal", "Normal", pSize, pText ?? string.Empty);
                builder.PCB.EndText();
            }
            Line(18, string.IsNullOrEmpty(pReport.Title) ? pReport.SessionName : pReport.Title);
            if (!string.IsNullOrEmpty(pReport.NotesBody))
            {
                Line(12, pReport.NotesHeading);
                Line(10, pReport.NotesBody);
            }
            if (pReport.IncludeAttendeesList)
            {
                Line(12, Resources.StrAttendees);
                foreach (var attendee in _sessionAttendeesList)
                {
                    Line(10, attendee.Name);
                }
            }
            if (pReport.IncludeDocumentsList)
            {
                Line(12, Resources.StrDocuments);
                foreach (var sessionDocument in SessionDocumentList)
                {
                    Line(10, sessionDocument.Id.name);
                }
            }
            Line(12, Resources.StrRecord);
            var filters = _session.History.Filters;
            foreach (var entry in _session.History.Chats.Where(c => pReport.IncludeFilteredRecordItems || Shown(filters, c.Type)))
            {
                Line(10, string.Format("{0}. {1}{2}: {3}", entry.Index, string.Concat(Columns(pReport, entry).Select(c => c + "  ")), entry.Name, entry.Message));
            }
            builder.PostProcess();
            document.SaveAs(pPath);
            documents.Close(document, false);
        }

        /// <summary>
        /// The record entry's values for the columns chosen, in the dialog's order (date, time,
        /// document, page); a value the entry does not have is left out.
        /// </summary>
        IEnumerable<string> Columns(SessionReportViewModel pReport, StudioSessionChat pEntry)
        {
            var time = pEntry.Time.ToLocalTime();
            if (pReport.IncludeDateColumn && pEntry.Time != DateTime.MinValue)
            {
                yield return time.ToShortDateString();
            }
            if (pReport.IncludeTimeColumn && pEntry.Time != DateTime.MinValue)
            {
                yield return time.ToShortTimeString();
            }
            var document = SessionDocumentList.FirstOrDefault(d => d.Id != null && d.Id.id == pEntry.DocumentID);
            if (pReport.IncludeDocumentColumn && document != null)
            {
                yield return document.Id.name;
            }
            if (pReport.IncludePageColumn && pEntry.Page.HasValue)
            {
                yield return (pEntry.Page.Value + 1).ToString();
            }
        }

        static bool Shown(HistoryFilters pFilters, ChatType pType)
        {
            switch (pType)
            {
                case ChatType.Chat:
                case ChatType.ChatMessage:
                    return pFilters.ShowChat;
                case ChatType.Markup:
                    return pFilters.ShowMarkup;
                case ChatType.Document:
                case ChatType.Pdf:
                    return pFilters.ShowDocument;
                case ChatType.Attendee:
                case ChatType.StudioAttendee:
                    return pFilters.ShowAttendee;
                case ChatType.Notification:
                    return pFilters.ShowAlert;
                default:
                    return true;
            }
        }

        // Letter, Tabloid, Legal, Executive, A4 and A3 in points, portrait (PageSizeEnum's order).
        static readonly float[] ReportPageWidths = { 612, 792, 612, 522, 595, 842 };
        static readonly float[] ReportPageHeights = { 792, 1224, 1008, 756, 842, 1191 };
    }
}
