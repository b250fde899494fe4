using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp.Extended.Svg;

namespace Mirilix.Core.Image
{
    /// <summary>
    /// SVG icons read from the files shipped beside the program, by their path relative to it.
    /// Each file is read once; a name whose file is missing gives null.
    /// </summary>
    public class SKSvgImages : IImages<SKSvg>
    {
        private readonly Dictionary<string, SKSvg> _cache = new Dictionary<string, SKSvg>();

        /// <summary>
        /// The file name the given name stands for; subclasses pick a variant here.
        /// </summary>
        protected virtual string GetFullName(string name) => name;

        public SKSvg GetImage(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            string fullName = GetFullName(name);
            lock (_cache)
            {
                if (_cache.TryGetValue(fullName, out SKSvg cached))
                    return cached;

                string path = Path.IsPathRooted(fullName) ? fullName : Path.Combine(AppContext.BaseDirectory, fullName);
                SKSvg svg = null;
                if (File.Exists(path))
                {
                    svg = new SKSvg();
                    svg.Load(path);
                }
                _cache[fullName] = svg;
                return svg;
            }
        }
    }
}
