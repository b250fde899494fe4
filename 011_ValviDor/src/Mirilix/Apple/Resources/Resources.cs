/*
 * Serves the app's user-facing text by looking up localized strings in the application's main
 * bundle. GetText takes an English key and returns the bundle's translation for it. Format does
 * the same lookup and then fills {0}-style placeholders with string.Format. Almost every property
 * wraps GetText around a fixed key. The template properties return their text with placeholders
 * still unfilled, and a few properties return fixed literals such as image paths and a media type
 * without any lookup. The only shared state is the bundle reference captured when the type first
 * initializes.
 */
using Foundation;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;

namespace Mirilix.Apple.Resources
{
	/// <summary>
	/// Only static members are declared here, so callers never create an instance. Every property
	/// getter performs its lookup again on each read, and nothing is cached in this class. Several
	/// properties look up the same key, and any one table entry translates all of them. Keys are
	/// matched by exact text, including case, punctuation, trailing spaces and embedded line
	/// breaks. To give one property a separate translation, change its key; editing the shared
	/// entry changes every property that uses it.
	/// </summary>
	public class Resources
	{
		/// <summary>
		/// Assigned once, during type initialization, from NSBundle.MainBundle. Both GetText and
		/// Format read this field for every lookup, so the bundle it holds decides every string the
		/// class returns.
		/// </summary>
		private static NSBundle main = NSBundle.MainBundle;

		/// <summary>
		/// Looks up str in the bundle's default strings table, which is what a null table name
		/// selects for NSBundle, and returns the translation for the user's preferred localization.
		/// Every property that localizes text funnels through here. A property that is passed a key
		/// returns only that lookup's result. Code that needs a placeholder filled must call
		/// string.Format on the returned text, or call Format with the raw key.
		/// </summary>
		static public string GetText(string str)
		{
			return main.LocalizedString(str, "", null);
		}

		/// <summary>
		/// Localizes fmt first, then hands the localized template and args to string.Format, which
		/// uses the current culture for any number or date formatting inside the arguments. For
		/// example, Format("Page {0}", 12) gives "Page 12" for the template as written. Pass a key,
		/// not a property's result: a property's text has already been localized, and feeding it
		/// back in looks it up a second time. string.Format throws FormatException if the template
		/// names an index at or beyond args.Length, or has unbalanced braces. It throws
		/// ArgumentNullException if args itself is null.
		/// </summary>
		static public string Format(string fmt, params object[] args)
		{
			return string.Format(main.LocalizedString(fmt, "", ""), args);
		}

		/// <summary>
		/// Looks up the key "View". StrFeatureView and StrFeatureView2 look up the same key, so all
		/// three return the same translation.
		/// </summary>
		static public string View
        {
            get { return GetText("View"); }
        }

		/// <summary>
		/// Shares the key "OK" with Okay. Both properties return identical text under every
		/// localization.
		/// </summary>
		static public string StrOk
		{
			get { return GetText("OK"); }
		}

		/// <summary>
		/// Looks up "Page", the same key StrPage uses. StrPageX is a separate template key that
		/// carries a page-number placeholder.
		/// </summary>
		static public string MsgPage
		{
			get { return GetText("Page"); }
		}

		/// <summary>
		/// StrCancel and Cancel both look up "Cancel". Keeping two properties does not allow them
		/// to translate differently unless one key changes.
		/// </summary>
		static public string StrCancel
		{
			get { return GetText("Cancel"); }
		}

		/// <summary>
		/// Shares the key "Done" with StrDone.
		/// </summary>
		static public string Done
		{
			get { return GetText("Done"); }
		}

		static public string StrDefaults
		{
			get { return GetText("Defaults"); }
		}

		static public string Back
		{
			get { return GetText("Back"); }
		}

		/// <summary>
		/// Same key as StrCancel, so the two are interchangeable.
		/// </summary>
		static public string Cancel
		{
			get { return GetText("Cancel"); }
		}

		static public string Login
		{
			get { return GetText("Login"); }
		}

		static public string Yes
		{
			get { return GetText("Yes"); }
		}

		static public string No
		{
			get { return GetText("No"); }
		}

		static public string StrRetry
		{
			get { return GetText("Retry"); }
		}

		static public string StrIgnore
		{
			get { return GetText("Ignore"); }
		}

		static public string StrAbort
		{
			get { return GetText("Abort"); }
		}

		/// <summary>
		/// Shares the key "Copy" with StrCopy and StrFeatureCopy. CopyX is the variant with a
		/// placeholder.
		/// </summary>
		static public string Copy
		{
			get { return GetText("Copy"); }
		}

		/// <summary>
		/// Returns a template with one placeholder. For example, string.Format(CopyX, "Plan.pdf")
		/// yields "Copy 'Plan.pdf'". The single quotes carry no special meaning in .NET composite
		/// formatting and come through as literal characters.
		/// </summary>
		static public string CopyX
		{
			get { return GetText("Copy '{0}'"); }
		}

		static public string Move
		{
			get { return GetText("Move"); }
		}

		static public string CopyAll
		{
			get { return GetText("Copy All"); }
		}

		static public string Create
		{
			get { return GetText("Create"); }
		}

		static public string Contacts
		{
			get { return GetText("Contacts"); }
		}

		static public string Message
		{
			get { return GetText("Message"); }
		}

		/// <summary>
		/// Shares the key "Delete" with StrDelete and StrFeatureDelete. StrDeleteX is the form that
		/// names the deleted item.
		/// </summary>
		static public string Delete
		{
			get { return GetText("Delete"); }
		}

		static public string PdfPackage
		{
			get { return GetText("PDF Package"); }
		}

		static public string UnableToOpenPdfPackagesAtThisTime
		{
			get { return GetText("Revu is unable to open PDF Packages at this time."); }
		}

		static public string Category
		{
			get { return GetText("Category"); }
		}

		/// <summary>
		/// Returns a fixed literal without calling GetText, so this text is the same under every
		/// localization, while the other category strings around it are translated.
		/// </summary>
		static public string CreateNewCategroy
		{
			get { return "Create New Category"; }
		}

		static public string CategoryName
		{
			get { return GetText("Category Name"); }
		}

		static public string EnterCategoryName
		{
			get { return GetText("Enter Category Name"); }
		}

		static public string CannotAttachFolders
		{
			get { return GetText("Cannot Attach Folder(s)"); }
		}

		static public string EmailFilesDoesNotSupportAttachments
		{
			get { return GetText("Email file(s) does not support folder attachments."); }
		}

		static public string Confirmation
		{
			get { return GetText("Confirmation"); }
		}

		static public string NoActiveDocumentPleaseTryAgain
		{
			get { return GetText("There is no active document. Please open a file and try again."); }
		}

		/// <summary>
		/// Shares "Flatten" with StrFeatureFlatten. StrFeatureFlattenAs looks up the different key
		/// "Flattened".
		/// </summary>
		static public string Flatten
		{
			get { return GetText("Flatten"); }
		}

		static public string NoFlattenPermission
		{
			get { return GetText("You do not have permission to flatten this document"); }
		}

		static public string NoPrintPermission
		{
			get { return GetText("You do not have permission to print this document"); }
		}

		static public string NoCopyPermission
		{
			get { return GetText("You do not have permission to save a copy of this document"); }
		}

		static public string NoSavePermission
		{
			get { return GetText("You do not have permission to save this document"); }
		}

		static public string ResumeSyncQuestion
		{
			get { return GetText("Do you wish to resume the sync?"); }
		}

		static public string Resume
		{
			get { return GetText("Resume"); }
		}

		static public string Remove
		{
			get { return GetText("Remove"); }
		}

		static public string RemoveAll
		{
			get { return GetText("Remove All"); }
		}

		static public string RemoveFromDevice
		{
			get { return GetText("Remove from device"); }
		}

		static public string RemoveAccount
		{
			get { return GetText("Remove Account"); }
		}

		static public string BackgroundSyncPaused
		{
			get { return GetText("Background Sync Paused"); }
		}

		/// <summary>
		/// Template with one placeholder for the last-sync moment, which the caller formats
		/// beforehand. For example, filling {0} with "5 min ago" gives "Ready (Last Sync: 5 min
		/// ago)".
		/// </summary>
		static public string LastSyncStatusUpdate
		{
			get { return GetText("Ready (Last Sync: {0})"); }
		}

		/// <summary>
		/// Template with two placeholders: {0} receives the item count and {1} a second value that
		/// appears in parentheses. string.Format(ItemsToProcess, 5, "12 MB") gives "5 Item(s) to
		/// Sync (12 MB)". Supplying only one argument makes string.Format throw FormatException
		/// because {1} has nothing to bind to.
		/// </summary>
		static public string ItemsToProcess
		{
			get { return GetText("{0} Item(s) to Sync ({1})"); }
		}

		/// <summary>
		/// Shares the key "Stop" with StrStop.
		/// </summary>
		static public string Stop
		{
			get { return GetText("Stop"); }
		}

		/// <summary>
		/// The key ends in a colon and takes no argument. SyncingItemStatusMessage is a different
		/// key, "Syncing: {0}", that inserts the item itself.
		/// </summary>
		static public string Syncing
		{
			get { return GetText("Syncing:"); }
		}

		static public string InsufficientSpaceTitle
		{
			get { return GetText("Insufficient Space"); }
		}

		/// <summary>
		/// Two placeholders appear in order: the required amount, then the available amount. For
		/// example, string.Format(NotEnoughSpaceToSyncMessage, "2 GB", "1 GB") gives "2 GB
		/// required, 1 GB available on this device". The arguments are plain strings here, so the
		/// caller chooses the units.
		/// </summary>
		static public string NotEnoughSpaceToSyncMessage
		{
			get { return GetText("{0} required, {1} available on this device"); }
		}

		/// <summary>
		/// Four placeholders that pair two counts and two sizes. For example, with 3, 10, "1 MB",
		/// "4 MB" the text becomes "3 of 10 (1 MB of 4 MB)". All four arguments are required.
		/// Passing three throws FormatException at {3}.
		/// </summary>
		static public string ItemsProcessingCurrentSizeMessage
		{
			get { return GetText("{0} of {1} ({2} of {3})"); }
		}

		static public string SyncReadyStatusMessage
		{
			get { return GetText("Ready to Sync"); }
		}

		/// <summary>
		/// One placeholder for the item being analyzed. For example, with "Plans" it reads
		/// "Analyzing: Plans". Its key is distinct from StrAnalyzing, which has no colon or
		/// placeholder.
		/// </summary>
		static public string AnalyzingItemStatusMessage
		{
			get { return GetText("Analyzing: {0}"); }
		}

		/// <summary>
		/// One placeholder for the item being synced. For example, with "Plans" it reads "Syncing:
		/// Plans". The bare label without a placeholder is Syncing.
		/// </summary>
		static public string SyncingItemStatusMessage
		{
			get { return GetText("Syncing: {0}"); }
		}

		/// <summary>
		/// One placeholder for the folder being scanned for removals. For example, with "Archive"
		/// it reads "Finding items to Remove in: Archive".
		/// </summary>
		static public string AnalyzingItemsToRemoveStatusMessage
		{
			get { return GetText("Finding items to Remove in: {0}"); }
		}

		static public string PendingDownloadCategoryTitle
		{
			get { return GetText("Pending Download"); }
		}

		static public string RemoveFromLocalCategoryTitle
		{
			get { return GetText("Remove from Local"); }
		}

		static public string DownloadItemCategoryTitle
		{
			get { return GetText("Pending Local Update"); }
		}

		/// <summary>
		/// Looks up "Conflict", the same key as ConflictCategory and CheckedOutConflictAlertTitle.
		/// ConflictStr uses the plural key "Conflicts" and translates separately.
		/// </summary>
		static public string ConflictCategoryTitle
		{
			get { return GetText("Conflict"); }
		}

		/// <summary>
		/// Uses the plural key "Errors", which is separate from the "Error" key behind Error and
		/// StrError. The two need their own table entries.
		/// </summary>
		static public string ExceptionCategoryTitle
		{
			get { return GetText("Errors"); }
		}

		static public string ExceptionAddingTollSet
		{
			get { return GetText("Error Adding Toolset"); }
		}

		static public string AddAccount
		{
			get { return GetText("Add Account"); }
		}

		static public string DisplayName
		{
			get { return GetText("Display Name"); }
		}

		/// <summary>
		/// One placeholder, filled with the name of the server being contacted. The rest of the
		/// sentence is fixed, so the table entry must keep {0} wherever the translated grammar
		/// places the server name.
		/// </summary>
		static public string SelfSignedCertificateWarning
		{
			get { return GetText("Revu does not recognize {0}, which may use a self-signed certificate. Would you like to trust this server?"); }
		}

		static public string AddBlankToolset
		{
			get { return GetText("Add Blank Toolset"); }
		}

		static public string FileOpenConflictCategoryTitle
		{
			get { return GetText("File Open Warning"); }
		}

		static public string UnsavedChangesCategoryTitle
		{
			get { return GetText("Unsaved Changes"); }
		}

		static public string FileModifiedConflictCategoryTitle
		{
			get { return GetText("Modified File Conflict"); }
		}

		static public string KeepBothCategoryTitle
		{
			get { return GetText("Keep Cloud and Local Version"); }
		}

		static public string CheckinConflictCategoryTitle
		{
			get { return GetText("Checked Out Files"); }
		}

		static public string StrAlignPoints
		{
			get { return GetText("Align Points"); }
		}

		static public string StrAddToolSet
		{
			get { return GetText("Add Tool Set"); }
		}

		/// <summary>
		/// The \n escapes become line-feed characters inside the key, so the key itself spans three
		/// lines. A strings-table entry matches only if it contains the same two line breaks in the
		/// same places. Text like this cannot be reflowed without changing the key in both places.
		/// </summary>
		static public string StrAlignPointsDialog
		{
			get { return GetText("Please choose 3 points on the documents for manual alignment.\nFor best results, choose near corners of the document. Also, make sure to choose points in the same order on all documents.\nPress ESC to cancel."); }
		}

		static public string StrLayer
		{
			get { return GetText("Layer"); }
		}

		static public string StrLayerColon
		{
			get { return GetText("Layer:"); }
		}

		static public string StrShowAll
		{
			get { return GetText("Show All"); }
		}

		static public string StrShow
		{
			get { return GetText("Show"); }
		}

		static public string StrIsolate
		{
			get { return GetText("Isolate"); }
		}

		static public string StrNone
		{
			get { return GetText("None"); }
		}

		static public string StrAddLayer
		{
			get { return GetText("Add Layer"); }
		}

		static public string StrEditLayer
		{
			get { return GetText("Edit Layer"); }
		}

		static public string StrEditSubject
		{
			get { return GetText("Edit Subject"); }
		}

		static public string StrCombine
		{
			get { return GetText("Combine"); }
		}

		static public string StrReorderLayers
		{
			get { return GetText("Reorder Layers"); }
		}

		static public string StrDeleteLayer
		{
			get { return GetText("Delete Layer"); }
		}

		static public string StrDeleteLayerColon
		{
			get { return GetText("Delete Layer:"); }
		}

		/// <summary>
		/// The key holds two consecutive line feeds before the final question. The separate,
		/// shorter StrAreYouSureDeleteLayer key holds only that question.
		/// </summary>
		static public string StrThisWillDeleteLayersText
		{
			get { return GetText("This will remove layer(s) from page content and annotations. The content and annotations can also be deleted. \n\nAre you sure you want to delete layer?"); }
		}

		static public string StrAreYouSureDeleteLayer
		{
			get { return GetText("Are you sure you want to delete layer?"); }
		}

		static public string StrDeleteContentOnLayer
		{
			get { return GetText("Delete Layer Content on Page"); }
		}

		static public string StrDeleteAnnotationsOnLayer
		{
			get { return GetText("Delete Layer Annotations"); }
		}

		static public string StrLayerPages
		{
			get { return GetText("Layer Pages"); }
		}

		static public string StrAddChild
		{
			get { return GetText("Add Child..."); }
		}

		static public string StrAddBefore
		{
			get { return GetText("Add Before..."); }
		}

		static public string StrAddAfter
		{
			get { return GetText("Add After..."); }
		}

		static public string StrMarkupLayer
		{
			get { return GetText("Markup Layer"); }
		}

		static public string StrAddMarkupLayerText
		{
			// One placeholder receives the layer name. For example, with "Electrical" it reads
			// "Markups added to this document for this session will be assigned to layer
			// Electrical. ..." The rest is unchanged.
			get { return GetText("Markups added to this document for this session will be assigned to layer {0}. Markups with pre-existing layer assignments will not be affected by this setting."); }
		}

		static public string StrNewBookmark
		{
			get { return GetText("New Bookmark"); }
		}

		/// <summary>
		/// Looks up "Check In". StrEnterCommentForCheckin, CheckIn and CheckInDirtyAlertTitle use
		/// the same key, so all four return one translation.
		/// </summary>
		static public string StrCheckin
		{
			get { return GetText("Check In"); }
		}

		/// <summary>
		/// Returns the same text as StrCheckin because it looks up the same "Check In" key. It has
		/// no text of its own to translate.
		/// </summary>
		static public string StrEnterCommentForCheckin
		{
			get { return GetText("Check In"); }
		}

		static public string UnableToSendEmailTitle
		{
			get { return GetText("Unable to send email"); }
		}

		static public string UnableToSendEmailMessage
		{
			get { return GetText("Unable to send email.  Please configure at least one email account."); }
		}

		static public string UnableToLogin
		{
			get { return GetText("Unable to Login"); }
		}

		static public string UnableToConnect
		{
			get { return GetText("Unable to connect"); }
		}

		static public string UnableToConnectToTheInternet
		{
			get { return GetText("Unable to connect to the internet at this time"); }
		}

		static public string UnableToReConnectToStudio
		{
			get { return GetText("Unable to re-connect to Studio. You are working in Offline Mode."); }
		}

		static public string UnableToResumeSync
		{
			get { return GetText("Unable to connect to the internet. Tap Sync to resume once reconnected."); }
		}

		static public string UploadLocalFileCategoryTitle
		{
			get { return GetText("Upload to Cloud"); }
		}

		static public string AskOnSyncConflict
		{
			get { return GetText("Ask"); }
		}

		/// <summary>
		/// The action label pairs with PullCloudFileSpinnerLabel, which supplies the progress text
		/// while the pull runs. The two are independent keys.
		/// </summary>
		static public string PullCloudFile
		{
			get { return GetText("Pull cloud file"); }
		}

		static public string PullCloudFileSpinnerLabel
		{
			get { return GetText("Pulling cloud file(s)..."); }
		}

		/// <summary>
		/// Pairs with PushLocalFileSpinnerLabel for the in-progress text.
		/// </summary>
		static public string PushLocalFile
		{
			get { return GetText("Push local file"); }
		}

		static public string PushLocalFileSpinnerLabel
		{
			get { return GetText("Pushing local file(s)..."); }
		}

		/// <summary>
		/// The key describes both a pull and a push, and UploadAsNewFileSpinnerLabel carries the
		/// matching progress text for the same combined action.
		/// </summary>
		static public string UploadAsNewFile
		{
			get { return GetText("Pull cloud file, push local file"); }
		}

		static public string UploadAsNewFileSpinnerLabel
		{
			get { return GetText("Pulling cloud file(s), pushing local file(s)..."); }
		}

		static public string CloseFile
		{
			get { return GetText("Close File"); }
		}

		/// <summary>
		/// Third property on the shared "Check In" key; see StrCheckin.
		/// </summary>
		static public string CheckIn
		{
			get { return GetText("Check In"); }
		}

		/// <summary>
		/// Shares "Undo Check Out" with StudioUndoCheckoutAlertTitle and StrUndoCheckOut.
		/// StrUndoCheckouts uses the different spelling "Undo Checkout(s)".
		/// </summary>
		static public string UndoCheckOut
		{
			get { return GetText("Undo Check Out"); }
		}

		static public string SkipConflict
		{
			get { return GetText("Skip"); }
		}

		static public string ServerLocalFileConflict
		{
			get { return GetText("File has been modified locally and on the server"); }
		}

		static public string EnterPageNumber
		{
			get { return GetText("Enter page number"); }
		}

		static public string StrPageNumber
		{
			get { return GetText("Page Number"); }
		}

		static public string StrPageNumberFormat
		{
			get { return GetText("Page Number Format"); }
		}

		static public string StrSelectPageNumberFormatColon
		{
			get { return GetText("Select Page Number Format:"); }
		}

		static public string StrSelectDateFormatColon
		{
			get { return GetText("Select Date Format:"); }
		}

		static public string StrStartNumberColon
		{
			get { return GetText("Start Number:"); }
		}

		static public string StrDateFormat
		{
			get { return GetText("Date Format"); }
		}

		static public string StrBatesNumber
		{
			get { return GetText("Bates Number"); }
		}

		static public string StrBatesNumberFormat
		{
			get { return GetText("Bates Number Format"); }
		}

		static public string StrNumberOfDigitsColon
		{
			get { return GetText("Number of Digits:"); }
		}

		static public string StrPrefixColon
		{
			get { return GetText("Prefix:"); }
		}

		static public string StrSuffixColon
		{
			get { return GetText("Suffix:"); }
		}

		static public string StrSelectItemToInsert
		{
			get { return GetText("Select Item to Insert"); }
		}

		static public string StrItemToInsertColon
		{
			get { return GetText("Item to Insert:"); }
		}

		static public string StrItemValueColon
		{
			get { return GetText("Item Value:"); }
		}

		static public string StrFileData
		{
			get { return GetText("File Data"); }
		}

		static public string Toolset
		{
			get { return GetText("Toolset"); }
		}

		static public string EnterNewToolsetName
		{
			get { return GetText("Enter new Tool Set name:"); }
		}

		static public string CheckedOutFiles
		{
			get { return GetText("File is Checked Out"); }
		}

		static public string CheckedIn
		{
			get { return GetText("Checked In"); }
		}

		static public string FileInUse
		{
			get { return GetText("File in use"); }
		}

		static public string FileHasUnsavedChanges
		{
			get { return GetText("File has unsaved changes and won't be synced"); }
		}

		static public string FileInformation
		{
			get { return GetText("File Information"); }
		}

		/// <summary>
		/// Looks up the generic key "Warning", which StrWarning also uses, instead of a title
		/// specific to checkouts.
		/// </summary>
		static public string CheckedOutOnAnotherDeviceAlertTitle
		{
			get { return GetText("Warning"); }
		}

		static public string Alert
		{
			get { return GetText("Alert"); }
		}

		/// <summary>
		/// One placeholder receives the file name. For example, with "Plan.pdf" the sentence starts
		/// "The file Plan.pdf was originally checked out on a different machine."
		/// </summary>
		static public string CheckedOutOnAnotherDeviceAlertMessage
		{
			get { return GetText("The file {0} was originally checked out on a different machine. Local changes will not account for changes made on that machine."); }
		}

