/*
 * Static helpers for paths, directories and serialization, plus backup-exclusion flags set through
 * the Foundation APIs. Every Serialize and Deserialize overload follows one rule:
 * SerializeType.Xml selects DataContractSerializer and any other value selects Json.NET. The
 * file-path overloads only open a UTF-8 stream and hand it to the TextWriter or TextReader
 * overloads. LibraryPath is resolved once and then reused by ExcludFilesFromBackup, which creates
 * each of its three folders if missing before flagging it. GetFullPath changes the process current
 * directory for a moment and restores it in a finally block.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.IO;
using System.Text;

using Newtonsoft.Json;
using Foundation;



namespace SelleTro.IO
{
    public static class IOUtilities
    {
        public enum SerializeType
        {
            Xml,
            Json
        }

        /// <summary>
        /// Cache for LibraryPath; null means it has not been resolved yet.
        /// </summary>
        private static string m_sLibraryPath = null;

        [System.Runtime.InteropServices.DllImport("/System/Library/Frameworks/Foundation.framework/Foundation", EntryPoint = "NSSearchPathForDirectoriesInDomains")]
        public static extern nint NSSearchPathForDirectoriesInDomains(NSSearchPathDirectory pPath, NSSearchPathDomain pDomain, bool pExpandTilde);

        /// <summary>
        /// If pRecurse is false, DirectoryInfo.Delete throws when the folder still has entries.
        /// </summary>
        public static void RemoveDirectory(string pDirectory, bool pRecurse = true)
        {
            DirectoryInfo oDirectory = new DirectoryInfo(pDirectory);
            oDirectory.Delete(pRecurse);
        }

        /// <summary>
        /// Counts files and subfolders together. Directory.GetFileSystemEntries throws for a
        /// missing folder, which is why IsDirectoryEmptyOrDeleted checks that the folder exists
        /// first.
        /// </summary>
        public static bool IsDirectoryEmpty(string pDirectory)
        {
            string[] s = Directory.GetFileSystemEntries(pDirectory);
            return s != null && s.Length == 0;
        }

        /// <summary>
        /// Callers must pass a pFullPath that begins with pRoot, because only the length of pRoot
        /// is used. For example, root "/a" with "/a/b/c" gives "/b/c". Equal paths leave an empty
        /// remainder and return null, and a shorter pFullPath makes Substring throw.
        /// </summary>
        public static IPathBreakdown GetRelativePath(string pRoot, string pFullPath) 
        {
            string sRelativePath = pFullPath.Substring(pRoot.Length);
            if (!string.IsNullOrEmpty(sRelativePath))
                return new PathBreakdown(sRelativePath);
            return null;
        }

        /// <summary>
        /// Returns if the supplied path is a relative path.
        /// </summary>
        ///
        /// <param name="pFileName">The source file name.</param>
        ///
        /// <returns>If the file name is relative or not.</returns>
        public static bool IsRelative(string pFileName)
        {
            // We can't just use the Path.IsPathRooted function.
            // (http://msdn.microsoft.com/en-us/library/system.io.path.ispathrooted.aspx)
            // The Path.IsPathRooted() function determines if a path contains a "rooted"
            // file name (relative to current volume). However, it does not determine if the
            // path is absolute or not. A full path could be determined to be rooted, even
            // on MacOS where the file scheme is not "File://"

            // Check for empty string to avoid null ref exceptions.
            if (string.IsNullOrEmpty(pFileName))
            {
                return false;
            }

            // A drive letter followed by anything but a backslash, such as "C:foo", is
            // drive-relative and returns true. "C:\foo" returns false, as does any other rooted
            // path.
            if (Path.IsPathRooted(pFileName))
            {
                // If it's not relative, it's still possible that it's
                // truly relative considering the platform it's running on.
                if (pFileName.Length > 2 &&
                    pFileName[1] == ':' &&
                    pFileName[2] != '\\')
                {
                    return true;
                }

                return false;
            }

            // Not rooted.
            try
            {
                // A string that parses as an absolute URI, such as one with a scheme, counts as
                // not relative. A string that the Uri constructor rejects is also treated as not
                // relative.
                Uri uri = new Uri(pFileName, UriKind.RelativeOrAbsolute);
                if (uri.IsAbsoluteUri)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resolves pPath against the folder pPathFrom. Rooted paths come back unchanged, and
        /// absolute non-file URIs come back with their slashes normalized. Otherwise the current
        /// directory is switched to pPathFrom so that Path.GetFullPath resolves against it. If that
        /// throws, for example because pPathFrom is not an existing folder, the catch combines the
        /// two as URIs and returns a backslash-separated path. Any failure there returns pPath as
        /// given.
        /// </summary>
        public static string GetFullPath(string pPathFrom, string pPath)
        {
            if (Path.IsPathRooted(pPath))
                return pPath;

            string sCurrentFolder = Directory.GetCurrentDirectory();

            try
            {
                // Look for the path assuming that PathFrom is a folder
                string sNewPath = pPath.Replace('\\', '/');

                Uri uri;

                if (Uri.TryCreate(sNewPath, UriKind.Absolute, out uri) && uri.IsFile == false)
                {
                    return sNewPath;
                }
                else
                {
                    // The current directory is process-wide, so it is restored straight away. The
                    // finally block restores it again if an exception skipped this line.
                    Directory.SetCurrentDirectory(pPathFrom);
                    string sFullPath2 = Path.GetFullPath(pPath);
                    Directory.SetCurrentDirectory(sCurrentFolder);
                    return sFullPath2;
                }
            }
            catch
            {
                // Look for path assuming that supplied path is a file
                try
                {
                    if (!pPathFrom.EndsWith(@"\"))
                        pPathFrom += @"\";

                    Uri oUri;
                    if (!Uri.TryCreate(pPathFrom, UriKind.Absolute, out oUri))
                        return pPath;

                    Uri oUriPath;
                    if (!Uri.TryCreate(pPath, UriKind.Relative, out oUriPath))
                        return pPath;

                    var oCombined = new Uri(oUri, oUriPath);
                    return Mirilix.PDF.Util.WebUtil.BBUrlDecode(oCombined.AbsolutePath.Replace(@"/", @"\"));
                }
                catch
                {
                    return pPath;
                }
            }
            finally
            {
                if (Directory.GetCurrentDirectory() != sCurrentFolder)
                    Directory.SetCurrentDirectory(sCurrentFolder);
            }
        }

        public static string Serialize<T>(T pT, SerializeType pType = SerializeType.Xml) where T : class
        {
            if (pType == SerializeType.Xml)
            {
                DataContractSerializer dcs = new DataContractSerializer(typeof(T));
                string sResponse;
                using (MemoryStream stream = new MemoryStream())
                {
                    using (XmlTextWriter xtWriter = new XmlTextWriter(stream, UTF8Encoding.UTF8))
                    {
                        dcs.WriteObject(xtWriter, pT);
                    }
                    // GetBuffer can return an array longer than the data written. The decoded text
                    // is therefore cut to run from the first character with code 60 to the last
                    // character with code 62.
                    sResponse = UTF8Encoding.UTF8.GetString(stream.GetBuffer());
                    sResponse = sResponse.Substring(sResponse.IndexOf(Convert.ToChar(60)));
                    sResponse = sResponse.Substring(0, sResponse.LastIndexOf(Convert.ToChar(62)) + 1);
                }
                return sResponse;
            }
            return JsonConvert.SerializeObject(pT);
        }

        public static T DeserializeString<T>(string pXmlResponse, SerializeType pType = SerializeType.Xml) where T : class
        {
            if (pType == SerializeType.Xml)
            {
                DataContractSerializer dcs = new DataContractSerializer(typeof(T));
                using (var oStringReader = new StringReader(pXmlResponse))
                {
                    using (var oXtReader = new XmlTextReader(oStringReader))
                    {
                        // A null XmlResolver stops the reader from fetching external DTDs or
                        // entities that the input refers to.
                        oXtReader.XmlResolver = null;
                        object oReadObject = dcs.ReadObject(oXtReader);
                        return (T)oReadObject;
                    }
                }
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(pXmlResponse);
        }

        public static void Serialize<T>(TextWriter pWriter, T pT, SerializeType pType = SerializeType.Xml) where T : class
        {
            if (pType == SerializeType.Xml)
            {
                DataContractSerializer dcs = new DataContractSerializer(typeof(T));
                using (var oXtWriter = new XmlTextWriter(pWriter))
                {
                    dcs.WriteObject(oXtWriter, pT);
                }
            }
            else
            {
                JsonSerializer serializer = JsonSerializer.Create();
                using (JsonTextWriter oWriter = new JsonTextWriter(pWriter))
                {
                    // Formatting.None writes the JSON on a single line with no indentation.
                    oWriter.Formatting = Newtonsoft.Json.Formatting.None;
                    serializer.Serialize(oWriter, pT);
                }
            }
        }

        public static T Deserialize<T>(TextReader pReader, SerializeType pType = SerializeType.Xml) where T : class
        { 
			if (pType == SerializeType.Xml)
			{
				DataContractSerializer dcs = new DataContractSerializer(typeof(T));
				using (var oXtReader = new XmlTextReader(pReader))
				{
					oXtReader.XmlResolver = null;
					object oReadObject = dcs.ReadObject(oXtReader);
					return (T)oReadObject;
				}
			}
			else
            {
                JsonSerializer serializer = JsonSerializer.Create();
                object oResult;
                using (JsonTextReader reader = new JsonTextReader(pReader))
                {
                    oResult = serializer.Deserialize(reader, typeof(T));
                    // After the object, one more token is read. Anything other than a comment or
                    // the end of input counts as trailing text and is rejected with a
                    // JsonSerializationException.
                    if (reader.Read() && reader.TokenType != JsonToken.Comment)
                    {
                        throw new JsonSerializationException("Additional text found in JSON string after finishing deserializing object.");
                    }
                }

                return (T)oResult;
			}
        }

        public static void Serialize<T>(string pPath, T pT, SerializeType pType = SerializeType.Xml) where T : class
        {
            // The file is created or overwritten, since append is false, and is written as UTF-8.
            // Disposing the writer flushes and closes it.
            using (StreamWriter writer = new StreamWriter(pPath, false, UTF8Encoding.UTF8))
            {
                Serialize<T>(writer, pT, pType);
            }
        }

        public static T Deserialize<T>(string pPath, SerializeType pType = SerializeType.Xml) where T : class
        {
            using (StreamReader reader = new StreamReader(pPath, UTF8Encoding.UTF8))
            {
                return Deserialize<T>(reader, pType);
            }
        }

        #region Backup Purge methods
        
        /// <summary>
        /// Returns the library path for searching absolute paths
        /// </summary>
        public static string LibraryPath
        {
            get
            {
                if (m_sLibraryPath == null)
                {
                    // Takes the first URL that NSFileManager returns for the user Library folder.
                    // It is computed on the first read and kept in m_sLibraryPath for later reads.
                    m_sLibraryPath = NSFileManager.DefaultManager.GetUrls(NSSearchPathDirectory.LibraryDirectory, NSSearchPathDomain.User)[0].Path;
                }
                return m_sLibraryPath;
            }
        }

        /// <summary>
        /// Sets the flag on Persistent, Database and temporary directories so they
        /// are excluded from the backup
        /// </summary>
  		public static void ExcludFilesFromBackup()
        {
            // Make sure the folder exists first 
            ExcludeFromBackup(Path.Combine(LibraryPath,"CloudData"));            // Persistent data directory
            // Each ExcludeFromBackup call creates its folder if needed; the true or false it
            // returns is not checked here.
            ExcludeFromBackup(Path.Combine(LibraryPath,"Mirilix Software","RevuDatabase"));        // Database directory
            ExcludeFromBackup(Path.Combine(Path.GetTempPath(),"Mirilix Software/Revu"));                    // Temporary directory
            
        }

        /// <summary>
        /// This sets the flag to exclude a directory from backup
        /// </summary>
        /// <returns><c>true</c>, if from backup was excluded, <c>false</c> otherwise.</returns>
        /// <param name="path">Path.</param>
        private static bool ExcludeFromBackup(String path)
        {
            // Ensure the directory exists
            if (!Directory.Exists(path))
            {
                // The folder is created first so that the existence check below passes and the
                // flag can be applied. CreateDirectory also builds any missing parent folders.
                Directory.CreateDirectory(path);
            }

            NSUrl nsURL = NSUrl.FromFilename(path);
            // check for success
            if (!Directory.Exists(nsURL.Path))
            {
                return false;
            }
            // Set the flag that specifies the file should not be backed up
            bool success = nsURL.SetResource(NSUrl.IsExcludedFromBackupKey,new NSNumber(true));
           

            // Returns the result of NSUrl.SetResource, so false also covers a folder that exists
            // but could not be flagged.
            return success;
        }
        #endregion
        /// <summary>
        /// A missing folder counts as empty. Checking existence first keeps IsDirectoryEmpty from
        /// throwing for it.
        /// </summary>
        public static bool IsDirectoryEmptyOrDeleted(string pDirectory)
        {
            if (!Directory.Exists(pDirectory))
                return true;

            return IsDirectoryEmpty(pDirectory);
        }
    }
}
