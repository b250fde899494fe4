/*
 * A dropdown list entry that adds a settable hatch pattern to the base dropdown item. The property
 * is virtual, so subclasses can override how the pattern is stored.
 */
using Mirilix.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Core.Application.Rendering;
using Mirilix.Types.Core;
using Mirilix.Core.Graphics.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using ElriLio.PDF.Adapter;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Dependencies;

namespace Mac.Common.Dock.Properties
{
    public class HatchPatternDropdownListItem : DropDownListItem
    {
        public HatchPatternDropdownListItem()
        {
        }

        public virtual IHatchPattern HatchPattern { get; set; }
    }
}
