/*
 * Extends the script document object with a pageNum property and a mailDoc method.
 * JavaScriptManager subscribes to the document extender hook at construction and hands a
 * JSDocExtension to each JSDoc object, returning null for other objects. The property reads and
 * writes the active page of the document context found for the script's document. mailDoc saves a
 * full copy of the document to a temp file and passes it to the application's email call.
 */
using System;
using System.Collections.Generic;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.JavaScript;
using Mirilix.DIContainer;
using Mirilix.PDF.Util;
using Mirilix.PDF.Actions;

namespace PlatformCommon.JavaScript
{
    public class JSDocExtension : IJSExtender
    {
        #region Private Data
        private JSDoc m_oJSDoc;
        #endregion

        #region Public Interface

        public JSDocExtension(JSDoc pJSDoc)
        {
            m_oJSDoc = pJSDoc;
        }

        #endregion

        #region IJSExtender Members

        public void BuildProperties()
        {
            m_oJSDoc.BuildProperty(GetPageNum, SetPageNum, "pageNum", 1);
        }

        /// <summary>
        /// Yields the active page index, or -1 when no document context is found for the document;
        /// success is always reported.
        /// </summary>
        private bool GetPageNum(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            DocumentContext dc = AApplicationBase.Core.FindDocumentContext(m_oJSDoc.Document);
            if (dc != null)
                JavaScriptEngine.SetIntRVal(cx, dc.ActivePageIndex, ref vp);
            else
                JavaScriptEngine.SetIntRVal(cx, -1, ref vp);
            return true;
        }

        /// <summary>
        /// Converts the value to an int, then changes the page and repaints only when it differs,
        /// so assigning the current page is a no-op. Without a context nothing happens, and success
        /// is still returned.
        /// </summary>
        private bool SetPageNum(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            DocumentContext dc = AApplicationBase.Core.FindDocumentContext(m_oJSDoc.Document);
            if (dc != null)
            {
                int iNewPageIndex = JavaScriptEngine.JSVAL_TO_INT(vp);
                if (iNewPageIndex != dc.ActivePageIndex)
                {
                    dc.ActivePageIndex = iNewPageIndex;
                    dc.DocumentCanvas.Refresh();
                }
            }
            return true;
        }

        public void BuildMethods()
        {
            m_oJSDoc.BuildMethod(MailDoc, "mailDoc", 0);
        }
        #endregion

        #region MailDoc

        //Mail Doc
        private bool MailDoc(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // check validity
            if (m_oJSDoc.Document.DocSecurityFlags.CanSave == false)
            {
                // Fails with NOT_ALLOWED when the document cannot be saved, before any argument is
                // examined.
                return JSDoc.ThrowError(cx, JSObject.JSErrorEnum.NOT_ALLOWED);
            }
            // Calls with more than the six named parameters are rejected.
            if (argc > 6)
            {
                return JSDoc.ThrowError(cx, JSObject.JSErrorEnum.TOO_MANY_ARGUMENTS);
            }
            // get optional parameters
            Dictionary<string, IntPtr> oOptParams = m_oJSDoc.ProcessOptionalParameters(cx, argc, argv, new string[] { "bUI", "cTo", "cCc", "cBcc", "cSubject", "cMsg" });
            // Each optional value is converted only if it was supplied; absent ones keep the
            // defaults set here, and strings stay null.
            IntPtr vp;
            bool bUI = true;
            string cTo = null;
            string cCc = null;
            string cBcc = null;
            string cSubject = null;
            string cMsg = null;
            if (oOptParams.TryGetValue("bUI", out vp)) { bUI = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp); }
            if (oOptParams.TryGetValue("cTo", out vp)) { cTo = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, vp)); }
            if (oOptParams.TryGetValue("cCc", out vp)) { cCc = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, vp)); }
            if (oOptParams.TryGetValue("cBcc", out vp)) { cBcc = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, vp)); }
            if (oOptParams.TryGetValue("cSubject", out vp)) { cSubject = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, vp)); }
            if (oOptParams.TryGetValue("cMsg", out vp)) { cMsg = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, vp)); }
            // Each non-empty recipient string becomes a one-element list, and empty or missing
            // ones are passed as null. If the temp save returns false, no mail is sent but true is
            // still returned. An exception is reported and yields false.
            try
            {
                Document pdf = m_oJSDoc.Document;
                string tempFile = PDFUtil.GetTempFile(pdf.FullFileName);
                if (pdf.SaveAsTempFile(tempFile, Document.SaveTypeEnum.FULL))
                {
                    List<string> oTo = null;
                    if (!String.IsNullOrEmpty(cTo))
                    {
                        oTo = new List<string>();
                        oTo.Add(cTo);
                    }
                    List<string> oCc = null;
                    if (!String.IsNullOrEmpty(cCc))
                    {
                        oCc = new List<string>();
                        oCc.Add(cCc);
                    }
                    List<string> oBcc = null;
                    if (!String.IsNullOrEmpty(cBcc))
                    {
                        oBcc = new List<string>();
                        oBcc.Add(cBcc);
                    }
                    AApplicationBase.Core.Email(oTo, oCc, oBcc, cSubject, cMsg, tempFile);
                }
                return true;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
        }
        #endregion
    }
    public class JavaScriptManager
    {


        #region Private Data
        private List<JSObject> m_oObjects;
        #endregion
        #region Public Interface
        public JavaScriptManager()
        {
            m_oObjects = new List<JSObject>();
            // The handler stays attached for the manager's lifetime; constructing a second manager
            // attaches a second handler.
            Documents.OnConstructJSExtender += Documents_OnConstructJSExtender;
        }

        #endregion
        #region Private Helpers
        /// <summary>
        /// Returning null leaves non-document objects without an extension.
        /// </summary>
        private IJSExtender Documents_OnConstructJSExtender(JSObject pObject)
        {
            if (pObject is JSDoc)
                return new JSDocExtension(pObject as JSDoc);
            else
                return null;
        }
        #endregion
    }
}
