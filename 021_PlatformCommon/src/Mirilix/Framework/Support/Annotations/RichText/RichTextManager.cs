/*
 * Tracks one active rich-text editor and routes formatting commands and element-change
 * notifications through it. RegisterEditor makes an editor active: it enables the editor, hooks
 * its active-elements event and raises OnEditorActivate. UnregisterEditor undoes that, but only
 * for the editor that is currently active. Each Set* method passes a style value to the active
 * editor's SetStyle and does nothing when no editor is active. A scratch markup annotation on the
 * shared temp page is created the first time TempRichTextAnnotation is read and reused after that.
 * The constructor hooks core document events whose handlers here have empty bodies.
 */
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.RichText.Elements;
using Mirilix.PDF.Fonts.Type1.Standard14;
using Mirilix.Core.Graphics;
using System.Collections.Generic;
using Mirilix.PDF.Fonts.Cache.FontItem;
using Mirilix.PDF;

namespace Mirilix.Framework.Support.Annotations.RichText
{
	public class RichTextManager
	{
		/// <summary>
		/// The one editor that receives style commands, or null when none is registered. Only
		/// RegisterEditor and UnregisterEditor change it.
		/// </summary>
		private RichTextEditor m_oActiveEditor = null;

		/// <summary>
		/// Invoked when the editor has been activated
		/// </summary>
		public event RichTextEditorHandler OnEditorActivate;

		/// <summary>
		/// Invoked when the editor has been deactivated
		/// </summary>
		public event RichTextEditorHandler OnEditorDeactivate;

		/// <summary>
		/// Invoked anytime the active elements have changed
		/// </summary>
		public event Framework.Support.Annotations.RichText.RichTextEditor.RichTextActiveElementsHandler OnActiveElementsChange;

		/// <summary>
		/// Backing field for TempRichTextAnnotation. It stays null until that property is first
		/// read.
		/// </summary>
		private Mirilix.PDF.Annotations.AnnotationMarkup m_oTempRichTextAnnotation = null;

		public RichTextManager( )
		{
			// These subscriptions are made once per manager instance, and no code in this class
			// removes them.
			Redline.Core.OnRedlineLoadComplete += Core_OnRedlineLoadComplete;
			Redline.Core.Documents.OnDocSave += Documents_OnDocSave;
			Redline.Core.Documents.OnAnnotationBeforeUpdate += Documents_OnAnnotationBeforeUpdate;
			Redline.Core.Documents.OnAnnotationUpdate += Documents_OnAnnotationUpdate;
		}
		void Core_OnRedlineLoadComplete()
		{
		}

		void DelayLoad( )
		{
		}

		void Core_OnRedlineClosing( )
		{
		}

		/// <param name="pDocument"></param>
		void Documents_OnDocSave( Mirilix.PDF.Document pDocument )
		{
			if ( m_oActiveEditor != null )
			{
			}
		}

		/// <param name="pAnnotation"></param>
		void Documents_OnAnnotationBeforeUpdate( Mirilix.PDF.Annotations.Annotation pAnnotation )
		{
		}

		/// <param name="pAnnotation"></param>
		void Documents_OnAnnotationUpdate( Mirilix.PDF.Annotations.Annotation pAnnotation )
		{
		}

		public RichTextEditor ActiveEditor
		{
			get
			{
				return m_oActiveEditor;
			}
		}

		public AnnotationMarkup TempRichTextAnnotation
		{
			get
			{
				// The annotation is added to the temp page and rebuilt only on the first read.
				// Later reads return the cached instance without calling Rebuild again.
				if ( m_oTempRichTextAnnotation == null )
				{
					m_oTempRichTextAnnotation = Redline.Core.TempPage.Annotations.Add( Mirilix.PDF.Annotations.AnnotationTypeEnu.RichTextImplicit ) as Mirilix.PDF.Annotations.AnnotationMarkup;
					m_oTempRichTextAnnotation.Rebuild( );
				}
				return m_oTempRichTextAnnotation;
			}
		}

		/// <param name="pRichTextEditor"></param>
		/// <returns></returns>
		public bool RegisterEditor( RichTextEditor pRichTextEditor )
		{
			// Registering the already active editor returns early, so it is not subscribed twice
			// and OnEditorActivate is not raised again. A null argument also takes this path when
			// no editor is active.
			if ( pRichTextEditor == m_oActiveEditor )
			{
				return true;
			}

			if ( m_oActiveEditor != null )
			{
				// The previous editor is told to release itself before the field is overwritten.
				// Its subscription to this manager's relay handler is not removed in this method.
				m_oActiveEditor.ForceUnregister( );
			}

			// pRichTextEditor must be non-null on this path, because Enabled is set on it next.
			m_oActiveEditor = pRichTextEditor;
			m_oActiveEditor.Enabled = true;
			m_oActiveEditor.OnActiveElementsChange += m_oActiveEditor_OnActiveElementsChange;

			// The event is raised last, so handlers already see the new editor as ActiveEditor,
			// enabled and hooked.
			if ( OnEditorActivate != null )
			{
				OnEditorActivate( m_oActiveEditor );
			}

			// Registration has no failing path: both exits return true.
			return true;
		}

