/*
 * Maps names for icons, images and a few other resources to fixed strings, and localizes text
 * through the app's main bundle. Each property is a static getter that returns a string literal;
 * nothing is computed, cached or checked. The strings come in three forms: bare file names,
 * relative paths under Images/, and rooted paths under /Images/. The class does not resolve any of
 * them. Many icons come as Dark and Light pairs, and nothing here chooses between the two. GetText
 * and Format share one bundle reference, captured when the type is initialized.
 */
namespace Mirilix.MacCommon.Properties{
    
    
    /// <summary>
    /// Every member is static, so code reads these values as ResourcesMac.Name without making an
    /// instance. The compiler checks the property name but not whether the returned string matches
    /// a real file, so a typo in a literal compiles cleanly.
    /// </summary>
    public class ResourcesMac{
        /// <summary>
        /// The constructor sets no state. An instance exposes nothing that the static members do
        /// not already give.
        /// </summary>
        public ResourcesMac() {
        }
        /// <summary>
        /// This is a rooted path under /Images/, unlike the bare names that make up most of this
        /// class. The Filter icons other than FilterAttendeeIcon use this form, and the string is
        /// returned with its leading slash exactly as written.
        /// </summary>
        public static string FilterChatIcon {
            get {
                return "/Images/chat-40x40.png";
            }
        }
        public static string FilterAttendeeIcon {
            get {
                return "studio-attendee@2x.png";
            }
        }
        /// <summary>
        /// This uses the same rooted /Images/ form as FilterChatIcon. Changing it to a bare name
        /// changes the string every reader of this property receives.
        /// </summary>
        public static string FilterDocumentIcon {
            get {
                return "/Images/pdf.png";
            }
        }
        public static string RefreshIcon {
            get {
                return "webtab-refresh.png";
            }
        }
        /// <summary>
        /// This rooted path goes two folders deep, under /Images/Studio/. The themed
        /// IconStudioNotification_Dark and IconStudioNotification_Light pair are bare names and
        /// independent of this value.
        /// </summary>
        public static string FilterAlertIcon {
            get {
                return "/Images/Studio/studio-notification.png";
            }
        }
        /// <summary>
        /// This names markups-list-40x40.png under /Images/. The similar MarkupsList returns the
        /// bare markups-list.png, and Markups returns markups-32x32.png, so the three strings point
        /// to three different files.
        /// </summary>
        public static string FilterMarkupIcon {
            get {
                return "/Images/markups-list-40x40.png";
            }
        }
        /// <summary>
        /// Like many entries here, this embeds a size such as 32x32 in the file name. The size is
        /// part of the returned string, so using an asset of another size means editing the literal
        /// as well as the file.
        /// </summary>
        public static string OpenFileImage {
            get {
                return "open-32x32.png";
            }
        }
        public static string OverlayIcon {
            get {
                return "overlay-pages.png";
            }
        }
        public static string ComparisonIcon {
            get {
                return "comparison-32x32.png";
            }
        }
        /// <summary>
        /// PreviousViewImage and NextViewImage return nav-back.png and nav-forward.png. These
        /// differ from NavPrevious and NavNext (nav-previous.png, nav-next.png) and from the
        /// IconPreviousPage_ and IconNextPage_ themed pairs, so editing one set leaves the others
        /// unchanged.
        /// </summary>
        public static string PreviousViewImage {
            get {
                return "nav-back.png";
            }
        }
        public static string NextViewImage {
            get {
                return "nav-forward.png";
            }
        }
        /// <summary>
        /// OneFullPage returns full-page.png, while SinglePage returns view-single.png, and
        /// ScrollingPages differs from ContinuousPage. A change to one of these strings does not
        /// carry over to its neighbor.
        /// </summary>
        public static string OneFullPage {
            get {
                return "full-page.png";
            }
        }
        public static string ScrollingPages {
            get {
                return "view-scrollingpages.png";
            }
        }
        public static string Pan {
            get {
                return "pan.png";
            }
        }
        public static string Zoom {
            get {
                return "zoom.png";
            }
        }
        /// <summary>
        /// NavBegin and NavEnd return nav-begin.png and nav-end.png. The IconFirstPage_ and
        /// IconLastPage_ themed pairs further down use first-page and last-page names instead and
        /// are kept separately.
        /// </summary>
        public static string NavBegin {
            get {
                return "nav-begin.png";
            }
        }
        public static string NavEnd {
            get {
                return "nav-end.png";
            }
        }
        public static string NavNext {
            get {
                return "nav-next.png";
            }
        }
        public static string NavPrevious {
            get {
                return "nav-previous.png";
            }
        }
        public static string Summary {
            get {
                return "summary.png";
            }
        }
        /// <summary>
        /// The property is named Ellipse but returns circle.png. The themed IconEllipse_Dark and
        /// IconEllipse_Light use ellipse in their file names, so searching the strings for ellipse
        /// misses this entry.
        /// </summary>
        public static string Ellipse {
            get {
                return "circle.png";
            }
        }
        public static string Rectangle {
            get {
                return "rectangle.png";
            }
        }
        public static string Cloud {
            get {
                return "cloud.png";
            }
        }
        /// <summary>
        /// CloudPlus returns cloud9.png, while the themed IconCloudPlus_ pair use cloud-plus in
        /// their names. The three strings are independent literals and only match if they are
        /// edited together.
        /// </summary>
        public static string CloudPlus {
            get {
                return "cloud9.png";
            }
        }
        public static string Polygon {
            get {
                return "polygon.png";
            }
        }
        public static string Polyline {
            get {
                return "polyline.png";
            }
        }
        /// <summary>
        /// Area, Perimeter and Volume carry a -32x32 suffix and Length does not. The
        /// IconMeasureArea_, IconMeasurePerimeter_, IconMeasureVolume_ and IconMeasureLength_
        /// themed pairs are separate files again.
        /// </summary>
        public static string Area {
            get {
                return "area-32x32.png";
            }
        }
        public static string Length {
            get {
                return "measure-length.png";
            }
        }
        public static string Perimeter {
            get {
                return "perimeter-32x32.png";
            }
        }
        public static string Volume {
            get {
                return "volume-32x32.png";
            }
        }
        public static string Arc {
            get {
                return "arc.png";
            }
        }
        public static string Line {
            get {
                return "line.png";
            }
        }
        /// <summary>
        /// This is a relative path under Images/MarkupIcons/ with no leading slash, one of the few
        /// entries that includes a folder. The bare Line and the themed IconArrow_ pair have no
        /// folder.
        /// </summary>
        public static string LineArrow {
            get {
                return "Images/MarkupIcons/line-arrow.png";
            }
        }
        public static string LeaderLine {
            get {
                return "leader-line.png";
            }
        }
        /// <summary>
        /// LeaderAdd returns leader.png, while LeaderLine and LeaderDelete return leader-line.png
        /// and leader-delete.png. The property name and the file name differ here.
        /// </summary>
        public static string LeaderAdd {
            get {
                return "leader.png";
            }
        }
        public static string LeaderDelete {
            get {
                return "leader-delete.png";
            }
        }
        public static string Callout {
            get {
                return "callout.png";
            }
        }
        /// <summary>
        /// Text returns text.png, which is distinct from MarkupText (text-32x32.png) and from the
        /// IconTextBox_ pair. TypeWriter likewise differs from the IconTypewriter_ themed pair.
        /// </summary>
        public static string Text {
            get {
                return "text.png";
            }
        }
        public static string TypeWriter {
            get {
                return "typewriter.png";
            }
        }
        /// <summary>
        /// ShareLinkIcon also returns copy.png, so replacing that file changes both icons. Editing
        /// this literal changes only Copy.
        /// </summary>
        public static string Copy {
            get {
                return "copy.png";
            }
        }
        public static string Cut {
            get {
                return "cut.png";
            }
        }
        /// <summary>
        /// EditPreferences and PropertiesTab return the same properties.png. Replacing the file
        /// affects all three properties, but editing the literal here affects Properties alone.
        /// </summary>
        public static string Properties {
            get {
                return "properties.png";
            }
        }
        public static string EditClipboard {
            get {
                return "markups-edit-32x32.png";
            }
        }
        public static string EditPasteInPlace {
            get {
                return "paste-in-place.png";
            }
        }
        public static string EditPaste {
            get {
                return "paste.png";
            }
        }
        /// <summary>
        /// MarkupListDelete also returns delete.png. The themed EditDeleteDark and EditDeleteLight
        /// are different files.
        /// </summary>
        public static string EditDelete {
            get {
                return "delete.png";
            }
        }
        /// <summary>
        /// EditDeleteDark and EditDeleteLight put Dark and Light right after the name with no
        /// underscore, unlike the Icon..._Dark form used later. A search for _Dark does not find
        /// them.
        /// </summary>
        public static string EditDeleteDark {
            get {
                return "delete-dark.png";
            }
        }
        public static string EditDeleteLight {
            get {
                return "delete-light.png";
            }
        }
        /// <summary>
        /// This is the first themed pair; the matching _Light entry follows. Nothing in this class
        /// chooses between the two, so the choice of variant belongs to the code that reads them.
        /// </summary>
        public static string IconChevronDown_Dark {
            get {
                return "chevron-down-dark.png";
            }
        }
        public static string IconChevronDown_Light {
            get {
                return "chevron-down-light.png";
            }
        }
        /// <summary>
        /// UploadFilesIcon returns the same new-32x32.png. Changing this literal separates the two
        /// icons, while replacing the file changes both.
        /// </summary>
        public static string DocumentNew {
            get {
                return "new-32x32.png";
            }
        }
        public static string TabAccess {
            get {
                return "tab-access-20x32.png";
            }
        }
        public static string Pen {
            get {
                return "pen.png";
            }
        }
        public static string Highlighter {
            get {
                return "highlighter.png";
            }
        }
        /// <summary>
        /// Pointer returns select.png, while Select returns select-32x32.png and SelectText returns
        /// select-text.png. Three similar names point to three distinct files.
        /// </summary>
        public static string Pointer {
            get {
                return "select.png";
            }
        }
        public static string SelectText {
            get {
                return "select-text.png";
            }
        }
        public static string Snapshot {
            get {
                return "snapshot-32x32.png";
            }
        }
        public static string Select {
            get {
                return "select-32x32.png";
            }
        }
        /// <summary>
        /// SearchTab returns the same search.png, so both properties follow any change to that file
        /// but not to this literal.
        /// </summary>
        public static string Search {
            get {
                return "search.png";
            }
        }
        public static string Tabs {
            get {
                return "tabs-32x32.png";
            }
        }
        /// <summary>
        /// The icon of a menu item that has none of its own: a blank placeholder.
        /// </summary>
        public static string BlankMenuIcon {
            get {
                return "blank-menu.png";
            }
        }
        public static string Thumbnails {
            get {
                return "thumbnails.png";
            }
        }
        public static string Count {
            get {
                return "counts-32x32.png";
            }
        }
        public static string MarkupsList {
            get {
                return "markups-list.png";
            }
        }
        /// <summary>
        /// This is a relative path under Images/ with no leading slash. The nearby RotateClockwise
        /// and RotateCounterClockwise are bare names.
        /// </summary>
        public static string RotateView {
            get {
                return "Images/rotate-view.png";
            }
        }
        public static string RotateClockwise {
            get {
                return "rotate-cw.png";
            }
        }
        public static string RotateCounterClockwise {
            get {
                return "rotate-ccw.png";
            }
        }
        public static string Navigate {
            get {
                return "navigate-32x32.png";
            }
        }
        public static string Pages {
            get {
                return "pages-32x32.png";
            }
        }
        public static string Security {
            get {
                return "security-32x32.png";
            }
        }
        public static string CombinePDFs {
            get {
                return "combine-32x32.png";
            }
        }
        /// <summary>
        /// Unlike most sized entries, which use 32x32, this name carries a 20x20 suffix.
        /// </summary>
        public static string ReduceFileSize {
            get {
                return "reduce-file-size-20x20.png";
            }
        }
        /// <summary>
        /// ReplaceFileIcon returns the same replace-pages.png. The two properties share the file
        /// but not the literal.
        /// </summary>
        public static string DocumentReplacePages {
            get {
                return "replace-pages.png";
            }
        }
        /// <summary>
        /// This returns insert-blank-page.png, while the themed DocumentInsertBlankPageDark and
        /// DocumentInsertBlankPageLight use a document-insert-blank-page prefix. They are three
        /// separate files.
        /// </summary>
        public static string DocumentInsertBlankPage {
            get {
                return "insert-blank-page.png";
            }
        }
        public static string DocumentInsertPages {
            get {
                return "insert-pages.png";
            }
        }
        public static string DocumentExtractPages {
            get {
                return "extract-pages.png";
            }
        }
        public static string DocumentDeletePages {
            get {
                return "delete-pages.png";
            }
        }
        public static string DocumentRotatePages {
            get {
                return "rotate-pages.png";
            }
        }
        public static string DocumentNumberPages {
            get {
                return "number-pages.png";
            }
        }
        public static string Review {
            get {
                return "review-32x32.png";
            }
        }
        public static string ReviewText {
            get {
                return "text-replace.png";
            }
        }
        public static string TextHighlight {
            get {
                return "text-highlight.png";
            }
        }
        public static string TextUnderline {
            get {
                return "text-underline.png";
            }
        }
        /// <summary>
        /// SpellingMistakes returns the same text-squigly.png, spelled exactly as here. Renaming
        /// the asset means updating both literals.
        /// </summary>
        public static string Squiggly {
            get {
                return "text-squigly.png";
            }
        }
        public static string Strikethrough {
            get {
                return "text-strikeout.png";
            }
        }
        /// <summary>
        /// This returns the same text-squigly.png as Squiggly. Editing it changes only this
        /// property.
        /// </summary>
        public static string SpellingMistakes {
            get {
                return "text-squigly.png";
            }
        }
        public static string HeadersAndFootersIcon {
            get {
                return "headers-footers-32x32.png";
            }
        }
        public static string Flatten {
            get {
                return "flatten-32x32.png";
            }
        }
        public static string UnFlatten {
            get {
                return "unflatten.png";
            }
        }
        public static string MarkupText {
            get {
                return "text-32x32.png";
            }
        }
        /// <summary>
        /// Note returns post-it.png. The themed IconNote_, IconNoteInsert_ and IconNoteCross_ pairs
        /// use note names and are unrelated files.
        /// </summary>
        public static string Note {
            get {
                return "post-it.png";
            }
        }
        public static string MarkupPen {
            get {
                return "pen-32x32.png";
            }
        }
        public static string Lines {
            get {
                return "lines-32x32.png";
            }
        }
        public static string Shapes {
            get {
                return "shapes-32x32.png";
            }
        }
        /// <summary>
        /// Image returns the plural images-32x32.png. The IconImage_ themed pair use image-dark.png
        /// and image-light.png.
        /// </summary>
        public static string Image {
            get {
                return "images-32x32.png";
            }
        }
        public static string FileAttachment {
            get {
                return "attachments-32x32.png";
            }
        }
        public static string Hyperlink {
            get {
                return "hyperlinks-32x32.png";
            }
        }
        public static string Stamp {
            get {
                return "stamps-32x32.png";
            }
        }
        /// <summary>
        /// The measurement entries mix sized names such as calibrate-32x32.png with unsized ones
        /// such as measure-angle.png. MeasureCalibrate and the later MeasureCalibrateDark,
        /// MeasureCalibrateLight and MeasureCalibrateMenu name different files.
        /// </summary>
        public static string MeasureTool {
            get {
                return "measure-tool-32x32.png";
            }
        }
        public static string MeasureCalibrate {
            get {
                return "calibrate-32x32.png";
            }
        }
        public static string MeasureLinear {
            get {
                return "linear-32x32.png";
            }
        }
        public static string Geometric {
            get {
                return "geometric-32x32.png";
            }
        }
        public static string MeasureDiameter {
            get {
                return "measure-diameter.png";
            }
        }
        public static string MeasureAngle {
            get {
                return "measure-angle.png";
            }
        }
        public static string MeasureRadius {
            get {
                return "radius-32x32.png";
            }
        }
        public static string MeasureAreaCutout {
            get {
                return "measure-area-cutout.png";
            }
        }
        /// <summary>
        /// This shares properties.png with Properties and PropertiesTab.
        /// </summary>
        public static string EditPreferences {
            get {
                return "properties.png";
            }
        }
        public static string ViewButton {
            get {
                return "view-32x32.png";
            }
        }
        public static string SettingsButton {
            get {
                return "revu-settings-32x32.png";
            }
        }
        /// <summary>
        /// ActualSize, FitPage and FitWidth use a view- prefix in their file names. ViewButton
        /// returns view-32x32.png, which is a separate file.
        /// </summary>
        public static string ActualSize {
            get {
                return "view-actual.png";
            }
        }
        public static string FitPage {
            get {
                return "view-fit-to-page.png";
            }
        }
        public static string FitWidth {
            get {
                return "view-fit-width.png";
            }
        }
        public static string SinglePage {
            get {
                return "view-single.png";
            }
        }
        /// <summary>
        /// ContinuousPage returns view-double-vertical.png, so the file name does not repeat the
        /// property name.
        /// </summary>
        public static string ContinuousPage {
            get {
                return "view-double-vertical.png";
            }
        }
        /// <summary>
        /// This is the third property returning properties.png, after Properties and
        /// EditPreferences.
        /// </summary>
        public static string PropertiesTab {
            get {
                return "properties.png";
            }
        }
        public static string CheckMark {
            get {
                return "checkmark.png";
            }
        }
        public static string Flag {
            get {
                return "flag.png";
            }
        }
        /// <summary>
        /// LockRed, LockGold, LockBlue and LockUnlock are bare names. Lock is the one lock image
        /// given with a folder path, and LockedFileIcon and the IconLock_ pair are separate files.
        /// </summary>
        public static string LockRed {
            get {
                return "lock-red.png";
            }
        }
        public static string Lock {
            get {
                return "Images/MarkupList/lock.png";
            }
        }
        /// <summary>
        /// Like Lock, this is a relative path under Images/MarkupList/ with no leading slash.
        /// </summary>
        public static string Markup {
            get {
                return "Images/MarkupList/markup.png";
            }
        }
        /// <summary>
        /// MarkupLayerIcon returns the same markups-group.png. The themed
        /// MarkupListGroupMarkupsDark and MarkupListGroupMarkupsLight are different files.
        /// </summary>
        public static string MarkupsGroup {
            get {
                return "markups-group.png";
            }
        }
        public static string MarkupListCollapse {
            get {
                return "collapse.png";
            }
        }
        public static string MarkupListExpand {
            get {
                return "expand.png";
            }
        }
        public static string MarkupListColumns {
            get {
                return "columns.png";
            }
        }
        /// <summary>
        /// This shares delete.png with EditDelete.
        /// </summary>
        public static string MarkupListDelete {
            get {
                return "delete.png";
            }
        }
        public static string MarkupListDown {
            get {
                return "down.png";
            }
        }
        public static string MarkupListFilter {
            get {
                return "filter.png";
            }
        }
        public static string MarkupListHideMarkups {
            get {
                return "hide-markups.png";
            }
        }
        public static string MarkupListReply {
            get {
                return "reply.png";
            }
        }
        public static string MarkupListStatus {
            get {
                return "status.png";
            }
        }
        public static string MarkupListUp {
            get {
                return "up.png";
            }
        }
        /// <summary>
        /// MarkupListClearFilter returns trash.png. CaptureDeleteTrashcan returns
        /// trashcan-capture-32x32.png, a different file.
        /// </summary>
        public static string MarkupListClearFilter {
            get {
                return "trash.png";
            }
        }
        /// <summary>
        /// UploadFolderIcon returns the same import.png. Changing this literal leaves that property
        /// unaffected.
        /// </summary>
        public static string MarkupListImport {
            get {
                return "import.png";
            }
        }
        public static string MarkupListExport {
            get {
                return "export.png";
            }
        }
        public static string Save {
            get {
                return "save-32x32.png";
            }
        }
        public static string SaveAs {
            get {
                return "save-as.png";
            }
        }
        /// <summary>
        /// AddBookmark returns bookmarks-add.png. Its counterpart DeleteBookmark, declared much
        /// further down, returns bookmarks-remove.png, and Bookmarks returns bookmarks.png.
        /// </summary>
        public static string AddBookmark {
            get {
                return "bookmarks-add.png";
            }
        }
        public static string Bookmarks {
            get {
                return "bookmarks.png";
            }
        }
        public static string IncreaseSize {
            get {
                return "increase-size.png";
            }
        }
        public static string DecreaseSize {
            get {
                return "decrease-size.png";
            }
        }
        public static string ToolChest {
            get {
                return "tool-chest.png";
            }
        }
        /// <summary>
        /// The ToolChest mode names do not match their files: ToolChestDrawingMode returns
        /// toggle-mode-display.png and ToolChestDelete returns remove-tool.png.
        /// </summary>
        public static string ToolChestDrawingMode {
            get {
                return "toggle-mode-display.png";
            }
        }
        public static string ToolChestPropertiesMode {
            get {
                return "toggle-mode-properties.png";
            }
        }
        public static string ToolChestDelete {
            get {
                return "remove-tool.png";
            }
        }
        public static string ToolChestSymbolMode {
            get {
                return "tool-chest-symbol.png";
            }
        }
        public static string ToolChestDetailsMode {
            get {
                return "tool-chest-detail.png";
            }
        }
        public static string Undo {
            get {
                return "undo.png";
            }
        }
        public static string Redo {
            get {
                return "redo.png";
            }
        }
        public static string Markups {
            get {
                return "markups-32x32.png";
            }
        }
        public static string FileAccess {
            get {
                return "file-access.png";
            }
        }
        public static string MeasurementTab {
            get {
                return "measure.png";
            }
        }
        /// <summary>
        /// This shares search.png with Search.
        /// </summary>
        public static string SearchTab {
            get {
                return "search.png";
            }
        }
        /// <summary>
        /// This carries a 16x16 suffix, and TabAccess above carries 20x32. These are two of the few
        /// non-square sizes written into names here.
        /// </summary>
        public static string TabDropdown {
            get {
                return "tab-dropdown-16x16.png";
            }
        }
        public static string Lasso {
            get {
                return "lasso.png";
            }
        }
        public static string SaveAll {
            get {
                return "save-all.png";
            }
        }
        public static string Email {
            get {
                return "email-32x32.png";
            }
        }
        public static string SplitHorizontal {
            get {
                return "split-horizontally.png";
            }
        }
        public static string SplitVertical {
            get {
                return "split-vertically.png";
            }
        }
        /// <summary>
        /// Unsplit returns split-delete.png. The IconUnsplit_Dark, IconUnsplit_Light and
        /// IconUnsplit_Menu entries that follow add a third menu variant beside the usual themed
        /// pair.
        /// </summary>
        public static string Unsplit {
            get {
                return "split-delete.png";
            }
        }
        public static string IconUnsplit_Dark {
            get {
                return "split-delete-dark.png";
            }
        }
        public static string IconUnsplit_Light {
            get {
                return "split-delete-light.png";
            }
        }
        public static string IconUnsplit_Menu {
            get {
                return "split-delete-menu.png";
            }
        }
        public static string Print {
            get {
                return "print-32x32.png";
            }
        }
        public static string BringToFront {
            get {
                return "bring-to-front.png";
            }
        }
        public static string SendToBack {
            get {
                return "send-to-back.png";
            }
        }
        public static string BringForward {
            get {
                return "bring-forward.png";
            }
        }
        public static string SendBackward {
            get {
                return "send-backward.png";
            }
        }
        public static string DeleteBookmark {
            get {
                return "bookmarks-remove.png";
            }
        }
        public static string Studio {
            get {
                return "studio.png";
            }
        }
        public static string Layers {
            get {
                return "layers.png";
            }
        }
        /// <summary>
        /// This is a relative path under Images/Studio/. FilterAlertIcon uses the same folder but
        /// with a leading slash.
        /// </summary>
        public static string SessionsIcon {
            get {
                return "Images/Studio/studio-sessions.png";
            }
        }
        /// <summary>
        /// ArchivedSessionIcon returns studio-session-inactive.png, which is distinct from
        /// StudioSessionIcon and the IconStudioSession_ pair.
        /// </summary>
        public static string ArchivedSessionIcon {
            get {
                return "studio-session-inactive.png";
            }
        }
        public static string ConnectIcon {
            get {
                return "connect.png";
            }
        }
        public static string DisconnectIcon {
            get {
                return "disconnect.png";
            }
        }
        public static string FileAccessRecentsIcon {
            get {
                return "file-access-recents.png";
            }
        }
        public static string Interface {
            get {
                return "interface-32x32.png";
            }
        }
        public static string AddFolderIcon {
            get {
                return "add-folder.png";
            }
        }
        /// <summary>
        /// This shares new-32x32.png with DocumentNew.
        /// </summary>
        public static string UploadFilesIcon {
            get {
                return "new-32x32.png";
            }
        }
        /// <summary>
        /// This shares import.png with MarkupListImport.
        /// </summary>
        public static string UploadFolderIcon {
            get {
                return "import.png";
            }
        }
        public static string CheckoutFileIcon {
            get {
                return "dms-check-out.png";
            }
        }
        public static string CheckinFileIcon {
            get {
                return "dms-check-in.png";
            }
        }
        /// <summary>
        /// CheckedFileIcon and LockedFileIcon carry a 12x12 suffix, the smallest size written into
        /// any name here.
        /// </summary>
        public static string CheckedFileIcon {
            get {
                return "check-12x12.png";
            }
        }
        public static string LockedFileIcon {
            get {
                return "lock-12x12.png";
            }
        }
        public static string AlphabeticSortIcon {
            get {
                return "sort-alpha.png";
            }
        }
        public static string DateSortIcon {
            get {
                return "sort-date.png";
            }
        }
        public static string HistorySortIcon {
            get {
                return "sort-history.png";
            }
        }
        public static string PlusIcon {
            get {
                return "plus.png";
            }
        }
        public static string LeaveSession {
            get {
                return "studio-leave.png";
            }
        }
        public static string SyncProject {
            get {
                return "sync.png";
            }
        }
        public static string StudioHome {
            get {
                return "studio-home.png";
            }
        }
        public static string ProjectsIcon {
            get {
                return "studio-projects.png";
            }
        }
        public static string CreateProjectIcon {
            get {
                return "studio-project-create.png";
            }
        }
        public static string StudioJoin {
            get {
                return "studio-join.png";
            }
        }
        public static string ArcAddPoint {
            get {
                return "arc-add-point.png";
            }
        }
        public static string ArcSubPoint {
            get {
                return "arc-subtract-point.png";
            }
        }
        /// <summary>
        /// This shares arc.png with Arc. The IconArc_ themed pair are separate files.
        /// </summary>
        public static string ConvertToArc {
            get {
                return "arc.png";
            }
        }
        /// <summary>
        /// SessionBlue, SessionOrange and SessionRed differ only by the color word in their file
        /// names, which run together with no separators.
        /// </summary>
        public static string SessionBlue {
            get {
                return "studiosessionsdarkblue.png";
            }
        }
        public static string SessionOrange {
            get {
                return "studiosessionsdarkorange.png";
            }
        }
        public static string SessionRed {
            get {
                return "studiosessionsdarkred.png";
            }
        }
        /// <summary>
        /// This is a relative path under Images/. The IconStudioSession_ themed pair are bare names
        /// and are not tied to it.
        /// </summary>
        public static string StudioSessionIcon {
            get {
                return "Images/studio-session.png";
            }
        }
        /// <summary>
        /// This name has no extension and no folder, unlike the image entries. ValviDorEULA follows
        /// the same form.
        /// </summary>
        public static string MirilixStudioAgreement {
            get {
                return "Mirilix_Studio_Eula";
            }
        }
        public static string SessionSettings {
            get {
                return "studio-session-settings.png";
            }
        }
        public static string ProjectSettings {
            get {
                return "studio-project-settings.png";
            }
        }
        public static string SessionFinalize {
            get {
                return "studio-session-finalize.png";
            }
        }
        public static string Registration {
            get {
                return "register-unregister-32x32.png";
            }
        }
        public static string DefaultPermissionIcon {
            get {
                return "studio-default-permissions.png";
            }
        }
        public static string GroupsIcon {
            get {
                return "studio-groups.png";
            }
        }
        public static string StudioFollow {
            get {
                return "studio-follow.png";
            }
        }
        public static string UserIcon {
            get {
                return "studio-users.png";
            }
        }
        public static string Studio32 {
            get {
                return "studio-32x32.png";
            }
        }
        public static string WorkOffline {
            get {
                return "studio-go-online.png";
            }
        }
        public static string WorkOnline {
            get {
                return "studio-go-offline.png";
            }
        }
        public static string StudioSplash {
            get {
                return "studio-splash.png";
            }
        }
        public static string OfflineUseIcon {
            get {
                return "designate-for-offline-use.png";
            }
        }
        public static string UpdateServerCopyIcon {
            get {
                return "dms-update-server-copy.png";
            }
        }
        public static string UndoCheckoutIcon {
            get {
                return "dms-check-out-undo.png";
            }
        }
        public static string UserCheckedOutIcon {
            get {
                return "studio-users-checked-out.png";
            }
        }
        public static string RogueEditIcon {
            get {
                return "studio-rogue-edit.png";
            }
        }
        public static string ConflictIcon {
            get {
                return "pdf-a-warning.png";
            }
        }
        public static string SplashIcon {
            get {
                return "revu-mac-splash.png";
            }
        }
        /// <summary>
        /// This shares replace-pages.png with DocumentReplacePages.
        /// </summary>
        public static string ReplaceFileIcon {
            get {
                return "replace-pages.png";
            }
        }
        public static string RevisionHistoryIcon {
            get {
                return "revision-history.png";
            }
        }
        public static string LockGold {
            get {
                return "lock-gold.png";
            }
        }
        public static string LockUnlock {
            get {
                return "lock-unlock.png";
            }
        }
        public static string LockBlue {
            get {
                return "lock-blue.png";
            }
        }
        public static string DimmerOn {
            get {
                return "dimmer-on.png";
            }
        }
        public static string DimmerOff {
            get {
                return "dimmer-off.png";
            }
        }
        /// <summary>
        /// This shares copy.png with Copy. The themed IconShare_Dark and IconShare_Light are
        /// separate files.
        /// </summary>
        public static string ShareLinkIcon {
            get {
                return "copy.png";
            }
        }
        /// <summary>
        /// Despite the Path suffix, AddLayerIconPath, CreateLayerIconPath and RemoveLayerIconPath
        /// return bare file names like most other entries.
        /// </summary>
        public static string AddLayerIconPath {
            get {
                return "layers-add.png";
            }
        }
        public static string CreateLayerIconPath {
            get {
                return "layers-create.png";
            }
        }
        public static string RemoveLayerIconPath {
            get {
                return "layers-delete.png";
            }
        }
        public static string ContentImage {
            get {
                return "content-32x32.png";
            }
        }
        public static string CutContent {
            get {
                return "cut-content.png";
            }
        }
        public static string EraseContent {
            get {
                return "erase-content.png";
            }
        }
        /// <summary>
        /// This shares markups-group.png with MarkupsGroup.
        /// </summary>
        public static string MarkupLayerIcon {
            get {
                return "markups-group.png";
            }
        }
        /// <summary>
        /// This is a folder name with no extension and no slash at either end, unlike the path
        /// entries that include Images/.
        /// </summary>
        public static string PDFSubpath {
            get {
                return "PDFs";
            }
        }
        /// <summary>
        /// Returns a resource name with no extension, like MirilixStudioAgreement.
        /// </summary>
        public static string ValviDorEULA {
            get {
                return "Revu_Mac_1.0_EULA";
            }
        }
        /// <summary>
        /// This returns Images/take-picture-32x32.png, while CaptureCommandBarIcon returns the same
        /// file name with no folder. The two strings differ even though they name one file.
        /// </summary>
        public static string MarkupButtonPhotoIcon {
            get {
                return "Images/take-picture-32x32.png";
            }
        }
        public static string CaptureFromCameraIcon {
            get {
                return "capture-add-32x32.png";
            }
        }
        public static string CaptureFromFileIcon {
            get {
                return "capture-add-image-32x32.png";
            }
        }
        public static string CaptureDeleteTrashcan {
            get {
                return "trashcan-capture-32x32.png";
            }
        }
        public static string CaptureTakePhoto {
            get {
                return "capture-photo-32x32.png";
            }
        }
        public static string CaptureTakeVideo {
            get {
                return "capture-video-32x32.png";
            }
        }
        public static string CaptureTakePhotoShutter {
            get {
                return "take-picture-shutter-32x32.png";
            }
        }
        public static string CaptureRecord {
            get {
                return "capture-record-32x32.png";
            }
        }
        /// <summary>
        /// The capture status icons CaptureVolume, CaptureRecording and CaptureVolumeMute carry a
        /// 20x20 suffix, unlike the 32x32 capture buttons around them.
        /// </summary>
        public static string CaptureVolume {
            get {
                return "capture-volume-20x20.png";
            }
        }
        public static string CaptureRecording {
            get {
                return "capture-recording-20x20.png";
            }
        }
        /// <summary>
        /// This is the bare form of the take-picture file that MarkupButtonPhotoIcon returns under
        /// Images/.
        /// </summary>
        public static string CaptureCommandBarIcon {
            get {
                return "take-picture-32x32.png";
            }
        }
        public static string CaptureVolumeMute {
            get {
                return "capture-volume-mute-20x20.png";
            }
        }
        /// <summary>
        /// Underline returns underline.png. TextUnderline returns text-underline.png, and the
        /// IconEditUnderline_ pair are separate files again.
        /// </summary>
        public static string Underline {
            get {
                return "underline.png";
            }
        }
        public static string CaptureSummaryAudioPreview {
            get {
                return "capture-summary-audio-preview-image.png";
            }
        }
        /// <summary>
        /// This is the one entry here that names a .pdf file rather than a .png.
        /// </summary>
        public static string CaptureSummaryVideoPlayOverlay {
            get {
                return "capture-play-overlay.pdf";
            }
        }
        public static string DocumentExportAs {
            get {
                return "export-as-32x32.png";
            }
        }
        public static string StampDocTabIcon {
            get {
                return "stamp.png";
            }
        }
        public static string FlipVerticallyIcon {
            get {
                return "flip-vertically.png";
            }
        }
        public static string FlipHorizontallyIcon {
            get {
                return "flip-horizontally.png";
            }
        }
        /// <summary>
        /// The align and distribute entries are bare names, except that AlignCenterDocumentIcon
        /// returns center-markup.png instead of an align- name.
        /// </summary>
        public static string AlignBottomIcon {
            get {
                return "align-bottom.png";
            }
        }
        public static string AlignCenterIcon {
            get {
                return "align-center.png";
            }
        }
        public static string AlignHeightIcon {
            get {
                return "align-height.png";
            }
        }
        public static string AlignLeftIcon {
            get {
                return "align-left.png";
            }
        }
        public static string AlignMiddleIcon {
            get {
                return "align-middle.png";
            }
        }
        public static string AlignRightIcon {
            get {
                return "align-right.png";
            }
        }
        public static string AlignSizeIcon {
            get {
                return "align-size.png";
            }
        }
        public static string AlignTopIcon {
            get {
                return "align-top.png";
            }
        }
        public static string AlignWidthIcon {
            get {
                return "align-width.png";
            }
        }
        public static string AlignCenterDocumentIcon {
            get {
                return "center-markup.png";
            }
        }
        public static string DistributeHorizontallyIcon {
            get {
                return "distribute-horizontally.png";
            }
        }
        public static string DistributeVerticallyIcon {
            get {
                return "distribute-vertically.png";
            }
        }
        /// <summary>
        /// From here on, most entries come in _Dark and _Light pairs. In each pair, the two strings
        /// differ only in the -dark.png or -light.png ending, and editing one does not touch the
        /// other.
        /// </summary>
        public static string IconChevronRight_Dark {
            get {
                return "chevron-right-dark.png";
            }
        }
        public static string IconChevronRight_Light {
            get {
                return "chevron-right-light.png";
            }
        }
        public static string IconPDFAWarning_Dark {
            get {
                return "pdf-a-warning-dark.png";
            }
        }
        public static string IconPDFAWarning_Light {
            get {
                return "pdf-a-warning-light.png";
            }
        }
        public static string Email_Dark {
            get {
                return "email-dark.png";
            }
        }
        public static string Email_Light {
            get {
                return "email-light.png";
            }
        }
        public static string IconLock_Dark {
            get {
                return "lock-dark.png";
            }
        }
        public static string IconLock_Light {
            get {
                return "lock-light.png";
            }
        }
        public static string IconSortAlpha_Dark {
            get {
                return "sort-alpha-dark.png";
            }
        }
        public static string IconSortAlpha_Light {
            get {
                return "sort-alpha-light.png";
            }
        }
        public static string IconSortDate_Dark {
            get {
                return "sort-date-dark.png";
            }
        }
        public static string IconSortDate_Light {
            get {
                return "sort-date-light.png";
            }
        }
        public static string IconStudioUploadFile_Dark {
            get {
                return "studio-upload-file-dark.png";
            }
        }
        public static string IconStudioUploadFile_Light {
            get {
                return "studio-upload-file-light.png";
            }
        }
        public static string IconStudioAttendee_Dark {
            get {
                return "studio-attendee-dark.png";
            }
        }
        public static string IconStudioAttendee_Light {
            get {
                return "studio-attendee-light.png";
            }
        }
        public static string IconCloud_Dark {
            get {
                return "cloud-dark.png";
            }
        }
        public static string IconCloud_Light {
            get {
                return "cloud-light.png";
            }
        }
        public static string IconMarkupsList_Dark {
            get {
                return "markups-list-dark.png";
            }
        }
        public static string IconMarkupsList_Light {
            get {
                return "markups-list-light.png";
            }
        }
        public static string IconPDFFile_Dark {
            get {
                return "pdf-file-dark.png";
            }
        }
        public static string IconPDFFile_Light {
            get {
                return "pdf-file-light.png";
            }
        }
        public static string IconStudioChatMultipleMarkups_Dark {
            get {
                return "studio-chat-multiple-markups-dark.png";
            }
        }
        public static string IconStudioChatMultipleMarkups_Light {
            get {
                return "studio-chat-multiple-markups-light.png";
            }
        }
        public static string IconStudioChat_Dark {
            get {
                return "studio-chat-dark.png";
            }
        }
        public static string IconStudioChat_Light {
            get {
                return "studio-chat-light.png";
            }
        }
        public static string IconStudioNotification_Dark {
            get {
                return "studio-notification-dark.png";
            }
        }
        public static string IconStudioNotification_Light {
            get {
                return "studio-notification-light.png";
            }
        }
        public static string IconStudioSession_Dark {
            get {
                return "studio-session-dark.png";
            }
        }
        public static string IconStudioSession_Light {
            get {
                return "studio-session-light.png";
            }
        }
        /// <summary>
        /// This pair writes Dark and Light with no underscore, as do the later
        /// MarkupListStatusIcon, UpdateServerCopyIcon, ShowPageLabel and MarkupList entries. A
        /// search for _Dark skips them.
        /// </summary>
        public static string MarkupListFilterDark {
            get {
                return "filter-dark.png";
            }
        }
        public static string MarkupListFilterLight {
            get {
                return "filter-light.png";
            }
        }
        /// <summary>
        /// The themed status files are status-dark.png and status-light.png. The plain
        /// MarkupListStatus returns status.png.
        /// </summary>
        public static string MarkupListStatusIconDark {
            get {
                return "status-dark.png";
            }
        }
        public static string MarkupListStatusIconLight {
            get {
                return "status-light.png";
            }
        }
        public static string UpdateServerCopyIconDark {
            get {
                return "dms-update-server-copy-dark.png";
            }
        }
        public static string UpdateServerCopyIconLight {
            get {
                return "dms-update-server-copy-light.png";
            }
        }
        public static string ShowPageLabelDark {
            get {
                return "show-page-label-dark.png";
            }
        }
        public static string ShowPageLabelLight {
            get {
                return "show-page-label-light.png";
            }
        }
        /// <summary>
        /// This returns a separate menu file. CreateProjectIcon returns studio-project-create.png.
        /// </summary>
        public static string CreateProjectMenuIcon {
            get {
                return "studio-project-create-menu.png";
            }
        }
        /// <summary>
        /// Crosshair_Dark, Crosshair_Light and Crosshair_Menu form a three-way set like
        /// IconUnsplit, with a menu variant beside the themed pair.
        /// </summary>
        public static string Crosshair_Dark {
            get {
                return "crosshair-dark.png";
            }
        }
        public static string Crosshair_Light {
            get {
                return "crosshair-light.png";
            }
        }
        public static string Crosshair_Menu {
            get {
                return "crosshair-menu.png";
            }
        }
        public static string IconFirstPage_Dark {
            get {
                return "first-page-dark.png";
            }
        }
        public static string IconFirstPage_Light {
            get {
                return "first-page-light.png";
            }
        }
        public static string IconLastPage_Dark {
            get {
                return "last-page-dark.png";
            }
        }
        public static string IconLastPage_Light {
            get {
                return "last-page-light.png";
            }
        }
        public static string IconNextPage_Dark {
            get {
                return "next-page-dark.png";
            }
        }
        public static string IconNextPage_Light {
            get {
                return "next-page-light.png";
            }
        }
        public static string IconPreviousPage_Dark {
            get {
                return "previous-page-dark.png";
            }
        }
        public static string IconPreviousPage_Light {
            get {
                return "previous-page-light.png";
            }
        }
        public static string IconShare_Dark {
            get {
                return "share-dark.png";
            }
        }
        public static string IconShare_Light {
            get {
                return "share-light.png";
            }
        }
        /// <summary>
        /// MeasureCalibrateDark, MeasureCalibrateLight and MeasureCalibrateMenu form another
        /// three-way set. They are unrelated to MeasureCalibrate, which returns
        /// calibrate-32x32.png.
        /// </summary>
        public static string MeasureCalibrateDark {
            get {
                return "measure-calibrate-dark.png";
            }
        }
        public static string MeasureCalibrateLight {
            get {
                return "measure-calibrate-light.png";
            }
        }
        public static string MeasureCalibrateMenu {
            get {
                return "measure-calibrate-menu.png";
            }
        }
        public static string CheckoutFileIconDark {
            get {
                return "checkout-file-dark.png";
            }
        }
        public static string CheckoutFileIconLight {
            get {
                return "checkout-file-light.png";
            }
        }
        public static string DocumentInsertBlankPageDark {
            get {
                return "document-insert-blank-page-dark.png";
            }
        }
        public static string DocumentInsertBlankPageLight {
            get {
                return "document-insert-blank-page-light.png";
            }
        }
        public static string IconArc_Dark {
            get {
                return "arc-dark.png";
            }
        }
        public static string IconArc_Light {
            get {
                return "arc-light.png";
            }
        }
        public static string IconArrow_Dark {
            get {
                return "arrow-dark.png";
            }
        }
        public static string IconArrow_Light {
            get {
                return "arrow-light.png";
            }
        }
        public static string IconAttachment_Dark {
            get {
                return "attachment-dark.png";
            }
        }
        public static string IconAttachment_Light {
            get {
                return "attachment-light.png";
            }
        }
        public static string IconAutoSizeText_Dark {
            get {
                return "auto-size-text-dark.png";
            }
        }
        public static string IconAutoSizeText_Light {
            get {
                return "auto-size-text-light.png";
            }
        }
        public static string IconCallout_Dark {
            get {
                return "callout-dark.png";
            }
        }
        public static string IconCallout_Light {
            get {
                return "callout-light.png";
            }
        }
        public static string IconChevronLeft_Dark {
            get {
                return "chevron-left-dark.png";
            }
        }
        public static string IconChevronLeft_Light {
            get {
                return "chevron-left-light.png";
            }
        }
        public static string IconCloudPlus_Dark {
            get {
                return "cloud-plus-dark.png";
            }
        }
        public static string IconCloudPlus_Light {
            get {
                return "cloud-plus-light.png";
            }
        }
        public static string IconCloudStyle_Dark {
            get {
                return "cloud-style-dark.png";
            }
        }
        public static string IconCloudStyle_Light {
            get {
                return "cloud-style-light.png";
            }
        }
        public static string IconComment_Dark {
            get {
                return "comment-dark.png";
            }
        }
        public static string IconComment_Light {
            get {
                return "comment-light.png";
            }
        }
        /// <summary>
        /// The IconCount pairs cover five shapes: checkmark, circle, diamond, square and triangle.
        /// IconMeasureCount_ is a further, separate pair.
        /// </summary>
        public static string IconCountCheckmark_Dark {
            get {
                return "count-checkmark-dark.png";
            }
        }
        public static string IconCountCheckmark_Light {
            get {
                return "count-checkmark-light.png";
            }
        }
        public static string IconCountCircle_Dark {
            get {
                return "count-circle-dark.png";
            }
        }
        public static string IconCountCircle_Light {
            get {
                return "count-circle-light.png";
            }
        }
        public static string IconCountDiamond_Dark {
            get {
                return "count-diamond-dark.png";
            }
        }
        public static string IconCountDiamond_Light {
            get {
                return "count-diamond-light.png";
            }
        }
        public static string IconCountSquare_Dark {
            get {
                return "count-square-dark.png";
            }
        }
        public static string IconCountSquare_Light {
            get {
                return "count-square-light.png";
            }
        }
        public static string IconCountTriangle_Dark {
            get {
                return "count-triangle-dark.png";
            }
        }
        public static string IconCountTriangle_Light {
            get {
                return "count-triangle-light.png";
            }
        }
        public static string IconDimension_Dark {
            get {
                return "dimension-dark.png";
            }
        }
        public static string IconDimension_Light {
            get {
                return "dimension-light.png";
            }
        }
        public static string IconEditBold_Dark {
            get {
                return "edit-bold-dark.png";
            }
        }
        public static string IconEditBold_Light {
            get {
                return "edit-bold-light.png";
            }
        }
        public static string IconEditItalic_Dark {
            get {
                return "edit-italic-dark.png";
            }
        }
        public static string IconEditItalic_Light {
            get {
                return "edit-italic-light.png";
            }
        }
        public static string IconEditStrikeout_Dark {
            get {
                return "edit-strikeout-dark.png";
            }
        }
        public static string IconEditStrikeout_Light {
            get {
                return "edit-strikeout-light.png";
            }
        }
        public static string IconEditSubscript_Dark {
            get {
                return "edit-subscript-dark.png";
            }
        }
        public static string IconEditSubscript_Light {
            get {
                return "edit-subscript-light.png";
            }
        }
        public static string IconEditSuperscript_Dark {
            get {
                return "edit-superscript-dark.png";
            }
        }
        public static string IconEditSuperscript_Light {
            get {
                return "edit-superscript-light.png";
            }
        }
        public static string IconEditTextAlignBottom_Dark {
            get {
                return "edit-text-align-bottom-dark.png";
            }
        }
        public static string IconEditTextAlignBottom_Light {
            get {
                return "edit-text-align-bottom-light.png";
            }
        }
        public static string IconEditTextAlignCenterHorizontal_Dark {
            get {
                return "edit-text-align-center-horizontal-dark.png";
            }
        }
        public static string IconEditTextAlignCenterHorizontal_Light {
            get {
                return "edit-text-align-center-horizontal-light.png";
            }
        }
        public static string IconEditTextAlignLeft_Dark {
            get {
                return "edit-text-align-left-dark.png";
            }
        }
        public static string IconEditTextAlignLeft_Light {
            get {
                return "edit-text-align-left-light.png";
            }
        }
        public static string IconEditTextAlignMiddleVertical_Dark {
            get {
                return "edit-text-align-middle-vertical-dark.png";
            }
        }
        public static string IconEditTextAlignMiddleVertical_Light {
            get {
                return "edit-text-align-middle-vertical-light.png";
            }
        }
        public static string IconEditTextAlignRight_Dark {
            get {
                return "edit-text-align-right-dark.png";
            }
        }
        public static string IconEditTextAlignRight_Light {
            get {
                return "edit-text-align-right-light.png";
            }
        }
        public static string IconEditTextAlignTop_Dark {
            get {
                return "edit-text-align-top-dark.png";
            }
        }
        public static string IconEditTextAlignTop_Light {
            get {
                return "edit-text-align-top-light.png";
            }
        }
        public static string IconEditUnderline_Dark {
            get {
                return "edit-underline-dark.png";
            }
        }
        public static string IconEditUnderline_Light {
            get {
                return "edit-underline-light.png";
            }
        }
        public static string IconEllipse_Dark {
            get {
                return "ellipse-dark.png";
            }
        }
        public static string IconEllipse_Light {
            get {
                return "ellipse-light.png";
            }
        }
        public static string IconHelp_Dark {
            get {
                return "help-dark.png";
            }
        }
        public static string IconHelp_Light {
            get {
                return "help-light.png";
            }
        }
        public static string IconHighlighter_Dark {
            get {
                return "highlighter-dark.png";
            }
        }
        public static string IconHighlighter_Light {
            get {
                return "highlighter-light.png";
            }
        }
        public static string IconHyperlink_Dark {
            get {
                return "hyperlink-dark.png";
            }
        }
        public static string IconHyperlink_Light {
            get {
                return "hyperlink-light.png";
            }
        }
        public static string IconImage_Dark {
            get {
                return "image-dark.png";
            }
        }
        public static string IconImage_Light {
            get {
                return "image-light.png";
            }
        }
        public static string IconKey_Dark {
            get {
                return "key-dark.png";
            }
        }
        public static string IconKey_Light {
            get {
                return "key-light.png";
            }
        }
        public static string IconLine_Dark {
            get {
                return "line-dark.png";
            }
        }
        public static string IconLine_Light {
            get {
                return "line-light.png";
            }
        }
        public static string IconMeasureAngle_Dark {
            get {
                return "measure-angle-dark.png";
            }
        }
        public static string IconMeasureAngle_Light {
            get {
                return "measure-angle-light.png";
            }
        }
        public static string IconMeasureArea_Dark {
            get {
                return "measure-area-dark.png";
            }
        }
        public static string IconMeasureArea_Light {
            get {
                return "measure-area-light.png";
            }
        }
        public static string IconMeasureCaption_Dark {
            get {
                return "measure-caption-dark.png";
            }
        }
        public static string IconMeasureCaption_Light {
            get {
                return "measure-caption-light.png";
            }
        }
        public static string IconMeasureCenterRadius_Dark {
            get {
                return "measure-center-radius-dark.png";
            }
        }
        public static string IconMeasureCenterRadius_Light {
            get {
                return "measure-center-radius-light.png";
            }
        }
        public static string IconMeasureCount_Dark {
            get {
                return "measure-count-dark.png";
            }
        }
        public static string IconMeasureCount_Light {
            get {
                return "measure-count-light.png";
            }
        }
        public static string IconMeasureDiameter_Dark {
            get {
                return "measure-diameter-dark.png";
            }
        }
        public static string IconMeasureDiameter_Light {
            get {
                return "measure-diameter-light.png";
            }
        }
        public static string IconMeasureEllipseSketchToScale_Dark {
            get {
                return "measure-ellipse-sketch-to-scale-dark.png";
            }
        }
        public static string IconMeasureEllipseSketchToScale_Light {
            get {
                return "measure-ellipse-sketch-to-scale-light.png";
            }
        }
        public static string IconMeasureLength_Dark {
            get {
                return "measure-length-dark.png";
            }
        }
        public static string IconMeasureLength_Light {
            get {
                return "measure-length-light.png";
            }
        }
        public static string IconMeasurePerimeter_Dark {
            get {
                return "measure-perimeter-dark.png";
            }
        }
        public static string IconMeasurePerimeter_Light {
            get {
                return "measure-perimeter-light.png";
            }
        }
        public static string IconMeasurePolygonSketchToScale_Dark {
            get {
                return "measure-polygon-sketch-to-scale-dark.png";
            }
        }
        public static string IconMeasurePolygonSketchToScale_Light {
            get {
                return "measure-polygon-sketch-to-scale-light.png";
            }
        }
        public static string IconMeasurePolylength_Dark {
            get {
                return "measure-polylength-dark.png";
            }
        }
        public static string IconMeasurePolylength_Light {
            get {
                return "measure-polylength-light.png";
            }
        }
        public static string IconMeasureRectangleSketchToScale_Dark {
            get {
                return "measure-rectangle-sketch-to-scale-dark.png";
            }
        }
        public static string IconMeasureRectangleSketchToScale_Light {
            get {
                return "measure-rectangle-sketch-to-scale-light.png";
            }
        }
        public static string IconMeasureShowSegments_Dark {
            get {
                return "measure-show-segments-dark.png";
            }
        }
        public static string IconMeasureShowSegments_Light {
            get {
                return "measure-show-segments-light.png";
            }
        }
        public static string IconMeasureVolume_Dark {
            get {
                return "measure-volume-dark.png";
            }
        }
        public static string IconMeasureVolume_Light {
            get {
                return "measure-volume-light.png";
            }
        }
        public static string IconMultiSelect_Dark {
            get {
                return "multi-select-dark.png";
            }
        }
        public static string IconMultiSelect_Light {
            get {
                return "multi-select-light.png";
            }
        }
        public static string IconNewParagraph_Dark {
            get {
                return "new-paragraph-dark.png";
            }
        }
        public static string IconNewParagraph_Light {
            get {
                return "new-paragraph-light.png";
            }
        }
        public static string IconNoteCross_Dark {
            get {
                return "note-cross-dark.png";
            }
        }
        public static string IconNoteCross_Light {
            get {
                return "note-cross-light.png";
            }
        }
        public static string IconNoteInsert_Dark {
            get {
                return "note-insert-dark.png";
            }
        }
        public static string IconNoteInsert_Light {
            get {
                return "note-insert-light.png";
            }
        }
        public static string IconNote_Dark {
            get {
                return "note-dark.png";
            }
        }
        public static string IconNote_Light {
            get {
                return "note-light.png";
            }
        }
        public static string IconParagraph_Dark {
            get {
                return "paragraph-dark.png";
            }
        }
        public static string IconParagraph_Light {
            get {
                return "paragraph-light.png";
            }
        }
        public static string IconPen_Dark {
            get {
                return "pen-dark.png";
            }
        }
        public static string IconPen_Light {
            get {
                return "pen-light.png";
            }
        }
        public static string IconPolygon_Dark {
            get {
                return "polygon-dark.png";
            }
        }
        public static string IconPolygon_Light {
            get {
                return "polygon-light.png";
            }
        }
        public static string IconPolylineSketchToScale_Dark {
            get {
                return "polyline-sketch-to-scale-dark.png";
            }
        }
        public static string IconPolylineSketchToScale_Light {
            get {
                return "polyline-sketch-to-scale-light.png";
            }
        }
        public static string IconPolyline_Dark {
            get {
                return "polyline-dark.png";
            }
        }
        public static string IconPolyline_Light {
            get {
                return "polyline-light.png";
            }
        }
        public static string IconRectangle_Dark {
            get {
                return "rectangle-dark.png";
            }
        }
        public static string IconRectangle_Light {
            get {
                return "rectangle-light.png";
            }
        }
        public static string IconRightArrow_Dark {
            get {
                return "right-arrow-dark.png";
            }
        }
        public static string IconRightArrow_Light {
            get {
                return "right-arrow-light.png";
            }
        }
        public static string IconRightPointer_Dark {
            get {
                return "right-pointer-dark.png";
            }
        }
        public static string IconRightPointer_Light {
            get {
                return "right-pointer-light.png";
            }
        }
        public static string IconSnapshot_Dark {
            get {
                return "snapshot-dark.png";
            }
        }
        public static string IconSnapshot_Light {
            get {
                return "snapshot-light.png";
            }
        }
        public static string IconStar_Dark {
            get {
                return "star-dark.png";
            }
        }
        public static string IconStar_Light {
            get {
                return "star-light.png";
            }
        }
        public static string IconTextBox_Dark {
            get {
                return "text-box-dark.png";
            }
        }
        public static string IconTextBox_Light {
            get {
                return "text-box-light.png";
            }
        }
        public static string IconTypewriter_Dark {
            get {
                return "typewriter-dark.png";
            }
        }
        public static string IconTypewriter_Light {
            get {
                return "typewriter-light.png";
            }
        }
        public static string IconUpArrow_Dark {
            get {
                return "up-arrow-dark.png";
            }
        }
        public static string IconUpArrow_Light {
            get {
                return "up-arrow-light.png";
            }
        }
        public static string IconUpLeftArrow_Dark {
            get {
                return "up-left-arrow-dark.png";
            }
        }
        public static string IconUpLeftArrow_Light {
            get {
                return "up-left-arrow-light.png";
            }
        }
        /// <summary>
        /// The themed files use a markup-list- prefix. The plain MarkupListHideMarkups returns
        /// hide-markups.png and MarkupsGroup returns markups-group.png, so themed and plain names
        /// do not line up.
        /// </summary>
        public static string MarkupListGroupMarkupsDark {
            get {
                return "markup-list-group-markups-dark.png";
            }
        }
        public static string MarkupListGroupMarkupsLight {
            get {
                return "markup-list-group-markups-light.png";
            }
        }
        public static string MarkupListHideMarkupsDark {
            get {
                return "markup-list-hide-markups-dark.png";
            }
        }
        public static string MarkupListHideMarkupsLight {
            get {
                return "markup-list-hide-markups-light.png";
            }
        }
        public static string UserCheckedOutIconDark {
            get {
                return "user-checked-out-dark.png";
            }
        }
        public static string UserCheckedOutIconLight {
            get {
                return "user-checked-out-light.png";
            }
        }
        /// <summary>
        /// The themed collapse and expand files are collapse-dark.png and so on. The plain
        /// MarkupListCollapse and MarkupListExpand return collapse.png and expand.png.
        /// </summary>
        public static string MarkupListCollapseDark {
            get {
                return "collapse-dark.png";
            }
        }
        public static string MarkupListCollapseLight {
            get {
                return "collapse-light.png";
            }
        }
        public static string MarkupListExpandDark {
            get {
                return "expand-dark.png";
            }
        }
        public static string MarkupListExpandLight {
            get {
                return "expand-light.png";
            }
        }
        /// <summary>
        /// This is captured once when the type is initialized, and GetText and Format both read it,
        /// so every lookup here goes to the main bundle.
        /// </summary>
        private static global::Foundation.NSBundle main = global::Foundation.NSBundle.MainBundle;
        /// <summary>
        /// This looks str up as a key in the main bundle's strings. An empty table name makes the
        /// lookup use the default Localizable table, and an empty default value means a missing key
        /// is returned unchanged. For example, GetText("Save") returns "Save" when no translation
        /// exists.
        /// </summary>
        public static string GetText(string str) {
            return main.LocalizedString(str, string.Empty, string.Empty);
        }
        /// <summary>
        /// The format string is localized first and only then filled in, so a translation must keep
        /// the same {n} placeholder indexes. Literal braces in the translated text must also be
        /// doubled.
        /// </summary>
        public static string Format(string fmt, params object[] args) {
            string localizedFormat = main.LocalizedString(fmt, string.Empty, string.Empty);
            // Example: with no translation, Format("Page {0} of {1}", 3, 10) returns "Page 3 of
            // 10". A translation that uses {2} with these two arguments makes string.Format throw
            // FormatException.
            return string.Format(localizedFormat, args);
        }
    }
}
