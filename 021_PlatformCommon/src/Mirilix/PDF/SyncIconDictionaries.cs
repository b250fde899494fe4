/*
 * Maps file extensions to relative image paths for the icon shown on a file after a sync, with one
 * lookup table for each sync outcome: downloaded, deleted locally, updated from the server, and
 * uploaded as new. All four tables hold the same 47 extension keys, written in lowercase with a
 * leading dot. Within a table, extensions of one kind, such as image, CAD, word, PowerPoint,
 * Excel, audio or video, share one icon. A separate property gives a fixed icon path for the
 * BTX-as-new-file case. Every member is static, so callers read the tables directly without
 * creating an instance.
 */
using System.Collections.Generic;

namespace Mirilix.PDF
{
    /// <summary>
    /// The dictionaries use the default string comparer, so lookups are case-sensitive: ".PDF" or
    /// "pdf" finds no entry. An indexer lookup on an unlisted extension throws
    /// KeyNotFoundException, while TryGetValue returns false. For example, ".tif" and ".tiff" give
    /// the same image icon within each table. The .pdf entries are laid out differently: in three
    /// of the tables they point to files directly under Images/Sync rather than into that outcome's
    /// subfolder. The fields are public, static and not readonly, so any code can replace or edit a
    /// table and change every later lookup.
    /// </summary>
    public class SyncIconDictionaries
    {
        #region All Possible States of File After Sync Image Names and Paths
        /// <summary>
        /// Download Dictionary holds all the file types possible for Sync Image on File after file completes a sync as "D"ownloaded from the server
        /// </summary>
        public static Dictionary<string, string> DownloadDictionary = new Dictionary<string, string>() { 
        { ".pdf", "Images/Sync/DownloadIcons/download-new-file.png" },
        { ".btx", "Images/Sync/DownloadIcons/download-btx.png" },
        { ".xml", "Images/Sync/DownloadIcons/download-xml.png" },        
        { ".jpg", "Images/Sync/DownloadIcons/download-image.png" },
        { ".jpeg", "Images/Sync/DownloadIcons/download-image.png" },
        { ".png", "Images/Sync/DownloadIcons/download-image.png" },
        { ".gif", "Images/Sync/DownloadIcons/download-image.png" },
        { ".bmp", "Images/Sync/DownloadIcons/download-image.png" },
        { ".tiff", "Images/Sync/DownloadIcons/download-image.png" },
        { ".tif", "Images/Sync/DownloadIcons/download-image.png" },
        { ".emf", "Images/Sync/DownloadIcons/download-image.png" },
        { ".wmf", "Images/Sync/DownloadIcons/download-image.png" },
        { ".dwg", "Images/Sync/DownloadIcons/download-cad.png" },
        { ".dwf", "Images/Sync/DownloadIcons/download-cad.png" },
        { ".dxf", "Images/Sync/DownloadIcons/download-cad.png" },
        { ".stp", "Images/Sync/DownloadIcons/download-cad.png" },
        { ".igs", "Images/Sync/DownloadIcons/download-cad.png" },
        { ".stl", "Images/Sync/DownloadIcons/download-cad.png" },
        { ".skp", "Images/Sync/DownloadIcons/download-cad.png" },
        { ".doc", "Images/Sync/DownloadIcons/download-word.png" },
        { ".docx", "Images/Sync/DownloadIcons/download-word.png" },
        { ".txt", "Images/Sync/DownloadIcons/download-word.png" },
        { ".rtf", "Images/Sync/DownloadIcons/download-word.png" },
        { ".ppt", "Images/Sync/DownloadIcons/download-powerpoint.png" },
        { ".pptx", "Images/Sync/DownloadIcons/download-powerpoint.png" },
        { ".xlsx", "Images/Sync/DownloadIcons/download-excel.png" },
        { ".xls", "Images/Sync/DownloadIcons/download-excel.png" },
        { ".csv", "Images/Sync/DownloadIcons/download-excel.png" },
        { ".mp3", "Images/Sync/DownloadIcons/download-audio.png" },
        { ".wav", "Images/Sync/DownloadIcons/download-audio.png" },
        { ".flac", "Images/Sync/DownloadIcons/download-audio.png" },
        { ".aif", "Images/Sync/DownloadIcons/download-audio.png" },
        { ".aiff", "Images/Sync/DownloadIcons/download-audio.png" },
        { ".aifc", "Images/Sync/DownloadIcons/download-audio.png" },
        { ".wma", "Images/Sync/DownloadIcons/download-audio.png" },
        { ".ogg", "Images/Sync/DownloadIcons/download-audio.png" },
        { ".m4a", "Images/Sync/DownloadIcons/download-audio.png" },
        { ".wmv", "Images/Sync/DownloadIcons/download-video.png" },
        { ".avi", "Images/Sync/DownloadIcons/download-video.png" },
        { ".swf", "Images/Sync/DownloadIcons/download-video.png" },
        { ".rm", "Images/Sync/DownloadIcons/download-video.png" },
        { ".mpg", "Images/Sync/DownloadIcons/download-video.png" },
        { ".mp4", "Images/Sync/DownloadIcons/download-video.png" },
        { ".qt", "Images/Sync/DownloadIcons/download-video.png" },
        { ".mov", "Images/Sync/DownloadIcons/download-video.png" },
        { ".3gp", "Images/Sync/DownloadIcons/download-video.png" },
        { ".mkv", "Images/Sync/DownloadIcons/download-video.png" } };

