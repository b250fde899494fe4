using System.Linq;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// Where an attendee is in a session: the session document's id (0 for none) and the page
    /// position string the document views read.
    /// </summary>
    public class AttendeePosition
    {
        readonly StudioSession _session;

        public AttendeePosition(int pDocumentId, string pPagePosition, StudioSession pSession)
        {
            documentId = pDocumentId;
            pagePosition = pPagePosition;
            _session = pSession;
        }

        public int documentId { get; private set; }

        public string pagePosition { get; private set; }

        /// <summary>
        /// The session document the position is in; null when there is none or the session no
        /// longer holds it.
        /// </summary>
        public Task<StudioSessionDocument> GetDocument()
        {
            if (documentId == 0 || _session == null)
            {
                return Task.FromResult<StudioSessionDocument>(null);
            }
            return Task.FromResult(_session.Documents.FirstOrDefault(d => d.Id != null && d.Id.id == documentId));
        }
    }
}
