using System;

namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// One revision of a project file as the server lists it; revision 0 is the local change not
    /// yet checked in.
    /// </summary>
    public class RESTProjectItemRevision
    {
        public int RevisionNumber { get; set; }

        public DateTime Timestamp { get; set; }

        public RESTProjectItemOperationType OperationType { get; set; }

        public string UserEmail { get; set; }

        public string Comment { get; set; }
    }
}
