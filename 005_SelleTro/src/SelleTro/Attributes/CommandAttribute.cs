/*
 * Declares an attribute for fields or properties that describes a command by image path, display
 * text and button style. A new instance uses the ToolStripButton style until ButtonType is set.
 */
using System;

namespace SelleTro.Attributes
{
    /// <summary>
    /// AllowMultiple is left at its default of false, so a member can carry at most one of these.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field |
                    AttributeTargets.Property)]
    public class CommandAttribute : Attribute
    {
        public enum CommandButtonType
        {
            MomentaryLightButton,
            PushOnPushOff,
            Toggle,
            Switch,
            Radio,
            MomentaryChange,
            OnOff,
            MomentaryPushIn,
            ToolStripButton
        }

        /* Constructors */
        public CommandAttribute()
        {
            ButtonType = CommandButtonType.ToolStripButton; // default to ToolStripButton
        }
        public string ImagePath { get; set; }
        public string DisplayText { get; set; }
        public CommandButtonType ButtonType { get; set; }
    }
}
