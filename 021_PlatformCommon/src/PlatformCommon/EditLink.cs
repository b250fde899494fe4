/*
 * Edit interaction for hyperlink rectangles. It keeps the static hyperlink outline flag on from
 * Init until Reset and returns to the AddLink tool when reset.
 */
using System;
using System.Runtime.CompilerServices;
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using Mirilix.Framework.Views;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;
using Mirilix.Core.Framework.DocumentView;

namespace PlatformCommon
{
    public class EditLink : EditField
    {
        #region Protected Data

        protected override String ResetInteractionMode
        {
            get
            {
                return "AddLink";
            }
        }
        #endregion

        #region Public Interface

        public EditLink(String pKey):
            base(pKey)
        {
        }
        public override void Init()
        {
            base.Init();
            AnnotationHyperlink.SHOW_OUTLINE_MODE = true;
        }
        /// <summary>
        /// The flag is cleared after the base reset, so it is still on while base.Reset runs.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            AnnotationHyperlink.SHOW_OUTLINE_MODE = false;   
        }
        #endregion
    }
}
