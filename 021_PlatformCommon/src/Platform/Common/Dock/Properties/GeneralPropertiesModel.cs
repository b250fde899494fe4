/*
 * Holds the author, subject, comments, lock flag and modification time that the general properties
 * panel shows for an annotation. Author, Subject, Comments and Lock store their values through
 * RaiseAndSetIfChanged, so listeners are notified only when a value actually changes. Modified is
 * a plain auto-property and raises no notification. A view model fills this object when it loads
 * and reads it back.
 */
#region Using Directives
using Mirilix.Tabs.Properties;
using System;
using Mirilix.Core.Application.Annotations;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.Tabs;
using Mirilix.View.Panels;
using Mirilix.Framework;
using SelleTro.Attributes;
using VeldaTix;
#endregion // Using Directives

namespace Platform.Common.Dock.Properties
{
    public class GeneralPropertiesModel : ReactorObject, IGeneralPropertiesModel
    {
        #region Fields
        private string m_sAuthor;
        private string m_sSubject;
        private string m_sComments;
        public bool m_bLocked;
        #endregion

        #region Constructors
        /// <summary>
        /// Assigns through the properties rather than the fields, so the strings start empty
        /// instead of null and bound views never get a null value.
        /// </summary>
        public GeneralPropertiesModel()
        {
            Author = string.Empty;
            Subject = string.Empty;
            Comments = string.Empty;
            Lock = false;
        }
        #endregion

        #region Properties

        public string Author
        { 
            get { return m_sAuthor; } 
            set { this.RaiseAndSetIfChanged(ref m_sAuthor, value); } 
        }

        public string Subject
        { 
            get { return m_sSubject; } 
            set { this.RaiseAndSetIfChanged(ref m_sSubject, value); } 
        }

        /// <summary>
        /// Shown as a multi-line text box with no label.
        /// </summary>
        [TextBox(MultiLine = true, HasLabel = false)]
        public string Comments
        { 
            get { return m_sComments; } 
            set { this.RaiseAndSetIfChanged(ref m_sComments, value); } 
        }

        /// <summary>
        /// No change notification, so views see a new date only when they read the model again
        /// after a load.
        /// </summary>
        public DateTime Modified { get; set; }

        public bool Lock 
        { 
            get { return m_bLocked; } 
            set { this.RaiseAndSetIfChanged(ref m_bLocked, value); } 
        }

        #endregion
    }
}