		static public string ErrMsgMissingRequiredFields
		{
			get { return GetText("Error: Missing data in some of the required form fields. Please enter data for all required fields."); }
		}

		static public string EnterEmail
		{
			get { return GetText("Enter Email"); }
		}

		static public string Add
		{
			get { return GetText("Add"); }
		}

		static public string FileNotOnDeviceTitle
		{
			get { return GetText("File/Folder not on device"); }
		}

		static public string FileNotOnDeviceMessage
		{
			get { return GetText("The file or folder you are attempting to open is not on the device and the device is in offline mode."); }
		}

		static public string Added
		{
			get { return GetText("Added"); }
		}

		static public string PleaseEnterEmailAddress
		{
			get { return GetText("Please enter email address"); }
		}

		static public string InvalidEmail
		{
			get { return GetText("Invalid Email"); }
		}

		static public string InvalidEmailMessage
		{
			get { return GetText("The provided email is not a valid email address. Please enter a valid email address."); }
		}

		static public string StrSubmitEmailSubject
		{
			get { return GetText("Data From"); }
		}

		static public string StrSubmitEmailContents
		{
			// Here the \r escapes produce two real carriage-return characters between the
			// sentences, and the key must contain them exactly to find its translation.
			get { return GetText("The attached file contains data that was entered into a form.\r\rThe recipient of this data file should save it locally with a unique name."); }
		}

		/// <summary>
		/// Returns a relative image path as a fixed literal, without localization. Resolving the
		/// path to an image is left to the caller. The path strings below follow the same pattern,
		/// and StudioSessions near the end of the class is one more of them.
		/// </summary>
		static public string LocalFolderIcon
		{
			get { return "Images/Sync/folder-local.png"; }
		}

		static public string StrNewFolder
		{
			get { return GetText("New Folder"); }
		}

		static public string StrNewFolderEllipsis
		{
			get { return GetText("New Folder..."); }
		}

		static public string StrOverwriteStamp
		{
			get { return GetText("Overwrite Stamp"); }
		}

		static public string StrAreYouSureYouWantToOverwriteStamp
		{
			get { return GetText("Are you sure you want to overwrite existing Stamp '{0}'?"); }
		}

		static public string StrCutPagesTitle
		{
			get { return GetText("Cut Pages"); }
		}

		static public string StrPage
		{
			get { return GetText("Page"); }
		}

		/// <summary>
		/// Template for a numbered page. For example, string.Format(StrPageX, 3) gives "Page 3".
		/// The bare label is StrPage.
		/// </summary>
		static public string StrPageX
		{
			get { return GetText("Page {0}"); }
		}

		static public string StrPages
		{
			get { return GetText("Pages"); }
		}

		static public string StrAreYouSureYouWantToCutPages
		{
			get { return GetText("Are you sure you want to cut pages?"); }
		}

		static public string StrPastePages
		{
			get { return GetText("Paste Pages"); }
		}

		static public string StrWorkOnline
		{
			get { return GetText("Work Online"); }
		}

		static public string StrWorkOffline
		{
			get { return GetText("Work Offline"); }
		}

		static public string StrPendingChanges
		{
			get { return GetText("Pending Changes"); }
		}

		static public string StrSwitchUser
		{
			get { return GetText("Switch User"); }
		}

		static public string StrSignOut
		{
			get { return GetText("Sign-Out"); }
		}

		static public string StrReorderPages
		{
			get { return GetText("Reorder Pages"); }
		}

		static public string StrStampError
		{
			get { return GetText("Stamp Error"); }
		}

		static public string ErrMsgUnableToPlaceStampFile
		{
			get { return GetText("Unable to place stamp file"); }
		}

		static public string StrAnalyzing
		{
			get { return GetText("Analyzing"); }
		}

		static public string StrReducing
		{
			get { return GetText("Reducing"); }
		}

		/// <summary>
		/// StrReduceFileSizeDialog0 through StrReduceFileSizeDialog4 each look up their own
		/// description key. The numbered names order the five labels, and StrRecommendedParen,
		/// StrResolutionMaySuffer and StrDifficultToRead are separate keys that can be added to
		/// them.
		/// </summary>
		static public string StrReduceFileSizeDialog0
		{
			get { return GetText("Highest image quality retained"); }
		}

		static public string StrReduceFileSizeDialog1
		{
			get { return GetText("Slight reduction in image quality"); }
		}

		static public string StrReduceFileSizeDialog2
		{
			get { return GetText("Balanced image retention and file size"); }
		}

		static public string StrRecommendedParen
		{
			get { return GetText("(Recommended)"); }
		}

		static public string StrReduceFileSizeDialog3
		{
			get { return GetText("Image quality reduced"); }
		}

		static public string StrResolutionMaySuffer
		{
			get { return GetText("High-resolution images may suffer"); }
		}

		static public string StrReduceFileSizeDialog4
		{
			get { return GetText("Significant reduction of image quality"); }
		}

		static public string StrDifficultToRead
		{
			get { return GetText("Text in images may be difficult to read"); }
		}

		/// <summary>
		/// One placeholder for the size text. For example, with "2.4 MB" it reads "Current File
		/// Size: 2.4 MB". StrUnknown and StrPleaseSave are separate keys for the cases where no
		/// size is shown.
		/// </summary>
		static public string StrCurrentFileSizeTemplate
		{
			get { return GetText("Current File Size: {0}"); }
		}

		static public string StrUnknown
		{
			get { return GetText("Unknown"); }
		}

		static public string StrPleaseSave
		{
			get { return GetText("Please save document for estimate"); }
		}

		/// <summary>
		/// One placeholder inside parentheses. The template adds no percent sign, so the argument
		/// must carry its own units. For example, "35%" gives "(35% reduction)".
		/// </summary>
		static public string StrReductionFormat
		{
			get { return GetText("({0} reduction)"); }
		}

		static public string StrResults
		{
			get { return GetText("Results"); }
		}

		static public string StrSettings
		{
			get { return GetText("Settings"); }
		}

		static public string StrSettingsEllipsis
		{
			get { return GetText("Settings..."); }
		}

		static public string StrQuality
		{
			get { return GetText("Quality"); }
		}

		/// <summary>
		/// The "Compression" key is unrelated to StrPublishCompressed, which looks up a different
		/// key.
		/// </summary>
		static public string StrCompression
		{
			get { return GetText("Compression"); }
		}

		static public string StrOriginalResult
		{
			get { return GetText("Original File Size:"); }
		}

		static public string StrEstimatedColon
		{
			get { return GetText("Estimated Reduced Size:"); }
		}

		static public string StrFinalResult
		{
			get { return GetText("Final File Size:"); }
		}

		static public string StrPercentResult
		{
			get { return GetText("Percent Decrease:"); }
		}

		static public string StrSubject
		{
			get { return GetText("Subject"); }
		}

		static public string StrSubjectColon
		{
			get { return GetText("Subject:"); }
		}

		static public string StrLock
		{
			get { return GetText("Lock"); }
		}

		static public string StrLockColon
		{
			get { return GetText("Lock:"); }
		}

		static public string StrStatus
		{
			get { return GetText("Status"); }
		}

		static public string StrStatusColon
		{
			get { return GetText("Status:"); }
		}

		static public string StrCheckmark
		{
			get { return GetText("Checkmark"); }
		}

		static public string StrCheckmarkColon
		{
			get { return GetText("Checkmark:"); }
		}

		static public string StrAuthor
		{
			get { return GetText("Author"); }
		}

		static public string StrAuthorColon
		{
			get { return GetText("Author:"); }
		}

		/// <summary>
		/// Shares "Date" with Date. StrDateColon is a separate key with a trailing colon.
		/// </summary>
		static public string StrDate
		{
			get { return GetText("Date"); }
		}

		static public string StrDateColon
		{
			get { return GetText("Date:"); }
		}

		static public string StrCreationDate
		{
			get { return GetText("Creation Date"); }
		}

		static public string StrCreationDateColon
		{
			get { return GetText("Creation Date:"); }
		}

		static public string StrColor
		{
			get { return GetText("Color"); }
		}

		static public string StrMarkupSummary
		{
			get { return GetText("Markup Summary"); }
		}

		/// <summary>
		/// One placeholder receives the disallowed characters as a single string. For example, with
		/// "\ / :" it reads "Cannot contain any of the following characters: \ / :". The characters
		/// arrive only through the argument, so the key never changes with the character set.
		/// </summary>
		static public string StrStudioFolderIllegalCharactersMessage
		{
			get { return GetText("Cannot contain any of the following characters: {0}"); }
		}

		static public string StrPleaseEnterAValidName
		{
			get { return GetText("Please enter a valid name"); }
		}

		/// <summary>
		/// One placeholder receives the character limit. For example, with 50 it reads "The Project
		/// name cannot exceed 50 characters." An integer argument is formatted using the current
		/// culture.
		/// </summary>
		static public string StrProjectNameLengthExceeded
		{
			get { return GetText("The Project name cannot exceed {0} characters."); }
		}

		static public string StrNoNameSpecified
		{
			get { return GetText("No Name Specified"); }
		}

		/// <summary>
		/// Shares "Name" with Name. StrNameWithColon is its colon variant.
		/// </summary>
		static public string StrName
		{
			get { return GetText("Name"); }
		}

		static public string StrAddGroup
		{
			get { return GetText("Add Group"); }
		}

		static public string StrCreateProject
		{
			get { return GetText("Create Project"); }
		}

		/// <summary>
		/// Same key as InvalidName.
		/// </summary>
		static public string StrInvalidName
		{
			get { return GetText("Invalid Name"); }
		}

		static public string StrUnabletoCreateTableSummaryReport
		{
			get { return GetText("Could not fit all of the columns on the page."); }
		}

		static public string StrTableSummaryError
		{
			get { return GetText("Table Summary Error"); }
		}

		static public string StrServerProfiles
		{
			get { return GetText("Server Profiles"); }
		}

		static public string StrServers
		{
			get { return GetText("Servers"); }
		}

		static public string StrServer
		{
			get { return GetText("Server"); }
		}

		static public string StrServerURLColon
		{
			get { return GetText("Server URL:"); }
		}

		static public string StrStudioServerColon
		{
			get { return GetText("Studio Server:"); }
		}

		static public string StrUsernameColon
		{
			get { return GetText("Username:"); }
		}

		/// <summary>
		/// Shares the key "Lost Password" with LostPasswordText.
		/// </summary>
		static public string StrLostPassword
		{
			get { return GetText("Lost Password"); }
		}

		static public string StrCreateNewAccount
		{
			get { return GetText("Create New Account"); }
		}

		/// <summary>
		/// Shares "Email" with Email and StrEmailFeature.
		/// </summary>
		static public string StrEmail
		{
			get { return GetText("Email"); }
		}

		static public string StrEmailColon
		{
			get { return GetText("Email:"); }
		}

		/// <summary>
		/// Shares "Password" with Password.
		/// </summary>
		static public string StrPassword
		{
			get { return GetText("Password"); }
		}

		static public string StrPasswordColon
		{
			get { return GetText("Password:"); }
		}

		/// <summary>
		/// Shares "Confirm" with Confirm.
		/// </summary>
		static public string StrConfirm
		{
			get { return GetText("Confirm"); }
		}

		static public string StrConfirmColon
		{
			get { return GetText("Confirm:"); }
		}

		static public string StrLoginWithExistingAccount
		{
			get { return GetText("Login with Existing Account"); }
		}

		/// <summary>
		/// "Close" is also looked up by Close and StrFeatureCloseTab.
		/// </summary>
		static public string StrClose
		{
			get { return GetText("Close"); }
		}

		/// <summary>
		/// Same key as Done.
		/// </summary>
		static public string StrDone
		{
			get { return GetText("Done"); }
		}

		static public string StrCheckForUpdates
		{
			get { return GetText("Check for Updates..."); }
		}

		static public string StrManageServers
		{
			get { return GetText("Manage Servers..."); }
		}

		static public string StrLeft
		{
			get { return GetText("Left"); }
		}

		static public string StrTop
		{
			get { return GetText("Top"); }
		}

		static public string StrRight
		{
			get { return GetText("Right"); }
		}

		static public string StrBottom
		{
			get { return GetText("Bottom"); }
		}

		static public string StrBefore
		{
			get { return GetText("Before"); }
		}

		static public string StrAfter
		{
			get { return GetText("After"); }
		}

		static public string StrFinishingReport
		{
			get { return GetText("Finishing Report"); }
		}

		static public string StrFinishSession
		{
			get { return GetText("Finish Session"); }
		}

		static public string StrFinish
		{
			get { return GetText("Finish"); }
		}

		static public string StrReportSettings
		{
			get { return GetText("Report Settings"); }
		}

		static public string StrProcessingMarkups
		{
			get { return GetText("Processing Markups"); }
		}

		static public string StrDrawingTableElements
		{
			get { return GetText("Drawing Table Elements"); }
		}

		/// <summary>
		/// Fixed relative image path, returned as is. The file-icon and operation-icon paths that
		/// follow are literals in the same way and never pass through the bundle lookup.
		/// </summary>
		static public string RemoteFolderIcon
		{
			get { return "Images/Sync/folder-remote.png"; }
		}

		static public string LocalFileIcon
		{
			get { return "Images/Sync/file-local.png"; }
		}

		static public string RemoteFileIcon
		{
			get { return "Images/Sync/file-remote.png"; }
		}

		static public string LocalBtxFileIcon
		{
			get { return "Images/Sync/btx-local.png"; }
		}

		static public string RemoteBtxFileIcon
		{
			get { return "Images/Sync/btx-remote.png"; }
		}

		static public string LocalXmlFileIcon
		{
			get { return "Images/Sync/xml-local.png"; }
		}

		static public string RemoteXmlFileIcon
		{
			get { return "Images/Sync/xml-remote.png"; }
		}

		static public string AddFolderOperationIcon
		{
			get { return "Images/Sync/add-folder.png"; }
		}

		/// <summary>
		/// The returned path names a different image than the property name suggests. Callers get
		/// exactly this literal path.
		/// </summary>
		static public string AddFileOperationIcon
		{
			get { return "Images/Sync/generic-file-download.png"; }
		}

		static public string RemoveFolderFromLocalOperationIcon
		{
			get { return "Images/Sync/remove-folder.png"; }
		}

		static public string RemoveFileFromLocalOperationIcon
		{
			get { return "Images/Sync/remove-file.png"; }
		}

		static public string DownloadFolderOperationIcon
		{
			get { return "Images/Sync/update-existing-folder.png"; }
		}

		static public string DownloadFileOperationIcon
		{
			get { return "Images/Sync/update-existing-file.png"; }
		}

		static public string ConflictOperationIcon
		{
			get { return "Images/Sync/conflict.png"; }
		}

		static public string KeepBothIcon
		{
			get { return "Images/Sync/upload-file-as-new-filename.png"; }
		}

		static public string ConflictResolvedIcon
		{
			get { return "Images/Sync/conflict-resolved.png"; }
		}

		static public string UploadFileIcon
		{
			get { return "Images/Sync/file-to-be-uploaded-to-cloud-when-synced.png"; }
		}

		static public string CheckedOutConflictIcon
		{
			get { return "Images/Sync/file-checked-out.png"; }
		}

		/// <summary>
		/// This path is under a different image folder from the sync icons above it.
		/// </summary>
		static public string NotYetUploadedToServerIcon
		{
			get { return "Images/Studio/studio-new-project-file.png"; }
		}

		/// <summary>
		/// Shares the key "Clear" with StrClear.
		/// </summary>
		static public string Clear
		{
			get { return GetText("Clear"); }
		}

		static public string ClearRecentHistory
		{
			get { return GetText("Clear Recent History"); }
		}

		static public string WarnRecentHistoryLost
		{
			get { return GetText("Warning:  All recent history will be lost.  Are you sure you want to clear all recent history?"); }
		}

		/// <summary>
		/// Third property on "Close", with StrClose and StrFeatureCloseTab.
		/// </summary>
		static public string Close
		{
			get { return GetText("Close"); }
		}

		static public string AccountExists
		{
			get { return GetText("Account Exists"); }
		}

		static public string ThatAccountAlreadyExists
		{
			get { return GetText("That Account already exists."); }
		}

		static public string RemoveCloudAccountWarningMessage
		{
			get { return GetText("All files will be removed when you delete this account.  You can copy them to the Documents folder or remove them before you proceed."); }
		}

		static public string ErrorNavigatingIntoAccount
		{
			get { return GetText("Error Navigating Into Account"); }
		}

		static public string OpenDocumentsWhenRemovingAccountWarningMessage
		{
			get { return GetText("Please close all open documents associated with this account and try again."); }
		}

		static public string CannotDeleteOpenFileWarningMessage
		{
			get { return GetText("Please close the file(s) and try again."); }
		}

		static public string CannotDeleteOpenFileWarningTitle
		{
			get { return GetText("Open File(s) Cannot be Deleted"); }
		}

		static public string CannotMoveOpenFileWarningTitle
		{
			get { return GetText("Cannot Move File"); }
		}

		static public string FileAlreadyExists
		{
			get { return GetText("File Already Exists"); }
		}

		/// <summary>
		/// One placeholder for the conflicting name. For example, with "Report.pdf" it reads
		/// "'Report.pdf' already exists." FileAlreadyExistsPleaseEnterADifferentName is a separate
		/// sentence with no placeholder.
		/// </summary>
		static public string XAlreadyExists
		{
			get { return GetText("'{0}' already exists."); }
		}

		static public string FileAlreadyExistsPleaseEnterADifferentName
		{
			get { return GetText("The file name already exists. Please enter a different file name."); }
		}

		static public string OverwriteFileMessage
		{
			get { return GetText("Overwrite this file?"); }
		}

		static public string OverwriteFileButton
		{
			get { return GetText("Overwrite"); }
		}

		static public string KeepBothFilesButton
		{
			get { return GetText("Keep Both"); }
		}

		static public string KeepOriginalFileButton
		{
			get { return GetText("Keep Original"); }
		}

		static public string StrReplace
		{
			get { return GetText("Replace"); }
		}

		static public string StrApplyToAll
		{
			get { return GetText("Apply To All"); }
		}

		/// <summary>
		/// Same key as Stop.
		/// </summary>
		static public string StrStop
		{
			get { return GetText("Stop"); }
		}

		static public string MergeFoldersButton
		{
			get { return GetText("Merge"); }
		}

		static public string MoveFilesDialogTitle
		{
			get { return GetText("Move to"); }
		}

		static public string MoveFailed
		{
			get { return GetText("Move Failed"); }
		}

		static public string CannotMoveToChildFolder
		{
			get { return GetText("Cannot move a folder into itself or one of its child folders."); }
		}

		static public string CopyFilesDialogTitle
		{
			get { return GetText("Copy to"); }
		}

		/// <summary>
		/// Shares the key "Unable to Login" with UnableToLogin.
		/// </summary>
		static public string CloudStorageUnableToLoginAlertTitle
		{
			get { return GetText("Unable to Login"); }
		}

		static public string CloudStorageUnableToLoginAlertMessage
		{
			get { return GetText("Unable to login with credentials provided."); }
		}

		static public string PinnedItemsMessage
		{
			get { return GetText("Item(s) now pinned to File Access"); }
		}

		static public string Pin
		{
			get { return GetText("Pin"); }
		}

		static public string PinFiles
		{
			get { return GetText("Pin File(s)"); }
		}

		static public string FilesPinned
		{
			get { return GetText("File(s) Pinned"); }
		}

		static public string Pinned
		{
			get { return GetText("Pinned"); }
		}

		static public string PinnedItemsTitle
		{
			get { return GetText(""); }
		}

		static public string Items
		{
			get { return GetText("items"); }
		}

		static public string PinnedItemsFailedMessage
		{
			get { return GetText("Only folders and PDF files can be pinned"); }
		}

		static public string PinnedItemsFailedTitle
		{
			get { return GetText("Some Items not Pinned"); }
		}

		static public string LinkCopiedTitle
		{
			get { return GetText("Link(s) Copied"); }
		}

		static public string LinkCopiedMessage
		{
			get { return GetText("You can now paste into any application that supports the use of URLs to open documents directly in Revu"); }
		}

		static public string CopyLinkToShare
		{
			get { return GetText("Copy Link to Share"); }
		}

		static public string CannotCopyFolderIntoSelfTitle
		{
			get { return GetText("Cannot Copy"); }
		}

		static public string CannotCopyFolderIntoSelfMessage
		{
			get { return GetText("A folder cannot be copied into itself"); }
		}

		static public string CreateNewFolderTitle
		{
			get { return GetText("Create New Folder"); }
		}

		static public string FolderName
		{
			get { return GetText("Folder Name"); }
		}

		static public string StrRoot
		{
			get { return GetText("Root"); }
		}

		static public string StrHidden
		{
			get { return GetText("Hidden"); }
		}

		static public string StrRead
		{
			get { return GetText("Read"); }
		}

		static public string StrReadWrite
		{
			get { return GetText("Read / Write"); }
		}

		static public string StrReadWriteDelete
		{
			get { return GetText("Read / Write / Delete"); }
		}

		static public string StrInheritFromParent
		{
			get { return GetText("Inherit from parent"); }
		}

		static public string StrFolder
		{
			get { return GetText("Folder"); }
		}

		/// <summary>
		/// Returns a fixed literal, not looked up, so it reads the same under every localization.
		/// AuthenticationRequired and TokenNeeded just below do the same.
		/// </summary>
		static public string Authenticate
		{
			get { return  "Authenticate"; }
		}

		static public string AuthenticationRequired
		{
			get { return "Authentication Required";}
		}

		static public string TokenNeeded
		{
			get {  return "The token for this account is needed."; }
		}

		/// <summary>
		/// A media type identifier returned verbatim. Translating it would break any code that
		/// compares or sends media types.
		/// </summary>
		static public string PdfMimeType
		{
			get { return "application/pdf"; }
		}

		static public string CreateNewFolderMessage
		{
			get { return GetText(""); }
		}

		static public string FolderAlreadyExists
		{
			get { return GetText("Folder Already Exists"); }
		}

		static public string InvalidFolderNameTitle
		{
			get { return GetText("Folder Name Required"); }
		}

		static public string NoVisibleColumns
		{
			get { return GetText("No Visible Columns"); }
		}

		static public string OneColumnMustBeVisible
		{
			get { return GetText("At least one column must be visible."); }
		}

		static public string ErrorCapturingVideo
		{
			get { return GetText("Error Capturing Video"); }
		}

		static public string ErrorFormattingVideo
		{
			get { return GetText("Error Formatting Video"); }
		}

		static public string VideoCouldNotBeCaptured
		{
			get { return GetText("Video could not be captured"); }
		}

		static public string CannotCreateFolderWithNoName
		{
			get { return GetText("Cannot create a folder with no name"); }
		}

		static public string RemoveFileConfirmation
		{
			get { return GetText("Remove Selected Item(s)?"); }
		}

