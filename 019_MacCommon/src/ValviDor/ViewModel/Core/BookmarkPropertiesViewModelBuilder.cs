using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// Builds the bookmark properties dialog for the selected bookmarks, starting from what they
    /// have in common: their title when all have the same one (else empty), their colour when all
    /// have the same one (else black, a PDF outline item's default), and bold or italic when all
    /// are.
    /// </summary>
    public static class BookmarkPropertiesViewModelBuilder
    {
        public static IBookmarkPropertiesViewModel BuildBookmarkPropertiesViewModel(List<PlatformCommon.Bookmark> pBookmarks)
        {
            string title = pBookmarks.Select(b => b.Title).Distinct().Count() == 1 ? pBookmarks[0].Title : string.Empty;
            BBColor? color = pBookmarks.Select(b => b.Color).Distinct().Count() == 1 ? pBookmarks[0].Color : null;
            bool isBold = pBookmarks.Count > 0 && pBookmarks.All(b => (b.Flags & OutlineItemFlagEnu.BoldFlag) != 0);
            bool isItalic = pBookmarks.Count > 0 && pBookmarks.All(b => (b.Flags & OutlineItemFlagEnu.ItalicFlag) != 0);

            return new BookmarkPropertiesViewModel(title, color ?? BBColor.Black, isBold, isItalic);
        }
    }

    /// <summary>
    /// Outline item flags from the bold and italic choices.
    /// </summary>
    public static class OutlineItemFlagEnuHelper
    {
        public static OutlineItemFlagEnu BuildFlags(bool pIsBold, bool pIsItalic)
        {
            OutlineItemFlagEnu flags = OutlineItemFlagEnu.None;
            if (pIsBold) { flags |= OutlineItemFlagEnu.BoldFlag; }
            if (pIsItalic) { flags |= OutlineItemFlagEnu.ItalicFlag; }
            return flags;
        }
    }
}
