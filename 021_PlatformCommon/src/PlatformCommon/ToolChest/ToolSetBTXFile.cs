/*
 * Stores a tool set as an XML file in the preference folder. The root element has a Version
 * attribute, a title held as a zipped hex string of its UTF-8 bytes, optional scale elements, and
 * one ToolChestItem element per item in list order. SaveToFile rewrites the whole file from the
 * set. UpdateBTXFile patches one item element by index, relying on element positions matching
 * Items indexes, and falls back to a full rewrite on any failure. LoadFromFile adds each readable
 * item to the set and rewrites the file when it is missing or an item could not be read.
 */
using System;
using System.IO;
using System.Text;

using Mirilix.PDF;
using Mirilix.PDF.Util;
using System.Xml;
using SelleTro.Redline;
using SelleTro.Logging;

namespace PlatformCommon.ToolChest
{
    /// <summary>
    /// Provides a BTX (Mirilix Tool Xml) file system within the Mirilix file system.
    /// </summary>
    public class ToolSetBTXFile : IToolSetBTXFile
    {
        // Constants
        public const String KEY_TOOLSETHEADER = "ValviDorToolSet";
        public const String KEY_TOOLCHESTTITLE = "Title";
        /// <summary>
        /// The two scale elements are written only when the set's MeasureScale is non-null.
        /// </summary>
        const String KEY_BASELINE_SCALE = "BaselineScale";
        const String KEY_DO_SCALE = "DoScale";
        public const String KEY_TOOLCHESTITEM = "ToolChestItem";
        private const String TOOLS_EXTENSION = ".btx";

        // Private Member Variables

        private String m_sPath;

        /// <summary>
        /// Only the file name is kept. For "/a/b/Tools.btx" the stored path is "Tools.btx", and
        /// FullPath always places it under the preference location.
        /// </summary>
        public ToolSetBTXFile(String pPath)
        {
            m_sPath = GetPathFromFullPath(pPath);
        }

        /// <summary>
        /// Exceptions are logged and not rethrown, so a caller cannot tell whether the file was
        /// written.
        /// </summary>
        public void SaveToFile(ToolSet pToolSet)
        {
            try
            {
                XmlTextWriter oXmlTextWriter = new XmlTextWriter(this.FullPath, System.Text.Encoding.UTF8);
                oXmlTextWriter.Formatting = Formatting.Indented;
                oXmlTextWriter.Indentation = 2;
                oXmlTextWriter.WriteStartDocument();
                oXmlTextWriter.WriteStartElement(KEY_TOOLSETHEADER);
                oXmlTextWriter.WriteAttributeString("Version", "1.0");
                // LoadFromFile reverses this encoding with ZippedHexStringToByteArray and UTF-8
                // decoding, then trims the result.
                oXmlTextWriter.WriteElementString(KEY_TOOLCHESTTITLE, PDFUtil.ByteArrayToZippedHexString(System.Text.Encoding.UTF8.GetBytes(pToolSet.Title)));
                if (pToolSet.IsScaled)
                {
                    oXmlTextWriter.WriteElementString(KEY_BASELINE_SCALE, pToolSet.MeasureScale);
                    // Written as lowercase "true" or "false", which bool.TryParse in LoadFromFile
                    // accepts.
                    oXmlTextWriter.WriteElementString(KEY_DO_SCALE, pToolSet.IsScaleOn ? "true" : "false");
                }
                foreach (ToolChestItem oItem in pToolSet.Items)
                {
                    oXmlTextWriter.WriteStartElement(KEY_TOOLCHESTITEM);
                    oItem.SaveUserSettings(oXmlTextWriter);
                    oXmlTextWriter.WriteEndElement();
                }
                oXmlTextWriter.WriteEndElement();
                oXmlTextWriter.WriteEndDocument();
                oXmlTextWriter.Close();
            }
            catch
            {
                LoggerUtilities.Logger.Log("Error saving Tool Set");
            }
        }

