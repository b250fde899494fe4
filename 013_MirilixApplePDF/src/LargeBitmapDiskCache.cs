namespace Mirilix.Apple.PDF
{
    using System;
    using System.IO;
    using System.Text;
    using System.Threading;
    using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
    using Mirilix.Core.Utilities.Dependencies;
    using Mirilix.Core.Utilities.IO;

    /// <summary>
    /// Represents a cache of large bitmpas that do not fit in thmory.
    /// Implemeeted as a singleton
    /// </summary>
    public class LargeBitmapDiskCache : ILargeBitmapDiskCache
    {
        /// <summary>
        /// In case of many threads try to create new bitmaps
        /// </summary>
        static private int DRAW_IMAGE_LARGE_INDEX = 0;
        /// <summary>
        /// Every cache file ends in this suffix, and startup cleanup only looks at files matching
        /// it.
        /// </summary>
        private const string CACHED_FILE_SUFFIX = ".tdl";
        /// <summary>
        /// Static but set by the constructor; GetFileSource needs the instance to exist first.
        /// </summary>
        private static string CACHED_FILE_PREFIX;

        private static LargeBitmapDiskCache _instance;
        
        /// <summary>
        /// The single instance of the cache.
        /// </summary>
        public static LargeBitmapDiskCache Instance
        {
            get
            {
                // Lazy creation without a lock, so two threads racing here may each construct an
                // instance and run cleanup.
                return _instance ?? (_instance = new LargeBitmapDiskCache());
            }
        }

        private LargeBitmapDiskCache()
        {
            // Errors creating the directory are ignored; later file access will fail instead.
            var tempDrawLargeImagingFileDirPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Mirilix Software/Revu");
            // Create this directory first. As long as it is clean, it will cause no problem.
            try
            {
                System.IO.Directory.CreateDirectory(tempDrawLargeImagingFileDirPath);
            }
            catch (System.Exception)
            {
            }

            // A per-start prefix from the second-resolution clock, e.g. a start at 14:05:09 gives
            // ".../Revu/240315140509"; cleanup keeps files with this prefix.
            CACHED_FILE_PREFIX = System.IO.Path.Combine(tempDrawLargeImagingFileDirPath, System.DateTime.Now.ToString("yyMMddHHmmss"));

            try
            {
                var tempFiles = System.IO.Directory.GetFiles(tempDrawLargeImagingFileDirPath, ("*" + CACHED_FILE_SUFFIX));
                // Delete files left over from earlier sessions, looking at no more than about 100 files per start.
                int count = 0;
                foreach (var file in tempFiles)
                {
                    ++count;
                    // Deletes only files from other starts; a start within the same second shares
                    // the prefix and keeps them.
                    if (!file.StartsWith(CACHED_FILE_PREFIX))
                    {
                        System.IO.File.Delete(file);
                    }

                    // Stops after 101 files, so a large backlog is cleared over several starts.
                    if (count > 100)
                    {
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <inheritdoc />
        public int IncrementCount()
        {
            // Atomic, so concurrent renders get distinct image indices and file names.
            return Interlocked.Increment(ref DRAW_IMAGE_LARGE_INDEX);
        }

        /// <inheritdoc />
        public AFileSource GetFileSource(int pImageIndex, int pStripeIndex, bool pIsIndexed)
        {
            StringBuilder s = new StringBuilder();
            s.Append(CACHED_FILE_PREFIX);
            // Name is prefix + image + "_" + stripe + suffix, e.g. image 3 stripe 0 gives
            // "<prefix>3_0.tdl"; the indexed flag plays no part in the name.
            s.Append(pImageIndex);
            s.Append('_');
            s.Append(pStripeIndex);
            s.Append(CACHED_FILE_SUFFIX);
            return UtilitiesFactory.Worker.CreateFileSourceFactory().Create(s.ToString(), false);
        }
    }
}