		/// <param name="pRichTextEditor"></param>
		/// <returns></returns>
		public bool UnregisterEditor( RichTextEditor pRichTextEditor )
		{
			// Avoid a deactivate and a activate
			if ( m_oActiveEditor != pRichTextEditor )
			{
				return false;
			}

			// The field is cleared before OnEditorDeactivate is raised. Handlers therefore read
			// ActiveEditor as null while the editor they receive is still enabled and still
			// hooked.
			m_oActiveEditor = null;

			if ( OnEditorDeactivate != null )
			{
				OnEditorDeactivate( pRichTextEditor );
			}

			// A null argument gets past the check above only when no editor was active, and it
			// must not be null by the time this line runs.
			pRichTextEditor.Enabled = false;
			pRichTextEditor.OnActiveElementsChange -= m_oActiveEditor_OnActiveElementsChange;

			return true;
		}

		/// <param name="pActiveElements"></param>
		void m_oActiveEditor_OnActiveElementsChange( List<AElement> pActiveElements )
		{
			// Relays the active editor's element list to this manager's subscribers, so listeners
			// keep a single subscription while editors are swapped.
			if ( OnActiveElementsChange != null )
			{
				OnActiveElementsChange( pActiveElements );
			}
		}

		/// <param name="pColor"></param>
		public void SetTextColor( BBColor pColor )
		{
			// Each Set* method pairs its value with the matching style enum and forwards it to the
			// active editor. When no editor is registered, for example before the first
			// RegisterEditor call, it does nothing.
			if ( m_oActiveEditor != null )
			{
				m_oActiveEditor.SetStyle( PDFRichText.RichTextStyleSetEnu.TextColor, pColor );
			}
		}

		/// <param name="pFontItem"></param>
		public void SetFont( AFontItem pFontItem )
		{
			if ( m_oActiveEditor != null )
			{
				m_oActiveEditor.SetStyle( PDFRichText.RichTextStyleSetEnu.Font, pFontItem );
			}
		}

		/// <param name="pFontStyle"></param>
		public void SetFontStyle( Standard14.FontStyleEnu pFontStyle )
		{
			if ( m_oActiveEditor != null )
			{
				m_oActiveEditor.SetStyle( PDFRichText.RichTextStyleSetEnu.FontStyle, pFontStyle );
			}
		}

		/// <param name="pFontSize"></param>
		public void SetFontSize( float pFontSize )
		{
			if ( m_oActiveEditor != null )
			{
				m_oActiveEditor.SetStyle( PDFRichText.RichTextStyleSetEnu.FontSize, pFontSize );
			}
		}

		/// <param name="pUnderline"></param>
		public void SetFontUnderline( bool pUnderline )
		{
			if ( m_oActiveEditor != null )
			{
				m_oActiveEditor.SetStyle( PDFRichText.RichTextStyleSetEnu.Underline, pUnderline );
			}
		}

		/// <param name="pStrikeThrough"></param>
		public void SetFontStrikeThrough( bool pStrikeThrough )
		{
			if ( m_oActiveEditor != null )
			{
				m_oActiveEditor.SetStyle( PDFRichText.RichTextStyleSetEnu.StrikeThrough, pStrikeThrough );
			}
		}

		/// <param name="pSubscript"></param>
		public void SetSubscript( bool pSubscript )
		{
			if ( m_oActiveEditor != null )
			{
				m_oActiveEditor.SetStyle( PDFRichText.RichTextStyleSetEnu.Subscript, pSubscript );
			}
		}

		/// <param name="pSuperscript"></param>
		public void SetSuperscript( bool pSuperscript )
		{
			if ( m_oActiveEditor != null )
			{
				m_oActiveEditor.SetStyle( PDFRichText.RichTextStyleSetEnu.Superscript, pSuperscript );
			}
		}

		/// <param name="pJustification"></param>
		public void SetJustification( Annotation.JustificationEnu pJustification )
		{
			if ( m_oActiveEditor != null )
			{
				m_oActiveEditor.SetStyle( PDFRichText.RichTextStyleSetEnu.Justification, pJustification );
			}
		}

		/// <param name="pLineHeight"></param>
		public void SetLineHeight( float pLineHeight )
		{
			if ( m_oActiveEditor != null )
			{
				m_oActiveEditor.SetStyle( PDFRichText.RichTextStyleSetEnu.LineHeight, pLineHeight );
			}
		}

		/// <summary>
		/// Signature shared by OnEditorActivate and OnEditorDeactivate. The argument is the editor
		/// being activated or deactivated.
		/// </summary>
		public delegate void RichTextEditorHandler( RichTextEditor pRichTextEditor );
	}
}
