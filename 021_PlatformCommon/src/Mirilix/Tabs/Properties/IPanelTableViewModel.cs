/*
 * Panel view model backed by a table, where GetRowCount gives the row range and cells are read and
 * written as strings by column identifier and row index.
 */
namespace Mirilix.Tabs.Properties
{
	public interface IPanelTableViewModel : IPanelViewModel
	{
		int GetRowCount();
		string GetCellValue(string pColumnIdentifier, int pIndex);
		void SetCellValue(string pColumnIdentifier, int pIndex, string pValue);
	}
}
