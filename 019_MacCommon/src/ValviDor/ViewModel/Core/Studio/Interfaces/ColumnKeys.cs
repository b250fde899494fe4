namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// The explorer's details columns; a table column's identifier is the key's name.
    /// </summary>
    public enum ColumnKeys
    {
        Name,
        Created,
        CheckedOutBy,
        DownloadedBy,
        Size,
        Type,
        Modified,
        DrawNo,
        DrawTitle,
        Disciplines,
        Rev,
        Issued,
        PublishedVersion
    }
}
