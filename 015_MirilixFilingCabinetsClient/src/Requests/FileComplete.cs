using System.Collections.Generic;

namespace Mirilix.FilingCabinets.Client.Requests
{
    /// <summary>
    /// The body of the files/complete call: the files uploaded and deleted in a batch.
    /// </summary>
    public class FileComplete
    {
        public List<string> uploadedFiles { get; set; }
        public List<string> deletedFiles { get; set; }
    }
}
