using System;
using System.IO;

namespace SelleTro
{
    /// <summary>
    /// File access and comparison helpers
    /// </summary>
	public class BBFileAccess
	{
        #region Constructor
        public BBFileAccess() { }
        #endregion

        /// <summary>
        /// Checks file security for a given file name
        /// </summary>
        /// <param name="pFileName">Full path to the file</param>
        /// <returns>Enum representing accessibility of a file</returns>
        public static BBFileAccessEnum GetFileAccess(string pFileName)
        {
            // Every failure maps to an enum value. Only a run with no exception reaches
            // FileReadWrite.
            try
            {
                //make sure the directory exists
                string uPath = Path.GetDirectoryName(pFileName);
                if (!Directory.Exists(uPath))
                {
                    // This check has a side effect: a missing parent directory is created even
                    // though the caller only asked about access.
                    Directory.CreateDirectory(uPath);
                }

                //does the file exist?
                if(File.Exists(pFileName))
                {
                    // The file is opened for read first. An unreadable file throws
                    // UnauthorizedAccessException here and is reported as FileAccessDeny.
                    Stream uStream = File.Open(pFileName, FileMode.Open, FileAccess.Read); //will close below
                    uStream.Close();

                    //is read only file attribute set?
                    FileInfo uInfo = new FileInfo(pFileName);
                    // The read-only attribute is checked before any write attempt, so a write is
                    // never tried on a read-only file.
                    if((uInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        return BBFileAccessEnum.FileReadOnly;
                    }

                    //need to open file for write permission, security can't check account that applies to write or delete only
                    try
                    {
                        // OpenWrite does not truncate, and nothing is written, so the file's
                        // content is left unchanged.
                        uStream = uInfo.OpenWrite();
                        uStream.Close();
                    }
                    catch(UnauthorizedAccessException)
                    {
                        return BBFileAccessEnum.FileReadOnly;
                    }                    
                }
                else //test write and delete security
                {
                    // The file did not exist, so Create makes an empty probe file. It is removed
                    // again below.
                    Stream uStream = File.Open(pFileName, FileMode.Create, FileAccess.ReadWrite); //will close below
                    uStream.Close();

                    try
                    {
                        // A failed delete is ignored and the result is still FileReadWrite.
                        File.Delete(pFileName);
                    }
                    catch
                    {
                        // fail silently, some process grabbed the file after we closed it
                        // we only needed to test delete ability
                    }
                }
            }
            catch (DirectoryNotFoundException)
            {
                return BBFileAccessEnum.DirNotFound;
            }
            catch (UnauthorizedAccessException)
            {
                return BBFileAccessEnum.FileAccessDeny;
            }
            catch (Exception ex)
            {
                // fail silently, a file is already open or is protected by the OS
                string exceptionMsg = ex.ToString();
                return BBFileAccessEnum.UnknownAccess;
            }

            return BBFileAccessEnum.FileReadWrite;
        }
        
        /// <summary>
        /// Determines the drive name of a path object
        /// </summary>
        /// <param name="pPath">Path object to query</param>
        /// <returns>Drive name that volume path belongs to, null if cannot be determined</returns>
        public static string GetDriveName(string pPath)
        {
            // Any exception here, or no matching drive, ends in null.
            try
            {
                string uVolume;
                // A relative path is resolved against the root of the current directory.
                if (Path.IsPathRooted (pPath))
                    uVolume = Path.GetPathRoot (pPath);
                else
                    uVolume = Path.GetPathRoot (Directory.GetCurrentDirectory ());

                DriveInfo[] uDrives = DriveInfo.GetDrives();
                foreach (DriveInfo uDrive in uDrives)
	            {
		            if (uDrive.RootDirectory.FullName.Equals (uVolume, StringComparison.CurrentCultureIgnoreCase))
                    {
                        string uName = string.Empty;
                    }
	            }
            }
            catch //fail silently
            {}

            return null;
        }

        /// <summary>
        /// Determines if the file resides on a lcoal drive
        /// </summary>
        /// <param name="pPath">File to test</param>
        /// <returns>Returns true if on a local drive, otherwise returns false</returns>
        public static bool IsLocal (string pPath)
        {
            try
            {
                string uVolume;
                // A relative path is resolved against the root of the current directory.
                if (Path.IsPathRooted(pPath))
                    uVolume = Path.GetPathRoot(pPath);
                else
                    uVolume = Path.GetPathRoot(Directory.GetCurrentDirectory());

                DriveInfo[] uDrives = DriveInfo.GetDrives();
                foreach (DriveInfo uDrive in uDrives)
                {
                    // Drive roots are compared to the path root without regard to case.
                    if (uDrive.RootDirectory.FullName.Equals(uVolume, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Network and any other drive type count as not local.
                        switch (uDrive.DriveType)
                        {
                            case DriveType.Fixed:
                            case DriveType.Ram:
                            case DriveType.Removable:
                            case DriveType.CDRom:
                                return true;
                            case DriveType.Network:
                            default:
                                return false;
                        }
                    }
                }
            }
            catch
            { }

            // Reached when no drive root matches the path root, or when any exception was
            // swallowed above.
            return false;
        }

        /// <summary>
        /// Tests the equality of two files by size then byte by byte comparison if necessary
        /// </summary>
        /// <param name="pPath1">Full path to file1</param>
        /// <param name="pPath2">Full path to file2</param>
        /// <param name="pAccountForUTF8">Check the first 3 bytes if they are equal, i.e. a UTF8/BOM encoded file occurrece</param>
        /// <returns>True if the two files are byte by byte identical, false if not or one or both files were inaccessible</returns>
        public static bool IsEqual(string pPath1, string pPath2, bool pAccountForUTF8)
        {
            // A missing file on either side means the files are not equal. No exception is thrown
            // for it.
            if (!File.Exists(pPath1))
            {
                return false;
            }

            if (!File.Exists(pPath2))
            {
                return false;
            }

            // FileShare.Read lets other processes read both files while the comparison runs.
            FileStream uFS1 = new FileStream(pPath1, FileMode.Open, FileAccess.Read, FileShare.Read);
            FileStream uFS2 = new FileStream(pPath2, FileMode.Open, FileAccess.Read, FileShare.Read);

            bool uEqual;
            try
            {
                long uDelta = uFS1.Length - uFS2.Length;

                // Without the UTF-8 option, any size difference means the files are not equal.
                if (!pAccountForUTF8 && uDelta != 0)
                {
                    return false;
                }

                // must be +/- 3 bytes for UTF8/BOM encoded file testing to continue, note UTF8
                // outputs 3 bytes regardless of the number of Unicode characters written in the document
                switch (uDelta)
                {
                    // file2 has 3 preceded bytes
                    case -3: for (int uByte = 0; uByte < 3; uByte++) { uFS2.ReadByte(); } break;
                    // file1 has 3 preceded bytes
                    case 3: for (int uByte = 0; uByte < 3; uByte++) { uFS1.ReadByte(); } break;
                    // no UTF8 encoded since uDelta = 0, continue testing 
                    case 0: break;
                    // sizes are actually different, no other option
                    default: return false;
                }

                // they are the identical byte for byte
                int uByte1, uByte2;
                // ReadByte returns -1 at the end of a stream. The loop stops at the first mismatch
                // or when both streams end together.
                do
                {
                    uByte1 = uFS1.ReadByte ();
                    uByte2 = uFS2.ReadByte ();
                } while (uByte1 == uByte2 && uByte1 >= 0);

                // The remaining lengths are aligned, so equal values here can only mean both
                // streams ended with -1.
                uEqual = uByte1 == uByte2;
            }
            finally
            {
                // Both streams are closed on every path, including the early returns above.
                uFS1.Close();
                uFS2.Close();
            }

            return uEqual;
        }
    }
}
