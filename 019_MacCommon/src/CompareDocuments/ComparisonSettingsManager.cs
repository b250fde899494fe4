/*
 * Keeps the named comparison presets and the active one, and moves them to and from preference
 * XML. The constructor fills a name-keyed dictionary with three built-in presets, makes the first
 * of them active, then registers with the preference manager under the key ComparisonSettings.
 * LoadUserSettings merges each saved ComparisonSettingsItem into that dictionary by name,
 * overwriting built-ins with the same name, and then picks the active preset. Presets exposes an
 * observable collection made from the dictionary on first read. SaveUserSettings rebuilds the
 * dictionary from that collection before writing, so edits made through Presets are what get
 * saved, with one child element per setting and booleans as 1 or 0.
 */
using Mirilix.Core.Utilities.Eventing.Weak;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ValviDor.Model.Core.Interfaces;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using ValviDor.ViewModel.Core.CompareDocuments;
using Mirilix.PDF.Util;
using Mirilix.Foundation.Core.Preferences;
using Mirilix.Framework;

namespace Mac.Common.CompareDocuments
{
    public class ComparisonSettingsManager : WeakPropertyChangedNotifier, IUserSettings, IComparisonSettingsManager
    {
        /// <summary>
        /// Name-to-preset map that loading merges into and saving rewrites; the Presets collection
        /// is first built from it.
        /// </summary>
        private Dictionary<string, IComparisonSettingsModel> _savedSettingsHelper;
        /// <summary>
        /// Observable list of presets, created lazily from the map and separate from it until the
        /// next save copies it back.
        /// </summary>
        private ObservableCollection<IComparisonSettingsModel> _presets;
        private IComparisonSettingsModel _active;
        /// <summary>
        /// Fallback folder given to the built-in presets and to any loaded item whose
        /// CustomSavePath is missing or blank.
        /// </summary>
        private readonly string _customSavePathDefault;

        public ComparisonSettingsManager(IPreferenceManager pPrefManager, string pCustomSaveDir = "")
        {
            _customSavePathDefault = pCustomSaveDir;

            // The map must exist before registering, since loading indexes into it and falls back
            // to its first value for the active preset.
            PopulateHardcodedPresets();

            //Register with prefManager to load/save
            pPrefManager.Register("ComparisonSettings", this, true);
        }
        
        public ObservableCollection<IComparisonSettingsModel> Presets
        {
            get
            {
                // Built from the map's values as they are at this first read; later changes to the
                // map do not appear in this collection.
                if (_presets is null)
                    _presets = new ObservableCollection<IComparisonSettingsModel>(_savedSettingsHelper.Values);

                return _presets;
            }
        }

        public IComparisonSettingsModel Active
        {
            get { return _active; }
            set
            {
                // Compares references, so assigning the same preset again raises no change
                // notification.
                if (_active != value)
                {
                    _active = value;
                    RaisePropertyChanged(nameof(Active));
                }
            }
        }

        private void PopulateHardcodedPresets()
        {
            // The Printed preset becomes active, and this same instance is stored under its name
            // below, so edits to Active show in that preset.
            Active = ComparisonSettingsConstants.CreatePrinted(_customSavePathDefault);

            _savedSettingsHelper = new Dictionary<string, IComparisonSettingsModel>();
            _savedSettingsHelper.Add(ComparisonSettingsConstants.DefaultValue.Printed.NAME, Active);
            _savedSettingsHelper.Add(ComparisonSettingsConstants.DefaultValue.PrintedDifferent.NAME, ComparisonSettingsConstants.CreatePrintedDifferent(_customSavePathDefault));
            _savedSettingsHelper.Add(ComparisonSettingsConstants.DefaultValue.Scan.NAME, ComparisonSettingsConstants.CreateScanned(_customSavePathDefault));
        }