		static public string RemoveFileConfirmationBody
		{
			get { return GetText("Removes from your device, but does not delete on cloud"); }
		}

		static public string CannotOpenTheSelectedFile
		{
			get { return GetText("Cannot open the selected file"); }
		}

		static public string ApplicationForFormatNeedsToBeInstalled
		{
			get { return GetText("An application that supports this file format needs to be installed"); }
		}

		static public string UsernameAlreadyExistsInSession
		{
			get { return GetText("Username already exists in session"); }
		}

		static public string PleaseEnterADifferentName
		{
			get { return GetText("Please enter a different name"); }
		}

		/// <summary>
		/// "Username" without a colon. StrUsernameColon and the camel-cased "UserName" key behind
		/// StrUserName are distinct entries.
		/// </summary>
		static public string Username
		{
			get { return GetText("Username"); }
		}

		/// <summary>
		/// Second property on the "Email" key.
		/// </summary>
		static public string Email
		{
			get { return GetText("Email"); }
		}

		static public string AccountName
		{
			get { return GetText("Account Name"); }
		}

		static public string Join
		{
			get { return GetText("Join"); }
		}

		static public string ValidUsernameRequired
		{
			get { return GetText("A valid username must be entered"); }
		}

		/// <summary>
		/// Same key as StrInvalidName.
		/// </summary>
		static public string InvalidName
		{
			get { return GetText("Invalid Name"); }
		}

		static public string InvalidUserName
		{
			get { return GetText("Invalid Username"); }
		}

		static public string InvalidUrl
		{
			get { return GetText("Invalid Url"); }
		}

		/// <summary>
		/// One placeholder after the fixed sentence. For example, with "bad:url" it reads "The
		/// following Url is not valid. bad:url".
		/// </summary>
		static public string InvalidUrlMessage
		{
			get { return GetText("The following Url is not valid. {0}"); }
		}

		static public string InvalidDisplayName
		{
			get { return GetText("Invalid Display Name"); }
		}

		static public string InvalidDisplayNameMessage
		{
			get { return GetText("Display Name cannot contain '/'"); }
		}

		static public string InvalidFile
		{
			get { return GetText("Invalid File"); }
		}

		static public string InvalidFileNameTitle
		{
			get { return GetText("Invalid Filename"); }
		}

		static public string FilenameCannotBeEmpty
		{
			get { return GetText("Please enter a valid filename"); }
		}

		/// <summary>
		/// One placeholder inside parentheses for the entry that failed to open. For example, with
		/// "Plan.pdf" it reads "Unable to open (Plan.pdf). Would you like to remove the entry?"
		/// </summary>
		static public string UnableToOpenNameWithRemove
		{
			get { return GetText("Unable to open ({0}). Would you like to remove the entry?"); }
		}

		static public string UnableToOpenDocument
		{
			get { return GetText("Unable to open document"); }
		}

		static public string UnableToOpenFile
		{
			get { return GetText("Unable to open file"); }
		}

		static public string SaveAllChanges
		{
			get { return GetText("Save all changes?"); }
		}

		static public string StrSaveChangesToFiles
		{
			get { return GetText("Save changes to the following PDF files?"); }
		}

		static public string SaveAsOpenFileTitle
		{
			get { return GetText("File Currently Open"); }
		}

		static public string SaveAsOpenFileMessage
		{
			get { return GetText("Cannot save an open file"); }
		}

		static public string SyncedRecentFileNotLocalTitle
		{
			get { return GetText("File Not Downloaded"); }
		}

		static public string SyncedRecentFileNotLocalMessage
		{
			get { return GetText("This file is in queue to Sync and has not been downloaded.  Would you like to Sync now?"); }
		}

		/// <summary>
		/// Looks up "Studio Error", the same key as StudioError.
		/// </summary>
		static public string StudioProjectUnableToLoginAlertTitle
		{
			get { return GetText("Studio Error"); }
		}

		static public string StudioProjectUnableToLoginAlertMessage
		{
			get { return GetText("A Project with that ID does not exist."); }
		}

		static public string StudioLostPasswordEmailRequiredMessage
		{
			get { return GetText("An e-mail address must be entered in order to reset a lost password."); }
		}

		/// <summary>
		/// One placeholder, inside single quotes, for the address the reset message went to. The
		/// quotes are literal characters in .NET formatting.
		/// </summary>
		static public string StudioLostPasswordEmailSentMessage
		{
			get { return GetText("An e-mail message has been sent to '{0}' that contains instructions on how to reset your password."); }
		}

		static public string StudioUnableToSendEmailMessage
		{
			get { return GetText("Unable to send password recovery email, please check internet connection."); }
		}

		/// <summary>
		/// Third property on the "Undo Check Out" key.
		/// </summary>
		static public string StudioUndoCheckoutAlertTitle
		{
			get { return GetText("Undo Check Out"); }
		}

		static public string StudioUndoCheckoutAlertMessage
		{
			get { return GetText("You will lose your changes to this document. Do you wish to continue?"); }
		}

		/// <summary>
		/// Shares "Session Expires" with StrSessionExpires.
		/// </summary>
		static public string StudioSessionExpiresLabel
		{
			get { return GetText("Session Expires"); }
		}

		static public string ErrStrWorkOfflineNoCacheProjectException
		{
			get { return GetText("You cannot currently join this Project while Offline because it hasn't been cached yet. Projects are cached once you join them while Online."); }
		}

		static public string SessionExpirationTimeInPastErrorMessage
		{
			get { return GetText("Session expiration time cannot occur in the past."); }
		}

		static public string SessionExpired
		{
			get { return GetText("Session Expired"); }
		}

		/// <summary>
		/// One placeholder for the expired session's name. For example, with "Design Review" it
		/// reads "Design Review has expired."
		/// </summary>
		static public string SessionNameHasExpired
		{
			get { return GetText("{0} has expired."); }
		}

		static public string Follow
		{
			get { return GetText("Follow"); }
		}

		/// <summary>
		/// Same key as StrOk.
		/// </summary>
		static public string Okay
		{
			get { return GetText("OK"); }
		}

		/// <summary>
		/// Same key as StrPassword.
		/// </summary>
		static public string Password
		{
			get { return GetText("Password"); }
		}

		static public string InvalidPassword
		{
			get { return GetText("Invalid Password"); }
		}

		/// <summary>
		/// Contains one line feed and one placeholder. For example, with "Plan.pdf" the result is
		/// "Plan.pdf is password protected." followed by a line break and "Please enter password."
		/// </summary>
		static public string PasswordMessage
		{
			get { return GetText("{0} is password protected.\nPlease enter password."); }
		}

		static public string IncorrectPassword
		{
			get { return GetText("Password Incorrect. Please verify that caps lock is turned off and try again."); }
		}

		/// <summary>
		/// Shares "Permissions" with StrPermissions.
		/// </summary>
		static public string PermissionsTitle
		{
			get { return GetText("Permissions"); }
		}

		static public string DiscardChangesQuestion
		{
			get { return GetText("Discard all changes?"); }
		}

		static public string Discard
		{
			get { return GetText("Discard"); }
		}

		/// <summary>
		/// Shares "Discard Changes" with StrDiscardChanges.
		/// </summary>
		static public string DiscardChanges
		{
			get { return GetText("Discard Changes"); }
		}

		/// <summary>
		/// Looks up "Save As" with a capital A. StrSaveAs uses "Save as", and since key matching is
		/// case-sensitive, the two need separate table entries.
		/// </summary>
		static public string SaveAs
		{
			get { return GetText("Save As"); }
		}

		static public string StrSaveAsEllipsis
		{
			get { return GetText("Save As..."); }
		}

		static public string Save
		{
			get { return GetText("Save"); }
		}

		/// <summary>
		/// The bare "..." key is also appended to a looked-up phrase by
		/// StrChangePermissionsEllipsis.
		/// </summary>
		static public string StrEllipsis
		{
			get { return GetText("..."); }
		}

		static public string StrSaveEllipsis
		{
			get { return GetText("Save..."); }
		}

		/// <summary>
		/// Shares "Print" with StrPrint.
		/// </summary>
		static public string Print
		{
			get { return GetText("Print"); }
		}

		/// <summary>
		/// "Markup" is looked up by this property, MarkupCategory, StrMarkup and StrFeatureMarkup,
		/// so all four translate together.
		/// </summary>
		static public string Markup
		{
			get { return GetText("Markup"); }
		}

		static public string MarkupMode
		{
			get { return GetText("Markup Mode"); }
		}

		static public string MarkupTypes
		{
			get { return GetText("Markup Types"); }
		}

		static public string ConfirmOrDiscardChanges
		{
			get { return GetText("Confirm or Discard your current changes before proceeding."); }
		}

		/// <summary>
		/// Same key as StrConfirm.
		/// </summary>
		static public string Confirm
		{
			get { return GetText("Confirm"); }
		}

		static public string AddDocument
		{
			get { return GetText("Add Document"); }
		}

		static public string DownloadOnlyPreferenceSwitch
		{
			get { return GetText("Download Only"); }
		}

		static public string DeleteLocalFilesWhenServerDeletes
		{
			get { return GetText("Delete Local Files"); }
		}

		static public string DownloadOnlyErrorTitle
		{
			get { return GetText("Folder is Download Only"); }
		}

		static public string DownloadOnlyErrorMessage
		{
			get { return GetText("Files cannot be saved or copied to a download only folder"); }
		}

		static public string SyncDefaults
		{
			get { return GetText("Default Sync Preferences"); }
		}

		static public string Default
		{
			get { return GetText("Default"); }
		}

		static public string DownloadConflictTitle
		{
			get { return GetText("Download Conflict"); }
		}

		static public string FileInConflict
		{
			get { return GetText("File in Conflict"); }
		}

		static public string DownloadConflictMessage
		{
			get { return GetText("This file has been modified locally and on the server.  Would you like to open the local version or open the conflict manager to resolve the conflict?"); }
		}

		static public string DocumentIsReadOnly
		{
			get { return GetText("Document is read only."); }
		}

		static public string SessionDocumentIsReadOnly
		{
			get { return GetText("You do not have permissions to markup this document."); }
		}

		static public string UnableToOpenAlertTitle
		{
			get { return GetText("Unable to Open"); }
		}

		static public string OpenLocal
		{
			get { return GetText("Open Local"); }
		}

		static public string OpenDocument
		{
			get { return GetText("Open Document"); }
		}

		static public string UnableToOpenLinkedFile
		{
			get { return GetText("Unable to open linked file"); }
		}

		/// <summary>
		/// The key is a sentence fragment beginning in mid-sentence, so it is written to follow a
		/// name that the caller puts in front of it. Word order is fixed by that concatenation, not
		/// by the table entry.
		/// </summary>
		static public string UnableToOpenAlertMessage
		{
			get { return GetText("was not found."); }
		}

		/// <summary>
		/// Fourth user of the "Check In" key.
		/// </summary>
		static public string CheckInDirtyAlertTitle
		{
			get { return GetText("Check In"); }
		}

		static public string CheckInDirtyAlertMessage
		{
			get { return GetText("You have unsaved changes."); }
		}

		static public string StudioConnectionLostAlertTitle
		{
			get { return GetText("Connection Lost"); }
		}

		static public string StudioConnectionLostAlertMessage
		{
			get { return GetText("Your connection to Studio has been lost."); }
		}

		static public string StudioFollowRequestTitle
		{
			get { return GetText("Follow Request"); }
		}

		/// <summary>
		/// One placeholder receives the name of the person asking. For example, with "Alex" it
		/// reads "Alex has requested you follow. Would you like to?"
		/// </summary>
		static public string StudioFollowRequestMessage
		{
			get { return GetText("{0} has requested you follow. Would you like to?"); }
		}

		static public string CannotAddNewFilesToStudioProjectTitle
		{
			get { return GetText("Cannot Save to Project Folder"); }
		}

		static public string CannotAddNewFilesToStudioProjectMessage
		{
			get { return GetText("New files cannot be added to Studio Projects"); }
		}

		static public string InvalidFilenameCharactersTitle
		{
			get { return GetText("Invalid Characters"); }
		}

		/// <summary>
		/// After C# escaping, the runtime text ends with nine characters: backslash, slash, colon,
		/// asterisk, question mark, double quote, less-than, greater-than and vertical bar. The key
		/// holds a single backslash and a bare quote, not the escape sequences written here.
		/// </summary>
		static public string InvalidFilenameCharactersMessage
		{
			get { return GetText("Filename cannot contain the following \\/:*?\"<>|"); }
		}

		static public string AccountOffline
		{
			get { return GetText("Account Offline"); }
		}

		static public string CheckInternetConnection
		{
			get { return GetText("Check your internet connection and try opening again."); }
		}

		static public string CheckInternetConnectionToSync
		{
			get { return GetText("Check your internet connection and try syncing again."); }
		}

		static public string EditOfflineAlertTitle
		{
			get { return GetText("Edit Offline"); }
		}

		static public string EditOfflineAlertMessage
		{
			get { return GetText("You are about to edit a file you did not check out. This may cause potential conflicts during check in if other users also edit this file simultaneously."); }
		}

		/// <summary>
		/// Shares "Error" with StrError. The plural "Errors" used by ExceptionCategoryTitle is a
		/// different key.
		/// </summary>
		static public string Error
		{
			get { return GetText("Error"); }
		}

		static public string StudioProject
		{
			get { return GetText("Studio Project"); }
		}

		/// <summary>
		/// Same key as StrProjectId.
		/// </summary>
		static public string ProjectID
		{
			get { return GetText("Project ID"); }
		}

		/// <summary>
		/// One placeholder for the item name. For example, with "Site Plan" it reads "Site Plan is
		/// not available in Studio".
		/// </summary>
		static public string NameIsNotAvailableInStudio
		{
			get { return GetText("{0} is not available in Studio"); }
		}

		/// <summary>
		/// Same key as StudioProjectUnableToLoginAlertTitle.
		/// </summary>
		static public string StudioError
		{
			get { return GetText("Studio Error"); }
		}

		static public string ProjectFileCannotBeOverwritten
		{
			get { return GetText("Studio Project files cannot be overwritten"); }
		}

		/// <summary>
		/// Another property on the shared "Conflict" key.
		/// </summary>
		static public string CheckedOutConflictAlertTitle
		{
			get { return GetText("Conflict"); }
		}

		static public string CheckedOutConflictAlertMessage
		{
			get { return GetText("You cannot check in this file at this time; it is currently checked out."); }
		}

		static public string NewerVersionOnServerErrorMessage
		{
			get { return GetText("You cannot check in this file at this time; a newer version exists on the server."); }
		}

		/// <summary>
		/// The key includes trademark and registered-sign characters and several embedded \n pairs.
		/// A table entry matches only if those characters and breaks are identical, so the source
		/// file's encoding must keep the symbols intact.
		/// </summary>
		static public string StudioWelcomeDialogText
		{
			get { return GetText("Mirilix Studio™ is the ultimate solution for real-time collaboration and project management. Integrated within Mirilix Revu®, Studio allows you to manage projects digitally anywhere, at any time, from a desktop, tablet PC or iPad. \n\nThere are two sides to Studio - Projects and Sessions. Access and edit PDFs stored in the cloud using Studio Projects; and upload additional PDFs to a Project directly from your iPad. \n\nCollaborate on the fly by adding PDFs into online Studio Sessions, where you and your project partners can comment on the same PDF together in real time or separately on your own time. Review designs and product specs, modify reports and chat with colleagues instantly. \n\nThere are no limits to what you can do when leveraging the combined power of Revu and Studio."); }
		}

		/// <summary>
		/// A separate long key from StudioWelcomeDialogText. Although the two texts share most
		/// sentences, each needs its own complete table entry because lookup is by the whole
		/// string.
		/// </summary>
		static public string StudioVuWelcomeDialogText
		{
			get { return GetText("Mirilix Studio™ is the ultimate solution for real-time collaboration and project management. Integrated within Mirilix Revu, Studio allows you to manage projects digitally from start to finish anywhere, at any time, from a desktop, tablet PC or iPad.\n \nThere are two sides to Studio - Projects and Sessions. With Mirilix Vu you can access and navigate PDFs and any other file type stored in the cloud using Studio Projects.\n \nCollaborate on the fly by joining existing Studio Sessions, where you and your project partners can comment on the same PDF together in real time or separately on your own time. Review designs and product specs, modify reports and chat with colleagues instantly.\n \nThere are no limits to what you can do when leveraging the combined power of Revu and Studio."); }
		}

		static public string FilesFromMoreThanOneProjectNotAllowedInSession
		{
			get { return GetText("Files from more than one project cannot be added to a session."); }
		}

		/// <summary>
		/// Two placeholders, in order: the first is named directly and the second appears in
		/// parentheses. Both arguments are required, or string.Format throws FormatException.
		/// </summary>
		static public string CannotAddProjectFilesToSession
		{
			get { return GetText("You do not have permisson to add files from {0} ({1})"); }
		}

		/// <summary>
		/// One placeholder for the file name. For example, with "Plan.pdf" it reads "Plan.pdf
		/// cannot be checked out to the session."
		/// </summary>
		static public string CannotCheckOutProjectFileToSession
		{
			get { return GetText("{0} cannot be checked out to the session."); }
		}

		static public string EditAccountInfo
		{
			get { return GetText("Edit Account"); }
		}

		static public string RenameAccount
		{
			get { return GetText("Rename"); }
		}

		static public string ImageQualityPreference
		{
			get { return GetText("Image Quality"); }
		}

		static public string VideoQualityPreference
		{
			get { return GetText("Video Quality"); }
		}

		static public string DeleteLocalAlertTitle
		{
			get { return GetText("Delete Local"); }
		}

		static public string DeleteLocalAlertMessage
		{
			get { return GetText("This file has been deleted on the server. Do you want to delete the local copy?"); }
		}

		static public string DigitalSignatureNotSupportedAlertTitle
		{
			get { return GetText("Digital Signature"); }
		}

		static public string DigitalSignatureNotSupportedAlertMessage
		{
			get { return GetText("Digital Signatures are not currently supported."); }
		}

		static public string CalibratePopupMessage
		{
			get { return GetText("Tap and drag between two points of a known dimension to calibrate the measuring tool."); }
		}

		static public string Calibration
		{
			get { return GetText("Calibration"); }
		}

		static public string LengthFormattedIncorrectly
		{
			get { return GetText("Length Formatted Incorrectly"); }
		}

		static public string StrViewports
		{
			get { return GetText("Viewports"); }
		}

		static public string ClearViewportsButtonText
		{
			get { return GetText("Clear Viewports"); }
		}

		/// <summary>
		/// One placeholder for the account being reached. For example, with "Work Drive" it reads
		/// "Connecting to Work Drive...". LoggingIntoCloudAccountLabel follows the same pattern for
		/// the later step.
		/// </summary>
		static public string ConnectingToCloudAccountLabel
		{
			get { return GetText("Connecting to {0}..."); }
		}

		/// <summary>
		/// One placeholder for the account. For example, with "Work Drive" it reads "Logging into
		/// Work Drive...".
		/// </summary>
		static public string LoggingIntoCloudAccountLabel
		{
			get { return GetText("Logging into {0}..."); }
		}

		static public string LoggingIntoStudio
		{
			get { return GetText("Logging into Studio..."); }
		}

		static public string AboutCategory
		{
			get { return GetText("About"); }
		}

		static public string DocManagerCategory
		{
			get { return GetText("Doc Manager"); }
		}

		static public string HelpCategory
		{
			get { return GetText("Help"); }
		}

		/// <summary>
		/// Shares "General" with StrGeneral.
		/// </summary>
		static public string GeneralCategory
		{
			get { return GetText("General"); }
		}

		static public string FileAccessError
		{
			get { return GetText("File Access Error"); }
		}

		static public string LoggingCategory
		{
			get { return GetText("Logging"); }
		}

		static public string RenderingCategory
		{
			get { return GetText("Rendering"); }
		}

		/// <summary>
		/// Another property on the shared "Markup" key.
		/// </summary>
		static public string MarkupCategory
		{
			get { return GetText("Markup"); }
		}

		static public string SnapshotCategory
		{
			get { return GetText("Snapshot"); }
		}

		static public string PhotoCategory
		{
			get { return GetText("Photo"); }
		}

		/// <summary>
		/// Shares "Sync" with StrSync.
		/// </summary>
		static public string SyncCategory
		{
			get { return GetText("Sync"); }
		}

		static public string Canceling
		{
			get { return GetText("Canceling..."); }
		}

		/// <summary>
		/// Same key as ConflictCategoryTitle.
		/// </summary>
		static public string ConflictCategory
		{
			get { return GetText("Conflict"); }
		}

		static public string ResolveConflict
		{
			get { return GetText("Resolve Conflict"); }
		}

		/// <summary>
		/// Looks up the single word "Set", while UnsetToSync looks up the longer phrase "Unset to
		/// sync". The pair are independent entries.
		/// </summary>
		static public string SetToSync
		{
			get { return GetText("Set"); }
		}

		static public string UnsetToSync
		{
			get { return GetText("Unset to sync"); }
		}

		static public string ReleaseNotesCategory
		{
			get { return GetText("Release Notes"); }
		}

		static public string VersionLabel
		{
			get { return GetText("Version:"); }
		}

		static public string QuickStartGuideButton
		{
			get { return GetText("Quick Start Guide"); }
		}

		static public string HelpGuideButton
		{
			get { return GetText("Help Guide"); }
		}

		/// <summary>
		/// Looks up "Make A Suggestion" with a capital A. StrMakeASuggestion uses "Make a
		/// Suggestion", so case-sensitive matching treats them as two keys.
		/// </summary>
		static public string FeedbackButton
		{
			get { return GetText("Make A Suggestion"); }
		}

		/// <summary>
		/// Shares "Technical Support" with StrTechnicalSupprt.
		/// </summary>
		static public string TechSupportButton
		{
			get { return GetText("Technical Support"); }
		}

		static public string LearnMoreButton
		{
			get { return GetText("Additional Resources"); }
		}

		static public string StartBomgarSession
		{
			get { return GetText("Start Support"); }
		}

		static public string EndBomgarSession
		{
			get { return GetText("Stop Support"); }
		}

		static public string Support
		{
			get { return GetText("Support"); }
		}

		static public string SupportKey
		{
			get { return GetText("Session Key:"); }
		}

		static public string BomgarScreenSharingAlertTitle
		{
			get { return GetText("Screen Sharing"); }
		}

		static public string BomgarAllowButtonTitle
		{
			get { return GetText("Allow"); }
		}

		static public string BomgarRefuseButtonTitle
		{
			get { return GetText("Refuse"); }
		}

		static public string FilenameTruncationLabel
		{
			get { return GetText("Filename Truncation"); }
		}

		static public string TruncationStyleEnd
		{
			get { return GetText("End"); }
		}

		static public string TruncationStyleStart
		{
			get { return GetText("Start"); }
		}

		static public string TruncationStyleMiddle
		{
			get { return GetText("Middle"); }
		}