        /// <summary>
        /// Delete Locally Dictionary holds all the file types possible for Sync Image on File after file completes a sync as previously online and now "D"eleted from local machine
        /// </summary>
        public static Dictionary<string, string> DeleteLocalDictionary = new Dictionary<string, string>() { 
        { ".pdf", "Images/Sync/remove-file.png" },
        { ".btx", "Images/Sync/DeleteLocalIcons/delete-local-btx.png" },
        { ".xml", "Images/Sync/DeleteLocalIcons/delete-local-xml.png" },   
        { ".jpg", "Images/Sync/DeleteLocalIcons/delete-local-image.png" },
        { ".jpeg", "Images/Sync/DeleteLocalIcons/delete-local-image.png" },
        { ".png", "Images/Sync/DeleteLocalIcons/delete-local-image.png" },
        { ".gif", "Images/Sync/DeleteLocalIcons/delete-local-image.png" },
        { ".bmp", "Images/Sync/DeleteLocalIcons/delete-local-image.png" },
        { ".tiff", "Images/Sync/DeleteLocalIcons/delete-local-image.png" },
        { ".tif", "Images/Sync/DeleteLocalIcons/delete-local-image.png" },
        { ".emf", "Images/Sync/DeleteLocalIcons/delete-local-image.png" },
        { ".wmf", "Images/Sync/DeleteLocalIcons/delete-local-image.png" },
        { ".dwg", "Images/Sync/DeleteLocalIcons/delete-local-cad.png" },
        { ".dwf", "Images/Sync/DeleteLocalIcons/delete-local-cad.png" },
        { ".dxf", "Images/Sync/DeleteLocalIcons/delete-local-cad.png" },
        { ".stp", "Images/Sync/DeleteLocalIcons/delete-local-cad.png" },
        { ".igs", "Images/Sync/DeleteLocalIcons/delete-local-cad.png" },
        { ".stl", "Images/Sync/DeleteLocalIcons/delete-local-cad.png" },
        { ".skp", "Images/Sync/DeleteLocalIcons/delete-local-cad.png" },
        { ".doc", "Images/Sync/DeleteLocalIcons/delete-local-word.png" },
        { ".docx", "Images/Sync/DeleteLocalIcons/delete-local-word.png" },
        { ".txt", "Images/Sync/DeleteLocalIcons/delete-local-word.png" },
        { ".rtf", "Images/Sync/DeleteLocalIcons/delete-local-word.png" },
        { ".ppt", "Images/Sync/DeleteLocalIcons/delete-local-powerpoint.png" },
        { ".pptx", "Images/Sync/DeleteLocalIcons/delete-local-powerpoint.png" },
        { ".xlsx", "Images/Sync/DeleteLocalIcons/delete-local-excel.png" },
        { ".xls", "Images/Sync/DeleteLocalIcons/delete-local-excel.png" },
        { ".csv", "Images/Sync/DeleteLocalIcons/delete-local-excel.png" },
        { ".mp3", "Images/Sync/DeleteLocalIcons/delete-local-audio.png" },
        { ".wav", "Images/Sync/DeleteLocalIcons/delete-local-audio.png" },
        { ".flac", "Images/Sync/DeleteLocalIcons/delete-local-audio.png" },
        { ".aif", "Images/Sync/DeleteLocalIcons/delete-local-audio.png" },
        { ".aiff", "Images/Sync/DeleteLocalIcons/delete-local-audio.png" },
        { ".aifc", "Images/Sync/DeleteLocalIcons/delete-local-audio.png" },
        { ".wma", "Images/Sync/DeleteLocalIcons/delete-local-audio.png" },
        { ".ogg", "Images/Sync/DeleteLocalIcons/delete-local-audio.png" },
        { ".m4a", "Images/Sync/DeleteLocalIcons/delete-local-audio.png" },
        { ".wmv", "Images/Sync/DeleteLocalIcons/delete-local-video.png" },
        { ".avi", "Images/Sync/DeleteLocalIcons/delete-local-video.png" },
        { ".swf", "Images/Sync/DeleteLocalIcons/delete-local-video.png" },
        { ".rm", "Images/Sync/DeleteLocalIcons/delete-local-video.png" },
        { ".mpg", "Images/Sync/DeleteLocalIcons/delete-local-video.png" },
        { ".mp4", "Images/Sync/DeleteLocalIcons/delete-local-video.png" },
        { ".qt", "Images/Sync/DeleteLocalIcons/delete-local-video.png" },
        { ".mov", "Images/Sync/DeleteLocalIcons/delete-local-video.png" },
        { ".3gp", "Images/Sync/DeleteLocalIcons/delete-local-video.png" },
        { ".mkv", "Images/Sync/DeleteLocalIcons/delete-local-video.png" } };