        /// <summary>
        /// Items that fail to parse come back null and are skipped. A loaded item whose name
        /// matches a built-in replaces it, so a saved item named like the Printed preset overwrites
        /// that entry.
        /// </summary>
        public void LoadUserSettings(XElement pXmlNode)
        {
            var docs = pXmlNode.Elements("ComparisonSettingsItem");
            if (docs != null)
            {
                foreach (var doc in docs)
                {
                    var item = LoadUserSettingsItem(doc);
                    if (item != null)
                    {
                        // Replace-or-add by name keeps exactly one preset per name in the map.
                        if (_savedSettingsHelper.Keys.Contains(item.Name))
                            _savedSettingsHelper[item.Name] = item;
                        else
                            _savedSettingsHelper.Add(item.Name, item);
                    }
                }
            }

            var activeElement = pXmlNode.Element("ComparisonSettingsActive");
            // If the active element is missing or names no known preset, the first value the map
            // enumerates becomes active instead.
            string activeName = activeElement != null && _savedSettingsHelper.Keys.Contains(activeElement.Value) ? activeElement.Value : _savedSettingsHelper.Values.First().Name;
            Active = _savedSettingsHelper[activeName];
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // Copies the Presets collection back into the map first, so presets added or removed
            // through Presets are the ones written.
            SavePresetsToHelper();

            // The active name is written as its own element beside the items; LoadUserSettings
            // finds it by element name, so its position does not matter on read.
            pXmlTextWriter.WriteElementString("ComparisonSettingsActive", Active.Name);

            foreach (var settingsItem in _savedSettingsHelper.Values)
            {
                // Each preset gets its own wrapper element, matching the elements LoadUserSettings
                // iterates.
                pXmlTextWriter.WriteStartElement("ComparisonSettingsItem");
                SaveUserSettingsItem(settingsItem, pXmlTextWriter);
                pXmlTextWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads each setting from its own child element, with a fixed default when the element is
        /// missing: no CompareGrid gives 0.25 and no RenderDPI gives 72. A missing Name gives the
        /// Printed preset's name, so a nameless item replaces that preset. Any parse error, such as
        /// non-numeric text, is reported and drops the whole item by returning null.
        /// </summary>
        private IComparisonSettingsModel LoadUserSettingsItem(XElement pXmlNode)
        {
            var item = new ComparisonSettingsModel();
            try
            {
                XElement xDoc = pXmlNode.Element("Name");
                item.Name = xDoc != null ? xDoc.Value : ComparisonSettingsConstants.DefaultValue.Printed.NAME;
                xDoc = pXmlNode.Element("CompareGrid");
                // Numbers are read with the current culture, matching the ToString used when
                // saving.
                item.GridSize = xDoc != null ? float.Parse(xDoc.Value) : 0.25f;
                xDoc = pXmlNode.Element("CompareSensitivity"); 
                item.Sensitivity = xDoc != null ? Int32.Parse(xDoc.Value) : 64;
                xDoc = pXmlNode.Element("CompareDensity");

                item.DensityThreshold = xDoc != null ? Int32.Parse(xDoc.Value) : 2;
                xDoc = pXmlNode.Element("CompareAutoAlign");
                // Booleans go through StringToBool, so "0" reads false and "1" or any other
                // integer reads true.
                item.CompareAutoAlign = xDoc != null ?  StringToBool(xDoc.Value) : false;
                
                
                xDoc = pXmlNode.Element("CompareOffsetX"); 
                item.CompareOffsetX = xDoc != null ? float.Parse(xDoc.Value) : 0f;
                xDoc = pXmlNode.Element("CompareOffsetY"); 
                item.CompareOffsetY = xDoc != null ? float.Parse(xDoc.Value) : 0f;

                xDoc = pXmlNode.Element("CompareProxRange");
                item.ProxDetect = xDoc != null ? Int32.Parse(xDoc.Value) :  1;
                
                xDoc = pXmlNode.Element("RenderDPI"); 
                item.Dpi = xDoc != null ? Int32.Parse(xDoc.Value) : 72;
                
                xDoc = pXmlNode.Element("RenderMarkups");
                item.RenderMarkups = xDoc != null ? StringToBool(xDoc.Value) : false;

                xDoc = pXmlNode.Element("Margin"); 
                item.MarginIgnore = xDoc != null ? float.Parse(xDoc.Value) : 4.5f;
                
                xDoc = pXmlNode.Element("MarkupColor");
                item.MarkupColorInt = xDoc != null ? Int32.Parse(xDoc.Value) : ComparisonSettingsConstants.DefaultValue.MARKUP_COLOR;

                xDoc = pXmlNode.Element("MarkupFillColor");
                item.MarkupFillColorInt = xDoc != null ? Int32.Parse(xDoc.Value) : ComparisonSettingsConstants.DefaultValue.MARKUP_FILL_COLOR;

                xDoc = pXmlNode.Element("MarkupOpacity");
                item.MarkupOpacity = xDoc != null ? Int32.Parse(xDoc.Value) : 40;

                xDoc = pXmlNode.Element("MarkupWidth");
                // Width is parsed as a float, so a saved "1.5" is read back as is.
                item.MarkupWidth = xDoc != null ? float.Parse(xDoc.Value) : 1f;

                xDoc = pXmlNode.Element("MarkupCloud");
                item.MarkupCloud = xDoc != null ? StringToBool(xDoc.Value) : true;
                    
                xDoc = pXmlNode.Element("MarkupLock");
                item.MarkupLock = xDoc != null ? StringToBool(xDoc.Value) : true;

                xDoc = pXmlNode.Element("MarkupSubject");
                item.MarkupSubject = xDoc != null ? xDoc.Value : ComparisonSettingsConstants.DefaultValue.MARKUP_SUBJECT;
                
                xDoc = pXmlNode.Element("MarkupApply");
                item.MarkupApplyInt = xDoc != null ? Int32.Parse(xDoc.Value) : 1;

                xDoc = pXmlNode.Element("UseCustomSavePath");
                item.UseCustomSavePath = xDoc != null ? StringToBool(xDoc.Value) : true;
     
                xDoc = pXmlNode.Element("CustomSavePath"); 
                // xDoc?.Value is null when the element is absent, so an absent, empty or
                // whitespace-only path all fall back to the constructor's folder.
                item.CustomSavePath = String.IsNullOrWhiteSpace(xDoc?.Value) ? _customSavePathDefault : xDoc.Value;

                xDoc = pXmlNode.Element("FileSuffix"); 
                item.FileSuffix = xDoc != null ? xDoc.Value : ComparisonSettingsConstants.DefaultValue.FILE_SUFFIX;

                return item;
            }
            catch (Exception ex)
            {
                // Catching here limits a bad value to its own item; the caller skips the null
                // result.
                PDFUtil.Report.Err(ex, "Problem loading ComparisonSetting");
            }

           return null;
        }

        /// <summary>
        /// Writes the element names LoadUserSettingsItem reads, with booleans as "1"/"0" and
        /// numbers via ToString, so a saved item loads back with the same values. An exception is
        /// reported and stops the remaining elements of this item, while the caller still closes
        /// the wrapper element.
        /// </summary>
        private void SaveUserSettingsItem(IComparisonSettingsModel pItem, XmlTextWriter pXmlTextWriter)
        {
            try
            {
                pXmlTextWriter.WriteElementString("Name", pItem.Name);
                pXmlTextWriter.WriteElementString("CompareGrid", pItem.GridSize.ToString());

                pXmlTextWriter.WriteElementString("CompareSensitivity", pItem.Sensitivity.ToString());
                pXmlTextWriter.WriteElementString("CompareDensity", pItem.DensityThreshold.ToString());
                pXmlTextWriter.WriteElementString("CompareAutoAlign", pItem.CompareAutoAlign ? "1" : "0");
                pXmlTextWriter.WriteElementString("CompareOffsetX", pItem.CompareOffsetX.ToString());
                pXmlTextWriter.WriteElementString("CompareOffsetY", pItem.CompareOffsetY.ToString());
                
                pXmlTextWriter.WriteElementString("CompareProxRange", pItem.ProxDetect.ToString());
                
                pXmlTextWriter.WriteElementString("RenderDPI", pItem.Dpi.ToString());
                pXmlTextWriter.WriteElementString("RenderMarkups", pItem.RenderMarkups ? "1" : "0");

                pXmlTextWriter.WriteElementString("Margin", pItem.MarginIgnore.ToString());
                
                pXmlTextWriter.WriteElementString("MarkupColor", pItem.MarkupColorInt.ToString());
                
                pXmlTextWriter.WriteElementString("MarkupFillColor", pItem.MarkupFillColorInt.ToString());
                
                pXmlTextWriter.WriteElementString("MarkupOpacity", pItem.MarkupOpacity.ToString());
                pXmlTextWriter.WriteElementString("MarkupWidth", pItem.MarkupWidth.ToString());
                pXmlTextWriter.WriteElementString("MarkupCloud", pItem.MarkupCloud ? "1" : "0");
                pXmlTextWriter.WriteElementString("MarkupLock", pItem.MarkupLock ? "1" : "0");
                pXmlTextWriter.WriteElementString("MarkupSubject", pItem.MarkupSubject);
                pXmlTextWriter.WriteElementString("MarkupApply", pItem.MarkupApplyInt.ToString());
                
                pXmlTextWriter.WriteElementString("UseCustomSavePath", pItem.UseCustomSavePath ? "1" : "0");
                pXmlTextWriter.WriteElementString("CustomSavePath", pItem.CustomSavePath);
                pXmlTextWriter.WriteElementString("FileSuffix", pItem.FileSuffix);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Parses as an integer: 0 gives false and any other number gives true, so "2" is true.
        /// Text such as "true" throws FormatException, which LoadUserSettingsItem catches.
        /// </summary>
        private bool StringToBool(string pValue)
        {
            int val = Int32.Parse(pValue);
            return val == 0 ? false : true;
        }

        /// <summary>
        /// Rebuilds the map from Presets so both hold the same set; preset names must be distinct,
        /// since Add throws on a repeated key.
        /// </summary>
        private void SavePresetsToHelper()
        {
            // Presets is built from the helper on first use, so it is taken before the helper is cleared.
            var presets = Presets;
            _savedSettingsHelper.Clear();

            foreach (var p in presets)
            {
                _savedSettingsHelper.Add(p.Name, p);
            }
        }
        
    }
}
