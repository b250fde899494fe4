using Mirilix.PDF;

namespace Mirilix.Apple.PDF
{
	/// <summary>
	/// The Mac preferences. They are kept in the program's one preference keg, so the values that the platform-neutral code
	/// sets through APreferences.Keg (the markup dim fraction, say) are the ones read here, and PreferenceKegManager loads and
	/// saves both with the user's preferences.
	/// </summary>
	public static class ApplePreferences
	{
		public static PreferenceKeg Keg => APreferences.Keg;
	}
}

namespace Mirilix.PDF
{
	using System.Linq;
	using Mirilix.Apple.PDF;

	/// <summary>The keg's Mac preferences.</summary>
	public partial class PreferenceKeg : IPreferences
	{
		/// <summary>The flatten dialog's last choices. Kept for the run only: the user's file has no form for them.</summary>
		FlattenMarkupOptions m_oFlattenOptions;

		T Get<T> (string pName, T pDefault) => m_oValues.TryGetValue (pName, out var v) && v is T t ? t : pDefault;

		public void SetFlattenOptions (FlattenMarkupOptions pOptions)
		{
			m_oFlattenOptions = pOptions;
		}

		/// <summary>The last flatten choices set, for pDocuments; while none were set, the dialog's defaults.</summary>
		public FlattenMarkupOptions GetFlattenOptions (Documents pDocuments)
		{
			if (m_oFlattenOptions == null)
				return new PlatformCommon.FlattenViewModel ().GetFlattenDefaults (pDocuments);
			var oOptions = new FlattenMarkupOptions (pDocuments, m_oFlattenOptions.MakeRecoverable, false);
			foreach (var p in typeof (FlattenMarkupOptions).GetProperties ().Where (p => p.CanWrite))
				p.SetValue (oOptions, p.GetValue (m_oFlattenOptions));
			return oOptions;
		}

		public bool AnalyticsInternalUser { get => Get<bool> (nameof (AnalyticsInternalUser)); set => Set (nameof (AnalyticsInternalUser), value); }
		public bool AnalyticsOptIn { get => Get<bool> (nameof (AnalyticsOptIn)); set => Set (nameof (AnalyticsOptIn), value); }
		public int AnalyticsSessionId { get => Get<int> (nameof (AnalyticsSessionId)); set => Set (nameof (AnalyticsSessionId), value); }
		/// <summary>Empty until an ID is made: the analytics provider makes one when it reads an empty value.</summary>
		public string AnalyticsUserId { get => Get (nameof (AnalyticsUserId), string.Empty); set => Set (nameof (AnalyticsUserId), value); }
		public bool AutoCorrectSpelling { get => Get<bool> (nameof (AutoCorrectSpelling)); set => Set (nameof (AutoCorrectSpelling), value); }
		public bool DarkTheme { get => Get<bool> (nameof (DarkTheme)); set => Set (nameof (DarkTheme), value); }
		/// <summary>The bundle identifier of the PDF viewer that was the default before this program took over.</summary>
		public string DefaultPDFViewer { get => Get<string> (nameof (DefaultPDFViewer)); set => Set (nameof (DefaultPDFViewer), value); }
		public bool DocumentManagerNaturalSortOrder { get => Get<bool> (nameof (DocumentManagerNaturalSortOrder)); set => Set (nameof (DocumentManagerNaturalSortOrder), value); }
		public CloudStorageMode DocumentManagerOnlineMode { get => Get<CloudStorageMode> (nameof (DocumentManagerOnlineMode)); set => Set (nameof (DocumentManagerOnlineMode), value); }
		public bool EnableTextHighlighting { get => Get<bool> (nameof (EnableTextHighlighting)); set => Set (nameof (EnableTextHighlighting), value); }
		/// <summary>The longest side an image from a file is placed at; until the user sets it 1000, the limit AddBBImage's comment gives.</summary>
		public float ImageLongSideLength { get => Get (nameof (ImageLongSideLength), 1000f); set => Set (nameof (ImageLongSideLength), value); }
		public bool MagnifierViewOnMarkup { get => Get<bool> (nameof (MagnifierViewOnMarkup)); set => Set (nameof (MagnifierViewOnMarkup), value); }
		/// <summary>Milliseconds; zero leaves the pen's commit timer at its own interval.</summary>
		public int PenCommitInterval { get => Get<int> (nameof (PenCommitInterval)); set => Set (nameof (PenCommitInterval), value); }
		public bool SpellingEnableSpellCheck { get => Get<bool> (nameof (SpellingEnableSpellCheck)); set => Set (nameof (SpellingEnableSpellCheck), value); }
		/// <summary>Empty or unset means the default stamp folder.</summary>
		public string StampFolderLocation { get => Get<string> (nameof (StampFolderLocation)); set => Set (nameof (StampFolderLocation), value); }
		/// <summary>True until the first launch has shown the welcome sequence.</summary>
		public bool StartupShowWelcomeDialog { get => Get (nameof (StartupShowWelcomeDialog), true); set => Set (nameof (StartupShowWelcomeDialog), value); }
		public bool StudioTabAttendedProjectNodeExpand { get => Get<bool> (nameof (StudioTabAttendedProjectNodeExpand)); set => Set (nameof (StudioTabAttendedProjectNodeExpand), value); }
		public bool StudioTabAttendedSessionNodeExpand { get => Get<bool> (nameof (StudioTabAttendedSessionNodeExpand)); set => Set (nameof (StudioTabAttendedSessionNodeExpand), value); }
		public bool StudioTabInactiveSessionNodeExpand { get => Get<bool> (nameof (StudioTabInactiveSessionNodeExpand)); set => Set (nameof (StudioTabInactiveSessionNodeExpand), value); }
		public bool StudioTabMyProjectNodeExpand { get => Get<bool> (nameof (StudioTabMyProjectNodeExpand)); set => Set (nameof (StudioTabMyProjectNodeExpand), value); }
		public bool StudioTabMySessionNodeExpand { get => Get<bool> (nameof (StudioTabMySessionNodeExpand)); set => Set (nameof (StudioTabMySessionNodeExpand), value); }
		public bool StudioTabProjectNodeExpand { get => Get<bool> (nameof (StudioTabProjectNodeExpand)); set => Set (nameof (StudioTabProjectNodeExpand), value); }
		public bool StudioTabSessionNodeExpand { get => Get<bool> (nameof (StudioTabSessionNodeExpand)); set => Set (nameof (StudioTabSessionNodeExpand), value); }
		public bool SyncDownloadOnly { get => Get<bool> (nameof (SyncDownloadOnly)); set => Set (nameof (SyncDownloadOnly), value); }
		/// <summary>The hash of the account whose sync was suspended; a new sync sets it back to SyncSuspended_Default.</summary>
		public string SyncSuspended { get => Get<string> (nameof (SyncSuspended)); set => Set (nameof (SyncSuspended), value); }
		public string SyncSuspended_Default { get => Get<string> (nameof (SyncSuspended_Default)); set => Set (nameof (SyncSuspended_Default), value); }
		/// <summary>Callers cast it through int to an NSLineBreakMode.</summary>
		public int TruncationLocation { get => Get<int> (nameof (TruncationLocation)); set => Set (nameof (TruncationLocation), value); }
	}
}
