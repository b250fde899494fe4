using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.PDF.PDFGraphics.Rendering
{
    /// <summary>
    /// A bitmap that can live on disk: its size and placement stay in memory, its pixels are read back from the
    /// cache file by DefaultLoadFunc whenever they are needed and were paged out.
    /// </summary>
    public abstract class CachingBitmap<T> : IRenderableBitmap where T : class, IRenderableBitmap
    {
        protected DiskCachedRenderable<T> _cache;
        protected long _byteSize;

        protected CachingBitmap()
        { }

        /// <summary>
        /// A copy shares the original's cache and takes its size and placement.
        /// </summary>
        protected CachingBitmap(CachingBitmap<T> pClone)
        {
            _cache = pClone._cache;
            _cache?.AddRef();
            _byteSize = pClone._byteSize;
            Width = pClone.Width;
            Height = pClone.Height;
            Interpolate = pClone.Interpolate;
            InitializePosition(pClone.DrawPoints);
        }

        public int Width { get; protected set; }
        public int Height { get; protected set; }
        public bool Interpolate { get; protected set; }
        public BBPointF[] DrawPoints { get; set; }

        public abstract IPDFGraphicsFactory PDFGraphicsFactory { get; }

        protected void InitializePosition(BBPointF[] pDrawPoints)
        {
            DrawPoints = (BBPointF[])pDrawPoints?.Clone();
        }

        /// <summary>
        /// Makes the bitmap again from the cache file, placed at pDrawPoints.
        /// </summary>
        protected abstract T DefaultLoadFunc(AFileSource pFileSource, BBPointF[] pDrawPoints);

        public abstract IRenderableBitmap Clone();

        /// <summary>
        /// Writes the bitmap to its cache file; pDestroy drops it from memory as well.
        /// </summary>
        public void Save(bool pDestroy)
        {
            _cache.Save(pDestroy);
        }

        /// <summary>
        /// The bitmap, read back from the cache file when it is not in memory. Disposing the result returns it:
        /// a bitmap read back for this use only (pReleaseAfterUse) is disposed then, one held by the cache is kept.
        /// </summary>
        protected UncachedBitmap GetUncachedBitmap(bool pReleaseAfterUse)
        {
            T vBitmap = _cache.Bitmap;
            if (vBitmap != null)
                return new UncachedBitmap(vBitmap, false);

            vBitmap = DefaultLoadFunc(_cache.FileSource, DrawPoints);
            return new UncachedBitmap(vBitmap, pReleaseAfterUse);
        }

        /// <summary>
        /// Moves the draw points by a 3x2 matrix given as its six elements.
        /// </summary>
        public void TransformPoints(float[] pMatrixElements)
        {
            var vMatrix = new BBMatrix(pMatrixElements[0], pMatrixElements[1], pMatrixElements[2], pMatrixElements[3], pMatrixElements[4], pMatrixElements[5]);
            var vPoints = (BBPointF[])DrawPoints.Clone();
            vMatrix.TransformPoints(vPoints);
            DrawPoints = vPoints;
        }

        public void Dispose()
        {
            _cache?.Release();
            _cache = null;
        }

        /// <summary>
        /// A bitmap lent out by GetUncachedBitmap.
        /// </summary>
        protected sealed class UncachedBitmap : IDisposable
        {
            private readonly bool _dispose;

            public UncachedBitmap(T pBitmap, bool pDispose)
            {
                Bitmap = pBitmap;
                _dispose = pDispose;
            }

            public T Bitmap { get; }

            public void Dispose()
            {
                if (_dispose)
                    Bitmap?.Dispose();
            }
        }
    }
}
