// Stand-in for the PDF engine: the items of a document transaction as the recovery journal writes and reads them back.
using System.IO;
using System.Text;

namespace Mirilix.PDF
{
	/// <summary>What writes transaction items to the journal (the recovery record that holds them).</summary>
	public interface ITransactionItemSerializer
	{
	}

	/// <summary>Writes a journal record to the stream it is given, leaving the stream open.</summary>
	public class TransactionWriter : BinaryWriter
	{
		public TransactionWriter (Stream pStream) : base (pStream, Encoding.UTF8, true)
		{
		}
	}

	/// <summary>One change of a document transaction; its data is kept as the journal gave it.</summary>
	public class ADocumentTransactionItem
	{
		public ADocumentTransactionItem (Document pDocument) { Document = pDocument; }

		public Document Document { get; }
		public byte[] Data { get; set; } = new byte[0];

		/// <summary>Reads an item of pDocument from the journal (the record's data is read and dropped when pDocument is null).</summary>
		public static ADocumentTransactionItem ReadRedo (Document pDocument, BinaryReader pReader)
		{
			var item = new ADocumentTransactionItem (pDocument);
			item.ReadDataRedo (pReader, null);
			return pDocument != null ? item : null;
		}

		public void ReadDataRedo (BinaryReader pReader, ITransactionItemSerializer pSerializer) => Data = pReader.ReadBytes (pReader.ReadInt32 ());

		public void ReadDataUndo (BinaryReader pReader, ITransactionItemSerializer pSerializer) => Data = pReader.ReadBytes (pReader.ReadInt32 ());

		public void WriteData (ITransactionItemSerializer pSerializer, TransactionWriter pWriter)
		{
			pWriter.Write (Data.Length);
			pWriter.Write (Data);
		}
	}
}