        /// <summary>
        /// Update Existing Dictionary holds all the file types possible for Sync Image on File after file completes a sync as previously online and now "u"pdated on from an updated from server
        /// </summary>
        public static Dictionary<string, string> UpdateExistingDictionary = new Dictionary<string, string>() { 
        { ".pdf", "Images/Sync/update-existing-file.png" },
        { ".btx", "Images/Sync/UpdateExistingIcons/sync-btx.png" },
        { ".xml", "Images/Sync/UpdateExistingIcons/sync-xml.png" },  
        { ".jpg", "Images/Sync/UpdateExistingIcons/sync-image.png" },
        { ".jpeg", "Images/Sync/UpdateExistingIcons/sync-image.png" },
        { ".png", "Images/Sync/UpdateExistingIcons/sync-image.png" },
        { ".gif", "Images/Sync/UpdateExistingIcons/sync-image.png" },
        { ".bmp", "Images/Sync/UpdateExistingIcons/sync-image.png" },
        { ".tiff", "Images/Sync/UpdateExistingIcons/sync-image.png" },
        { ".tif", "Images/Sync/UpdateExistingIcons/sync-image.png" },
        { ".emf", "Images/Sync/UpdateExistingIcons/sync-image.png" },
        { ".wmf", "Images/Sync/UpdateExistingIcons/sync-image.png" },
        { ".dwg", "Images/Sync/UpdateExistingIcons/sync-cad.png" },
        { ".dwf", "Images/Sync/UpdateExistingIcons/sync-cad.png" },
        { ".dxf", "Images/Sync/UpdateExistingIcons/sync-cad.png" },
        { ".stp", "Images/Sync/UpdateExistingIcons/sync-cad.png" },
        { ".igs", "Images/Sync/UpdateExistingIcons/sync-cad.png" },
        { ".stl", "Images/Sync/UpdateExistingIcons/sync-cad.png" },
        { ".skp", "Images/Sync/UpdateExistingIcons/sync-cad.png" },
        { ".doc", "Images/Sync/UpdateExistingIcons/sync-word.png" },
        { ".docx", "Images/Sync/UpdateExistingIcons/sync-word.png" },
        { ".txt", "Images/Sync/UpdateExistingIcons/sync-word.png" },
        { ".rtf", "Images/Sync/UpdateExistingIcons/sync-word.png" },
        { ".ppt", "Images/Sync/UpdateExistingIcons/sync-powerpoint.png" },
        { ".pptx", "Images/Sync/UpdateExistingIcons/sync-powerpoint.png" },
        { ".xlsx", "Images/Sync/UpdateExistingIcons/sync-excel.png" },
        { ".xls", "Images/Sync/UpdateExistingIcons/sync-excel.png" },
        { ".csv", "Images/Sync/UpdateExistingIcons/sync-excel.png" },
        { ".mp3", "Images/Sync/UpdateExistingIcons/sync-audio.png" },
        { ".wav", "Images/Sync/UpdateExistingIcons/sync-audio.png" },
        { ".flac", "Images/Sync/UpdateExistingIcons/sync-audio.png" },
        { ".aif", "Images/Sync/UpdateExistingIcons/sync-audio.png" },
        { ".aiff", "Images/Sync/UpdateExistingIcons/sync-audio.png" },
        { ".aifc", "Images/Sync/UpdateExistingIcons/sync-audio.png" },
        { ".wma", "Images/Sync/UpdateExistingIcons/sync-audio.png" },
        { ".ogg", "Images/Sync/UpdateExistingIcons/sync-audio.png" },
        { ".m4a", "Images/Sync/UpdateExistingIcons/sync-audio.png" },
        { ".wmv", "Images/Sync/UpdateExistingIcons/sync-video.png" },
        { ".avi", "Images/Sync/UpdateExistingIcons/sync-video.png" },
        { ".swf", "Images/Sync/UpdateExistingIcons/sync-video.png" },
        { ".rm", "Images/Sync/UpdateExistingIcons/sync-video.png" },
        { ".mpg", "Images/Sync/UpdateExistingIcons/sync-video.png" },
        { ".mp4", "Images/Sync/UpdateExistingIcons/sync-video.png" },
        { ".qt", "Images/Sync/UpdateExistingIcons/sync-video.png" },
        { ".mov", "Images/Sync/UpdateExistingIcons/sync-video.png" },
        { ".3gp", "Images/Sync/UpdateExistingIcons/sync-video.png" },
        { ".mkv", "Images/Sync/UpdateExistingIcons/sync-video.png" } };

