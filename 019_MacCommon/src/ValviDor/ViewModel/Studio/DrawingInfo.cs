/*
 * Carries a drawing sheet's number, title, discipline, revision and optional publish version as
 * read-only values fixed at construction, so it needs no change notification.
 */
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Studio
{
    /// <summary>
    /// The title block facts of a drawing sheet.
    /// </summary>
    public class DrawingInfo : IDrawingInfoViewModel
    {
        public DrawingInfo(string pDrawingNumber, string pTitle, string pDiscipline, string pRevision, int? pPublishVersion)
        {
            DrawingNumber = pDrawingNumber;
            Title = pTitle;
            Discipline = pDiscipline;
            Revision = pRevision;
            PublishVersion = pPublishVersion;
        }

        public string DrawingNumber { get; }

        public string Title { get; }

        public string Discipline { get; }

        public string Revision { get; }

        /// <summary>
        /// Null when no publish version is given; being nullable keeps that case apart from a
        /// version of 0.
        /// </summary>
        public int? PublishVersion { get; }
    }
}
