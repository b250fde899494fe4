/*
 * Drop-down list state made of an item list and a selected index. The item list starts empty. The
 * selected index's setter goes through RaiseAndSetIfChanged so that observers are notified.
 */
using System.Collections.Generic;
using VeldaTix;
using Mirilix.Tabs.Properties;

namespace Mac.Common.Dock.Properties
{
    public class DropDownList : ReactorObject, IDropDownList
    {
        private int m_iSelectedIndex;

        public DropDownList()
        {
            this.Items = new List<IDropDownListItem>();
        }

        public virtual List<IDropDownListItem> Items { get; set; }

        public virtual int SelectedIndex
        {
            get { return m_iSelectedIndex; }
            set { this.RaiseAndSetIfChanged(ref m_iSelectedIndex, value); }
        }
    }
}
