/*
 * Checks that rebuilding a sequence from its tool chest definition renumbers that sequence's
 * free-text markups in page order and starts again on each page. Markups tied to another sequence
 * are left alone. The view handed to the rebuild is a DispatchProxy that only supplies the
 * document, and Numbered adds a placeholder text linked to a sequence to a page.
 */
using System.Reflection;
using System.Xml;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Sequences;
using PlatformCommon.ToolChest;
using Xunit;

namespace ValviDor.Tests.PlatformCommon
{
    public class RebuildSequenceTests
    {
        /// <summary>A document view that gives only its document.</summary>
        public class View : DispatchProxy
        {
            public Document Document;
            /// <summary>
            /// Only the Document getter answers; every other member call on the proxy returns null.
            /// </summary>
            protected override object Invoke(MethodInfo pMethod, object[] pArgs) => pMethod.Name == "get_Document" ? Document : null;
        }

        static AnnotationFreeText Numbered(Page pPage, BSISequenceItem pSequence)
        {
            // The question-mark contents let the test tell a renumbered markup from one the
            // rebuild left untouched.
            var text = new AnnotationFreeText { Contents = "?", Sequence = pSequence };
            pPage.Annotations.Add(text);
            return text;
        }

        [Fact]
        public void RebuildNumbersTheSequencesMarkupsInPageOrderAndStartsAgainOnEachPageInPageMode()
        {
            var document = new Documents(null).CreateNewDocument("plan.pdf", false);
            document.DocCatalog.Pages.Add(new Page(document, 100, 200));
            document.DocCatalog.Pages.Add(new Page(document, 100, 200));
            var sequence = new BSISequenceItem { SequenceID = "S1" };
            var other = new BSISequenceItem { SequenceID = "S2" };
            document.DocCatalog.BSISequences.Add(sequence);
            var first = Numbered(document.DocCatalog.Pages[0], sequence);
            var foreign = Numbered(document.DocCatalog.Pages[0], other);
            var second = Numbered(document.DocCatalog.Pages[0], sequence);
            var third = Numbered(document.DocCatalog.Pages[1], sequence);

            // The tool's sequence as the tool chest file holds it (disabled, so no tool preview is refreshed).
            var xml = new XmlDocument();
            // Start 10, increment 5 and page reset turn the two page-one markups into A-10 and
            // A-15, and the page-two markup starts again at A-10.
            xml.LoadXml("<Sequence><Enabled>false</Enabled><Style>Decimal</Style><Prefix>A-</Prefix><Start>10</Start>" +
                "<Increment>5</Increment><ResetMode>Page</ResetMode><ID>S1</ID></Sequence>");
            // DispatchProxy.Create needs an interface, so the proxy implements
            // IDocumentContextCore. The cast through object reaches the View so its document can
            // be set.
            var view = DispatchProxy.Create<IDocumentContextCore, View>();
            ((View)(object)view).Document = document;

            new ToolChestSequence(new ToolChestItem(), xml.DocumentElement).RebuildSequencesInDocument(view);

            Assert.Equal(new[] { "A-10", "A-15", "A-10" }, new[] { first.Contents, second.Contents, third.Contents });
            // This markup belongs to S2, not to the rebuilt S1, so it keeps its placeholder.
            Assert.Equal("?", foreign.Contents);
        }
    }
}
