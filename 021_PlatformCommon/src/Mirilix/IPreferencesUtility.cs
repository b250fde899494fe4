/*
 * Source of the drop-down lists that the preference boxes use, with one getter per list, including
 * an empty list. File access history limits come both as a drop-down and as a plain List<int>.
 * Resolution lists are split into photo, video and image.
 */
using Mirilix.Tabs.Properties;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IPreferencesUtility
        {
            IDropDownList GetEmptyList();
            IDropDownList GetTabTruncationList();
            IDropDownList GetSaveModes();
            IDropDownList GetPageLayout();
            IDropDownList GetSingleDisplayList();
            IDropDownList GetContinuousDisplayList();

            IDropDownList GetFileAccessHistoryLimitList();
            System.Collections.Generic.List<int> GetFileAccessHistoryLimitItems();

            IDropDownList GetUnitsDropDown();

            IDropDownList GetPhotoResolutionList();
            IDropDownList GetVideoResolutionList();
            IDropDownList GetImageResolutionList();

            IDropDownList GetDragDropBehaviorList();
        }
    }
}