        /// <summary>
        /// A null item, or an Update or Delete for an item not in Items, returns without touching
        /// the file.
        /// </summary>
        public void UpdateBTXFile(ToolChestItem pItem, UpdateBTXAction pAction, ToolSet pToolSet, int pIndex = 0)
        {
            int iItem = 0;
            XmlNode oNewItem = null;
            try
            {
                if (pItem == null)
                {
                    return;
                }

                if (pAction == UpdateBTXAction.Update || pAction == UpdateBTXAction.Delete)
                {
                    // Get item
                    iItem = pToolSet.Items.IndexOf(pItem);
                    if (iItem < 0)
                    {
                        return;
                    }
                }

                if (pAction == UpdateBTXAction.Insert)
                {
                    // For Insert, ToolSet.InsertItem has already put the item in Items at pIndex.
                    // The new element goes before the element currently at that position; when
                    // pIndex equals the element count, oList.Item returns null and InsertBefore
                    // appends at the end.
                    iItem = pIndex;
                }

                if (pAction == UpdateBTXAction.Update || pAction == UpdateBTXAction.AddAtEnd || pAction == UpdateBTXAction.Insert)
                {
                    // Get the new item xml nodes
                    string sTmpPath = System.IO.Path.GetTempFileName();

                    XmlTextWriter oTmpFile = new XmlTextWriter(sTmpPath, System.Text.Encoding.UTF8);
                    oTmpFile.Formatting = Formatting.Indented;
                    oTmpFile.Indentation = 2;
                    oTmpFile.WriteStartDocument();
                    oTmpFile.WriteStartElement(KEY_TOOLCHESTITEM);
                    pItem.SaveUserSettings(oTmpFile);
                    oTmpFile.WriteEndElement();
                    oTmpFile.WriteEndDocument();
                    oTmpFile.Close();

                    XmlDocument oTmpDocument = new XmlDocument();
                    oTmpDocument.Load(sTmpPath);


                    oNewItem = oTmpDocument.SelectSingleNode(KEY_TOOLCHESTITEM);

                    System.IO.File.Delete(sTmpPath);
                }

                // Open Existing Tool Set File
                XmlDocument oDoc = new XmlDocument();
                // With a null resolver, external DTDs and entities in the file are not fetched.
                oDoc.XmlResolver = null;
                oDoc.Load(pToolSet.FullPath);

                XmlNode oNode = oDoc.SelectSingleNode(KEY_TOOLSETHEADER);

                XmlNodeList oList = oNode.SelectNodes(KEY_TOOLCHESTITEM);

                switch (pAction)
                {
                    case UpdateBTXAction.AddAtEnd: oNode.AppendChild(oDoc.ImportNode(oNewItem, true)); break;
                    // Delete removes both the XML element and the list entry at the same index;
                    // this is where the item leaves Items when the update succeeds.
                    case UpdateBTXAction.Delete: oNode.RemoveChild(oList.Item(iItem)); pToolSet.Items.RemoveAt(iItem); break;
                    case UpdateBTXAction.Update: oNode.ReplaceChild(oDoc.ImportNode(oNewItem, true), oList.Item(iItem)); break;
                    case UpdateBTXAction.Insert: oNode.InsertBefore(oDoc.ImportNode(oNewItem, true), oList.Item(iItem)); break;
                    default: break;
                } // End Switch

                // The whole modified document is written back over the set's file.
                XmlTextWriter oXmlTextWriter = new XmlTextWriter(pToolSet.FullPath, System.Text.Encoding.UTF8);
                oXmlTextWriter.Formatting = Formatting.Indented;
                oXmlTextWriter.Indentation = 2;
                oDoc.WriteTo(oXmlTextWriter);
                oXmlTextWriter.Close();
            }
            catch
            {
                // On any failure the file is rebuilt from Items. For Delete the item is removed
                // first, so the rewrite excludes it; if RemoveAt had already run, IndexOf returns
                // -1 and nothing is removed twice.
                if (pAction == UpdateBTXAction.Delete)
                {
                    int iIndex = pToolSet.Items.IndexOf(pItem);
                    if (iIndex >= 0)
                    {
                        pToolSet.Items.RemoveAt(iIndex);
                    }
                }
                this.SaveToFile(pToolSet);
            }
        }

