using System;
using Mirilix.Core.Utilities.IO;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.PDF.PDFGraphics.Rendering
{
    /// <summary>
    /// A bitmap that can be paged out to a file and read back. The save action writes the bitmap to the file;
    /// reading back is left to the owner (CachingBitmap), which knows how to make its kind of bitmap.
    /// Copies of a CachingBitmap share one cache, counted by AddRef and Release.
    /// </summary>
    public class DiskCachedRenderable<T> where T : class, IRenderableBitmap
    {
        private readonly Action<T, AFileSource> _save;
        private readonly bool _preventSaveAndDispose;
        private int _references = 1;

        public DiskCachedRenderable(T pBitmap, AFileSource pFileSource, bool pPreventSaveAndDispose, Action<T, AFileSource> pSave)
        {
            Bitmap = pBitmap;
            FileSource = pFileSource;
            _preventSaveAndDispose = pPreventSaveAndDispose;
            _save = pSave;
        }

        /// <summary>
        /// The bitmap while it is in memory, null once it is paged out.
        /// </summary>
        public T Bitmap { get; private set; }

        public AFileSource FileSource { get; }

        /// <summary>
        /// True once the bitmap has been written to the file.
        /// </summary>
        public bool IsSaved { get; private set; }

        /// <summary>
        /// Writes the bitmap to the file (once) and, when pDestroy is set, drops it from memory.
        /// Nothing happens when the cache was made with preventSaveAndDispose.
        /// </summary>
        public void Save(bool pDestroy)
        {
            if (_preventSaveAndDispose || Bitmap == null)
                return;

            if (!IsSaved)
            {
                _save(Bitmap, FileSource);
                IsSaved = true;
            }

            if (pDestroy)
            {
                Bitmap.Dispose();
                Bitmap = null;
            }
        }

        public void AddRef()
        {
            _references++;
        }

        /// <summary>
        /// The last owner to let go disposes the bitmap held in memory.
        /// </summary>
        public void Release()
        {
            if (--_references == 0 && Bitmap != null)
            {
                if (!_preventSaveAndDispose)
                    Bitmap.Dispose();
                Bitmap = null;
            }
        }
    }
}