		static public string ClearFileAccessText
		{
			get { return GetText("Clear List"); }
		}

		static public string ClearFileAccessConfirmation
		{
			get { return GetText("Clear the File Access list?"); }
		}

		static public string SendLogText
		{
			get { return GetText("Send Log To Mirilix"); }
		}

		static public string ClearLogText
		{
			get { return GetText("Clear Log"); }
		}

		static public string ViewLogText
		{
			get { return GetText("View Log"); }
		}

		static public string ClearLogConfirmation
		{
			get { return GetText("Clear the Log?"); }
		}

		static public string SafeRenderingEnable
		{
			get { return GetText("Enable Safe Rendering Engine"); }
		}

		static public string IncrementalRendering
		{
			get { return GetText("Incremental Rendering"); }
		}

		static public string EnableTileCaching
		{
			get { return GetText("Enable Tile Caching"); }
		}

		static public string PreloadPages
		{
			get { return GetText("Preload Pages"); }
		}

		static public string ShowSpaces
		{
			get { return GetText("Show Spaces"); }
		}

		static public string EnableMagnifier
		{
			get { return GetText("Enable Magnifier Tool"); }
		}

		/// <summary>
		/// Shares "Author" with StrAuthor.
		/// </summary>
		static public string MarkupAuthor
		{
			get { return GetText("Author"); }
		}

		/// <summary>
		/// Same key as StrRememberPassword.
		/// </summary>
		static public string StudioRememberPassword
		{
			get { return GetText("Remember Password"); }
		}

		/// <summary>
		/// Same key as StrLostPassword.
		/// </summary>
		static public string LostPasswordText
		{
			get { return GetText("Lost Password"); }
		}

		static public string SessionFilesToDownloadText
		{
			get { return GetText("Initial Session files to Download:"); }
		}

		static public string StrServerColon
		{
			get { return GetText("Server:"); }
		}

		/// <summary>
		/// The key contains a trademark sign. A table entry lacking the same character does not
		/// match, and the lookup then yields no translation for this key.
		/// </summary>
		static public string EnableStudioGOText
		{
			get { return GetText("Enable Studio GO™"); }
		}

		static public string FastRenderingDisclaimer
		{
			get { return GetText("Fast rendering solution for large format drawings"); }
		}

		static public string PleaseSpecifyAllConditions
		{
			get { return GetText("Please specify all conditions."); }
		}

		/// <summary>
		/// Also carries the trademark sign in its key, so the same exact-match rule applies.
		/// </summary>
		static public string PurgeStudioGOLabelText
		{
			get { return GetText("Purge Studio GO™ Data"); }
		}

		static public string StudioId
		{
			get { return GetText("Studio ID"); }
		}

		static public string StudioMessage
		{
			get { return GetText("Studio Message"); }
		}

		static public string StudioCouldNotConnectToHost
		{
			get { return GetText("Could not connect to host"); }
		}

		static public string StudioClearEmailTitle
		{
			get { return GetText("Clear Account Information?"); }
		}

		static public string StudioClearEmailMessage
		{
			get { return GetText("This will log you out of Studio. Are you sure you want to clear your account information?"); }
		}

		static public string PurgeStudioGOMessageTitle
		{
			get { return GetText("About to Delete All Tiles"); }
		}

		static public string PurgeStudioGOMessageText
		{
			get { return GetText("Are you sure you want to delete your local cache of tiles?"); }
		}

		static public string SnapshotResolutionLabel
		{
			get { return GetText("Snapshot Resolution"); }
		}

		/// <summary>
		/// The resolution labels are numeric keys, but they still go through GetText, so a table
		/// entry for any of them replaces the digits shown.
		/// </summary>
		static public string SnapshotResolutionSeventyTwo
		{
			get { return GetText("72"); }
		}

		static public string SnapshotResolutionNinetySix
		{
			get { return GetText("96"); }
		}

		static public string SnapshotResolutionOneTwenty
		{
			get { return GetText("120"); }
		}

		static public string SnapshotResolutionOneFifty
		{
			get { return GetText("150"); }
		}

		static public string SaveImagesToLibraryLabel
		{
			get { return GetText("Save Images to Photo Library"); }
		}

		/// <summary>
		/// High, Medium and Low are plain keys. "Medium" is also looked up by StrMedium.
		/// </summary>
		static public string DropdownHighPreference
		{
			get { return GetText("High"); }
		}

		static public string DropdownMediumPreference
		{
			get { return GetText("Medium"); }
		}

		static public string DropdownLowPreference
		{
			get { return GetText("Low"); }
		}

		static public string DocManagerRememberLocationLabel
		{
			get { return GetText("Remember last location"); }
		}

		static public string DocManagerAlphanumericSortLabel
		{
			get { return GetText("Sort alphanumeric files naturally"); }
		}

		static public string DocManagerAlphanumericSortText
		{
			get { return GetText("Notice: File browsing speed may be affected."); }
		}

		static public string SyncConflictPolicy
		{
			get { return GetText("Conflict Policy"); }
		}

		static public string WhatsNewLabel
		{
			get { return GetText("What's New?"); }
		}

		static public string ImportStamp
		{
			get { return GetText("Import Stamp"); }
		}

		static public string StampSuccessfullyImported
		{
			get { return GetText("Stamp Successfully Imported"); }
		}

		/// <summary>
		/// The key holds two line-feed pairs, each followed by a space, and one placeholder for the
		/// server being switched to. For example, filling {0} with a server name puts it in the
		/// first sentence. The following lines keep their leading space after each break.
		/// </summary>
		static public string StrServerSwitchOnLink
		{
			get { return GetText("The action requires switching to another Studio Server at {0}.\n\n All open Sessions and Projects will be closed.\n\nWould you like to continue?"); }
		}

		/// <summary>
		/// Same layout as StrServerSwitchOnLink, with {0} receiving the project identifier. For
		/// example, with "Tower A" the first sentence reads "The action requires switching to
		/// Studio Project Tower A."
		/// </summary>
		static public string StrProjectSwitchOnLink
		{
			get { return GetText("The action requires switching to Studio Project {0}.\n\n The current Project will be closed.\n\nWould you like to continue?"); }
		}

		static public string StrSwitchServers
		{
			get { return GetText("Switch Servers?"); }
		}

		static public string StrSwitchProjects
		{
			get { return GetText("Switch Projects?"); }
		}

		static public string StrSessions
		{
			get { return GetText("Sessions"); }
		}

		static public string StrMySessions
		{
			get { return GetText("My Sessions"); }
		}

		static public string StrMyProjects
		{
			get { return GetText("My Projects"); }
		}

		static public string StrProjects
		{
			get { return GetText("Projects"); }
		}

		static public string StrAttendedSessions
		{
			get { return GetText("Attended Sessions"); }
		}

		static public string StrAttendedProjects
		{
			get { return GetText("Attended Projects"); }
		}

		static public string StrAddFile
		{
			get { return GetText("Add File"); }
		}

		static public string StrInvite
		{
			get { return GetText("Invite"); }
		}

		static public string StrInactiveSessions
		{
			get { return GetText("Inactive Sessions"); }
		}

		static public string StrAttendee
		{
			get { return GetText("Attendee"); }
		}

		static public string StrAttendees
		{
			get { return GetText("Attendees"); }
		}

		/// <summary>
		/// Shares "Documents" with Documents. StrDocumentsColon is the colon variant.
		/// </summary>
		static public string StrDocuments
		{
			get { return GetText("Documents"); }
		}

		static public string StrDocumentsColon
		{
			get { return GetText("Documents:"); }
		}

		static public string ShowStr
		{
			get { return GetText("Show:"); }
		}

		static public string StrGrid
		{
			get { return GetText("Grid"); }
		}

		static public string NoFilesStr
		{
			get { return GetText("No Files"); }
		}

		/// <summary>
		/// Plural "Conflicts", separate from the singular "Conflict" key behind the conflict
		/// titles.
		/// </summary>
		static public string ConflictStr
		{
			get { return GetText("Conflicts"); }
		}

		static public string NoResultsStr
		{
			get { return GetText("No Results"); }
		}

		static public string SortStr
		{
			get { return GetText("Sort by:"); }
		}

		/// <summary>
		/// Same key as StrName.
		/// </summary>
		static public string Name
		{
			get { return GetText("Name"); }
		}

		/// <summary>
		/// Same key as StrDate.
		/// </summary>
		static public string Date
		{
			get { return GetText("Date"); }
		}

		static public string Size
		{
			get { return GetText("Size"); }
		}

		/// <summary>
		/// Same key as StrType.
		/// </summary>
		static public string Type
		{
			get { return GetText("Type"); }
		}

		static public string OnDevice
		{
			get { return GetText("On Device"); }
		}

		static public string StrPageRange
		{
			get { return GetText("Page Range"); }
		}

		static public string StrOptions
		{
			get { return GetText("Options"); }
		}

		static public string StrOptionsColon
		{
			get { return GetText("Options:"); }
		}

		static public string StrAll
		{
			get { return GetText("All"); }
		}

		static public string StrCannotConnectToServer
		{
			get { return GetText("Could Not Connect to Server"); }
		}

		static public string StrCannotResolveConflict
		{
			get { return GetText("Unable to resolve conflicts at this time."); }
		}

		/// <summary>
		/// Shares "Edit" with StrFeatureEdit.
		/// </summary>
		static public string StrEdit
		{
			get { return GetText("Edit"); }
		}

		static public string StrRegister
		{
			get { return GetText("Register"); }
		}

		static public string RegisterTitle
		{
			get { return GetText("Register Title"); }
		}

		static public string StrUnRegister
		{
			get { return GetText("Unregister"); }
		}

		static public string StrComments
		{
			get { return GetText("Comments"); }
		}

		static public string StrDocumentWidth
		{
			get { return GetText("Document Width"); }
		}

		static public string StrX
		{
			get { return GetText("X"); }
		}

		static public string StrY
		{
			get { return GetText("Y"); }
		}

		static public string StrWidth
		{
			get { return GetText("Width"); }
		}

		static public string StrDocumentHeight
		{
			get { return GetText("Document Height"); }
		}

		static public string StrWidthColon
		{
			get { return GetText("Width:"); }
		}

		static public string StrHeight
		{
			get { return GetText("Height"); }
		}

		static public string StrHeightColon
		{
			get { return GetText("Height:"); }
		}

		static public string StrPageCountColon
		{
			get { return GetText("Page Count:"); }
		}

		static public string StrCapture
		{
			get { return GetText("Capture"); }
		}

		static public string StrCaptureEllipsis
		{
			get { return GetText("Capture..."); }
		}

		static public string StrMeasurement
		{
			get { return GetText("Measurement"); }
		}

		static public string StrSlope
		{
			get { return GetText("Slope"); }
		}

		static public string StrLabel
		{
			get { return GetText("Label"); }
		}

		static public string StrLabelColon
		{
			get { return GetText("Label:"); }
		}

		static public string StrSequence
		{
			get { return GetText("Sequence"); }
		}

		static public string StrSpace
		{
			get { return GetText("Space"); }
		}

		static public string StrDepth
		{
			get { return GetText("Depth"); }
		}

		static public string StrDepthColon
		{
			get { return GetText("Depth:"); }
		}

		static public string StrPageIndex
		{
			get { return GetText("Page Index"); }
		}

		static public string StrRecover
		{
			get { return GetText("Recover"); }
		}

		static public string StrLater
		{
			get { return GetText("Later"); }
		}

		static public string StrRecoverUnsavedChanges
		{
			get { return GetText("Recover Unsaved Changes"); }
		}

		static public string StrComment
		{
			get { return GetText("Comment"); }
		}

		/// <summary>
		/// Another of the four "Markup" properties.
		/// </summary>
		static public string StrMarkup
		{
			get { return GetText("Markup"); }
		}

		static public string ErrorLoadingProfile
		{
			get { return GetText("Error loading Profile:"); }
		}

		static public string ErrorSavingUserPreference
		{
			get { return GetText("Error Saving user preferences:"); }
		}

		static public string ErrorDeplpyingProfiles
		{
			get { return GetText("Error deploying profiles"); }
		}

		/// <summary>
		/// Shares "File" with StrFile.
		/// </summary>
		static public string StrFeatureFile
		{
			get { return GetText("File"); }
		}

		static public string StrFeatureEdit
		{
			get { return GetText("Edit"); }
		}

		/// <summary>
		/// Second of the three "View" properties.
		/// </summary>
		static public string StrFeatureView
		{
			get { return GetText("View"); }
		}

		/// <summary>
		/// Shares "Document" with StrDocument.
		/// </summary>
		static public string StrFeatureDocument
		{
			get { return GetText("Document"); }
		}

		/// <summary>
		/// Same key as StrDocuments.
		/// </summary>
		static public string Documents
		{
			get { return GetText("Documents"); }
		}

		/// <summary>
		/// Last of the "Markup" key's four users.
		/// </summary>
		static public string StrFeatureMarkup
		{
			get { return GetText("Markup"); }
		}

		static public string StrFeatureWindow
		{
			get { return GetText("Window"); }
		}

		static public string StrFeatureHelp
		{
			get { return GetText("Help"); }
		}

		static public string StrContact
		{
			get { return GetText("Contact"); }
		}

		static public string StrFeatureScan
		{
			get { return GetText("Scan"); }
		}

		/// <summary>
		/// Shares "Markups" with StrMarkups.
		/// </summary>
		static public string StrFeatureMarkups
		{
			get { return GetText("Markups"); }
		}

		/// <summary>
		/// StrFeatureImport and StrImport both resolve "Import".
		/// </summary>
		static public string StrFeatureImport
		{
			get { return GetText("Import"); }
		}

		static public string StrImport
		{
			get { return GetText("Import"); }
		}

		/// <summary>
		/// StrFeatureExport and StrExport both resolve "Export".
		/// </summary>
		static public string StrFeatureExport
		{
			get { return GetText("Export"); }
		}

		static public string StrExport
		{
			get { return GetText("Export"); }
		}

		static public string StrCustomColumns
		{
			get { return GetText("Custom Columns"); }
		}

		/// <summary>
		/// Third property on the "Copy" key.
		/// </summary>
		static public string StrFeatureCopy
		{
			get { return GetText("Copy"); }
		}

		/// <summary>
		/// Shares "Cut" with StrCut.
		/// </summary>
		static public string StrFeatureCut
		{
			get { return GetText("Cut"); }
		}

		/// <summary>
		/// Shares "Paste" with StrPaste.
		/// </summary>
		static public string StrFeaturePaste
		{
			get { return GetText("Paste"); }
		}

		static public string StrFeaturePasteInPlace
		{
			get { return GetText("Paste In Place"); }
		}

		/// <summary>
		/// Third property on the "Delete" key.
		/// </summary>
		static public string StrFeatureDelete
		{
			get { return GetText("Delete"); }
		}

		static public string StrFeatureClipboard
		{
			get { return GetText("Clipboard"); }
		}

		static public string StrFeatureNew
		{
			get { return GetText("New"); }
		}

		static public string StrTabAccess
		{
			get { return GetText("Tab Access"); }
		}

		static public string StrFeatureSelect
		{
			get { return GetText("Select"); }
		}

		static public string StrFeatureSelectAll
		{
			get { return GetText("Select All"); }
		}

		static public string UnselectAll
		{
			get { return GetText("Unselect All"); }
		}

		static public string StrFeatureSelectText
		{
			get { return GetText("Select Text"); }
		}

		static public string StrFeatureSelectAllText
		{
			get { return GetText("Select All Text"); }
		}

		static public string StrFeatureSelectDeselectAllText
		{
			get { return GetText("Deselect All Text"); }
		}

		static public string StrFeatureSnapshot
		{
			get { return GetText("Snapshot"); }
		}

		static public string StrFeatureSearchResults
		{
			get { return GetText("Search Results"); }
		}

		static public string StrFeatureSearch
		{
			get { return GetText("Search"); }
		}

		static public string StrFeatureTabs
		{
			get { return GetText("Tabs"); }
		}

		static public string StrFeatureRotateView
		{
			get { return GetText("Rotate View"); }
		}

		static public string StrFeatureRotateViewClockwise
		{
			get { return GetText("Rotate View Clockwise"); }
		}

		static public string StrFeatureRotateViewCounterClockwise
		{
			get { return GetText("Rotate View CounterClockwise"); }
		}

		static public string StrFeatureNavigate
		{
			get { return GetText("Navigate"); }
		}

		static public string StrInterface
		{
			get { return GetText("Interface"); }
		}

		/// <summary>
		/// Shares "Go To Page" with StrGoToPage.
		/// </summary>
		static public string StrFeatureGoToPage
		{
			get { return GetText("Go To Page"); }
		}

		static public string StrFeatureNextDocument
		{
			get { return GetText("Next Document"); }
		}

		static public string StrFeaturePreviousDocument
		{
			get { return GetText("Previous Document"); }
		}

		static public string StrFeaturePages
		{
			get { return GetText("Pages"); }
		}

		static public string StrFeatureNumberPages
		{
			get { return GetText("Number Pages"); }
		}

		/// <summary>
		/// Same key as StrInsertBlankPage.
		/// </summary>
		static public string StrFeatureInsertBlankPage
		{
			get { return GetText("Insert Blank Page"); }
		}

		static public string StrInsertBlankPage
		{
			get { return GetText("Insert Blank Page"); }
		}

		static public string StrInsert
		{
			get { return GetText("Insert"); }
		}

		/// <summary>
		/// Concatenates two separate lookups, "Insert" and ":", so a table can localize the
		/// punctuation independently of the word. With no translation for either key the result is
		/// "Insert:". A table entry for "Insert:" as a single key is never consulted here.
		/// </summary>
		static public string StrInsertColon
		{
			get { return GetText("Insert") + GetText(":"); }
		}

		static public string StrFeatureInsertPages
		{
			get { return GetText("Insert Pages"); }
		}

		/// <summary>
		/// Shares "Extract Pages" with StrExtractPages.
		/// </summary>
		static public string StrFeatureExtractPages
		{
			get { return GetText("Extract Pages"); }
		}

		/// <summary>
		/// Looks up "Combine PDF Files", the same key as StrCombineDocuments.
		/// </summary>
		static public string StrFeatureCombineDocuments
		{
			get { return GetText("Combine PDF Files"); }
		}

		static public string StrOverlayFeature
		{
			get { return GetText("Overlay Pages"); }
		}

		static public string StrComparison
		{
			get { return GetText("Comparison"); }
		}

		/// <summary>
		/// StrCompareDocuments and StrCompareDocumentsFeature share one key.
		/// </summary>
		static public string StrCompareDocuments
		{
			get { return GetText("Compare Documents"); }
		}

		static public string StrCompareDocumentsFeature
		{
			get { return GetText("Compare Documents"); }
		}

		static public string StrOverlayVerb
		{
			get { return GetText("Overlay"); }
		}

		static public string StrCreatingOverlay
		{
			get { return GetText("Creating Overlay"); }
		}

		static public string StrFeatureReduceFileSize
		{
			get { return GetText("Reduce File Size"); }
		}

		static public string StrFeatureSplit
		{
			get { return GetText("Split Document"); }
		}

		static public string StrFeatureReplacePages
		{
			get { return GetText("Replace Pages"); }
		}

		/// <summary>
		/// Looks up the singular "Delete Page". StrDeletePages uses the plural key, and each needs
		/// its own entry.
		/// </summary>
		static public string StrFeatureDeletePages
		{
			get { return GetText("Delete Page"); }
		}

		static public string StrFeatureRotatePages
		{
			get { return GetText("Rotate Pages"); }
		}

		static public string StrFeatureReview
		{
			get { return GetText("Review"); }
		}

		static public string StrFeatureReviewText
		{
			get { return GetText("Review Text"); }
		}

		/// <summary>
		/// Shares "Underline" with StrUnderline. StrFeatureSquiggly and StrFeatureStrikethrough
		/// likewise share keys with StrSquiggly and StrStrikethrough.
		/// </summary>
		static public string StrFeatureUnderline
		{
			get { return GetText("Underline"); }
		}

		static public string StrFeatureSquiggly
		{
			get { return GetText("Squiggly"); }
		}

		static public string StrFeatureStrikethrough
		{
			get { return GetText("Strikethrough"); }
		}

		static public string StrFeatureSpellingMistakes
		{
			get { return GetText("Markup Spelling Mistakes..."); }
		}

		/// <summary>
		/// Same key as Flatten.
		/// </summary>
		static public string StrFeatureFlatten
		{
			get { return GetText("Flatten"); }
		}

		/// <summary>
		/// Looks up "Flattened", a different key from the verb used by StrFeatureFlatten.
		/// </summary>
		static public string StrFeatureFlattenAs
		{
			get { return GetText("Flattened"); }
		}

		static public string StrFeatureUnFlatten
		{
			get { return GetText("Unflatten"); }
		}

		static public string StrFeatureText
		{
			get { return GetText("Text"); }
		}

		static public string StrFeatureNote
		{
			get { return GetText("Note"); }
		}

		static public string StrFeatureNoteColon
		{
			get { return GetText("Note:"); }
		}

		static public string StrFeaturePen
		{
			get { return GetText("Pen"); }
		}

		static public string StrFeatureLines
		{
			get { return GetText("Lines"); }
		}

		static public string StrFeatureShapes
		{
			get { return GetText("Shapes"); }
		}

		static public string StrFeatureImage
		{
			get { return GetText("Image"); }
		}

		static public string StrFeatureFileAttachment
		{
			get { return GetText("Attachment"); }
		}

		/// <summary>
		/// Shares "Hyperlink" with StrHyperlink.
		/// </summary>
		static public string StrFeatureHyperlink
		{
			get { return GetText("Hyperlink"); }
		}

		static public string StrHyperlink
		{
			get { return GetText("Hyperlink"); }
		}

		static public string StrFeatureMeasure
		{
			get { return GetText("Measure"); }
		}

		static public string StrFeatureMeasureTool
		{
			get { return GetText("Measure Tool"); }
		}

		static public string StrFeatureMeasureCalibrate
		{
			get { return GetText("Calibrate"); }
		}

		static public string StrFeatureMeasureLinear
		{
			get { return GetText("Linear"); }
		}

		static public string StrFeatureMeasureGeometric
		{
			get { return GetText("Geometric"); }
		}

		static public string StrFeatureMeasureCenterRadius
		{
			get { return GetText("Center Radius"); }
		}

		static public string StrFeatureMeasure3PointRadius
		{
			get { return GetText("3-Point Radius"); }
		}

		static public string StrFeatureMeasureDiameter
		{
			get { return GetText("Diameter"); }
		}

		static public string StrFeatureMeasureAngle
		{
			get { return GetText("Angle"); }
		}

		static public string StrFeatureEditPreferences
		{
			get { return GetText("Preferences"); }
		}

		/// <summary>
		/// Third property on the "View" key, identical in result to View and StrFeatureView.
		/// </summary>
		static public string StrFeatureView2
		{
			get { return GetText("View"); }
		}

