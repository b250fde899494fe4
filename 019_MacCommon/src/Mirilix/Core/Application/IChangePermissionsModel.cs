using System.Xml;
using Mirilix.PDF.Security;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// A saved document-security setting: its name and the protection it applies. Passwords are
    /// not kept in it, only whether they are asked for.
    /// </summary>
    public interface IChangePermissionsModel
    {
        string Name { get; set; }

        bool RequirePassword { get; set; }

        bool EnablePermissions { get; set; }

        bool AllowPrinting { get; set; }

        int PrintingQuality { get; set; }

        bool AllowChanges { get; set; }

        int ChangeType { get; set; }

        bool AllowCopying { get; set; }

        bool AllowExtracting { get; set; }

        EncryptionLevelEnum EncryptionLevel { get; set; }

        /// <summary>
        /// Writes the setting's values into the element the caller has opened.
        /// </summary>
        void SaveUserSettings(XmlTextWriter pXmlTextWriter);
    }
}
