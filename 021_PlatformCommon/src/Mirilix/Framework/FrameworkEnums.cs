/*
 * Enums shared across the framework for application kind, dialog outcome, page layout, save mode,
 * zoom fit, history retention, progress mode and tab text truncation; several members carry
 * Description attributes that hold a readable label.
 */
using System;
using System.ComponentModel;

namespace Mirilix.Framework
{
    public enum ApplicationType
    {
        iPadRevu,
        iPadVu,
        MacRevu,
        MacVu,
        WebTakeoffs
    }

    /// <summary>
    /// Members take implicit values from zero in declaration order, so None is 0 and No is 7;
    /// inserting a member shifts the value of every member after it.
    /// </summary>
    public enum DialogResult
    {
        None,
        OK,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No
    }

    public enum DocumentPageLayout
    {
        [Description("Single Page")]
        SinglePage,
        Continuous,
        [Description("Side By Side")]
        SideBySide,
        [Description("Continuous Side By Side")]
        ContinuousSideBySide,
        [Description("Document Based")]
        DocumentBased,
        [Description("Auto Detect By Page Size")]
        AutoDetectByPageSize
    }

    public enum DocumentSaveMode
    {
        [Description("Maintain Revisions")]
        MaintainRevisions,
        [Description("Publish Without Revisions")]
        PublishWithoutRevisions,
        [Description("Publish Compressed(1.5)")]
        PublishCompressed1_5
    }

    public enum DocumentSingleContiuousDisplay
    {
        [Description("Fit Page")]
        FitPage,
        [Description("Fit Width")]
        FitWidth,
        [Description("Actual Size")]
        ActualSize
    }

    /// <summary>
    /// Forever carries no Description attribute, unlike the five day and year limits before it.
    /// </summary>
    public enum FileAccessHistoryLimit
    {
        [Description("30 Days")]
        Days30,
        [Description("60 Days")]
        Days60,
        [Description("90 Days")]
        Days90,
        [Description("120 Days")]
        Days120,
        [Description("1 Year")]
        OneYear,
        Forever
    }

    /// <summary>
    /// Draw, Load, Save and Snapshot come first, so the tab progress-bar states start at value 4
    /// with Determinate.
    /// </summary>
    public enum ProgressModeEnu
    {
        Draw,
        Load,
        Save,
        Snapshot,
        // The states a document tab's progress bar shows.
        Determinate,
        Indeterminate,
        IndeterminateError,
        Success
    }

    public enum TabTruncation
    {
        Start,
        End,
        Middle
    }
}
