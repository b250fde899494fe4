/*
 * Holds one named document-security setting and moves it to and from the user settings XML as one
 * child element per value. The constructor that takes an XElement first runs the default
 * constructor, so every value starts at its default. Each value is then read with a parse that
 * keeps that default whenever the element is missing or does not parse. SaveUserSettings writes
 * the same element names that the reading constructor looks for, so a saved setting reads back
 * unchanged.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Mirilix.PDF.Security;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// A saved document-security setting, read from and written to the user's settings as one
    /// child element per value. A value missing from the file keeps its default.
    /// </summary>
    public class ChangePermissionsModel : IChangePermissionsModel
    {
        /// <summary>
        /// These defaults apply both to a new setting and to any value the XML lacks: no passwords,
        /// every action allowed, AES_128, while PrintingQuality and ChangeType stay 0.
        /// </summary>
        public ChangePermissionsModel()
        {
            Name = string.Empty;
            AllowPrinting = true;
            AllowChanges = true;
            AllowCopying = true;
            AllowExtracting = true;
            EncryptionLevel = EncryptionLevelEnum.AES_128;
        }

        /// <summary>
        /// A bad value keeps its default. For example, an AllowPrinting element holding "yes" fails
        /// bool.TryParse, so AllowPrinting stays true.
        /// </summary>
        public ChangePermissionsModel(XElement pElement) : this()
        {
            // Casting a missing element to string gives null, hence the fallback to an empty name.
            Name = (string)pElement.Element("Name") ?? string.Empty;
            RequirePassword = ReadBool(pElement, "RequirePassword", RequirePassword);
            EnablePermissions = ReadBool(pElement, "EnablePermissions", EnablePermissions);
            AllowPrinting = ReadBool(pElement, "AllowPrinting", AllowPrinting);
            PrintingQuality = ReadInt(pElement, "PrintingQuality", PrintingQuality);
            AllowChanges = ReadBool(pElement, "AllowChanges", AllowChanges);
            ChangeType = ReadInt(pElement, "ChangeType", ChangeType);
            AllowCopying = ReadBool(pElement, "AllowCopying", AllowCopying);
            AllowExtracting = ReadBool(pElement, "AllowExtracting", AllowExtracting);
            EncryptionLevelEnum level;
            // Parses the enum member name that EncryptionLevel.ToString() writes on save. A
            // missing element gives null, TryParse fails and AES_128 remains.
            if (Enum.TryParse((string)pElement.Element("EncryptionLevel"), out level))
            {
                EncryptionLevel = level;
            }
        }

        public string Name { get; set; }

        public bool RequirePassword { get; set; }

        public bool EnablePermissions { get; set; }

        public bool AllowPrinting { get; set; }

        public int PrintingQuality { get; set; }

        public bool AllowChanges { get; set; }

        public int ChangeType { get; set; }

        public bool AllowCopying { get; set; }

        public bool AllowExtracting { get; set; }

        public EncryptionLevelEnum EncryptionLevel { get; set; }

        /// <summary>
        /// Writes sibling elements into the writer's current element. The caller opens and closes
        /// the enclosing element, whose children the XElement constructor later reads by these same
        /// names.
        /// </summary>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString("Name", Name);
            // XmlConvert writes booleans as lowercase "true"/"false", which bool.TryParse reads
            // back.
            pXmlTextWriter.WriteElementString("RequirePassword", XmlConvert.ToString(RequirePassword));
            pXmlTextWriter.WriteElementString("EnablePermissions", XmlConvert.ToString(EnablePermissions));
            pXmlTextWriter.WriteElementString("AllowPrinting", XmlConvert.ToString(AllowPrinting));
            pXmlTextWriter.WriteElementString("PrintingQuality", XmlConvert.ToString(PrintingQuality));
            pXmlTextWriter.WriteElementString("AllowChanges", XmlConvert.ToString(AllowChanges));
            pXmlTextWriter.WriteElementString("ChangeType", XmlConvert.ToString(ChangeType));
            pXmlTextWriter.WriteElementString("AllowCopying", XmlConvert.ToString(AllowCopying));
            pXmlTextWriter.WriteElementString("AllowExtracting", XmlConvert.ToString(AllowExtracting));
            pXmlTextWriter.WriteElementString("EncryptionLevel", EncryptionLevel.ToString());
        }

        static bool ReadBool(XElement pElement, string pName, bool pDefault)
        {
            bool value;
            return bool.TryParse((string)pElement.Element(pName), out value) ? value : pDefault;
        }

        static int ReadInt(XElement pElement, string pName, int pDefault)
        {
            int value;
            return int.TryParse((string)pElement.Element(pName), out value) ? value : pDefault;
        }
    }
}
