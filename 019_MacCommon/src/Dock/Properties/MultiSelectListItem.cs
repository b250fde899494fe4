/*
 * Plain settable holder for one checklist entry's id, title, enabled flag and selected flag.
 */
using VeldaTix;
using Mirilix.Tabs.Properties;

namespace Mac.Common.Dock.Properties
{
	public class MultiSelectListItem : IMultiSelectListItem
	{
		public MultiSelectListItem ()
		{
		}

		// IMultiSelectListItem
		public virtual uint Id { get; set; }
		public virtual string Title { get; set; }
		public virtual bool Enabled { get; set; }
		public virtual bool Selected { get; set; }
	}
}