		/// <summary>
		/// Shares "Settings" with StrSettings. StrSettingsEllipsis is separate.
		/// </summary>
		static public string StrFeatureSettings
		{
			get { return GetText("Settings"); }
		}

		static public string StrFeatureActualSize
		{
			get { return GetText("Actual Size"); }
		}

		static public string StrFeatureFitPage
		{
			get { return GetText("Fit Page"); }
		}

		static public string StrFeatureFitWidth
		{
			get { return GetText("Fit Width"); }
		}

		static public string StrInheritZoom
		{
			get { return GetText("Inherit Zoom"); }
		}

		static public string StrFeatureViewSingle
		{
			get { return GetText("Single page mode"); }
		}

		static public string StrFeatureViewContinuous
		{
			get { return GetText("Continuous mode"); }
		}

		/// <summary>
		/// Same key as StrRefresh.
		/// </summary>
		static public string StrFeatureRefresh
		{
			get { return GetText("Refresh"); }
		}

		/// <summary>
		/// "Save" is looked up here, by Save and by StrSave.
		/// </summary>
		static public string StrSaveFeature
		{
			get { return GetText("Save"); }
		}

		/// <summary>
		/// Same key as SaveAs, with a capital A.
		/// </summary>
		static public string StrSaveAsFeature
		{
			get { return GetText("Save As"); }
		}

		static public string StrSaveAllFeature
		{
			get { return GetText("Save All"); }
		}

		/// <summary>
		/// Shares "Reply" with StrReply.
		/// </summary>
		static public string StrReplyFeature
		{
			get { return GetText("Reply"); }
		}

		/// <summary>
		/// Shares "Stamp" with StrStamp.
		/// </summary>
		static public string StrFeatureStamp
		{
			get { return GetText("Stamp"); }
		}

		static public string StrJumpto
		{
			get { return GetText("Jump to"); }
		}

		static public string StrSnapshotView
		{
			get { return GetText("Snapshot View"); }
		}

		static public string StrOpen
		{
			get { return GetText("Open"); }
		}

		static public string StrUnsplit
		{
			get { return GetText("Unsplit"); }
		}

		static public string StrSplitHorizontal
		{
			get { return GetText("Split Horizontal"); }
		}

		static public string StrSplitVertical
		{
			get { return GetText("Split Vertical"); }
		}

		/// <summary>
		/// Shares "Properties" with StrProperties.
		/// </summary>
		static public string StrShowPropertiesFeature
		{
			get { return GetText("Properties"); }
		}

		static public string StrMarkupCheckFeature
		{
			get { return GetText("Check"); }
		}

		static public string StrUncheckFeature
		{
			get { return GetText("Uncheck"); }
		}

		static public string StrClearAllCheckmarksFeature
		{
			get { return GetText("Clear all Checkmarks"); }
		}

		/// <summary>
		/// Looks up "Lock", the same key as StrLock.
		/// </summary>
		static public string StrToggleLockFeature
		{
			get { return GetText("Lock"); }
		}

		/// <summary>
		/// Same key as StrAddBookmark.
		/// </summary>
		static public string StrAddBookmarkFeature
		{
			get { return GetText("Add Bookmark"); }
		}

		static public string StrFeatureAddNote
		{
			get { return GetText("Add Note"); }
		}

		static public string StrFeatureEllipse
		{
			get { return GetText("Ellipse"); }
		}

		static public string StrFeatureTextBox
		{
			get { return GetText("Text Box"); }
		}

		static public string StrFeatureCallout
		{
			get { return GetText("Callout"); }
		}

		static public string StrFeatureFlag
		{
			get { return GetText("Flag"); }
		}

		static public string StrFeatureLine
		{
			get { return GetText("Line"); }
		}

		static public string StrFeatureDimension
		{
			get { return GetText("Dimension"); }
		}

		static public string StrFeatureDimmer
		{
			get { return GetText("Dimmer"); }
		}

		static public string StrFeatureArea
		{
			get { return GetText("Area"); }
		}

		static public string StrFeatureVolumeMeasurements
		{
			get { return GetText("Volume Measurements"); }
		}

		static public string StrFeatureVolume
		{
			get { return GetText("Volume"); }
		}

		static public string StrCutout
		{
			get { return GetText("Cutout"); }
		}

		static public string StrFeaturePolyline
		{
			get { return GetText("Polyline"); }
		}

		static public string StrFeaturePolygon
		{
			get { return GetText("Polygon"); }
		}

		static public string StrFeatureCloud
		{
			get { return GetText("Cloud"); }
		}

		static public string StrFeatureCloudPlus
		{
			get { return GetText("Cloud+"); }
		}

		static public string StrFeatureRectangle
		{
			get { return GetText("Rectangle"); }
		}

		static public string StrRadius
		{
			get { return GetText("Radius"); }
		}

		static public string StrLength
		{
			get { return GetText("Length"); }
		}

		static public string StrCircumference
		{
			get { return GetText("Circumference"); }
		}

		static public string StrArc
		{
			get { return GetText("Arc"); }
		}

		static public string StrArrow
		{
			get { return GetText("Arrow"); }
		}

		static public string StrShowLog
		{
			get { return GetText("Show Log"); }
		}

		static public string StrFullscreen
		{
			get { return GetText("Fullscreen"); }
		}

		static public string StrEmailLog
		{
			get { return GetText("Email Log"); }
		}

		/// <summary>
		/// Same key as TechSupportButton.
		/// </summary>
		static public string StrTechnicalSupprt
		{
			get { return GetText("Technical Support"); }
		}

		/// <summary>
		/// Lowercase "a" here. FeedbackButton's key capitalizes it, so the two resolve separately.
		/// </summary>
		static public string StrMakeASuggestion
		{
			get { return GetText("Make a Suggestion"); }
		}

		static public string StrCount
		{
			get { return GetText("Count"); }
		}

		static public string StrTypewriter
		{
			get { return GetText("Typewriter"); }
		}

		static public string StrFeatureCrossOut
		{
			get { return GetText("Cross-Out"); }
		}

		static public string StrFeatureCaret
		{
			get { return GetText("Caret"); }
		}

		static public string StrFeatureGroup
		{
			get { return GetText("Group"); }
		}

		static public string StrAddUsersAndGroups
		{
			get { return GetText("Add Users/Groups"); }
		}

		static public string StrSelectGroups
		{
			get { return GetText("Select Groups"); }
		}

		static public string StrManageGroups
		{
			get { return GetText("Manage Groups..."); }
		}

		static public string StrGroupMembershipMangement
		{
			get { return GetText("Group Membership Management"); }
		}

		static public string StrMembers
		{
			get { return GetText("Members"); }
		}

		static public string StrFeatureFormFields
		{
			get { return GetText("Form Fields"); }
		}

		/// <summary>
		/// Same key as StrFeatureGoToPage.
		/// </summary>
		static public string StrGoToPage
		{
			get { return GetText("Go To Page"); }
		}

		static public string StrFeatureHighlighter
		{
			get { return GetText("Highlighter"); }
		}

		static public string StrToolChestSymbol
		{
			get { return GetText("Symbol"); }
		}

		static public string StrToolChestDetail
		{
			get { return GetText("Detail"); }
		}

		static public string StrToolChestClearRecents
		{
			get { return GetText("Clear Recents"); }
		}

		/// <summary>
		/// Shares "Drawing Mode" with StrDrawingMode.
		/// </summary>
		static public string StrToolChestDrawingMode
		{
			get { return GetText("Drawing Mode"); }
		}

		/// <summary>
		/// Shares "Properties Mode" with StrPropertiesMode.
		/// </summary>
		static public string StrToolChestPropertiesMode
		{
			get { return GetText("Properties Mode"); }
		}

		static public string StrUndo
		{
			get { return GetText("Undo"); }
		}

		static public string StrRedo
		{
			get { return GetText("Redo"); }
		}

		static public string StrHide
		{
			get { return GetText("Hide"); }
		}

		static public string StrGroupMarkups
		{
			get { return GetText("Group Markups"); }
		}

		static public string StrUnGroupMarkups
		{
			get { return GetText("Ungroup Markups"); }
		}

		static public string StrSetAsDefault
		{
			get { return GetText("Set as Default"); }
		}

		static public string StrAutoSizeTextBox
		{
			get { return GetText("Autosize Text Box"); }
		}

		/// <summary>
		/// Looks up "Close", which StrClose and Close also use, so the tab action and the general
		/// close label cannot be translated differently.
		/// </summary>
		static public string StrFeatureCloseTab
		{
			get { return GetText("Close"); }
		}

		static public string StrFeatureCloseOther
		{
			get { return GetText("Close Other Tabs"); }
		}

		static public string StrFeatureShowInFinder
		{
			get { return GetText("Show in Finder"); }
		}

		static public string StrFeatureCopyPathToClipboard
		{
			get { return GetText("Copy Path"); }
		}

		static public string StrGetRectangle
		{
			get { return GetText("Get Rectangle"); }
		}

		static public string StrNotSet
		{
			get { return GetText("(Not Set)"); }
		}

		static public string StrExpandAll
		{
			get { return GetText("Expand All"); }
		}

		static public string StrExpand
		{
			get { return GetText("Expand"); }
		}

		static public string StrCollapseAll
		{
			get { return GetText("Collapse All"); }
		}

		static public string StrCollapse
		{
			get { return GetText("Collapse"); }
		}

		static public string StrNext
		{
			get { return GetText("Next"); }
		}

		static public string StrPrevious
		{
			get { return GetText("Previous"); }
		}

		static public string StrClearFilter
		{
			get { return GetText("Clear Filters"); }
		}

		static public string StrHideMarkups
		{
			get { return GetText("Hide Markups"); }
		}

		static public string StrManageColumns
		{
			get { return GetText("Manage Columns"); }
		}

		/// <summary>
		/// Same key as EditOfflineAlertTitle.
		/// </summary>
		static public string StrEditOffline
		{
			get { return GetText("Edit Offline"); }
		}

		/// <summary>
		/// Same key as DiscardChanges.
		/// </summary>
		static public string StrDiscardChanges
		{
			get { return GetText("Discard Changes"); }
		}

		static public string StrPageColon
		{
			get { return GetText("Page:"); }
		}

		static public string StrScale
		{
			get { return GetText("Scale"); }
		}

		static public string StrScaleColon
		{
			get { return GetText("Scale:"); }
		}

		static public string StrBrowse
		{
			get { return GetText("Browse"); }
		}

		static public string StrOneFullPage
		{
			get { return GetText("One Full Page"); }
		}

		static public string StrScrollingPages
		{
			get { return GetText("Scrolling Pages"); }
		}

		static public string StrPan
		{
			get { return GetText("Pan"); }
		}

		/// <summary>
		/// Looks up "CSV Summary", the same key as StrCsvSummary. The two property names differ
		/// only in case.
		/// </summary>
		static public string StrCSVSummary
		{
			get { return GetText("CSV Summary"); }
		}

		static public string StrXMLSummary
		{
			get { return GetText("XML Summary"); }
		}

		/// <summary>
		/// Looks up "PDF Summary", the same key as StrPdfSummary.
		/// </summary>
		static public string StrPDFSummary
		{
			get { return GetText("PDF Summary"); }
		}

		static public string StrZoom
		{
			get { return GetText("Zoom"); }
		}

		static public string StrOpenProjectCopy
		{
			get { return GetText("Open Project Copy"); }
		}

		/// <summary>
		/// Lowercase "Save as", which case-sensitive lookup treats as distinct from the "Save As"
		/// key behind SaveAs and StrSaveAsFeature.
		/// </summary>
		static public string StrSaveAs
		{
			get { return GetText("Save as"); }
		}

		/// <summary>
		/// Same key as StrFeatureRefresh.
		/// </summary>
		static public string StrRefresh
		{
			get { return GetText("Refresh"); }
		}

		static public string StrDownloadCopy
		{
			get { return GetText("Download Copy"); }
		}

		static public string StrAddToNewSessionDotDotDot
		{
			get { return GetText("Add To New Session..."); }
		}

		/// <summary>
		/// Two placeholders: {0} sits inside escaped double quotes and {1} follows a dash. For
		/// example, with "Design Review" and "123" it reads Join "Design Review" - 123. The quote
		/// characters are part of the key.
		/// </summary>
		static public string StrJoinExistingSessionTemplate
		{
			get { return GetText("Join \"{0}\" - {1}"); }
		}

		/// <summary>
		/// Same two-placeholder layout as the join template. With "Design Review" and "123" it
		/// reads Add to "Design Review" - 123.
		/// </summary>
		static public string StrAddToExistingSessionTemplate
		{
			get { return GetText("Add to \"{0}\" - {1}"); }
		}

		static public string StrUpdateServerCopy
		{
			get { return GetText("Update Server Copy"); }
		}

		static public string StrUpdateProjectCopy
		{
			get { return GetText("Update Project Copy"); }
		}

		/// <summary>
		/// Another property on the "Undo Check Out" key.
		/// </summary>
		static public string StrUndoCheckOut
		{
			get { return GetText("Undo Check Out"); }
		}

		static public string StrReplaceFile
		{
			get { return GetText("Replace File..."); }
		}

		static public string StrRevertChanges
		{
			get { return GetText("Revert Changes"); }
		}

		static public string StrEnterMeasurementTwoPoints
		{
			get { return GetText("Enter measurement between the two points."); }
		}

		/// <summary>
		/// The key ends with a space, so the returned text is meant to be followed directly by a
		/// value. Trimming that space in the code or the table breaks the match.
		/// </summary>
		static public string StrMeasured
		{
			get { return GetText("Measured "); }
		}

		/// <summary>
		/// Same key as StrFeatureCut.
		/// </summary>
		static public string StrCut
		{
			get { return GetText("Cut"); }
		}

		static public string StrCopy
		{
			get { return GetText("Copy"); }
		}

		static public string StrPaste
		{
			get { return GetText("Paste"); }
		}

		static public string StrLink
		{
			get { return GetText("Link"); }
		}

		static public string StrShareLinkEllipsis
		{
			get { return GetText("Share Link..."); }
		}

		static public string StrLinkInformation
		{
			get { return GetText("Link Information"); }
		}

		static public string StrShareFile
		{
			get { return GetText("Share File"); }
		}

		static public string StrShareSettings
		{
			get { return GetText("Share Settings"); }
		}

		static public string StrRenameEllipsis
		{
			get { return GetText("Rename..."); }
		}

		static public string StrRenameTitle
		{
			get { return GetText("Rename"); }
		}

		static public string StrShowLayer
		{
			get { return GetText("Show Layer"); }
		}

		static public string StrNameWithColon
		{
			get { return GetText("Name:"); }
		}

		static public string StrProperties
		{
			get { return GetText("Properties"); }
		}

		static public string StrCheckoutReview
		{
			get { return GetText("Checkout Review"); }
		}

		/// <summary>
		/// Uses "Undo Checkout(s)", a separate spelling from the "Undo Check Out" key.
		/// </summary>
		static public string StrUndoCheckouts
		{
			get { return GetText("Undo Checkout(s)"); }
		}

		static public string StrShowCheckoutReview
		{
			get { return GetText("Show Checkout Review"); }
		}

		static public string StrShowCheckoutReviewEllipsis
		{
			get { return GetText("Show Checkout Review..."); }
		}

		static public string StrRevisionHistory
		{
			get { return GetText("Revision History"); }
		}

		/// <summary>
		/// Shares "Delete" with Delete and StrFeatureDelete.
		/// </summary>
		static public string StrDelete
		{
			get { return GetText("Delete"); }
		}

		static public string StrUploadFiles
		{
			get { return GetText("Upload Files"); }
		}

		static public string StrUploadFilesEllipsis
		{
			get { return GetText("Upload Files..."); }
		}

		static public string StrUploadFolder
		{
			get { return GetText("Upload Folder"); }
		}

		static public string StrUploadFolderEllipsis
		{
			get { return GetText("Upload Folder..."); }
		}

		/// <summary>
		/// Shares "Remove" with Remove.
		/// </summary>
		static public string StrRemove
		{
			get { return GetText("Remove"); }
		}

		static public string StrReply
		{
			get { return GetText("Reply"); }
		}

		static public string StrReduceIconSize
		{
			get { return GetText("Reduce Icon Size"); }
		}

		static public string StrIncreaseIconSize
		{
			get { return GetText("Increase Icon Size"); }
		}

		static public string StrDeleteTool
		{
			get { return GetText("Delete Tool"); }
		}

		static public string StrPropertiesMode
		{
			get { return GetText("Properties Mode"); }
		}

		/// <summary>
		/// Same key as StrToolChestDrawingMode.
		/// </summary>
		static public string StrDrawingMode
		{
			get { return GetText("Drawing Mode"); }
		}

		static public string StrManageToolSets
		{
			get { return GetText("Manage Tool Sets"); }
		}

		static public string StrSnapToContent
		{
			get { return GetText("Snap to Content"); }
		}

		static public string StrSnapToMarkup
		{
			get { return GetText("Snap to Markup"); }
		}

		static public string StrSnapToGrid
		{
			get { return GetText("Snap to Grid"); }
		}

		static public string StrReuse
		{
			get { return GetText("Reuse"); }
		}

		static public string StrShowGrid
		{
			get { return GetText("Show Grid"); }
		}

		static public string StrContent
		{
			get { return GetText("Content"); }
		}

		static public string StrSnapToColon
		{
			get { return GetText("Snap To:"); }
		}

		static public string StrHideGrid
		{
			get { return GetText("Hide Grid"); }
		}

		static public string StrFeatureSelectLasso
		{
			get { return GetText("Lasso"); }
		}

		/// <summary>
		/// Resolves the generic "Add" key, shared with Add and StrAdd, so its text follows theirs.
		/// </summary>
		static public string StrFeatureAddControlPoint
		{
			get { return GetText("Add"); }
		}

		static public string StrFeatureSubControlPoint
		{
			get { return GetText("Subtract"); }
		}

		static public string StrControlPoint
		{
			get { return GetText("Control Point"); }
		}

		static public string StrConvertToArc
		{
			get { return GetText("Convert to Arc"); }
		}

		static public string StrDeleteCutout
		{
			get { return GetText("Delete Cutout"); }
		}

		static public string StrMaxRecents
		{
			get { return GetText("Maximum Recents"); }
		}

		static public string StrResumeSequence
		{
			get { return GetText("Resume Sequence"); }
		}

		static public string StrResetSequence
		{
			get { return GetText("Reset Sequence"); }
		}

		static public string StrEmailFeature
		{
			get { return GetText("Email"); }
		}

		/// <summary>
		/// Same key as Print.
		/// </summary>
		static public string StrPrint
		{
			get { return GetText("Print"); }
		}

		static public string StrPublishUncompressed
		{
			get { return GetText("Uncompressed"); }
		}

		/// <summary>
		/// The version-like number is part of the key text, so a table entry must repeat it
		/// exactly.
		/// </summary>
		static public string StrPublishCompressed
		{
			get { return GetText("Compressed 1.5"); }
		}

		static public string StrPublish
		{
			get { return GetText("Publish As"); }
		}

		static public string StrBringToFront
		{
			get { return GetText("Bring to Front"); }
		}

		static public string StrSendToBack
		{
			get { return GetText("Send to Back"); }
		}

		static public string StrBringForward
		{
			get { return GetText("Bring Forward"); }
		}

		static public string StrSendBackward
		{
			get { return GetText("Send Backward"); }
		}

		static public string StrOrder
		{
			get { return GetText("Order"); }
		}

		static public string StrEnterValidWidth
		{
			get { return GetText("Please enter a valid width value."); }
		}

		static public string StrEnterValidHeight
		{
			get { return GetText("Please enter a valid height value."); }
		}

		static public string StrEnterValidPageCount
		{
			get { return GetText("Please enter a valid page count value."); }
		}

		static public string StrDeleteBookmark
		{
			get { return GetText("Delete Bookmark"); }
		}

		static public string StrAddChildBookmark
		{
			get { return GetText("Add Child Bookmark"); }
		}

		/// <summary>
		/// Same key as Error.
		/// </summary>
		static public string StrError
		{
			get { return GetText("Error"); }
		}

		/// <summary>
		/// Same key as StrFeatureFile.
		/// </summary>
		static public string StrFile
		{
			get { return GetText("File"); }
		}

		static public string StrErrorSavingDocumentTitle
		{
			get { return GetText("Error Saving Document"); }
		}

		/// <summary>
		/// One placeholder for the file, followed by a line feed. For example, with "Plan.pdf" the
		/// text is "File Plan.pdf", then a line break, then "could not be saved."
		/// </summary>
		static public string StrErrorSavingDocumentMessage
		{
			get { return GetText("File {0}\ncould not be saved."); }
		}

		static public string StrOverwriteErrorDocumentTitle
		{
			get { return GetText("Error Overwriting Document"); }
		}

		static public string StrErrorOpeningDocumentTitle
		{
			get { return GetText("Error Opening Document"); }
		}

		static public string ErrorDeletingDocsTitle
		{
			get { return GetText("Error Deleteting Documents"); }
		}

		static public string ErrorDeletingDocsMessage
		{
			get { return GetText("An error occured while attempting to delete the selected documents. Check the application log for more details"); }
		}

		static public string StrNeedToCloseTitle
		{
			get { return GetText("Document Is Already Open"); }
		}

		/// <summary>
		/// Same shape as the save-error message. With "Plan.pdf" the second line reads "is
		/// currently open and must be closed to be overwritten."
		/// </summary>
		static public string StrOverwriteDocumentMessage
		{
			get { return GetText("File {0}\nis currently open and must be closed to be overwritten."); }
		}

		static public string StrStudioAlert
		{
			get { return GetText("Studio Alert"); }
		}

		static public string StrCouldNotResolveDestination
		{
			get { return GetText("Could not resolve link destination"); }
		}

		static public string StrRotatePageClockwise
		{
			get { return GetText("Rotate Page Clockwise"); }
		}

		static public string StrRotatePageCounterClockwise
		{
			get { return GetText("Rotate Page Counterclockwise"); }
		}

		static public string StrPadding
		{
			get { return GetText("Padding"); }
		}

		/// <summary>
		/// Builds on the StrPadding property and then appends a separately looked-up ":". Both
		/// lookups run on each read, and a change to the "Padding" entry carries into this label
		/// automatically.
		/// </summary>
		static public string StrPaddingColon
		{
			get { return StrPadding + GetText(":"); }
		}

		static public string MemoryLowWarningTitle
		{
			get { return GetText("Memory low"); }
		}

		static public string MemoryLowWarningMessage
		{
			get { return GetText("Your device is running low on memory. Save your work, and close unused documents."); }
		}

		static public string ErrMsgBadPageValue
		{
			get { return GetText("Invalid value entered for page"); }
		}

		static public string ErrMsgChooseRectangle
		{
			get { return GetText("Please choose a rectangle."); }
		}

