/*
 * Checks the dialogs used to build custom markup columns. The sequence dialog writes into its
 * ToolChestSequence only on OK and refuses a zero increment. The choice item dialog trims the
 * item, completes the subject from a dropdown and writes everything into the ChoiceItem on OK. The
 * formula dialog replaces the word being typed with the chosen term and records where that term
 * ends.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Mirilix.Types.Core;
using PlatformCommon.ToolChest;
using ValviDor.Model.Core.CustomColumns;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns.CustomColumns;
using Xunit;

namespace ValviDor.Tests.MarkupColumns
{
    public class CustomColumnDialogTests
    {
        [Fact]
        public void SequenceDialogWritesIntoTheToolChestSequenceOnlyOnOk()
        {
            var oXml = new XmlDocument();
            oXml.LoadXml("<Sequence><Style>Decimal</Style><Prefix>A-</Prefix><Start>1</Start></Sequence>");
            // The sequence starts with prefix A- so a later change or non-change can be seen.
            var oSequence = new ToolChestSequence(null, oXml.DocumentElement);

            var oCancelled = new SequenceViewModel(oSequence, false) { Prefix = "X-" };
            // Cancel must leave the sequence as loaded, even though the view model had a new
            // prefix.
            oCancelled.CancelCommand.Execute(null);
            Assert.Equal("A-", oSequence.Prefix);

            var oVM = new SequenceViewModel(oSequence, false) { Prefix = "B-", Start = 5, Increment = 0, ResetMode = SequenceResetModeEnum.Page };
            // An increment of 0 keeps OK disabled; setting it to 2 enables it.
            Assert.False(oVM.OkCommand.CanExecute(null));
            oVM.Increment = 2;
            oVM.OkCommand.Execute(null);

            var oText = new StringBuilder();
            using (var oWriter = new XmlTextWriter(new StringWriter(oText)))
            {
                oWriter.WriteStartElement("Sequence");
                oSequence.Save(oWriter);
                oWriter.WriteEndElement();
            }
            // An exact string, so element order and casing matter; Enabled and Renumber are
            // written as True though the source XML did not have them.
            Assert.Equal("<Sequence><Enabled>True</Enabled><Style>Decimal</Style><Prefix>B-</Prefix><Start>5</Start><Increment>2</Increment><ResetMode>Page</ResetMode><Renumber>True</Renumber></Sequence>", oText.ToString());
        }

        [Fact]
        public void ChoiceItemDialogCompletesTheSubjectAndWritesTheItemOnOk()
        {
            var oSubjects = new IAutoCompleteDropdownItem[] { new ColumnFormulaTermData("Shapes", true), new ColumnFormulaTermData("Rectangle"), new ColumnFormulaTermData("Cloud") };
            var oItem = new ChoiceItem(string.Empty, string.Empty);
            var oVM = new AddModifyChoiceItemViewModel(oItem, oSubjects);
            // OK stays disabled while the item is empty.
            Assert.False(oVM.OkCommand.CanExecute(null));

            oVM.Item = " Roof ";
            // Typing "re" opens the popup, and the list keeps Shapes and Rectangle but drops
            // Cloud.
            oVM.SubjectDropdownVM.StringValue = "re";
            Assert.True(oVM.IsPopupOpen);
            Assert.Equal(new[] { "Shapes", "Rectangle" }, oVM.SubjectDropdownVM.DropdownCollection.Select(pTerm => pTerm.DisplayValue));
            oVM.SubjectDropdownVM.MoveSelectedToNextItemCommand.Execute(null);
            // One move and then add is expected to make Rectangle the subject, as the assertion
            // below shows.
            oVM.SubjectDropdownVM.AddTermToExpressionCommand.Execute(null);
            oVM.HideAutoCompleteDropdownCommand.Execute(null);
            Assert.False(oVM.IsPopupOpen);
            oVM.HasNumericValue = true;
            oVM.NumericFieldVM.Value = 2.5f;
            oVM.OkCommand.Execute(null);

            // The spaces around " Roof " are trimmed on OK.
            Assert.Equal("Roof", oItem.Item);
            Assert.Equal("Rectangle", oItem.Subject);
            Assert.Equal(2.5f, oItem.NumericValue);
        }

        [Fact]
        public void FormulaTermReplacesTheWordBeingTyped()
        {
            var oVM = new CreateCustomColumnFormulaViewModel(new[] { new ColumnFormulaTermData("Cost"), new ColumnFormulaTermData("Quantity") });
            // Only "qu", the word after the operator, is being typed; "Cost*" is left alone.
            oVM.ExpressionDropdownVM.StringValue = "Cost*qu";
            oVM.ExpressionDropdownVM.MoveSelectedToNextItemCommand.Execute(null);
            oVM.ExpressionDropdownVM.AddTermToExpressionCommand.Execute(null);

            Assert.Equal("Cost*Quantity", oVM.ExpressionDropdownVM.StringValue);
            // 13 is the length of "Cost*Quantity" (4 + 1 + 8), so the index points just after the
            // added term.
            Assert.Equal(13, oVM.ExpressionDropdownVM.EndOfRecentlyAddedTermIndex);
        }
    }
}
