/*
 * Describes one profile file by its name without extension and a display name. The display name is
 * read once, when the item is built, from the Name attribute of the file's RevuProfile root
 * element, falling back to the file name.
 */
using System;
using System.IO;
using System.Xml;
using Mirilix.Foundation.Core;

namespace ElriLio.Profiles
{
    public class ProfileItem : IProfileItem
    {
        public ProfileItem(string pProfileName, string pFileName)
        {
            // Any folder and extension are stripped, so a full path and a bare name both give the
            // same name, and the path is rebuilt under the first argument.
            string name = Path.GetFileNameWithoutExtension(pFileName);
            string path = Path.Combine(pProfileName, name + ".bpx");

            ProfileName = name;
            DisplayName = LoadDisplayName(path);
        }

        public string ProfileName { get; private set; }
        public string DisplayName { get; private set; }

        private string LoadDisplayName(string pPath)
        {
            string display = Path.GetFileNameWithoutExtension(pPath);
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the file.
                doc.XmlResolver = null;
                doc.Load(pPath);
                XmlNode parent = doc.SelectSingleNode(ProfileManager.PROFILE_HEADER);
                if (parent != null)
                {
                    XmlNode name = parent.Attributes.GetNamedItem(ProfileManager.KEY_PROFILE_NAME);
                    if (name != null)
                    {
                        return name.Value;
                    }
                }
            }
            catch (Exception)
            {
                //throw it away
            }
            // Reached when the file is missing, malformed, or has no RevuProfile root or Name
            // attribute.
            return display;
        }
    }
}