		static public string ErrMsgNoValidDocuments
		{
			get { return GetText("No valid open documents to jump to."); }
		}

		static public string ErrMsgChooseValidFile
		{
			get { return GetText("Please choose a valid file."); }
		}

		static public string ErrMsgChooseHyperlink
		{
			get { return GetText("Please choose a hyperlink."); }
		}

		static public string StrAtMinimumOneColumnMustBeVisible
		{
			get { return GetText("At minimum one column must be visible."); }
		}

		static public string ErrMsgCannotSetLinkFromNewDoc
		{
			get { return GetText("Cannot set link from new document to a different document."); }
		}

		static public string ErrMsgCannotSetLinkToNewDoc
		{
			get { return GetText("Cannot set link to new document."); }
		}

		static public string ErrMsgSaveDocumentFirst
		{
			get { return GetText("You need to save the document first."); }
		}

		static public string StrEditHyperlinkAction
		{
			get { return GetText("Edit Hyperlink Action"); }
		}

		static public string StrCannotAddMarkup
		{
			get { return GetText("Cannot Add Markup"); }
		}

		static public string StrPageNotPresent
		{
			get { return GetText("The page associated with this search result is no longer present."); }
		}

		static public string StrHighlight
		{
			get { return GetText("Highlight"); }
		}

		/// <summary>
		/// Same key as StrFeatureUnderline.
		/// </summary>
		static public string StrUnderline
		{
			get { return GetText("Underline"); }
		}

		static public string StrSquiggly
		{
			get { return GetText("Squiggly"); }
		}

		static public string StrStrikethrough
		{
			get { return GetText("Strikethrough"); }
		}

		/// <summary>
		/// Same key as StrAddBookmarkFeature.
		/// </summary>
		static public string StrAddBookmark
		{
			get { return GetText("Add Bookmark"); }
		}

		static public string StrEditBookmark
		{
			get { return GetText("Edit Bookmark"); }
		}

		static public string StrAddHyperlink
		{
			get { return GetText("Add Hyperlink"); }
		}

		static public string StrSearchFormFields
		{
			get { return GetText("Search Form Fields"); }
		}

		static public string StrSearchMarkups
		{
			get { return GetText("Search Markups"); }
		}

		static public string StrCaseSensitive
		{
			get { return GetText("Case Sensitive"); }
		}

		static public string StrWholeWordsOnly
		{
			get { return GetText("Whole Words Only"); }
		}

		static public string StrRecoveryErrorTitle
		{
			get { return GetText("Recovery Error"); }
		}

		/// <summary>
		/// The escaped quotes put literal double-quote characters around Found inside the key, and
		/// a matching table entry must contain them too.
		/// </summary>
		static public string StrRecoveryErrorMessage
		{
			get { return GetText("Cannot recover multiple \"Found\" documents with the same filename and path."); }
		}

		/// <summary>
		/// One placeholder, in single quotes, for the item being removed. For example, with
		/// "Rectangle" it reads "Delete 'Rectangle' from Group".
		/// </summary>
		static public string StrDeleteItemFromGroup
		{
			get { return GetText("Delete '{0}' from Group"); }
		}

		static public string StrDocAlreadyExistsInList
		{
			get { return GetText("Document already exists in layer list"); }
		}

		/// <summary>
		/// Starts with an escaped quote, holds one placeholder and one line feed. For example, with
		/// "Plan.pdf" the first line is "Plan.pdf" in quotes followed by " already exists." and the
		/// second asks whether to replace it.
		/// </summary>
		static public string StrOverwriteFileMessage
		{
			get { return GetText("\"{0}\" already exists.\nDo you want to replace it?"); }
		}

		static public string StrSaveFiles
		{
			get { return GetText("Save Files"); }
		}

		static public string StrChooseDirectory
		{
			get { return GetText("Choose Directory"); }
		}

		/// <summary>
		/// Same key as StrFeatureExtractPages.
		/// </summary>
		static public string StrExtractPages
		{
			get { return GetText("Extract Pages"); }
		}

		static public string StrExtractPagesSecurityWarningMessage
		{
			get { return GetText("Pages extracted from a secure file will lose their security settings.  Is it OK to continue?"); }
		}

		/// <summary>
		/// Same key as CheckedOutOnAnotherDeviceAlertTitle.
		/// </summary>
		static public string StrWarning
		{
			get { return GetText("Warning"); }
		}

		/// <summary>
		/// One placeholder for the source document. For example, with "Plan.pdf" it reads "Pages
		/// from Plan.pdf".
		/// </summary>
		static public string StrPagesFrom
		{
			get { return GetText("Pages from {0}"); }
		}

		static public string StrSelected
		{
			get { return GetText("Selected"); }
		}

		static public string StrCurrent
		{
			get { return GetText("Current"); }
		}

		static public string StrInactive
		{
			get { return GetText("Inactive"); }
		}

		static public string StrFirstPage
		{
			get { return GetText("First Page"); }
		}

		static public string StrLastPage
		{
			get { return GetText("Last Page"); }
		}

		static public string StrNextPage
		{
			get { return GetText("Next Page"); }
		}

		static public string StrPreviousPage
		{
			get { return GetText("Previous Page"); }
		}

		static public string StrNextView
		{
			get { return GetText("Next View"); }
		}

		static public string StrPreviousView
		{
			get { return GetText("Previous View"); }
		}

		static public string StrSummary
		{
			get { return GetText("Summary"); }
		}

		static public string StrEnterPageRange
		{
			get { return GetText("Please enter a valid page range"); }
		}

		static public string StrEnterValidLayerName
		{
			get { return GetText("Please enter a valid layer name"); }
		}

		static public string StrDeletePagesAfterExtraction
		{
			get { return GetText("Delete pages after extraction"); }
		}

		static public string StrExtractPagesAsSeparateFiles
		{
			get { return GetText("Extract pages as separate files"); }
		}

		static public string StrUsePageLabelsToNameFiles
		{
			get { return GetText("Use page labels to name files"); }
		}

		static public string StrOverwriteExistingFiles
		{
			get { return GetText("Overwrite existing files"); }
		}

		static public string ExistingProjectsLabel
		{
			get { return GetText("Existing Projects"); }
		}

		static public string StrOpenFilesAfterExtraction
		{
			get { return GetText("Open files after extraction"); }
		}

		static public string StrResumeCount
		{
			get { return GetText("Resume Count"); }
		}

		static public string StrIncludeBookmarks
		{
			get { return GetText("Include Bookmarks"); }
		}

		static public string StrIncludeFileAttachments
		{
			get { return GetText("Include File Attachments"); }
		}

		static public string StrMergeDocumentProperties
		{
			get { return GetText("Merge Document Properties"); }
		}

		static public string StrMergeLayers
		{
			get { return GetText("Merge Layers"); }
		}

		static public string StrUseFileNameInPageLabel
		{
			get { return GetText("Use Filename as Page Label"); }
		}

		static public string StrCombineDocuments
		{
			get { return GetText("Combine PDF Files"); }
		}

		static public string StrCombinePDFWarning
		{
			get { return GetText("Combine PDF Warning"); }
		}

		static public string StrReduceFileSizeError
		{
			get { return GetText("Reduce File Size Error"); }
		}

		/// <summary>
		/// A fragment meant to precede an item name and StrDueToSecurityRestrictions. For example,
		/// StrCouldNotAdd + " Plan.pdf " + StrDueToSecurityRestrictions reads "Could not add
		/// Plan.pdf because it is protected." The spaces come from the caller, since neither key
		/// has them.
		/// </summary>
		static public string StrCouldNotAdd
		{
			get { return GetText("Could not add"); }
		}

		/// <summary>
		/// A trailing fragment that begins in mid-sentence. It depends on the caller for the
		/// subject and the spacing before it.
		/// </summary>
		static public string StrDueToSecurityRestrictions
		{
			get { return GetText("because it is protected."); }
		}

		/// <summary>
		/// A single connecting word with no placeholder, so callers assemble the phrase themselves.
		/// StrOfX is the template form that includes the argument slot.
		/// </summary>
		static public string StrOf
		{
			get { return GetText("of"); }
		}

		/// <summary>
		/// A single connecting word, to be joined to other text by the caller.
		/// </summary>
		static public string StrFor
		{
			get { return GetText("for"); }
		}

		static public string StrFilename
		{
			get { return GetText("Filename"); }
		}

		static public string StrPath
		{
			get { return GetText("Path"); }
		}

		static public string StrAddOpenFiles
		{
			get { return GetText("Add Open Files"); }
		}

		/// <summary>
		/// Same key as Add.
		/// </summary>
		static public string StrAdd
		{
			get { return GetText("Add"); }
		}

		static public string StrModify
		{
			get { return GetText("Modify"); }
		}

		static public string StrAddFiles
		{
			get { return GetText("Add Files"); }
		}

		static public string StrChooseFiles
		{
			get { return GetText("Choose Files"); }
		}

		static public string StrAddLeader
		{
			get { return GetText("Add Leader"); }
		}

		static public string StrDeleteLeader
		{
			get { return GetText("Delete Leader"); }
		}

		static public string StrImportHatchPattern
		{
			get { return GetText("Import Hatch Pattern..."); }
		}

		static public string StrImportStamp
		{
			get { return GetText("Import Stamp..."); }
		}

		static public string StrChangeStampFolder
		{
			get { return GetText("Change Stamp Folder..."); }
		}

		static public string StrCopyPages
		{
			get { return GetText("Copy Pages"); }
		}

		static public string StrCutPages
		{
			get { return GetText("Cut Pages"); }
		}

		static public string StrCustomRange
		{
			get { return GetText("Custom Range"); }
		}

		static public string StrSpecificPages
		{
			get { return GetText("Type specific pages and/or ranges"); }
		}

		static public string StrAllPages
		{
			get { return GetText("All Pages"); }
		}

		static public string StrSelectPages
		{
			get { return GetText("Select Pages"); }
		}

		static public string StrSelectTwoPointsToCalibrate
		{
			get { return GetText("Select two points to calibrate measuring tool."); }
		}

		static public string StrResetDefaultStampFolder
		{
			get { return GetText("Reset Default Stamp Folder"); }
		}

		static public string StrIncludeColumnHeaders
		{
			get { return GetText("Include Column Headers"); }
		}

		static public string StrIncludeIdColumns
		{
			get { return GetText("Include ID Columns"); }
		}

		static public string StrIncludeMeasurementUnits
		{
			get { return GetText("Include Measurement Units"); }
		}

		static public string StrOpenFileAfterCreation
		{
			get { return GetText("Open File After Creation"); }
		}

		static public string StrInclude
		{
			get { return GetText("Include"); }
		}

		/// <summary>
		/// Same key as StrFeatureMarkups.
		/// </summary>
		static public string StrMarkups
		{
			get { return GetText("Markups"); }
		}

		static public string StrTotal
		{
			get { return GetText("Total"); }
		}

		static public string StrTotals
		{
			get { return GetText("Totals"); }
		}

		static public string StrMarkupsTotals
		{
			get { return GetText("Markups & Totals"); }
		}

		/// <summary>
		/// Same key as ExcludeFilteredMarkups.
		/// </summary>
		static public string StrExcludeFilteredMarkups
		{
			get { return GetText("Exclude Filtered Markups"); }
		}

		static public string StrExcludeHiddenColumns
		{
			get { return GetText("Exclude Hidden Columns"); }
		}

		static public string StrFormatNumbers
		{
			get { return GetText("Format Numbers"); }
		}

		static public string StrSummaryOptions
		{
			get { return GetText("Summary Options"); }
		}

		static public string StrCsvOptions
		{
			get { return GetText("CSV Options"); }
		}

		/// <summary>
		/// Same key as StrCSVSummary.
		/// </summary>
		static public string StrCsvSummary
		{
			get { return GetText("CSV Summary"); }
		}

		static public string StrPdfOptions
		{
			get { return GetText("PDF Options"); }
		}

		/// <summary>
		/// Same key as StrPDFSummary.
		/// </summary>
		static public string StrPdfSummary
		{
			get { return GetText("PDF Summary"); }
		}

		static public string StrAppendToCurrentPDF
		{
			get { return GetText("Append to Current PDF"); }
		}

		static public string StrCreateHyperlinks
		{
			get { return GetText("Create Hyperlinks"); }
		}

		static public string StrIncludeTotals
		{
			get { return GetText("Include Totals"); }
		}

		static public string StrIncludePageContent
		{
			get { return GetText("Include Page Content"); }
		}

		static public string StrTitle
		{
			get { return GetText("Title"); }
		}

		static public string StrAccept
		{
			get { return GetText("Accept"); }
		}

		static public string StrDecline
		{
			get { return GetText("Decline"); }
		}

		static public string StrTitleColon
		{
			get { return GetText("Title:"); }
		}

		static public string StrStyle
		{
			get { return GetText("Style"); }
		}

		static public string StrFlow
		{
			get { return GetText("Flow"); }
		}

		static public string StrTable
		{
			get { return GetText("Table"); }
		}

		static public string StrSmall
		{
			get { return GetText("Small"); }
		}

		/// <summary>
		/// Same key as DropdownMediumPreference.
		/// </summary>
		static public string StrMedium
		{
			get { return GetText("Medium"); }
		}

		static public string StrLarge
		{
			get { return GetText("Large"); }
		}

		static public string StrPreview
		{
			get { return GetText("Preview"); }
		}

		static public string StrPageSize
		{
			get { return GetText("Page Size"); }
		}

		static public string StrPageSizeColon
		{
			get { return GetText("Page Size:"); }
		}

		static public string StrPortrait
		{
			get { return GetText("Portrait"); }
		}

		static public string StrLandscape
		{
			get { return GetText("Landscape"); }
		}

		static public string StrOrientation
		{
			get { return GetText("Orientation"); }
		}

		static public string StrOrientationColon
		{
			get { return GetText("Orientation:"); }
		}

		static public string StrUseCurrentColumnWidths
		{
			get { return GetText("Use Current Column Widths"); }
		}

		static public string StrLetter
		{
			get { return GetText("Letter"); }
		}

		static public string StrTabloid
		{
			get { return GetText("Tabloid"); }
		}

		static public string StrLegal
		{
			get { return GetText("Legal"); }
		}

		static public string StrLeave
		{
			get { return GetText("Leave"); }
		}

		/// <summary>
		/// Same key as SyncCategory.
		/// </summary>
		static public string StrSync
		{
			get { return GetText("Sync"); }
		}

		/// <summary>
		/// Same key as Join.
		/// </summary>
		static public string StrJoin
		{
			get { return GetText("Join"); }
		}

		static public string StrStart
		{
			get { return GetText("Start"); }
		}

		static public string StrSession
		{
			get { return GetText("Session"); }
		}

		static public string StrSessionNew
		{
			get { return GetText("New Session"); }
		}

		static public string StrProjectNew
		{
			get { return GetText("New Project"); }
		}

		/// <summary>
		/// Same key as StudioRememberPassword.
		/// </summary>
		static public string StrRememberPassword
		{
			get { return GetText("Remember Password"); }
		}

		static public string StrAlphabetically
		{
			get { return GetText("Alphabetically"); }
		}

		static public string StrByDate
		{
			get { return GetText("By Date"); }
		}

		static public string StrByName
		{
			get { return GetText("By Name"); }
		}

		static public string StrByID
		{
			get { return GetText("By ID"); }
		}

		static public string StrHome
		{
			get { return GetText("Home"); }
		}

		static public string StrProject
		{
			get { return GetText("Project"); }
		}

		static public string StrProjectPath
		{
			get { return GetText("Project Path"); }
		}

		static public string StrProjectPathColon
		{
			get { return GetText("Project Path:"); }
		}

		static public string StrCheckedOutBy
		{
			get { return GetText("Checked Out By"); }
		}

		static public string StrWaitingDownload
		{
			get { return GetText("Waiting Download"); }
		}

		static public string StrStudioIDColon
		{
			get { return GetText("Studio ID:"); }
		}

		static public string StrStartStudioSession
		{
			get { return GetText("Start Studio Session"); }
		}

		static public string StrSessionName
		{
			get { return GetText("Session Name"); }
		}

		static public string StrSessionNameColon
		{
			get { return GetText("Session Name:"); }
		}

		static public string StrCreateStudioAccount
		{
			get { return GetText("Create Studio Account"); }
		}

		static public string StrMarkupAlert
		{
			get { return GetText("Markup Alert"); }
		}

		static public string StrAddDocuments
		{
			get { return GetText("Add Documents"); }
		}

		/// <summary>
		/// Same key as StudioSessionExpiresLabel.
		/// </summary>
		static public string StrSessionExpires
		{
			get { return GetText("Session Expires"); }
		}

		static public string StrRestrictAttendees
		{
			get { return GetText("Restrict Attendees"); }
		}

		static public string StrSessionID
		{
			get { return GetText("Session ID"); }
		}

		static public string StrSessionIDColon
		{
			get { return GetText("Session ID:"); }
		}

		/// <summary>
		/// Shares "Project ID" with ProjectID. StrProjectIdColon is the colon form.
		/// </summary>
		static public string StrProjectId
		{
			get { return GetText("Project ID"); }
		}

		static public string StrProjectIdColon
		{
			get { return GetText("Project ID:"); }
		}

		static public string StrProjectName
		{
			get { return GetText("Project Name"); }
		}

		static public string StrProjectNameColon
		{
			get { return GetText("Project Name:"); }
		}

		static public string StrCopyInvitation
		{
			get { return GetText("Copy Invitation"); }
		}

		static public string StrSessionInvitation
		{
			get { return GetText("Session Invitation"); }
		}

		static public string StrProjectInvitation
		{
			get { return GetText("Project Invitation"); }
		}

		static public string StrSessionInformation
		{
			get { return GetText("Session Information"); }
		}

		static public string StrProjectInformation
		{
			get { return GetText("Project Information"); }
		}

		static public string StrInvitees
		{
			get { return GetText("Invitees"); }
		}

		static public string StrMessageOptional
		{
			get { return GetText("Message (Optional)"); }
		}

		static public string StrEmailAddress
		{
			get { return GetText("Email Address"); }
		}

		static public string StrRecord
		{
			get { return GetText("Record"); }
		}

		static public string LoadMoreItems
		{
			get { return GetText("Load more items"); }
		}

		static public string StrAgreement
		{
			get { return GetText("Agreement"); }
		}

		static public string StrExecutive
		{
			get { return GetText("Executive"); }
		}

		static public string StrSessionSettings
		{
			get { return GetText("Session Settings"); }
		}

		static public string StrProjectSettings
		{
			get { return GetText("Project Settings"); }
		}

		/// <summary>
		/// Same key as GeneralCategory.
		/// </summary>
		static public string StrGeneral
		{
			get { return GetText("General"); }
		}

		/// <summary>
		/// Same key as PermissionsTitle.
		/// </summary>
		static public string StrPermissions
		{
			get { return GetText("Permissions"); }
		}

		static public string StrFolderPermissions
		{
			get { return GetText("Folder Permissions"); }
		}

		static public string StrTotalUsers
		{
			get { return GetText("Total Users"); }
		}

		static public string StrTotalUsersColon
		{
			get { return GetText("Total Users:"); }
		}

		static public string StrTotalFiles
		{
			get { return GetText("Total Files"); }
		}

		static public string StrTotalFilesColon
		{
			get { return GetText("Total Files:"); }
		}

		static public string StrTotalFolders
		{
			get { return GetText("Total Folders"); }
		}

		static public string StrTotalFoldersColon
		{
			get { return GetText("Total Folders:"); }
		}

		static public string StrTotalSpace
		{
			get { return GetText("Total Space"); }
		}

		static public string StrTotalSpaceColon
		{
			get { return GetText("Total Space:"); }
		}

		static public string StrVersion
		{
			get { return GetText("Version"); }
		}

		static public string StrCreatedOn
		{
			get { return GetText("Created On"); }
		}

		static public string StrCreatedOnColon
		{
			get { return GetText("Created On:"); }
		}

		static public string StrEnabled
		{
			get { return GetText("Enabled"); }
		}

		static public string StrExpiration
		{
			get { return GetText("Expiration"); }
		}

		static public string StrExpirationColon
		{
			get { return GetText("Expiration:"); }
		}

		static public string StrManageNotifications
		{
			get { return GetText("Manage Notifications"); }
		}

		static public string StrManageSharedLinks
		{
			get { return GetText("Manage Shared Links"); }
		}

		static public string StrEmailNotifications
		{
			get { return GetText("Email Notifications"); }
		}

		static public string StrApply
		{
			get { return GetText("Apply"); }
		}

		static public string StrAttendeeAccess
		{
			get { return GetText("Attendee Access"); }
		}

		static public string StrAccess
		{
			get { return GetText("Access"); }
		}

		/// <summary>
		/// Shares "Appearance" with StrAppearance.
		/// </summary>
		static public string Appearance
		{
			get { return GetText("Appearance"); }
		}

		static public string StrAllow
		{
			get { return GetText("Allow"); }
		}

		static public string StrDeny
		{
			get { return GetText("Deny"); }
		}

		static public string StrPending
		{
			get { return GetText("Pending"); }
		}

		static public string StrSetMargins
		{
			get { return GetText("Set Margins"); }
		}

		static public string StrSetMarginsEllipsis
		{
			get { return GetText("Set Margins..."); }
		}

		static public string StrMargins
		{
			get { return GetText("Margins"); }
		}

		static public string StrJoinPending
		{
			get { return GetText("Join Pending"); }
		}

		/// <summary>
		/// Contains two line feeds between the two sentences, and both breaks are part of the key.
		/// </summary>
		static public string StrPermissionFromHostMessage
		{
			get { return GetText("You need permission from the Host to join this session. \n\nPlease wait while the Host reviews your pending Join request, otherwise cancel."); }
		}

		static public string StrContinue
		{
			get { return GetText("Continue"); }
		}

		static public string StrUninvitedAttendeesJoinMsg
		{
			get { return GetText("Uninvited Attendees have attempted to join this restricted Session. Click 'Continue' to set Access Control for Pending Attendees."); }
		}

		static public string StrChangePassword
		{
			get { return GetText("Change Password"); }
		}

		static public string StrInherit
		{
			get { return GetText("Inherit"); }
		}

		static public string StrFullControl
		{
			get { return GetText("Full Control"); }
		}

		static public string StrSendInvitations
		{
			get { return GetText("Send Invitations"); }
		}

		static public string StrManageUserAccess
		{
			get { return GetText("Manage User Access"); }
		}

		static public string StrManagePermissions
		{
			get { return GetText("Manage Permissions"); }
		}

		static public string StrSendPDFsToSessions
		{
			get { return GetText("Send PDFs to Sessions"); }
		}

		static public string StrCheckout
		{
			get { return GetText("Check Out"); }
		}

		static public string StrRevokeCheckout
		{
			get { return GetText("Revoke Check Out"); }
		}

		static public string StrShareFileLinks
		{
			get { return GetText("Share File Links"); }
		}