        /// <summary>
        /// Upload Dictionary holds all the file types possible for Sync Image on File after file completes a sync as "U"ploaded to the server
        /// </summary>
        public static Dictionary<string, string> UploadNewDictionary = new Dictionary<string, string>() { 
        { ".pdf", "Images/Sync/file-to-be-uploaded-to-cloud-when-synced.png" },
        { ".btx", "Images/Sync/UploadNewIcons/upload-new-btx.png" },
        { ".xml", "Images/Sync/UploadNewIcons/upload-new-xml.png" },        
        { ".jpg", "Images/Sync/UploadNewIcons/upload-new-image.png" },
        { ".jpeg", "Images/Sync/UploadNewIcons/upload-new-image.png" },
        { ".png", "Images/Sync/UploadNewIcons/upload-new-image.png" },
        { ".gif", "Images/Sync/UploadNewIcons/upload-new-image.png" },
        { ".bmp", "Images/Sync/UploadNewIcons/upload-new-image.png" },
        { ".tiff", "Images/Sync/UploadNewIcons/upload-new-image.png" },
        { ".tif", "Images/Sync/UploadNewIcons/upload-new-image.png" },
        { ".emf", "Images/Sync/UploadNewIcons/upload-new-image.png" },
        { ".wmf", "Images/Sync/UploadNewIcons/upload-new-image.png" },
        { ".dwg", "Images/Sync/UploadNewIcons/upload-new-cad.png" },
        { ".dwf", "Images/Sync/UploadNewIcons/upload-new-cad.png" },
        { ".dxf", "Images/Sync/UploadNewIcons/upload-new-cad.png" },
        { ".stp", "Images/Sync/UploadNewIcons/upload-new-cad.png" },
        { ".igs", "Images/Sync/UploadNewIcons/upload-new-cad.png" },
        { ".stl", "Images/Sync/UploadNewIcons/upload-new-cad.png" },
        { ".skp", "Images/Sync/UploadNewIcons/upload-new-cad.png" },
        { ".doc", "Images/Sync/UploadNewIcons/upload-new-word.png" },
        { ".docx", "Images/Sync/UploadNewIcons/upload-new-word.png" },
        { ".txt", "Images/Sync/UploadNewIcons/upload-new-word.png" },
        { ".rtf", "Images/Sync/UploadNewIcons/upload-new-word.png" },
        { ".ppt", "Images/Sync/UploadNewIcons/upload-new-powerpoint.png" },
        { ".pptx", "Images/Sync/UploadNewIcons/upload-new-powerpoint.png" },
        { ".xlsx", "Images/Sync/UploadNewIcons/upload-new-excel.png" },
        { ".xls", "Images/Sync/UploadNewIcons/upload-new-excel.png" },
        { ".csv", "Images/Sync/UploadNewIcons/upload-new-excel.png" },
        { ".mp3", "Images/Sync/UploadNewIcons/upload-new-audio.png" },
        { ".wav", "Images/Sync/UploadNewIcons/upload-new-audio.png" },
        { ".flac", "Images/Sync/UploadNewIcons/upload-new-audio.png" },
        { ".aif", "Images/Sync/UploadNewIcons/upload-new-audio.png" },
        { ".aiff", "Images/Sync/UploadNewIcons/upload-new-audio.png" },
        { ".aifc", "Images/Sync/UploadNewIcons/upload-new-audio.png" },
        { ".wma", "Images/Sync/UploadNewIcons/upload-new-audio.png" },
        { ".ogg", "Images/Sync/UploadNewIcons/upload-new-audio.png" },
        { ".m4a", "Images/Sync/UploadNewIcons/upload-new-audio.png" },
        { ".wmv", "Images/Sync/UploadNewIcons/upload-new-video.png" },
        { ".avi", "Images/Sync/UploadNewIcons/upload-new-video.png" },
        { ".swf", "Images/Sync/UploadNewIcons/upload-new-video.png" },
        { ".rm", "Images/Sync/UploadNewIcons/upload-new-video.png" },
        { ".mpg", "Images/Sync/UploadNewIcons/upload-new-video.png" },
        { ".mp4", "Images/Sync/UploadNewIcons/upload-new-video.png" },
        { ".qt", "Images/Sync/UploadNewIcons/upload-new-video.png" },
        { ".mov", "Images/Sync/UploadNewIcons/upload-new-video.png" },
        { ".3gp", "Images/Sync/UploadNewIcons/upload-new-video.png" },
        { ".mkv", "Images/Sync/UploadNewIcons/upload-new-video.png" } };

        /// <summary>
        /// The name of the icon image used to denote a projects file sync with an online project with an updated btx/sidecar file that needs to be used as a new file
        /// </summary>
        public static string BTXAsNewFile { get { return "Images/Sync/upload-btx-as-new-filename.png"; } }

        #endregion

    }
}
