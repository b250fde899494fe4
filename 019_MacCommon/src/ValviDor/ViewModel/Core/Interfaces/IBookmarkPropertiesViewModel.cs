using System;
using Mirilix.Core.Graphics;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// The bookmark properties dialog for one or more bookmarks: title, bold/italic style and
    /// colour. Each Is...Set flag tells whether the user changed that value, so that only changed
    /// values are written to every selected bookmark.
    /// </summary>
    public interface IBookmarkPropertiesViewModel : IWindowViewModel
    {
        IDialogService DialogService { get; }

        string BookmarkTitle { get; set; }

        BBColor Color { get; set; }

        bool IsBold { get; set; }

        bool IsItalic { get; set; }

        bool IsTitleSet { get; }

        bool IsColorSet { get; }

        bool AreFlagsSet { get; }
    }
}