		static public string StrCurrentPasswordColon
		{
			get { return GetText("Current Password:"); }
		}

		static public string StrNewPasswordColon
		{
			get { return GetText("New Password:"); }
		}

		static public string StrVerifyPasswordColon
		{
			get { return GetText("Verify Password:"); }
		}

		static public string StrPasswordRequired
		{
			get { return GetText("Password Required"); }
		}

		static public string StrPasswordsDontMatchError
		{
			get { return GetText("The entered passwords don't match.  Please try again."); }
		}

		/// <summary>
		/// Same key as Type. StrTypeColon is the colon variant.
		/// </summary>
		static public string StrType
		{
			get { return GetText("Type"); }
		}

		static public string StrTypeColon
		{
			get { return GetText("Type:"); }
		}

		static public string StrColumns
		{
			get { return GetText("Columns"); }
		}

		static public string StrColumnsColon
		{
			get { return GetText("Columns:"); }
		}

		static public string StrReportTitle
		{
			get { return GetText("Report Title"); }
		}

		static public string StrReportTitleColon
		{
			get { return GetText("Report Title:"); }
		}

		static public string StrReport
		{
			get { return GetText("Report"); }
		}

		static public string StrFilter
		{
			get { return GetText("Filter"); }
		}

		static public string StrThumbnails
		{
			get { return GetText("Thumbnails"); }
		}

		static public string StrBookmarks
		{
			get { return GetText("Bookmarks"); }
		}

		static public string StrToolChest
		{
			get { return GetText("Tool Chest"); }
		}

		static public string StrFileAccess
		{
			get { return GetText("File Access"); }
		}

		static public string StrMeasurements
		{
			get { return GetText("Measurements"); }
		}

		static public string StrStudio
		{
			get { return GetText("Studio"); }
		}

		static public string StrStudioLogin
		{
			get { return GetText("Studio Login"); }
		}

		static public string StrLayers
		{
			get { return GetText("Layers"); }
		}

		static public string StrRecordSummary
		{
			get { return GetText("Record Summary"); }
		}

		static public string StrPdfPackageReport
		{
			get { return GetText("PDF Package Report"); }
		}

		static public string StrCombineFileReport
		{
			get { return GetText("Combine File Report"); }
		}

		static public string StrIncludeAttendeesList
		{
			get { return GetText("Include Attendees List"); }
		}

		static public string StrIncludeDocumentList
		{
			get { return GetText("Include Document List"); }
		}

		static public string StrIncludeFilteredRecordItems
		{
			get { return GetText("Include Filtered Record Items"); }
		}

		static public string StrTime
		{
			get { return GetText("Time"); }
		}

		static public string StrDocument
		{
			get { return GetText("Document"); }
		}

		static public string StrNoPendingActivity
		{
			get { return GetText("No Pending Activity"); }
		}

		static public string EnterFullScreen
		{
			get { return GetText("Enter Full Screen"); }
		}

		static public string ExitFullScreen
		{
			get { return GetText("Exit Full Screen"); }
		}

		static public string StrIncludeUserMarkups
		{
			get { return GetText("Include User Markups"); }
		}

		static public string StrSaveOptions
		{
			get { return GetText("Save Options"); }
		}

		static public string StrReportOptions
		{
			get { return GetText("Report Options"); }
		}

		static public string StrGenerateReport
		{
			get { return GetText("Generate Report"); }
		}

		static public string StrOther
		{
			get { return GetText("Other"); }
		}

		static public string StrOtherEllipsis
		{
			get { return GetText("Other..."); }
		}

		static public string StrApplyToAllPages
		{
			get { return GetText("Apply to All Pages"); }
		}

		static public string StrApplyToSelectedPages
		{
			get { return GetText("Apply to Selected Pages"); }
		}

		static public string StrApplyMarkupsToAllPages
		{
			get { return GetText("Apply Markups to All Pages"); }
		}

		static public string StrCreateSessionSub
		{
			get { return GetText("Create Session Subfolder"); }
		}

		static public string StrCloseFilesAfter
		{
			get { return GetText("Close Files After Finishing"); }
		}

		static public string StrDoNotSave
		{
			get { return GetText("Do Not Save Files"); }
		}

		static public string StrSaveInFolder
		{
			get { return GetText("Save in Folder"); }
		}

		static public string StrSaveandOverwrite
		{
			get { return GetText("Save (Overwrite Existing)"); }
		}

		static public string AllowMarkupRecoveryUnflatten
		{
			get { return GetText("Allow Markup Recovery (Unflatten)"); }
		}

		static public string CannotUnflatten
		{
			get { return GetText("Cannot Be Unflattened"); }
		}

		static public string FlattenMarkups
		{
			get { return GetText("Flatten Markups"); }
		}

		static public string FlattenAllMarkups
		{
			get { return GetText("Flatten All Markups"); }
		}

		/// <summary>
		/// Same key as StrExcludeFilteredMarkups.
		/// </summary>
		static public string ExcludeFilteredMarkups
		{
			get { return GetText("Exclude Filtered Markups"); }
		}

		static public string OnlyFlattenSelectedMarkups
		{
			get { return GetText("Only Flatten Selected Markups"); }
		}

		static public string Operation
		{
			get { return GetText("Operation"); }
		}

		static public string OpenRevision
		{
			get { return GetText("Open Revision"); }
		}

		static public string RestoreRevision
		{
			get { return GetText("Restore Revision"); }
		}

		static public string StrLifetimeOfProject
		{
			get { return GetText("Lifetime of Project"); }
		}

		/// <summary>
		/// The property name and the key describe the same duration in different words. Only the
		/// key text "24 Hours" decides the lookup.
		/// </summary>
		static public string StrOneDay
		{
			get { return GetText("24 Hours"); }
		}

		static public string StrAuthorize
		{
			get { return GetText("Authorize"); }
		}

		static public string StrAuthorization
		{
			get { return GetText("Authorization"); }
		}

		static public string StrManualAuthorization
		{
			get { return GetText("Manual Authorization"); }
		}

		static public string StrManualAuthInstructions
		{
			get { return GetText("To manually obtain an authorization code choose one of the following"); }
		}

		static public string StrWeb
		{
			get { return GetText("Web"); }
		}

		static public string StrSerialNumber
		{
			get { return GetText("Serial Number"); }
		}

		static public string StrSerialNumberColon
		{
			get { return GetText("Serial Number:"); }
		}

		static public string StrProductKey
		{
			get { return GetText("Product Key"); }
		}

		static public string StrProductKeyColon
		{
			get { return GetText("Product Key:"); }
		}

		static public string StrSecurityID
		{
			get { return GetText("Security ID"); }
		}

		static public string StrAuthorizationCode
		{
			get { return GetText("Authorization Code"); }
		}

		static public string StrUnregisterBeforeUninstallWarning
		{
			get { return GetText("Note: Please unregister Revu Mac before uninstalling."); }
		}

		static public string StrOnline
		{
			get { return GetText("Online"); }
		}

		static public string StrManual
		{
			get { return GetText("Manual"); }
		}

		static public string StrFinishRegistration
		{
			get { return GetText("Finish Registration"); }
		}

		static public string StrRegistrationInstructions
		{
			get { return GetText("Enter serial number and product key to register."); }
		}

		static public string StrComputerName
		{
			get { return GetText("Computer Name"); }
		}

		static public string StrComputerNameColon
		{
			get { return GetText("Computer Name:"); }
		}

		static public string StrUseAsTrial
		{
			get { return GetText("Use as Trial"); }
		}

		static public string StrSkip
		{
			get { return GetText("Skip"); }
		}

		static public string StrHideCommandBar
		{
			get { return GetText("Hide Command Bar"); }
		}

		static public string StrCreateAccount
		{
			get { return GetText("Create Account"); }
		}

		static public string StrInto
		{
			get { return GetText("Into"); }
		}

		static public string StrInterleavePages
		{
			get { return GetText("Interleave Pages"); }
		}

		static public string StrClearAlignment
		{
			get { return GetText("Clear Alignment"); }
		}

		static public string StrLicenseAgreement
		{
			get { return GetText("License Agreement"); }
		}

		static public string StrKeyboardShortcuts
		{
			get { return GetText("Keyboard Shortcuts"); }
		}

		static public string StrGettingStarted
		{
			get { return GetText("Getting Started"); }
		}

		static public string StrNewDocument
		{
			get { return GetText("New Document"); }
		}

		static public string StrFeatureOverview
		{
			get { return GetText("Feature Overview"); }
		}

		static public string StrViewRevuMacEULA
		{
			get { return GetText("View Revu Mac EULA"); }
		}

		static public string StrRegTrialSubtitle
		{
			get { return GetText("This is a fully functional trial version."); }
		}

		/// <summary>
		/// The \\r\\n escapes leave a literal backslash, r, backslash, n in the key rather than
		/// line breaks, so a table entry must contain those four characters to match. Two
		/// placeholders precede an added "s". For example, with 5 and "unit" it reads "There are 5
		/// units remaining in the trial.", followed by the backslash sequence.
		/// </summary>
		static public string StrRegTrialNormalInfo
		{
			get { return GetText("There are {0} {1}s remaining in the trial.\\r\\nClick \"Use as Trial\" to continue."); }
		}

		/// <summary>
		/// Same literal backslash sequence as the plural template, but with no "s" after {1}. For
		/// example, with 1 and "unit" it reads "There is only 1 unit remaining in the trial.",
		/// followed by the backslash sequence.
		/// </summary>
		static public string StrRegTrialLastInfo
		{
			get { return GetText("There is only {0} {1} remaining in the trial.\\r\\nClick \"Use as Trial\" to continue."); }
		}

		static public string StrRegTrialExpiredInfo
		{
			get { return GetText("The trial has expired.  Please contact Mirilix Software to purchase a license for this product."); }
		}

		/// <summary>
		/// One placeholder inside single quotes for the file name. The rest of the sentence is
		/// fixed, so with "Plan.pdf" it opens "'Plan.pdf' has been edited outside of".
		/// </summary>
		static public string StrFileEditedOutsideRevu
		{
			get { return GetText("'{0}' has been edited outside of Revu Mac which has caused an error. You will lose all changes made in Revu Mac since your last save."); }
		}

		static public string StrFileError
		{
			get { return GetText("File Error"); }
		}

		/// <summary>
		/// Returns a fixed literal without a lookup, so it reads the same under every localization,
		/// while the menu titles after it are translated.
		/// </summary>
		static public string StrRevu
		{
			get { return "Revu"; }
		}

		static public string StrWouldYouLikeToMakeDefaultViewer
		{
			get { return GetText("Would you like to make Revu the default viewer for PDF files?"); }
		}

		static public string StrHidePanels
		{
			get { return GetText("Hide Panels"); }
		}

		static public string StrFeaturePerimeter
		{
			get { return GetText("Perimeter"); }
		}

		static public string StrAboutRevu
		{
			get { return GetText("About Revu"); }
		}

		static public string StrPreferencesEllipsis
		{
			get { return GetText("Preferences..."); }
		}

		static public string StrServices
		{
			get { return GetText("Services"); }
		}

		static public string StrHideRevu
		{
			get { return GetText("Hide Revu"); }
		}

		static public string StrHideOthers
		{
			get { return GetText("Hide Others"); }
		}

		static public string StrQuitRevu
		{
			get { return GetText("Quit Revu"); }
		}

		static public string StrOpenRecent
		{
			get { return GetText("Open Recent"); }
		}

		static public string StrMinimize
		{
			get { return GetText("Minimize"); }
		}

		static public string StrBringAllToFront
		{
			get { return GetText("Bring All To Front"); }
		}

		static public string StrPageLayoutColon
		{
			get { return GetText("Page Layout:"); }
		}

		static public string StrSingleDisplayColon
		{
			get { return GetText("Single Display:"); }
		}

		static public string StrContinuousDisplayColon
		{
			get { return GetText("Continuous Display:"); }
		}

		static public string StrSaveModeColon
		{
			get { return GetText("Save Mode:"); }
		}

		static public string StrMaximumZoomColon
		{
			get { return GetText("Maximum Zoom:"); }
		}

		static public string StrRotateAllPagesByDefault
		{
			get { return GetText("Rotate all pages by default"); }
		}

		static public string StrAutoReorderBookmarks
		{
			get { return GetText("Auto Reorder Bookmarks"); }
		}

		static public string StrAllowSavingToTempFolder
		{
			get { return GetText("Allow Saving To Temp Folder"); }
		}

		static public string StrPromptUserIfFileIsLocked
		{
			get { return GetText("Prompt user if file is locked"); }
		}

		static public string StrFindHyperlinksInPDFContent
		{
			get { return GetText("Find Hyperlinks in PDF Content"); }
		}

		static public string StrRememberLastPage
		{
			get { return GetText("Remember Last Page"); }
		}

		static public string StrAutoDetectPageSize
		{
			get { return GetText("Auto Detect by page size"); }
		}

		static public string StrEnableRecentFiles
		{
			get { return GetText("Enable Recent Files"); }
		}

		static public string StrShowPreviewOfPDF
		{
			get { return GetText("Show preview of PDF"); }
		}

		static public string StrItemsInRecentFilesColon
		{
			get { return GetText("Items in Recent Files:"); }
		}

		static public string StrRecentHistoryLimitColon
		{
			get { return GetText("Recent history limit:"); }
		}

		/// <summary>
		/// Same key as Clear.
		/// </summary>
		static public string StrClear
		{
			get { return GetText("Clear"); }
		}

		static public string StrEnableDocumentRecovery
		{
			get { return GetText("Enable Document Recovery"); }
		}

		static public string StrResetHiddenMessages
		{
			get { return GetText("Reset Hidden Messages"); }
		}

		static public string StrShowSplashScreen
		{
			get { return GetText("Show Splash Screen"); }
		}

		static public string StrTabTruncationColon
		{
			get { return GetText("Tab Truncation:"); }
		}

		static public string StrSetAsDefaultPDFViewer
		{
			get { return GetText("Set As Default PDF Viewer"); }
		}

		static public string StrTakeVectorSnapshots
		{
			get { return GetText("Take Vector Snapshots"); }
		}

		static public string StrIncludeMarkupsInSnapshots
		{
			get { return GetText("Include Markups in Snapshots"); }
		}

		static public string StrMyTools
		{
			get { return GetText("My Tools"); }
		}

		static public string StrRecentTools
		{
			get { return GetText("Recent Tools"); }
		}

		static public string StrMySignatures
		{
			get { return GetText("My Signatures"); }
		}

		static public string StrRecents
		{
			get { return GetText("Recents"); }
		}

		static public string StrLocked
		{
			get { return GetText("Locked"); }
		}

		static public string StrUnlock
		{
			get { return GetText("Unlock"); }
		}

		static public string StrUnlocked
		{
			get { return GetText("Unlocked"); }
		}

		static public string StrChecked
		{
			get { return GetText("Checked"); }
		}

		static public string StrUnchecked
		{
			get { return GetText("Unchecked"); }
		}

		static public string StrSetStatus
		{
			get { return GetText("Set Status"); }
		}

		static public string StrAddToToolChest
		{
			get { return GetText("Add to Tool Chest"); }
		}

		static public string StrStoreScaleInPage
		{
			get { return GetText("Store Scale in Page"); }
		}

		static public string StrRecalculate
		{
			get { return GetText("Recalculate"); }
		}

		/// <summary>
		/// A single-character key, still passed through the lookup, so a table entry can replace
		/// the sign.
		/// </summary>
		static public string EqualSign
		{
			get { return GetText("="); }
		}

		static public string StrPrecisionColon
		{
			get { return GetText("Precision:"); }
		}

		static public string StrErasingContent
		{
			get { return GetText("Erasing Content"); }
		}

		static public string StrEraseContent
		{
			get { return GetText("Erase Content"); }
		}

		static public string StrCutContent
		{
			get { return GetText("Cut Content"); }
		}

		static public string StrCopyingContent
		{
			get { return GetText("Copying Content"); }
		}

		static public string StrMakeAnnotation
		{
			get { return GetText("Make Annotation"); }
		}

		static public string StrSnapOrthogonal
		{
			get { return GetText("Snap Orthogonal"); }
		}

		static public string StrFileProperties
		{
			get { return GetText("File Properties"); }
		}

		static public string StrCustomProperties
		{
			get { return GetText("Custom Properties"); }
		}

		static public string StrGeneralProperties
		{
			get { return GetText("General Properties"); }
		}

		/// <summary>
		/// Same key as Appearance.
		/// </summary>
		static public string StrAppearance
		{
			get { return GetText("Appearance"); }
		}

		static public string StrFileAttachments
		{
			get { return GetText("File Attachments"); }
		}

		static public string StrLayout
		{
			get { return GetText("Layout"); }
		}

		static public string StrUsersSlashGroups
		{
			get { return GetText("Users/Groups"); }
		}

		static public string StrShapeColon
		{
			get { return GetText("Shape:"); }
		}

		static public string StrHorizontalColon
		{
			get { return GetText("Horizontal:"); }
		}

		static public string StrVerticalColon
		{
			get { return GetText("Vertical:"); }
		}

		static public string StrScriptStyleColon
		{
			get { return GetText("Script Style:"); }
		}

		static public string StrAutoFontSize
		{
			get { return GetText("Auto Font Size"); }
		}

		static public string StrAddToMyTools
		{
			get { return GetText("Add to My Tools"); }
		}

		static public string StrFillColorColon
		{
			get { return GetText("Fill Color:"); }
		}

		static public string StrColorColon
		{
			get { return GetText("Color:"); }
		}

		/// <summary>
		/// StrOpacityColon and StrFillOpacityColon both look up "Opacity:", so the fill and stroke
		/// labels always read the same.
		/// </summary>
		static public string StrOpacityColon
		{
			get { return GetText("Opacity:"); }
		}

		/// <summary>
		/// Same "Opacity:" key as StrOpacityColon. The "Fill" in the name does not reach the text.
		/// </summary>
		static public string StrFillOpacityColon
		{
			get { return GetText("Opacity:"); }
		}

		static public string StrLineWidthColon
		{
			get { return GetText("Line Width:"); }
		}

		static public string StrStyleColon
		{
			get { return GetText("Style:"); }
		}

		static public string StrSizeColon
		{
			get { return GetText("Size:"); }
		}

		static public string StrInvert
		{
			get { return GetText("Invert"); }
		}

		static public string StrShowCaption
		{
			get { return GetText("Show Caption"); }
		}

		static public string StrShowCaptionLeaderLine
		{
			get { return GetText("Show Caption Leader Line"); }
		}

		static public string StrShowAllMeasurements
		{
			get { return GetText("Show All Measurements"); }
		}

		static public string StrShowCentroid
		{
			get { return GetText("Show Centroid"); }
		}

		static public string StrLineStartColon
		{
			get { return GetText("Line Start:"); }
		}

		static public string StrStartScaleColon
		{
			get { return GetText("Start Scale:"); }
		}

		static public string StrLineEndColon
		{
			get { return GetText("Line End:"); }
		}

		static public string StrEndScaleColon
		{
			get { return GetText("End Scale:"); }
		}

		static public string StrEndFillColorColon
		{
			get { return GetText("End Fill Color:"); }
		}

		static public string StrLeaderFillColorColon
		{
			get { return GetText("Leader Fill Color:"); }
		}

		static public string StrFontColon
		{
			get { return GetText("Font:"); }
		}

		static public string StrFontSizeColon
		{
			get { return GetText("Font Size:"); }
		}

		static public string StrLineSpaceColon
		{
			get { return GetText("Line Space:"); }
		}

		static public string StrMarginColon
		{
			get { return GetText("Margin:"); }
		}

		static public string StrTextColorColon
		{
			get { return GetText("Text Color:"); }
		}

		static public string StrFontStyleColon
		{
			get { return GetText("Font Style:"); }
		}

		static public string StrSymbolColon
		{
			get { return GetText("Symbol:"); }
		}

		static public string StrIconColon
		{
			get { return GetText("Icon:"); }
		}

		static public string StrSaveHeaderFooterSettingsAs
		{
			get { return GetText("Save Header Footer Settings as:"); }
		}

		static public string StrFitContentInMargins
		{
			get { return GetText("Fit content inside margins"); }
		}

		/// <summary>
		/// An image file name passed through GetText, so a localization can map it to a different
		/// file name. ImageItalic works the same way.
		/// </summary>
		static public string ImageBold
		{
			get { return GetText("bold.png"); }
		}

		static public string ImageItalic
		{
			get { return GetText("italic.png"); }
		}

		static public string StrRotationColon
		{
			get { return GetText("Rotation:"); }
		}

		/// <summary>
		/// One placeholder for the thing being added. For example, with "Rectangle" it reads "Add
		/// Rectangle". StrEditX, StrMoveX and StrDeleteX follow the same pattern with their own
		/// verbs.
		/// </summary>
		static public string StrAddX
		{
			get { return GetText("Add {0}"); }
		}

		/// <summary>
		/// For example, with "Rectangle" it reads "Edit Rectangle". StrEditMarkups is the fixed
		/// plural label.
		/// </summary>
		static public string StrEditX
		{
			get { return GetText("Edit {0}"); }
		}

		static public string StrEditMarkups
		{
			get { return GetText("Edit Markups"); }
		}

		/// <summary>
		/// For example, with "Rectangle" it reads "Move Rectangle". StrMoveMarkups is the fixed
		/// plural label.
		/// </summary>
		static public string StrMoveX
		{
			get { return GetText("Move {0}"); }
		}

		static public string StrMoveMarkups
		{
			get { return GetText("Move Markups"); }
		}

		/// <summary>
		/// For example, with "Rectangle" it reads "Delete Rectangle". StrDeleteMarkups is the fixed
		/// plural label.
		/// </summary>
		static public string StrDeleteX
		{
			get { return GetText("Delete {0}"); }
		}

		static public string StrDeleteMarkups
		{
			get { return GetText("Delete Markups"); }
		}

		static public string StrChat
		{
			get { return GetText("Chat"); }
		}

		static public string StrOverwriteToolSet
		{
			get { return GetText("Overwrite Tool Set"); }
		}

		static public string StrErrorImportingToolset
		{
			get { return GetText("Error importing Tool Set"); }
		}

		static public string StrErrorSequenceAlreadyExistsInToolchest
		{
			get { return GetText("The sequence already exists in the Tool Chest."); }
		}

		static public string StrErrorSequenceDoesntExistAddToMyTools
		{
			get { return GetText("The Sequence does not exist in the Tool Chest. Would you like to add it to My Tools?"); }
		}

		static public string StrErrorToolChestItemNotSupported
		{
			get { return GetText("Tool Chest item not supported"); }
		}

		static public string StrAreYouSureYouWantToClearYourRecentTools
		{
			get { return GetText("Are you sure you want to clear your Recent Tools?"); }
		}

		static public string StrOffline
		{
			get { return GetText("Offline"); }
		}

		static public string StrFollowing
		{
			get { return GetText("Following"); }
		}

