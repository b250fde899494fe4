// The core texts are not here: each property gives back its own key.
namespace Mirilix.Core.Localization.Properties
{
    using System;
    using System.Globalization;

    /// <summary>
    /// The platform-independent core strings. No resource table ships with them, so every text
    /// is its own key, and the resource manager gives back the name it is asked for.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Cached instance behind ResourceManager. It stays null until that property is first read
        /// and is then kept for the life of the process.
        /// </summary>
        private static KeyResourceManager resourceMan;

        /// <summary>
        /// Protected, so nothing outside the class or a subclass can create an instance; every
        /// member is read through the type, as in Resources.StrAdd.
        /// </summary>
        protected Resources()
        {
        }

        /// <summary>
        /// Exposed as the base ResourceManager type, so GetString calls reach the overrides below:
        /// Resources.ResourceManager.GetString("StrAdd") gives "StrAdd", the same text as the
        /// StrAdd property.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The first read creates the manager, and later reads return that same object.
                if (resourceMan == null) resourceMan = new KeyResourceManager();
                return resourceMan;
            }
        }

        /// <summary>
        /// Only stored. No getter in this class reads it, and GetString ignores the culture it is
        /// given, so setting any culture leaves every text unchanged.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Gives back the name of the string asked for, in any culture.
        /// </summary>
        private class KeyResourceManager : global::System.Resources.ResourceManager
        {
            /// <summary>
            /// Echoes the key whatever the culture: GetString("StrCancel", new
            /// CultureInfo("fr-FR")) gives "StrCancel". An unknown name such as "Foo" comes back as
            /// "Foo" rather than null, and a null name comes back as null.
            /// </summary>
            public override string GetString(string name, CultureInfo culture)
            {
                return name;
            }

            /// <summary>
            /// The culture-free overload answers the same way, so GetString("StrYes") and
            /// GetString("StrYes", culture) both give "StrYes".
            /// </summary>
            public override string GetString(string name)
            {
                return name;
            }
        }

        /// <summary>
        /// Each property returns a literal equal to its own name, so Resources.InvalidPageRanges
        /// gives "InvalidPageRanges". Changing the literal changes the shown text, while renaming
        /// the property alone leaves the text as it was.
        /// </summary>
        public static String InvalidPageRanges { get { return "InvalidPageRanges"; } }
        /// <summary>
        /// The value is a compile-time literal, so every read gives the same string with no lookup,
        /// and these getters never touch Culture or ResourceManager.
        /// </summary>
        public static String StrAcceleratedRendering { get { return "StrAcceleratedRendering"; } }
        /// <summary>
        /// A Colon in the name adds no colon to the value, so StrActionColon + " " + value reads
        /// "StrActionColon value".
        /// </summary>
        public static String StrActionColon { get { return "StrActionColon"; } }
        public static String StrAdd { get { return "StrAdd"; } }
        public static String StrAddColumn { get { return "StrAddColumn"; } }
        public static String StrAddDocumentsColon { get { return "StrAddDocumentsColon"; } }
        /// <summary>
        /// Used as a button caption, it shows the key text "StrAddFiles" itself.
        /// </summary>
        public static String StrAddFiles { get { return "StrAddFiles"; } }
        public static String StrAddViewport { get { return "StrAddViewport"; } }
        public static String StrAlert { get { return "StrAlert"; } }
        public static String StrAlignmentColon { get { return "StrAlignmentColon"; } }
        public static String StrAll { get { return "StrAll"; } }
        public static String StrAllow { get { return "StrAllow"; } }
        public static String StrAllowCustomText { get { return "StrAllowCustomText"; } }
        /// <summary>
        /// This key is separate from StrAll: StrAll gives "StrAll" and StrAllPages gives
        /// "StrAllPages", with no sharing by prefix.
        /// </summary>
        public static String StrAllPages { get { return "StrAllPages"; } }
        public static String StrApplyScale { get { return "StrApplyScale"; } }
        public static String StrApplyToColon { get { return "StrApplyToColon"; } }
        public static String StrAssignNumericValueColon { get { return "StrAssignNumericValueColon"; } }
        public static String StrAttendedProjects { get { return "StrAttendedProjects"; } }
        public static String StrAttendedSessions { get { return "StrAttendedSessions"; } }
        public static String StrAttendee { get { return "StrAttendee"; } }
        /// <summary>
        /// Reading it twice gives equal strings, and string.Equals(Resources.StrAttendeeAccess,
        /// "StrAttendeeAccess") is true.
        /// </summary>
        public static String StrAttendeeAccess { get { return "StrAttendeeAccess"; } }
        public static String StrAttendees { get { return "StrAttendees"; } }
        public static String StrAuthorColon { get { return "StrAuthorColon"; } }
        public static String StrAuto { get { return "StrAuto"; } }
        public static String StrAutoCompleteCategorySearch { get { return "StrAutoCompleteCategorySearch"; } }
        public static String StrAvailable { get { return "StrAvailable"; } }
        public static String StrByAlpha { get { return "StrByAlpha"; } }
        public static String StrByDate { get { return "StrByDate"; } }
        /// <summary>
        /// The property has no setter and takes no argument, so its text cannot be changed at run
        /// time through this class.
        /// </summary>
        public static String StrCalibrate { get { return "StrCalibrate"; } }
        public static String StrCamera { get { return "StrCamera"; } }
        public static String StrCancel { get { return "StrCancel"; } }
        public static String StrChat { get { return "StrChat"; } }
        public static String StrCheckedOut { get { return "StrCheckedOut"; } }
        /// <summary>
        /// Long keys are returned whole and never shortened; this one gives all 49 of its
        /// characters.
        /// </summary>
        public static String StrChooseTheTextForTheChoiceItemInTheItemFieldYou { get { return "StrChooseTheTextForTheChoiceItemInTheItemFieldYou"; } }
        public static String StrClear { get { return "StrClear"; } }
        public static String StrClearDate { get { return "StrClearDate"; } }
        public static String StrCommandsColon { get { return "StrCommandsColon"; } }
        public static String StrComparisonTypeColon { get { return "StrComparisonTypeColon"; } }
        public static String StrContinuousDisplayColon { get { return "StrContinuousDisplayColon"; } }
        public static String StrCopyProjectID { get { return "StrCopyProjectID"; } }
        /// <summary>
        /// StrCopySessionID and StrCopySessionInvite differ only in their suffix and each returns
        /// its own name, so a menu using both shows two different captions.
        /// </summary>
        public static String StrCopySessionID { get { return "StrCopySessionID"; } }
        public static String StrCopySessionInvite { get { return "StrCopySessionInvite"; } }
        public static String StrCreateNewLayer { get { return "StrCreateNewLayer"; } }
        public static String StrCreatedColon { get { return "StrCreatedColon"; } }
        public static String StrCurrencySymbolColon { get { return "StrCurrencySymbolColon"; } }
        public static String StrCurrentlyAssignedToColon { get { return "StrCurrentlyAssignedToColon"; } }
        public static String StrCurrentPage { get { return "StrCurrentPage"; } }
        public static String StrCustom { get { return "StrCustom"; } }
        /// <summary>
        /// Paired with StrCustom. Code that picks the Colon form gets the longer key
        /// "StrCustomColon", not "StrCustom" with ':' appended.
        /// </summary>
        public static String StrCustomColon { get { return "StrCustomColon"; } }
        public static String StrCustomColumns { get { return "StrCustomColumns"; } }
        public static String StrDarkTheme { get { return "StrDarkTheme"; } }
        public static String StrDateCreated { get { return "StrDateCreated"; } }
        public static String StrDateIssuedColon { get { return "StrDateIssuedColon"; } }
        public static String StrDecimalPlacesColon { get { return "StrDecimalPlacesColon"; } }
        public static String StrDefault { get { return "StrDefault"; } }
        public static String StrDefaultColon { get { return "StrDefaultColon"; } }
        /// <summary>
        /// Ellipsis in the name adds no "..." to the value; the caption reads "StrDefineEllipsis".
        /// </summary>
        public static String StrDefineEllipsis { get { return "StrDefineEllipsis"; } }
        public static String StrDelete { get { return "StrDelete"; } }
        public static String StrDeleteAction { get { return "StrDeleteAction"; } }
        public static String StrDeny { get { return "StrDeny"; } }
        public static String StrDescriptionColon { get { return "StrDescriptionColon"; } }
        public static String StrDialogPreferences { get { return "StrDialogPreferences"; } }
        public static String StrDiscipline { get { return "StrDiscipline"; } }
        public static String StrDisciplineColon { get { return "StrDisciplineColon"; } }
        /// <summary>
        /// Sorting the returned texts orders them by key: "StrDisplayOrder" comes before
        /// "StrDocumentA" because 'i' sorts before 'o'.
        /// </summary>
        public static String StrDisplayOrder { get { return "StrDisplayOrder"; } }
        public static String StrDocumentA { get { return "StrDocumentA"; } }
        /// <summary>
        /// StrDocumentA and StrDocumentB give "StrDocumentA" and "StrDocumentB", so two panes
        /// labelled with them differ only in the last letter.
        /// </summary>
        public static String StrDocumentB { get { return "StrDocumentB"; } }
        public static String StrDocumentColon { get { return "StrDocumentColon"; } }
        public static String StrDoNotShowAgain { get { return "StrDoNotShowAgain"; } }
        public static String StrDoYouWantToSetUpPIN { get { return "StrDoYouWantToSetUpPIN"; } }
        /// <summary>
        /// This entry sits after StrDoYouWantToSetUpPIN, out of sorted order; a property's place in
        /// the class has no effect on its value.
        /// </summary>
        public static String StrDocument { get { return "StrDocument"; } }
        public static String StrDocuments { get { return "StrDocuments"; } }
        public static String StrDrawings { get { return "StrDrawings"; } }
        public static String StrDragAndDropFilesFolders { get { return "StrDragAndDropFilesFolders"; } }
        public static String StrDrawingNumberColon { get { return "StrDrawingNumberColon"; } }
        public static String StrEmailColon { get { return "StrEmailColon"; } }
        public static String StrEnterMeasurementBetweenTheTwoPoints { get { return "StrEnterMeasurementBetweenTheTwoPoints"; } }
        public static String StrExportEllipsis { get { return "StrExportEllipsis"; } }
        public static String StrExpressionColon { get { return "StrExpressionColon"; } }
        /// <summary>
        /// The Feature prefix is part of both the key and the returned text.
        /// </summary>
        public static String StrFeatureAddToToolChest { get { return "StrFeatureAddToToolChest"; } }
        public static String StrFeatureDetach { get { return "StrFeatureDetach"; } }
        public static String StrFeatureKeyboardShortcuts { get { return "StrFeatureKeyboardShortcuts"; } }
        public static String StrFeatureOpenStudioProjectTab { get { return "StrFeatureOpenStudioProjectTab"; } }
        public static String StrFeaturePDFPackage { get { return "StrFeaturePDFPackage"; } }
        public static String StrFeatureReDock { get { return "StrFeatureReDock"; } }
        public static String StrFeatureShow { get { return "StrFeatureShow"; } }
        public static String StrFieldNumber { get { return "StrFieldNumber"; } }
        public static String StrFileAccess { get { return "StrFileAccess"; } }
        /// <summary>
        /// The message is the bare key, with no user name in it, because the value holds no
        /// placeholder.
        /// </summary>
        public static String StrFileIsCurrentlyCheckedOutByAnotherUser { get { return "StrFileIsCurrentlyCheckedOutByAnotherUser"; } }
        public static String StrFileTypeColon { get { return "StrFileTypeColon"; } }
        public static String StrFilter { get { return "StrFilter"; } }
        public static String StrFinalizeSession { get { return "StrFinalizeSession"; } }
        public static String StrFlattenSnapshot { get { return "StrFlattenSnapshot"; } }
        public static String StrFollowUser { get { return "StrFollowUser"; } }
        /// <summary>
        /// The value has no braces, so string.Format(Resources.StrFollowingX, name) gives
        /// "StrFollowingX" and ignores the name without throwing.
        /// </summary>
        public static String StrFollowingX { get { return "StrFollowingX"; } }
        public static String StrFontStyleColon { get { return "StrFontStyleColon"; } }
        public static String StrFormat { get { return "StrFormat"; } }
        public static String StrFormatColon { get { return "StrFormatColon"; } }
        public static String StrFullControlColon { get { return "StrFullControlColon"; } }
        public static String StrFunction { get { return "StrFunction"; } }
        public static String StrGeneral { get { return "StrGeneral"; } }
        public static String StrHelpMirilixImproveByAutomaticallySendingUsageDataQuestionMark { get { return "StrHelpMirilixImproveByAutomaticallySendingUsageDataQuestionMark"; } }
        public static String StrHighlighter { get { return "StrHighlighter"; } }
        /// <summary>
        /// The shortest key here; it returns the five characters "StrID".
        /// </summary>
        public static String StrID { get { return "StrID"; } }
        public static String StrIconColor { get { return "StrIconColor"; } }
        public static String StrImage { get { return "StrImage"; } }
        public static String StrImageFromFile { get { return "StrImageFromFile"; } }
        public static String StrImageResolutionColon { get { return "StrImageResolutionColon"; } }
        public static String StrImportEllipsis { get { return "StrImportEllipsis"; } }
        public static String StrInSession { get { return "StrInSession"; } }
        public static String StrIncludeInTotals { get { return "StrIncludeInTotals"; } }
        /// <summary>
        /// A check box captioned from this shows the key; the checked state is not held here.
        /// </summary>
        public static String StrIncludeMarkupsInSnapshots { get { return "StrIncludeMarkupsInSnapshots"; } }
        public static String StrIncrementColon { get { return "StrIncrementColon"; } }
        public static String StrInherit { get { return "StrInherit"; } }
        public static String StrInsertBlankPage { get { return "StrInsertBlankPage"; } }
        public static String StrInsertPages { get { return "StrInsertPages"; } }
        public static String StrInvite { get { return "StrInvite"; } }
        public static String StrItem { get { return "StrItem"; } }
        public static String StrItemColon { get { return "StrItemColon"; } }
        /// <summary>
        /// Only the caption is held here; the number of recent items is stored elsewhere.
        /// </summary>
        public static String StrItemsInRecentFilesColon { get { return "StrItemsInRecentFilesColon"; } }
        public static String StrJoin { get { return "StrJoin"; } }
        public static String StrLabelColon { get { return "StrLabelColon"; } }
        public static String StrLabels { get { return "StrLabels"; } }
        public static String StrLayerColon { get { return "StrLayerColon"; } }
        public static String StrLeaveSession { get { return "StrLeaveSession"; } }
        public static String StrLineSpaceColon { get { return "StrLineSpaceColon"; } }
        public static String StrLineWeight { get { return "StrLineWeight"; } }
        public static String StrManageChoiceItem { get { return "StrManageChoiceItem"; } }
        /// <summary>
        /// The trailing digit is part of the key, so the value is "StrManageColumns1"; this class
        /// has no property named StrManageColumns.
        /// </summary>
        public static String StrManageColumns1 { get { return "StrManageColumns1"; } }
        public static String StrManageNotifications { get { return "StrManageNotifications"; } }
        public static String StrManagePermissionsColon { get { return "StrManagePermissionsColon"; } }
        /// <summary>
        /// Dot3X stays literal text: the value is "StrManageServersDot3X", with no ellipsis added.
        /// </summary>
        public static String StrManageServersDot3X { get { return "StrManageServersDot3X"; } }
        public static String StrManageUserAccessColon { get { return "StrManageUserAccessColon"; } }
        public static String StrManualAlign { get { return "StrManualAlign"; } }
        public static String StrMarginColon { get { return "StrMarginColon"; } }
        public static String StrMarkup { get { return "StrMarkup"; } }
        public static String StrMarkupAlertColon { get { return "StrMarkupAlertColon"; } }
        public static String StrMarkupColon { get { return "StrMarkupColon"; } }
        /// <summary>
        /// Singular and plural have separate keys: StrMarkupColon gives "StrMarkupColon" and this
        /// one gives "StrMarkupsColon".
        /// </summary>
        public static String StrMarkupsColon { get { return "StrMarkupsColon"; } }
        public static String StrMaximumColon { get { return "StrMaximumColon"; } }
        public static String StrMeasuredTemplate { get { return "StrMeasuredTemplate"; } }
        public static String StrMinimumColon { get { return "StrMinimumColon"; } }
        public static String StrModifiedColon { get { return "StrModifiedColon"; } }
        public static String StrModify { get { return "StrModify"; } }
        public static String StrMouseWheel { get { return "StrMouseWheel"; } }
        public static String StrMultiline { get { return "StrMultiline"; } }
        public static String StrMyProjects { get { return "StrMyProjects"; } }
        public static String StrMySessions { get { return "StrMySessions"; } }
        public static String StrName { get { return "StrName"; } }
        public static String StrNameColon { get { return "StrNameColon"; } }
        /// <summary>
        /// The key's casing is kept exactly, with "Pdf" here where other keys use "PDF".
        /// </summary>
        public static String StrNewPdfDotDotDot { get { return "StrNewPdfDotDotDot"; } }
        public static String StrNewProject { get { return "StrNewProject"; } }
        public static String StrNewProjectDotDotDot { get { return "StrNewProjectDotDotDot"; } }
        public static String StrNewSession { get { return "StrNewSession"; } }
        public static String StrNewStudioProject { get { return "StrNewStudioProject"; } }
        public static String StrNo { get { return "StrNo"; } }
        public static String StrNoItems { get { return "StrNoItems"; } }
        public static String StrNoPendingActivity { get { return "StrNoPendingActivity"; } }
        public static String StrNoResultsFound { get { return "StrNoResultsFound"; } }
        /// <summary>
        /// The digit is part of the key. StrNone8 and StrNoneFeminineForm are separate keys with
        /// separate values.
        /// </summary>
        public static String StrNone8 { get { return "StrNone8"; } }
        public static String StrNoneFeminineForm { get { return "StrNoneFeminineForm"; } }
        public static String StrNoteColon { get { return "StrNoteColon"; } }
        public static String StrNumbering { get { return "StrNumbering"; } }
        /// <summary>
        /// A button captioned from this shows "StrOK1", so comparing its text with "OK" gives
        /// false.
        /// </summary>
        public static String StrOK1 { get { return "StrOK1"; } }
        public static String StrOffline { get { return "StrOffline"; } }
        public static String StrOfflineAccessDot3X { get { return "StrOfflineAccessDot3X"; } }
        public static String StrOpacity { get { return "StrOpacity"; } }
        public static String StrOpenEllipsis { get { return "StrOpenEllipsis"; } }
        public static String StrOpenProject { get { return "StrOpenProject"; } }
        public static String StrOpenSession { get { return "StrOpenSession"; } }
        public static String StrOptions { get { return "StrOptions"; } }
        public static String StrOrSelectOptionBelow { get { return "StrOrSelectOptionBelow"; } }
        public static String StrOtherOptions { get { return "StrOtherOptions"; } }
        public static String StrOutput { get { return "StrOutput"; } }
        public static String StrPINColon { get { return "StrPINColon"; } }
        public static String StrPINInstructions { get { return "StrPINInstructions"; } }
        public static String StrPINSetupLocation { get { return "StrPINSetupLocation"; } }
        public static String StrPageLabel { get { return "StrPageLabel"; } }
        /// <summary>
        /// The digit after Colon is kept: the value is "StrPageLayoutColon1".
        /// </summary>
        public static String StrPageLayoutColon1 { get { return "StrPageLayoutColon1"; } }
        public static String StrPageRangeColon { get { return "StrPageRangeColon"; } }
        public static String StrPen { get { return "StrPen"; } }
        public static String StrPending { get { return "StrPending"; } }
        public static String StrPendingUpload { get { return "StrPendingUpload"; } }
        public static String StrPhotoResolutionColon { get { return "StrPhotoResolutionColon"; } }
        public static String StrPreferencePanelStudio { get { return "StrPreferencePanelStudio"; } }
        public static String StrPrefixColon { get { return "StrPrefixColon"; } }
        public static String StrPresets { get { return "StrPresets"; } }
        /// <summary>
        /// Like every Colon key, this returns the name with no ':' in it.
        /// </summary>
        public static String StrPreviewColon { get { return "StrPreviewColon"; } }
        public static String StrPrintColon { get { return "StrPrintColon"; } }
        public static String StrProblemColon { get { return "StrProblemColon"; } }
        public static String StrProjectSettings { get { return "StrProjectSettings"; } }
        public static String StrProjects { get { return "StrProjects"; } }
        public static String StrPublished { get { return "StrPublished"; } }
        public static String StrReassign { get { return "StrReassign"; } }
        public static String StrRebuildSequencesInDocument { get { return "StrRebuildSequencesInDocument"; } }
        public static String StrRecentHistoryLimitColon { get { return "StrRecentHistoryLimitColon"; } }
        public static String StrRecentlyAccessed { get { return "StrRecentlyAccessed"; } }
        public static String StrRecord { get { return "StrRecord"; } }
        public static String StrRemoveFromList { get { return "StrRemoveFromList"; } }
        /// <summary>
        /// The caption is fixed text; whether renumbering is on is not held here.
        /// </summary>
        public static String StrRenumberWhenMarkupsDeleted { get { return "StrRenumberWhenMarkupsDeleted"; } }
        public static String StrReplaceFile { get { return "StrReplaceFile"; } }
        public static String StrReport { get { return "StrReport"; } }
        public static String StrReset { get { return "StrReset"; } }
        public static String StrResetHiddenMessages { get { return "StrResetHiddenMessages"; } }
        public static String StrResetSequencePerColon { get { return "StrResetSequencePerColon"; } }
        public static String StrRestoreDefaults { get { return "StrRestoreDefaults"; } }
        public static String StrRetry { get { return "StrRetry"; } }
        public static String StrReverseMouseWheelWhenZooming { get { return "StrReverseMouseWheelWhenZooming"; } }
        public static String StrRevisionColon { get { return "StrRevisionColon"; } }
        public static String StrRevokeCheckOutColon { get { return "StrRevokeCheckOutColon"; } }
        public static String StrRevuHelpWebResourceMac { get { return "StrRevuHelpWebResourceMac"; } }
        public static String StrRightClickToShowHideColumns { get { return "StrRightClickToShowHideColumns"; } }
        public static String StrSaveAsColon { get { return "StrSaveAsColon"; } }
        public static String StrSaveScaleInPage { get { return "StrSaveScaleInPage"; } }
        public static String StrScaleColon { get { return "StrScaleColon"; } }
        public static String StrScaleNotSavedInPageNote { get { return "StrScaleNotSavedInPageNote"; } }
        public static String StrScaleNotSetOnPage { get { return "StrScaleNotSetOnPage"; } }
        public static String StrSelectEnterOrCalibrate { get { return "StrSelectEnterOrCalibrate"; } }
        public static String StrSelectNameForNewViewport { get { return "StrSelectNameForNewViewport"; } }
        public static String StrSelectPrintWindow { get { return "StrSelectPrintWindow"; } }
        /// <summary>
        /// The returned text names no shortcut, because the value holds no placeholder.
        /// </summary>
        public static String StrSelectReassignToMoveShortcut { get { return "StrSelectReassignToMoveShortcut"; } }
        public static String StrSelectRegionToDefineScale { get { return "StrSelectRegionToDefineScale"; } }
        public static String StrSelectWindow { get { return "StrSelectWindow"; } }
        public static String StrSendInvitationsColon { get { return "StrSendInvitationsColon"; } }
        public static String StrSendMirilixUsageData { get { return "StrSendMirilixUsageData"; } }
        public static String StrSendPDFsToSessionsColon { get { return "StrSendPDFsToSessionsColon"; } }
        public static String StrSensitivityColon { get { return "StrSensitivityColon"; } }
        public static String StrSessionUploadIssue { get { return "StrSessionUploadIssue"; } }
        public static String StrSessions { get { return "StrSessions"; } }
        /// <summary>
        /// NoEllipses is only part of the name; both this key and the Ellipsis keys return their
        /// names unchanged.
        /// </summary>
        public static String StrSetScaleNoEllipses { get { return "StrSetScaleNoEllipses"; } }
        public static String StrSetUpPIN { get { return "StrSetUpPIN"; } }
        public static String StrSettings { get { return "StrSettings"; } }
        public static String StrShareFileLinksColon { get { return "StrShareFileLinksColon"; } }
        public static String StrShareLink { get { return "StrShareLink"; } }
        public static String StrShortcut { get { return "StrShortcut"; } }
        public static String StrShowCaption { get { return "StrShowCaption"; } }
        public static String StrShowDrawingProgressInTab { get { return "StrShowDrawingProgressInTab"; } }
        public static String StrSignOut { get { return "StrSignOut"; } }
        public static String StrSingleDisplayColon { get { return "StrSingleDisplayColon"; } }
        public static String StrSizeColon { get { return "StrSizeColon"; } }
        public static String StrSkipForNow { get { return "StrSkipForNow"; } }
        /// <summary>
        /// StrSort, StrSortAlphabetically and StrSortBy are three distinct keys with three distinct
        /// values.
        /// </summary>
        public static String StrSort { get { return "StrSort"; } }
        public static String StrSortAlphabetically { get { return "StrSortAlphabetically"; } }
        public static String StrSortBy { get { return "StrSortBy"; } }
        public static String StrSpaces { get { return "StrSpaces"; } }
        public static String StrSplitPoly { get { return "StrSplitPoly"; } }
        public static String StrSplitPolyAll { get { return "StrSplitPolyAll"; } }
        public static String StrSplitScreen { get { return "StrSplitScreen"; } }
        public static String StrStartColon { get { return "StrStartColon"; } }
        public static String StrStatusColon { get { return "StrStatusColon"; } }
        /// <summary>
        /// Returns "StrStudioSignIn" in every culture.
        /// </summary>
        public static String StrStudioSignIn { get { return "StrStudioSignIn"; } }
        public static String StrStyle { get { return "StrStyle"; } }
        public static String StrStyleColon { get { return "StrStyleColon"; } }
        public static String StrSubject { get { return "StrSubject"; } }
        public static String StrSubjectColon { get { return "StrSubjectColon"; } }
        public static String StrSuffixColon { get { return "StrSuffixColon"; } }
        public static String StrSync { get { return "StrSync"; } }
        public static String StrTakeVectorSnapshots { get { return "StrTakeVectorSnapshots"; } }
        public static String StrThereWasAProblemUploadingAnActionToTheServer { get { return "StrThereWasAProblemUploadingAnActionToTheServer"; } }
        public static String StrTitleColon { get { return "StrTitleColon"; } }
        /// <summary>
        /// From here to StrCloudSizeAndInvert the keys are out of alphabetical order; each getter
        /// stands alone, so the order affects nothing.
        /// </summary>
        public static String StrStartSize { get { return "StrStartSize"; } }
        public static String StrLineStart { get { return "StrLineStart"; } }
        public static String StrLineEnd { get { return "StrLineEnd"; } }
        public static String StrHatchColon { get { return "StrHatchColon"; } }
        public static String StrFillColor { get { return "StrFillColor"; } }
        public static String StrEndSize { get { return "StrEndSize"; } }
        public static String StrEndColon { get { return "StrEndColon"; } }
        /// <summary>
        /// The value is the key "StrEditHyperlinkAction"; it carries no link or action of its own.
        /// </summary>
        public static String StrEditHyperlinkAction { get { return "StrEditHyperlinkAction"; } }
        public static String StrEditEllipses { get { return "StrEditEllipses"; } }
        public static String StrCloudSizeAndInvert { get { return "StrCloudSizeAndInvert"; } }
        public static String StrToleranceColon { get { return "StrToleranceColon"; } }
        public static String StrTools { get { return "StrTools"; } }
        public static String StrTrue { get { return "StrTrue"; } }
        public static String StrTurnOnDimmer { get { return "StrTurnOnDimmer"; } }
        public static String StrType { get { return "StrType"; } }
        public static String StrTypeColon { get { return "StrTypeColon"; } }
        /// <summary>
        /// An error dialog using this shows the key itself, and no document names are inserted.
        /// </summary>
        public static String StrUnableToCompareDocuments { get { return "StrUnableToCompareDocuments"; } }
        public static String StrUnits { get { return "StrUnits"; } }
        public static String StrUnitsForGridAndLayoutColon { get { return "StrUnitsForGridAndLayoutColon"; } }
        public static String StrUpdateProjectCopy { get { return "StrUpdateProjectCopy"; } }
        public static String StrUploadFailedMessageFirstTry { get { return "StrUploadFailedMessageFirstTry"; } }
        /// <summary>
        /// Code that picks by attempt gets "StrUploadFailedMessageFirstTry" or
        /// "StrUploadFailedMessageSecondTry", two separate keys.
        /// </summary>
        public static String StrUploadFailedMessageSecondTry { get { return "StrUploadFailedMessageSecondTry"; } }
        public static String StrUploadStatus { get { return "StrUploadStatus"; } }
        public static String StrUploads { get { return "StrUploads"; } }
        public static String StrUseAsDefaultPDFViewer { get { return "StrUseAsDefaultPDFViewer"; } }
        public static String StrUseScale { get { return "StrUseScale"; } }
        /// <summary>
        /// Like the other Colon keys, this gives "StrUserColon" with no user name added.
        /// </summary>
        public static String StrUserColon { get { return "StrUserColon"; } }
        public static String StrVersionHistory { get { return "StrVersionHistory"; } }
        public static String StrVideoResolutionColon { get { return "StrVideoResolutionColon"; } }
        public static String StrViewport { get { return "StrViewport"; } }
        public static String StrWorkOffline { get { return "StrWorkOffline"; } }
        public static String StrWorkOnline { get { return "StrWorkOnline"; } }
        /// <summary>
        /// The upper-case XML is kept as it appears in the name.
        /// </summary>
        public static String StrXMLFiles { get { return "StrXMLFiles"; } }
        public static String StrYes { get { return "StrYes"; } }
        /// <summary>
        /// Unlike the rest, this key starts with a lower-case s and its value keeps it.
        /// GetString("StrError") gives "StrError", a different string, and this class has no member
        /// named StrError.
        /// </summary>
        public static String strError { get { return "strError"; } }
    }
}
