using Mirilix.PDF.Remote;

namespace Mirilix.Core.Application.StudioRemote.Drawings
{
    /// <summary>
    /// A drawing sheet of a Studio project opened as a document; ProjectDisplayId names the project it belongs to.
    /// </summary>
    public class DrawingRemoteDocument : ARemoteDocument
    {
        public string ProjectDisplayId { get; set; }
    }
}
