using System.Threading;
using System.Threading.Tasks;

namespace ValviDor.ViewModel.Core.Studio.Previewer
{
    /// <summary>
    /// Makes preview images of PDF files for the Studio views.
    /// </summary>
    public interface IPdfPreviewer
    {
        /// <summary>
        /// The preview image of the file, as image file bytes, or null when it could not be made
        /// or the token was cancelled.
        /// </summary>
        Task<byte[]> Enqueue(string pLocalFileName, CancellationToken pCancelToken);
    }
}
