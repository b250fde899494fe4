/*
 * Holds the app's hatch patterns keyed by name, plus a preview image cache that other code fills.
 * Construction deploys localized hatch files and reloads. Reloading clears both collections,
 * re-adds None, and reads every .bhx file in the preferences folder, with the standard file first
 * so its patterns keep their own names. A name already taken gets a numbered suffix. Errors in a
 * file or a single pattern are reported and skipped rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Apple.PDF;
using Mirilix.PDF.PDFGraphics.ColorSpace.Patterns.Hatch;
using Mirilix.PDF.Util;
using SelleTro.Redline;
using PlatformCommon.Localization;

namespace Mac.Common
{
    public class HatchSetManager : IHatchSetManager
    {
        private const string STANDARD_HATCH_PATTERN_FILE_NAME = "Standard.bhx";
        private const string HATCH_PATTERN_HEADER = "ValviDorHatchSet";
        private const string HATCH_PATTERN_ELEMENTS = "Hatch";
        /// <summary>
        /// The shared None entry, named and described by the localized none string. It is added
        /// before any file is read, so a collision never renames it.
        /// </summary>
        public static HatchPattern NoneHatchPattern = new HatchPattern(Mirilix.Core.Localization.CoreLocBind.Strings.StrNoneFeminineForm, Mirilix.Core.Localization.CoreLocBind.Strings.StrNoneFeminineForm);
        private System.Collections.Generic.Dictionary<string, Mirilix.PDF.PDFGraphics.ColorSpace.Patterns.Hatch.HatchPattern> _hatchPatterns;
        private readonly IHatchSetImporter _hatchSetImporter;
        public const string HATCH_SET_EXTENSION = ".bhx";
        
        public HatchSetManager(IHatchSetImporter hatchSetImporter)
        {
            _hatchSetImporter = hatchSetImporter;
            _hatchPatterns = new Dictionary<string, HatchPattern>
            {
                {Mirilix.Core.Localization.CoreLocBind.Strings.StrNoneFeminineForm, NoneHatchPattern}
            };

            PreviewCache = new Dictionary<string, IBBImage>();
            // A failure while deploying or reloading is reported and the constructor still
            // completes, leaving at least the None pattern.
            try
            {
                LocalizationUtilities.DeployLocalizedFiles(LocalizationUtilities.LocalizedFileTypes.HatchPatterns);
                ReloadHatchPatterns();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        public IHatchSetImporter Importer => _hatchSetImporter;

        public Dictionary<string, HatchPattern> HatchPatterns => _hatchPatterns;

        public Dictionary<string, IBBImage> PreviewCache { get; set; }

        public void ReloadHatchPatterns()
        {
            _hatchPatterns.Clear();
            // Cleared together with the patterns because its keys begin with pattern names that
            // may now map to other patterns.
            PreviewCache.Clear();
            _hatchPatterns.Add(Mirilix.Core.Localization.CoreLocBind.Strings.StrNoneFeminineForm, NoneHatchPattern);
            string[] hatchPatternPaths = Directory.GetFiles(PreferenceCan.PREFERENCE_LOCATION_PATH, $"*{HATCH_SET_EXTENSION}");
            hatchPatternPaths = LoadStandardHatchPattern(hatchPatternPaths);

            foreach (string path in hatchPatternPaths)
            {
                LoadHatchPattern(path);
            }
        }

        private string[] LoadStandardHatchPattern(string[] fileList)
        {
            for (int i = 0; i < fileList.Length; i++)
            {
                // Any path containing the standard file name matches, and only the first match is
                // loaded here and dropped from the list. For example, [a.bhx, Standard.bhx, b.bhx]
                // loads Standard.bhx and returns [a.bhx, b.bhx].
                if (fileList[i].Contains(STANDARD_HATCH_PATTERN_FILE_NAME))
                {
                    LoadHatchPattern(fileList[i]);
                    // The lambda captures i, which still holds the matched index because the
                    // method returns before the loop advances.
                    return fileList.Where(f => f != fileList[i]).ToArray();
                }
            }

            return fileList;
        }

        /// <summary>
        /// If "hatch pattern" exist in user roaming directory then those will be loaded in reload process.
        /// </summary>
        /// <param name="path"></param>
        private void LoadHatchPattern(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    PDFUtil.Report.Warn($"Hatch Pattern file does not exist. {path}");
                    return;
                }
                else
                {
                    XDocument hatchSetDoc;
                    using (XmlReader reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                    {
                        hatchSetDoc = XDocument.Load(reader);
                    }
                    // If the root element is missing or named differently this throws, and the
                    // outer catch reports it and skips the whole file.
                    IEnumerable<XElement> patterns = hatchSetDoc.Element(HATCH_PATTERN_HEADER).Elements(HATCH_PATTERN_ELEMENTS);
                    foreach (var fields in patterns)
                    {
                        try
                        {
                            var hatchPattern = new HatchPattern(fields);
                            if (_hatchPatterns.ContainsKey(hatchPattern.Name))
                            {
                                // The rename happens before Add, so Add does not throw on a
                                // duplicate name.
                                string key = SolveNameCollision(hatchPattern.Name);
                                hatchPattern.Name = key;
                            }
                            _hatchPatterns.Add(hatchPattern.Name, hatchPattern);
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.Err(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        private string SolveNameCollision(string key)
        {
            // To solve the name collision, loop up while the proposed key collides with pre-existing keys
            // If it does, try a new key.
            string proposedKey = key;
            int duplicateCount = 0;
            // Tries key, then "key - 1", "key - 2" and so on. With "Brick" and "Brick - 1"
            // present, the result is "Brick - 2".
            while (_hatchPatterns.ContainsKey(proposedKey))
            {
                duplicateCount++;
                proposedKey = key + $" - {duplicateCount}";
            }
            return proposedKey;
        }
    }
}