        public void LoadFromFile(ToolSet pToolSet)
        {
            Boolean bLoaded = false;
            try
            {
                if (File.Exists(this.FullPath))
                {
                    XmlDocument oDoc = new XmlDocument();
                    oDoc.XmlResolver = null;
                    using (FileStream fileStream = new FileStream(this.FullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        oDoc.Load(fileStream);
                    }


                    XmlNode oNode = oDoc.SelectSingleNode(KEY_TOOLSETHEADER);

                    XmlNode oTitleNode = oNode.SelectSingleNode(KEY_TOOLCHESTTITLE);
                    // The file's title is used only when the set has no title of its own.
                    if (String.IsNullOrEmpty(pToolSet.Title) && (oTitleNode != null))
                    {
                        pToolSet.Title = System.Text.Encoding.UTF8.GetString(PDFUtil.ZippedHexStringToByteArray(oTitleNode.InnerText)).Trim();
                    }

                    XmlNode oScaleTitleNode = oNode.SelectSingleNode(KEY_BASELINE_SCALE);
                    if (oScaleTitleNode != null)
                    {
                        // An empty BaselineScale element has no child, so its inner text is read.
                        pToolSet.MeasureScale = oScaleTitleNode.InnerText;
                    }

                    var doscaleNode = oNode.SelectSingleNode(KEY_DO_SCALE);
                    bool doScale = false;
                    // A missing DoScale element, or text that is not a boolean, leaves scaling
                    // off.
                    if (doscaleNode == null || !bool.TryParse(doscaleNode.FirstChild.Value, out doScale))
                    {
                        pToolSet.IsScaleOn = false;
                    }
                    else
                    {
                        pToolSet.IsScaleOn = doScale;
                    }

                    XmlNodeList oNodeList = oNode.SelectNodes(KEY_TOOLCHESTITEM);
                    Boolean bSkipped = false;
                    foreach (XmlNode oItemNode in oNodeList)
                    {
                        // Each item is read in its own try, so one bad item is logged and skipped
                        // while the others still load.
                        try
                        {
                            pToolSet.AddNewItem(new ToolChestItem(oItemNode));
                        }
                        catch
                        {
                            LoggerUtilities.Logger.Log("Error loading Tool Set item");
                            bSkipped = true;
                        }
                    }

                    // A skipped item leaves bLoaded false, so the file is rewritten from the items
                    // that did load.
                    bLoaded = !bSkipped;
                }
            }
            catch
            {
                LoggerUtilities.Logger.Log("Error loading Tool Set");
            }

            // A missing file, or one that fails to load, is recreated from the current set, which
            // holds every item that could be read.
            if (!bLoaded)
            {
                this.SaveToFile(pToolSet);
            }
        }

        public static String GetFullPathFromPath(String path)
        {
            // Trims the path, keeps only its file name and places it in the preference folder.
            return Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, Path.GetFileName(path.Trim()));
        }
        public static String GetPathFromFullPath(String fullPath)
        {
            return Path.GetFileName(fullPath.Trim());
        }

        public static String GetFullPathForName(String name)
        {
            // A name such as "Markups " becomes "Markups.btx" under the preference folder.
            return GetFullPathFromPath(GetPathFromFullPath(name.Trim() + TOOLS_EXTENSION));
        }

        public String FullPath
        {
            get
            {
                // Recomputed on every read from the stored file name and the preference folder
                // path.
                return GetFullPathFromPath(this.m_sPath);
            }
        }

        public String FilePath
        {
            get
            {
                return m_sPath;
            }
        }
    }
}