		/// <summary>
		/// One placeholder for the person being followed. For example, with "Alex" it reads
		/// "Following Alex". StrFollowing is the bare form.
		/// </summary>
		static public string StrFollowingX
		{
			get { return GetText("Following {0}"); }
		}

		static public string StrReduceThumbnailSize
		{
			get { return GetText("Reduce Thumbnail Size"); }
		}

		static public string StrIncreaseThumbnailSize
		{
			get { return GetText("Increase Thumbnail Size"); }
		}

		static public string StrShowPageLabel
		{
			get { return GetText("Show Page Label"); }
		}

		static public string StrRevuHelp
		{
			get { return GetText("Revu Help"); }
		}

		static public string ErrMsgTooSmallToSplitFurther
		{
			get { return GetText("The view is too small to split any further"); }
		}

		/// <summary>
		/// One placeholder for the state. For example, with "Accepted" it reads "Set State as
		/// Accepted".
		/// </summary>
		static public string StrSetStateAsX
		{
			get { return GetText("Set State as {0}"); }
		}

		static public string StrRiseDrop
		{
			get { return GetText("Rise/Drop"); }
		}

		/// <summary>
		/// Two placeholders for position and total. For example, with 2 and 7 it reads "2 of 7".
		/// StrXOfYInParentheses wraps the same pair in parentheses as "(2 of 7)".
		/// </summary>
		static public string StrXOfY
		{
			get { return GetText("{0} of {1}"); }
		}

		/// <summary>
		/// Same two arguments as StrXOfY. With 2 and 7 it reads "(2 of 7)".
		/// </summary>
		static public string StrXOfYInParentheses
		{
			get { return GetText("({0} of {1})"); }
		}

		static public string StrWallArea
		{
			get { return GetText("Wall Area"); }
		}

		static public string StrEditLabel
		{
			get { return GetText("Edit Label"); }
		}

		static public string StrImportCustomColumns
		{
			get { return GetText("Import Custom Columns"); }
		}

		/// <summary>
		/// One placeholder for the rejected file. For example, with "cols.xml" it reads "cols.xml
		/// is not a valid Custom Columns xml file."
		/// </summary>
		static public string StrXNotValidCustomColumnXMLFile
		{
			get { return GetText("{0} is not a valid Custom Columns xml file."); }
		}

		static public string StrImportingCustomColumnsWillOverwriteWarning
		{
			get { return GetText("Importing Custom Columns will replace any existing Custom Columns and will be immediately applied to the active document. Would you like to continue?"); }
		}

		static public string CustomColumnImportNoPermissionTitle
		{
			get { return GetText("Unable to Import Custom Columns"); }
		}

		static public string CustomColumnImportNoPermissionMessage
		{
			get { return GetText("The Custom Columns could not be imported due to this document's security settings."); }
		}

		/// <summary>
		/// One placeholder for the server's error code. For example, with 503 it reads "Server
		/// Error: 503".
		/// </summary>
		static public string ServerErrorWithCode
		{
			get { return GetText("Server Error: {0}"); }
		}

		static public string StrChoice
		{
			get { return GetText("Choice"); }
		}

		static public string StrNumber
		{
			get { return GetText("Number"); }
		}

		static public string StrFormula
		{
			get { return GetText("Formula"); }
		}

		static public string StrCustom
		{
			get { return GetText("Custom"); }
		}

		static public string StrEditComments
		{
			get { return GetText("Edit Comments"); }
		}

		static public string StrSyncInclude
		{
			get { return GetText("Sync Include"); }
		}

		static public string StrSyncExclude
		{
			get { return GetText("Sync Exclude"); }
		}

		static public string StrConfirmPasswordColon
		{
			get { return GetText("Confirm Password:"); }
		}

		static public string StrShareFileForColon
		{
			get { return GetText("Share File for:"); }
		}

		static public string StrFileNameColon
		{
			get { return GetText("File Name:"); }
		}

		static public string StrLinkColon
		{
			get { return GetText("Link:"); }
		}

		static public string StrUnits
		{
			get { return GetText("Units"); }
		}

		static public string StrUnit
		{
			get { return GetText("Unit"); }
		}

		static public string StrUseOpenId
		{
			get { return GetText("Use OpenID"); }
		}

		static public string StrPrinting
		{
			get { return GetText("Printing:"); }
		}

		static public string StrChangingTheDocument
		{
			get { return GetText("Changing the Document:"); }
		}

		static public string StrAssemblingTheDocument
		{
			get { return GetText("Assembling the Document:"); }
		}

		static public string StrCopyingOrExtractingContent
		{
			get { return GetText("Copying or extracting content:"); }
		}

		static public string StrExtractingContentForAccessibility
		{
			get { return GetText("Extracting content for accessibility:"); }
		}

		static public string StrAddingMarkups
		{
			get { return GetText("Adding Markups:"); }
		}

		static public string StrFillingInFormFields
		{
			get { return GetText("Filling in form fields:"); }
		}

		static public string StrSigningDigitalSignatureFields
		{
			get { return GetText("Signing digital signature fields:"); }
		}

		static public string StrCreatingTemplatePages
		{
			get { return GetText("Creating template pages:"); }
		}

		static public string StrNoSecurity
		{
			get { return GetText("No Security"); }
		}

		static public string StrSecurity
		{
			get { return GetText("Security"); }
		}

		static public string StrPasswordRequiredToOpenPDF
		{
			get { return GetText("Password required to open PDF"); }
		}

		static public string StrPermissionSetOnPDF
		{
			get { return GetText("Permissions set on PDF"); }
		}

		static public string StrRestricted
		{
			get { return GetText("Restricted"); }
		}

		static public string StrAllowed
		{
			get { return GetText("Allowed"); }
		}

		static public string StrBothPasswordRequiredToOpenAndPermissionsSetOnPDF
		{
			get { return GetText("Password required to open PDF and permissions set on PDF"); }
		}

		static public string StrDocumentRestrictionsSummary
		{
			get { return GetText("Document Restrictions Summary"); }
		}

		static public string StrUpdateDocumentProperties
		{
			get { return GetText("Update Document Properties"); }
		}

		static public string StrHeadersAndFooters
		{
			get { return GetText("Headers and Footers"); }
		}

		static public string StrDeletePages
		{
			get { return GetText("Delete Pages"); }
		}

		static public string StrRemovePagesColon
		{
			get { return GetText("Remove Pages:"); }
		}

		static public string StrReplaceWithColon
		{
			get { return GetText("Replace with:"); }
		}

		static public string StrToColon
		{
			get { return GetText("To:"); }
		}

		static public string StrReplacePageContentOnly
		{
			get { return GetText("Replace page content only"); }
		}

		/// <summary>
		/// One placeholder in single quotes. For example, with "Plan.pdf" it reads "In 'Plan.pdf'".
		/// StrFromX and StrIntoX follow the same pattern with their own prepositions.
		/// </summary>
		static public string StrInX
		{
			get { return GetText("In '{0}'"); }
		}

		/// <summary>
		/// With "Plan.pdf" it reads "From 'Plan.pdf'".
		/// </summary>
		static public string StrFromX
		{
			get { return GetText("From '{0}'"); }
		}

		/// <summary>
		/// Unquoted placeholder after the word. For example, with 12 it reads "of 12". StrOf is the
		/// bare word without the argument.
		/// </summary>
		static public string StrOfX
		{
			get { return GetText("of {0}"); }
		}

		static public string StrInvalidPageRange
		{
			get { return GetText("Invalid page range."); }
		}

		static public string StrNoPagesToAddPleaseCheckPageRange
		{
			get { return GetText("There are no pages to add!  Please check new page range."); }
		}

		static public string StrReplacingContentRequiresPageCountMatch
		{
			get { return GetText("Replacing content only requires that the current document page count matches the new document page count."); }
		}

		static public string StrPageRangeColon
		{
			get { return GetText("Page Range:"); }
		}

		static public string StrMarkupTypesColon
		{
			get { return GetText("Markup Types:"); }
		}

		static public string StrTechnicalSupportInquiry
		{
			get { return GetText("Technical Support Inquiry"); }
		}

		static public string TechnicalSupportEmail
		{
			get { return GetText("support@vendor.example"); }
		}

		static public string StrOperatingSystemColon
		{
			get { return GetText("Operating System:"); }
		}

		static public string StrProductColon
		{
			get { return GetText("Product:"); }
		}

		/// <summary>
		/// With "Plan.pdf" it reads "Into 'Plan.pdf'".
		/// </summary>
		static public string StrIntoX
		{
			get { return GetText("Into '{0}'"); }
		}

		/// <summary>
		/// Four placeholders, in order: the status, who set it, then a date string and a time
		/// string formatted by the caller. All four are required. Passing three throws
		/// FormatException at {3}.
		/// </summary>
		static public string MarkupListStatusText
		{
			get { return GetText("{0} set by {1} on {2} at {3}"); }
		}

		static public string StrScaleGroup
		{
			get { return GetText("Scale Group"); }
		}

		static public string StrClearAllViewports
		{
			get { return GetText("Clear All Viewports"); }
		}

		static public string StrViewportWarning
		{
			get { return GetText("Viewport Warning"); }
		}

		static public string StrUntitledViewportQuestion
		{
			get { return GetText("This document contains 'Untitled' viewports which may interfere with calibration or measurements. Would you like to remove them?"); }
		}

		static public string StrUnflattenMarkups
		{
			get { return GetText("Unflatten Markups"); }
		}

		static public string StrEditBookmarkText
		{
			get { return GetText("Edit Bookmark Text"); }
		}

		static public string StrExportCaptureMedia
		{
			get { return GetText("Export Capture Media"); }
		}

		/// <summary>
		/// One placeholder inside single quotes for the protected file. With "Plan.pdf" the
		/// sentence opens "The file 'Plan.pdf' is protected."
		/// </summary>
		static public string StrTheFileXIsProtectedCannotBeUsedByReplacePages
		{
			get { return GetText("The file '{0}' is protected. It cannot be used by Replace Pages."); }
		}

		static public string StrExportCurrent
		{
			get { return GetText("Export Current"); }
		}

		static public string StrExportAll
		{
			get { return GetText("Export All"); }
		}

		/// <summary>
		/// The angle brackets are literal characters in the key and have no formatting meaning.
		/// </summary>
		static public string StrNewCustom
		{
			get { return GetText("<New Custom>"); }
		}

		static public string StrSaveSettingsColon
		{
			get { return GetText("Save Settings:"); }
		}

		static public string StrHeaderLeft
		{
			get { return GetText("Header Left"); }
		}

		/// <summary>
		/// The header-center label looks up the generic "Center" key instead of a header-specific
		/// key like "Header Left". The same applies to the right label, which shares "Right" with
		/// StrRight.
		/// </summary>
		static public string StrHeaderCenter
		{
			get { return GetText("Center"); }
		}

		/// <summary>
		/// Looks up "Right", the same key as StrRight, while StrHeaderLeft and StrFooterLeft use
		/// their own distinct keys.
		/// </summary>
		static public string StrHeaderRight
		{
			get { return GetText("Right"); }
		}

		static public string StrFooterLeft
		{
			get { return GetText("Footer Left"); }
		}

		static public string StrDeleteHeaderFooterConfigurationTitle
		{
			get { return GetText("Delete Settings"); }
		}

		static public string StrSettingsNameCannotBeBlank
		{
			get { return GetText("Settings name cannot be blank."); }
		}

		static public string StrInvalidCharactersInSaveSettingsName
		{
			get { return GetText("Invalid Characters in save settings name."); }
		}

		static public string StrApplyHeadersAndFooters
		{
			get { return GetText("Apply Headers And Footers"); }
		}

		static public string StrDeleteHeadersAndFooters
		{
			get { return GetText("Delete Headers and Footers"); }
		}

		static public string StrAddHeaderFooter
		{
			get { return GetText("Add Header Footer"); }
		}

		static public string StrUpdateHeadersAndFooters
		{
			get { return GetText("Update Headers and Footers..."); }
		}

		static public string StrAddHeadersFooters
		{
			get { return GetText("Add Headers and Footers..."); }
		}

		/// <summary>
		/// One placeholder in single quotes for the saved settings name. For example, with
		/// "Default" the question ends "named 'Default'?".
		/// </summary>
		static public string StrDeleteHeaderFooterConfigurationMessage
		{
			get { return GetText("Are you sure you want to delete the saved Header Footer Settings named '{0}'?"); }
		}

		static public string StrDeleteAll
		{
			get { return GetText("Delete All"); }
		}

		static public string StrDeleteAllHeadersAndFootersWarningMessage
		{
			get { return GetText("You are about to delete all existing headers and footers from the selected files. Are you sure you want to continue?"); }
		}

		/// <summary>
		/// The page-number format samples are looked up like any other key, so a table entry can
		/// change how each sample pattern is shown.
		/// </summary>
		static public string StrOne
		{
			get { return GetText("1"); }
		}

		static public string StrOneOfN
		{
			get { return GetText("1 of n"); }
		}

		static public string StrOneOverN
		{
			get { return GetText("1/n"); }
		}

		static public string StrPageOne
		{
			get { return GetText("Page 1"); }
		}

		static public string StrPageOneOfN
		{
			get { return GetText("Page 1 of n"); }
		}

		static public string StrFileName
		{
			get { return GetText("FileName"); }
		}

		static public string StrPageLabel
		{
			get { return GetText("Page Label"); }
		}

		static public string StrRevisor
		{
			get { return GetText("Revisor"); }
		}

		static public string StrClient
		{
			get { return GetText("Client"); }
		}

		static public string StrModDate
		{
			get { return GetText("ModDate"); }
		}

		static public string StrUserName
		{
			get { return GetText("UserName"); }
		}

		static public string StrReLabel
		{
			get { return GetText("Re-Label"); }
		}

		static public string StrVideo
		{
			get { return GetText("Video"); }
		}

		static public string CaptureUse
		{
			get { return GetText("Use"); }
		}

		static public string CaptureRetake
		{
			get { return GetText("Retake"); }
		}

		static public string StrFromCameraEllipsis
		{
			get { return GetText("From Camera..."); }
		}

		static public string StrFromFileEllipsis
		{
			get { return GetText("From File..."); }
		}

		static public string StrAttachMediaAsLinkedFiles
		{
			get { return GetText("Attach Media as Linked Files"); }
		}

		static public string StrCaptureSummary
		{
			get { return GetText("Capture Summary"); }
		}

		static public string StrOnlyOpenTrustedFiles
		{
			get { return GetText("Warning: Only open or save a file if it comes from a trusted source. The file may contain an application, macro or virus that could potentially harm your computer."); }
		}

		static public string StrCamera
		{
			get { return GetText("Camera"); }
		}

		static public string StrImageFromFile
		{
			get { return GetText("Image From File"); }
		}

		static public string StrAttachPhoto
		{
			get { return GetText("Attach Photo"); }
		}

		static public string StrCreateLink
		{
			get { return GetText("Create Link"); }
		}

		static public string StrLowResolution
		{
			get { return GetText("Low Resolution"); }
		}

		static public string StrHighResolution
		{
			get { return GetText("High Resolution"); }
		}

		/// <summary>
		/// The encryption option labels go through the lookup. The key text, including the bit
		/// count, must match the table entry exactly.
		/// </summary>
		static public string Str128AES
		{
			get { return GetText("128-bit AES"); }
		}

		static public string Str128RC4
		{
			get { return GetText("128-bit RC4"); }
		}

		static public string Str256AES
		{
			get { return GetText("256-bit AES"); }
		}

		static public string StrFillingInFormFieldsIncludingSigning
		{
			get { return GetText("Filling in Form Fields (Including Signing)"); }
		}

		static public string StrFillingInFormFieldsAndAddingMarkups
		{
			get { return GetText("Filling in Form Fields and Adding Markups"); }
		}

		static public string StrInsertDeleteRotatePages
		{
			get { return GetText("Insert Delete Rotate Pages"); }
		}

		static public string StrAllModificationsExceptExtractingPages
		{
			get { return GetText("All Modifications Except Extracting Pages"); }
		}

		static public string StrPdfSecurity
		{
			get { return GetText("PDF Security"); }
		}

		static public string StrEncryptionColon
		{
			get { return GetText("Encryption:"); }
		}

		static public string StrRequirePasswordOpenDocument
		{
			get { return GetText("Require Password to Open the Document"); }
		}

		static public string StrOpenPasswordColon
		{
			get { return GetText("Open Password:"); }
		}

		static public string StrEnablePermissionsLimitPrintingEditing
		{
			get { return GetText("Enable Permissions to Limit Printing and Editing"); }
		}

		static public string StrMasterPasswordColon
		{
			get { return GetText("Master Password:"); }
		}

		static public string StrAllowPrintingColon
		{
			get { return GetText("Allow Printing:"); }
		}

		static public string StrAllowChangesColon
		{
			get { return GetText("Allow Changes:"); }
		}

		static public string StrAllowCopyingTextGraphics
		{
			get { return GetText("Allow Copying Text or Graphics"); }
		}

		static public string StrAllowExtractingContentAccessibility
		{
			get { return GetText("Allow Extracting Content for Accessibility"); }
		}

		static public string StrSaveSettings
		{
			get { return GetText("Save Settings"); }
		}

		static public string StrSave
		{
			get { return GetText("Save"); }
		}

		/// <summary>
		/// Joins two lookups, "Change Permissions" and the "..." key that StrEllipsis also uses.
		/// With neither translated the result is "Change Permissions...". A table entry for the
		/// combined string is never consulted.
		/// </summary>
		static public string StrChangePermissionsEllipsis
		{
			get { return GetText("Change Permissions") + GetText("..."); }
		}

		static public string StrChangePermissions
		{
			get { return GetText("Change Permissions"); }
		}

		static public string StrChangePermissionsConfirmMessage
		{
			get { return GetText("Security settings will not be applied to the document until you save the document.  You will be able to continue to change security settings until you close the document."); }
		}

		static public string StrDeleteSettings
		{
			get { return GetText("Delete Settings"); }
		}

		/// <summary>
		/// One placeholder in single quotes for the saved policy name. For example, with "Internal"
		/// the question ends "named 'Internal'?".
		/// </summary>
		static public string StrDeleteSettingsMessage
		{
			get { return GetText("Are you sure you want to delete the saved Document Security Policy Settings named '{0}'?"); }
		}

		static public string StrSaveDocumentPolicySetting
		{
			get { return GetText("Save Document Security Policy"); }
		}

		static public string StrOverwriteSettingsMessage
		{
			get { return GetText("Do you want to overwrite settings?"); }
		}

		static public string StrRenderingPage
		{
			get { return GetText("Rendering Page"); }
		}

		static public string StrJPEG
		{
			get { return GetText("JPEG"); }
		}

		static public string StrPNG
		{
			get { return GetText("PNG"); }
		}

		static public string StrTIFF
		{
			get { return GetText("TIFF"); }
		}

		static public string StrGIF
		{
			get { return GetText("GIF"); }
		}

		static public string StrEditBookmarkProperties
		{
			get { return GetText("Edit Bookmark Properties"); }
		}

		static public string StrCreateStamp
		{
			get { return GetText("Create Stamp"); }
		}

		static public string StrRendering
		{
			get { return GetText("Rendering"); }
		}

		static public string StrSwitchToCoreGraphics
		{
			get { return GetText("Switch to CoreGraphics"); }
		}

		static public string StrSwitchToCoreGraphicsWithCaching
		{
			get { return GetText("Switch to CoreGraphics with Caching"); }
		}

		static public string StrSwitchToSkia
		{
			get { return GetText("Switch to Skia"); }
		}

		static public string StrTemplateColon
		{
			get { return GetText("Template:"); }
		}

		static public string StrLineColorColon
		{
			get { return GetText("Line Color:"); }
		}

		/// <summary>
		/// Same key as StrFeatureStamp.
		/// </summary>
		static public string StrStamp
		{
			get { return GetText("Stamp"); }
		}

		static public string StrCreateStampDots
		{
			get { return GetText("Create Stamp..."); }
		}

		static public string StrEditStamp
		{
			get { return GetText("Edit Stamp"); }
		}

		static public string StrPDFFiles
		{
			get { return GetText("PDF Files"); }
		}

		static public string StrFormatColon
		{
			get { return GetText("Format:"); }
		}

		static public string StrFitToPaper
		{
			get { return GetText("Fit to Paper"); }
		}

		static public string StrReduceToPaper
		{
			get { return GetText("Reduce to Paper"); }
		}

		static public string StrFillPaper
		{
			get { return GetText("Fill Paper"); }
		}

		static public string StrCustomScale
		{
			get { return GetText("Custom Scale"); }
		}

		static public string StrCenterContent
		{
			get { return GetText("Center Content"); }
		}

		static public string StrCustomPosition
		{
			get { return GetText("Custom Position"); }
		}

		static public string StrRotation
		{
			get { return GetText("Rotation"); }
		}

		static public string StrRevuPrintSettings
		{
			get { return GetText("Revu Print Settings"); }
		}

		static public string StrEditStampDots
		{
			get { return GetText("Edit Stamp..."); }
		}

		static public string StrFlipVertical
		{
			get { return GetText("Flip Vertical"); }
		}

		static public string StrFlipHorizontal
		{
			get { return GetText("Flip Horizontal"); }
		}

		static public string StrAlignment
		{
			get { return GetText("Alignment"); }
		}

		static public string StrAlignBottom
		{
			get { return GetText("Align Bottom"); }
		}

		static public string StrAlignCenter
		{
			get { return GetText("Align Center"); }
		}

		static public string StrAlignHeight
		{
			get { return GetText("Align Height"); }
		}

		static public string StrAlignLeft
		{
			get { return GetText("Align Left"); }
		}

		static public string StrAlignMiddle
		{
			get { return GetText("Align Middle"); }
		}

		static public string StrAlignRight
		{
			get { return GetText("Align Right"); }
		}

		static public string StrAlignSize
		{
			get { return GetText("Align Size"); }
		}

		static public string StrAlignTop
		{
			get { return GetText("Align Top"); }
		}

		static public string StrAlignWidth
		{
			get { return GetText("Align Width"); }
		}

		static public string StrCenterInDocument
		{
			get { return GetText("Center in Document"); }
		}

		static public string StrDistributeVertically
		{
			get { return GetText("Distribute Vertically"); }
		}

		static public string StrDistributeHorizontally
		{
			get { return GetText("Distribute Horizontally"); }
		}

		/// <summary>
		/// A fixed relative image path, kept apart from the icon paths earlier in the class but,
		/// like them, returned without any lookup.
		/// </summary>
		static public string StudioSessions
		{
			get { return "Images/Studio/studio-sessions.png"; }
		}

		/// <summary>
		/// Returns a fixed literal without calling GetText, so this label reads the same under
		/// every localization.
		/// </summary>
		static public string StrToggleGpuRendering
		{
			get { return "Enable Experimental Rendering"; }
		}
	}
}
