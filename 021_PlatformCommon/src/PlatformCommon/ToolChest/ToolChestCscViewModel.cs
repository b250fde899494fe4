using Mirilix.PDF.Settings;
using VeldaTix;
using Mirilix.Framework.Doc;

namespace PlatformCommon.ToolChest
{
    /// <summary>
    /// Implemented by platform specific viewmodel for BTX engine/CSC, Used broadly throughout the app. 
    /// </summary>
    public interface IToolSetCell
    {
        ToolChest ToolChest
        {
            get;
        }

        float ItemHeight { get; }

        /// <summary>
        /// is the toolset displayed in 'details' mode instead of basic
        /// </summary>
        /// <value><c>true</c> if details mode; otherwise, <c>false</c>.</value>
        bool DetailsMode { get; }

        ToolSet ToolSet { get; }

        float HeaderHeight { get; }

        void Refresh();
    }

    public enum UpdateBTXAction {
        Update,
        Delete,
        AddAtEnd,
        Insert
    }

    /// <summary>
    /// BTX File, Platform specific aspects.
    /// </summary>
    public interface IToolSetBTXFile
    {
        void SaveToFile(ToolSet pToolSet);
        /// <summary>
        /// pIndex defaults to 0 and is compiled into each call site. Calls that omit it target the
        /// first position, which matters for Insert.
        /// </summary>
        void UpdateBTXFile (ToolChestItem pItem, UpdateBTXAction pAction, ToolSet pToolSet, int pIndex=0);
        void LoadFromFile(ToolSet pToolSet);

        /// <summary>
        /// This is a separate member from FilePath, so implementations may return different strings
        /// for the two.
        /// </summary>
        string FullPath
        {
            get;
        }

        string FilePath {
            get;
        }
    }
}
