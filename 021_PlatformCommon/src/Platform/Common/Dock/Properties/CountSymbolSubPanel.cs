/*
 * Describes a toolbar strip of five radio-style toggle commands for count symbols: the ToolStrip
 * attribute marks the class as a radio group, and each property carries a Command attribute with
 * the Radio button type and its own image. The class holds no logic; each property simply stores
 * and returns a command object that other code assigns.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using static Mirilix.PDF.APreferences;
using VeldaTix;
using ValviDor.ViewModel.Core;
using Mirilix.Tabs.Properties;
using Mirilix.Types;
using SelleTro.Attributes;
using SelleTro;
using VeldaTix;

namespace Platform.Common.Dock.Properties
{
    [ToolStrip(StripType = ToolStripAttribute.ToolStripType.RadioGroup)]
    public class CountSymbolSubPanel : ICountSymbolSubPanel
    {
        /// <summary>
        /// Nothing is created here, so all five commands stay null until a setter runs.
        /// </summary>
        public CountSymbolSubPanel()
        {

        }

        /// <summary>
        /// Every backing field follows the same pattern: one field per property, read and written
        /// without checks, so assigning null is accepted.
        /// </summary>
        IReactorToggleCommand iCheck;
        [Command(ButtonType = CommandAttribute.CommandButtonType.Radio, ImagePath = "count-checkmark.png")]
        public IReactorToggleCommand Check
        {
            get
            {
                return iCheck;
            }
            set
            {
                iCheck = value;
            }
        }

        IReactorToggleCommand iTriangle;
        [Command(ButtonType = CommandAttribute.CommandButtonType.Radio, ImagePath = "count-triangle.png")]
        public IReactorToggleCommand Triangle
        {
            get
            {
                return iTriangle;
            }
            set
            {
                iTriangle = value;
            }
        }

        IReactorToggleCommand iSquare;
        [Command(ButtonType = CommandAttribute.CommandButtonType.Radio, ImagePath = "count-square.png")]
        public IReactorToggleCommand Square
        {
            get
            {
                return iSquare;
            }
            set
            {
                iSquare = value;
            }
        }

        IReactorToggleCommand iCircle;
        [Command(ButtonType = CommandAttribute.CommandButtonType.Radio, ImagePath = "count-circle.png")]
        public IReactorToggleCommand Circle
        {
            get
            {
                return iCircle;
            }
            set
            {
                iCircle = value;
            }
        }

        IReactorToggleCommand iDiamond;
        /// <summary>
        /// This is the last of the five; the set is fixed by the declared properties, not built at
        /// run time.
        /// </summary>
        [Command(ButtonType = CommandAttribute.CommandButtonType.Radio, ImagePath = "count-diamond.png")]
        public IReactorToggleCommand Diamond
        {
            get
            {
                return iDiamond;
            }
            set
            {
                iDiamond = value;
            }
        }
    }

}
