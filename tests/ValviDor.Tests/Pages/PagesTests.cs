using System;
using System.IO;
using System.Linq;
using AppKit;
using Mac.Common;
using Mirilix.PDF;
using ValviDor.Tests.Launch;
using Xunit;
using Redline = Mirilix.Framework.Redline;

namespace ValviDor.Tests.Pages
{
	/// <summary>The page jobs through the launched program: features and their dialogs, down to the document and
	/// the file it is saved to (read back as the program reads a file).</summary>
	[Collection("Launched")]
	public class PagesTests
	{
		static void Run(string pFeature) => Launched.OnMain(() => Launched.Core.FeatureManager[pFeature].Execute(null, EventArgs.Empty));

		/// <summary>Closes the documents open now, unsaved.</summary>
		static void CloseAll() => Launched.OnMain(() =>
		{
			foreach (var d in Redline.Core.Documents.ToList())
			{
				d.IsDirty = false;
				Redline.Core.Documents.Close(d, false);
			}
		});

		static Document Reopen(string pPath) => new Documents(null).Open(pPath, true, out _);

		[Fact]
		public void InsertBlankPageAndInsertPagesFromAFile()
		{
			Launched.Start();
			var doc = Launched.Open(Launched.WritePdf("insert5.pdf", 5));
			string two = Launched.WritePdf("insert2.pdf", (200, 300, 0), (200, 300, 90));

			NSApplication.QueueModalAnswer(w => ((InsertBlankPageDialog)w).OkPressed());
			Run("Document.InsertBlankPage");
			Assert.Equal(6, doc.Pages.Count);
			Assert.Equal((612f, 792f), (doc.Pages[1].Width, doc.Pages[1].Height));

			NSApplication.QueueAnswers(two);
			NSApplication.QueueModalAnswer(w => ((InsertPagesDialog)w).OkPressed());
			Run("Document.InsertPages");
			Assert.Equal(8, doc.Pages.Count);
			Assert.Equal(new[] { 200f, 300f }, new[] { doc.Pages[0].Width, doc.Pages[1].Width });
			Assert.Equal(90, doc.Pages[1].Rotate);
			CloseAll();
		}
	}
}
