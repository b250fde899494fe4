// Stand-in for the PDF engine: Document.TransactionEnd with the text the undo step takes, as a batch of annotation edits ends it.
namespace Mirilix.PDF
{
	public partial class Document
	{
		/// <summary>Ends the transaction; at depth zero the undo step is named pText (the start's text when null).</summary>
		public void TransactionEnd (string pText, object pData)
		{
			if (m_oTransactions.Count == 0)
				return;
			var t = m_oTransactions.Pop ();
			if (m_oTransactions.Count == 0) {
				t.Text = pText ?? t.Text;
				t.After = DocumentState.Take (this);
				t.TransactionItems.Add (new ADocumentTransactionItem (this) { Data = PdfFileWriter.ToBytes (this) });
				IsDirty = true;
				Documents?.RaiseDocTransEnd (this, t);
				Documents?.AnnounceNewDocument (this);
			}
		}
	}
}
