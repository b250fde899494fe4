/*
 * Checks that the bookmark properties view model built for several bookmarks shows only the values
 * they share. A value is marked as set only once it is changed. Make wraps an outline item with a
 * title, style flags and a colour into a Bookmark.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Outlines;
using Mirilix.Types.Core.Enums;
using PlatformCommon;
using ValviDor.ViewModel.Core;
using Xunit;

namespace ValviDor.Tests.UI
{
    public class BookmarkPropertiesTests
    {
        static Bookmark Make(string pTitle, OutlineItemFlagEnu pFlags, BBColor? pColor)
        {
            return new Bookmark(new OutlineItem(pTitle, null) { Flags = pFlags, Color = pColor });
        }

        [Fact]
        public void SelectedBookmarksShowWhatTheyShareAndOnlyChangedValuesAreWritten()
        {
            var red = BBColor.FromArgb(255, 0, 0);
            var selected = new List<Bookmark> {
                Make("Plans", OutlineItemFlagEnu.BoldFlag, red),
                Make("Sections", OutlineItemFlagEnu.BoldFlag | OutlineItemFlagEnu.ItalicFlag, red)
            };

            var vm = BookmarkPropertiesViewModelBuilder.BuildBookmarkPropertiesViewModel(selected);

            // The titles differ, so the title is blank. Both bookmarks are red and bold, but only
            // one is italic, so italic reads false.
            Assert.Equal(string.Empty, vm.BookmarkTitle);
            Assert.Equal(red, vm.Color);
            Assert.True(vm.IsBold);
            Assert.False(vm.IsItalic);
            Assert.False(vm.IsTitleSet || vm.IsColorSet || vm.AreFlagsSet);

            vm.IsItalic = true;
            // Changing italic marks only the flags as set. BuildFlags then combines the shown bold
            // and italic values into both flags.
            Assert.True(vm.AreFlagsSet);
            Assert.False(vm.IsTitleSet);
            Assert.Equal(OutlineItemFlagEnu.BoldFlag | OutlineItemFlagEnu.ItalicFlag, OutlineItemFlagEnuHelper.BuildFlags(vm.IsBold, vm.IsItalic));
        }
    }
}
