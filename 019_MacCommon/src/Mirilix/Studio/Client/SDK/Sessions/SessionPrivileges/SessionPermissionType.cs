namespace Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges
{
    /// <summary>
    /// A right an attendee can be given in a session.
    /// </summary>
    public enum SessionPermissionType
    {
        AddDocuments,
        FullControl,
        Markup,
        MarkupAlert,
        Print,
        SaveAs,
        AddToSession,
        AnnotateAndModify,
        ControlAnnotations,
        ControlAnnotationsLimited,
        PrintDocument,
        SaveDocumentToDesk
    }
}
