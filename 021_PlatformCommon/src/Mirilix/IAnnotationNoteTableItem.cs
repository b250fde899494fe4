/*
 * Declares a properties-table row that carries an editable Name string.
 */
namespace Mirilix
{
	namespace Tabs
	{
		namespace Properties
		{
			public interface IAnnotationNoteTableItem: IPropertiesTableItem
        	{
        	    string Name { get; set; }
        	}
    	}
	}
}
