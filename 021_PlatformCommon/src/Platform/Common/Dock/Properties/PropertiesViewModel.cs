namespace Platform.Common.Dock.Properties
{
	using System;
	using System.Collections.Generic;
	using Mirilix;
	using Mirilix.Core.Framework.DocumentView;
	using Mirilix.PDF;
	using Mirilix.PDF.Annotations;
	using Mirilix.Tabs.Properties;

	using PlatformCommon;

	using static PlatformCommon.AApplicationBase;

	/// <summary>
	/// Helper that builds the proper sections for a set of annotations.
	/// This class is meant for use in the Properties tab inside Revu or Revu.Mac.
	/// Contains the list of IPropertiesSectionNode objects that should be displayed.
	/// </summary>
	public class PropertiesViewModel : IPropertiesViewModel
	{
		/// <summary> The current set of Properties section nodes we're displaying. </summary>
		private List<IPropertiesSectionNode> m_oSections;

		/// <summary> A map of Type => Section for quick retrieval.</summary>
		private Dictionary<Type, IPropertiesSectionNode> m_oSectionMap;

		/// <summary>
		/// Constructor
		/// </summary>
		public PropertiesViewModel()
		{
			this.m_oSections = new List<IPropertiesSectionNode>();
			this.m_oSectionMap = new Dictionary<Type, IPropertiesSectionNode>();

			if (Mirilix.Framework.Redline.Core != null)
			{
			}
		}

		/// <summary>
		/// The current annotations being actively displayed.
		/// </summary>
		public List<Annotation> CurrentAnnotations
		{
			get;
			private set;
		}

		/// <summary>
		/// Returns the current document context. This will determine which view to display
		/// </summary>
		public IDocumentContextCore CurrentContext
		{
			get;
			private set;
		}

		#region Refresh functions
		/// <summary>
		/// Event handler for when the user selects a new set of annotations.
		/// </summary>
		/// <param name="pAnnotations">The newly selected annotations</param>
		private void Redline_OnAnnotationsSwitch(List<Annotation> pAnnotations)
		{
		}

		/// <summary>
		/// Refreshes with the list of currently selected annotations.
		/// </summary>
		/// <param name="pAnnotations">The set of annotations</param>
		public void Refresh(List<Annotation> pAnnotations)
		{
			this.Refresh(pAnnotations, Core.ActiveDocumentContext);
		}

		/// <summary>
		/// Refreshes with the annotations on the active document context.
		/// </summary>
		/// <param name="pDocumentContext">The current active document context.</param>
		public void Refresh(IDocumentContextCore pDocumentContext)
		{
			List<Annotation> annotations = new List<Annotation>();

			if (pDocumentContext != null)
			{
				// ActiveAnnotations must not be null, since its Count is read next.
				annotations = pDocumentContext.ActiveAnnotations;
			}

			if (annotations.Count == 0)
			{
				// With nothing selected, the temporary annotations are shown instead.
				annotations = Mirilix.Framework.Redline.Core.TempAnnotations;
			}

			this.Refresh(annotations, pDocumentContext);
		}

		/// <summary>
		/// Retrieves the set of nodes for a given list of annotations and document context
		/// </summary>
		/// <param name="pAnnotations">The annotations</param>
		/// <param name="pDocumentContext">The document context</param>
		private void Refresh(List<Annotation> pAnnotations, IDocumentContextCore pDocumentContext)
		{
			// A copy is kept so later changes to the caller's list do not alter
			// CurrentAnnotations; null becomes an empty list.
			this.CurrentAnnotations = pAnnotations != null ? new List<Annotation>(pAnnotations) : new List<Annotation>();
			this.CurrentContext = pDocumentContext;

			// We don't have a document open. Clear our properties list.
			if (pDocumentContext == null)
			{
				// Without a document context no sections are shown at all, even if annotations
				// were passed.
				this.m_oSections.Clear();
            }
			else if (pAnnotations == null || pAnnotations.Count == 0)
			{
				// No selection shows the document's file and custom property sections.
				this.m_oSections.Clear();
				this.m_oSections.Add(this.GetNode<IFilePropertiesNode>(Mirilix.Framework.Redline.Factory.GetFilePropertiesNode));
				this.m_oSections.Add(this.GetNode<ICustomPropertiesNode>(Mirilix.Framework.Redline.Factory.GetCustomPropertiesNode));

			}
			// If we do have annotations selected, create the full set of nodes
			else if (pAnnotations != null && pAnnotations.Count > 0)
			{
				this.m_oSections.Clear();
				// Sections are added in display order: general, appearance, optional layout, then
				// options.
				this.m_oSections.Add(this.GetNode<IGeneralPropertiesNode>(Mirilix.Framework.Redline.Factory.GetGeneralPropertiesNode));

				// Hack for Cloud+ edit
				if (pAnnotations.Count == 2 && EditCloudPlus.ContainsCloudPlus(pAnnotations))
				{
					this.m_oSections.Add(this.GetNode<IMultiAnnotationAppearancePropertiesNode>(Mirilix.Framework.Redline.Factory.GetMultiAnnotationPropertiesNode));
				}
				else
				{
					this.m_oSections.Add(this.GetNode<IAppearancePropertiesNode>(Mirilix.Framework.Redline.Factory.GetAppearancePropertiesNode));
				}

				// Only the first selected annotation decides whether the layout section appears.
				if (this.SupportsLayoutProperties(pAnnotations[0]))
				{
					this.m_oSections.Add(this.GetNode<ILayoutPropertiesNode>(Mirilix.Framework.Redline.Factory.GetLayoutPropertiesNode));
				}

				this.m_oSections.Add(this.GetNode<IOptionsNode>(Mirilix.Framework.Redline.Factory.GetOptionsNode));
			}
		}

		/// <summary>
		/// Retrieves a section node for a given type, builds it if neccesary.
		/// </summary>
		/// <typeparam name="T">The type of Section to retrieve</typeparam>
		/// <param name="pCreator">A lambda that returns a new instance of a node matching type T</param>
		/// <returns>The given node</returns>
		private IPropertiesSectionNode GetNode<T>(Func<T> pCreator) where T : IPropertiesSectionNode
		{
			// Nodes are created once per type and reused on every refresh, so their state persists
			// across selections.
			IPropertiesSectionNode oRetVal = null;
			if (!this.m_oSectionMap.TryGetValue(typeof(T), out oRetVal))
			{
				oRetVal = pCreator();
				this.m_oSectionMap.Add(typeof(T), oRetVal);
			}

			return oRetVal;
		}

		/// <summary>
		/// Checks if this annotation supports layout properties
		/// NOTE: Not using trait helper method since it is only available for the Revu.mac app.
		/// </summary>
		/// <param name="pAnnotation">The annotation to check</param>
		/// <returns>True if the layout properties are supported</returns>
		private bool SupportsLayoutProperties(Annotation pAnnotation)
		{
			// If it's a measurement count, it has no properties
			if (pAnnotation is AnnotationMeasureCount)
			{
				// Measurement counts never get a layout section.
				return false;
			}
			// Replies don't get layout properties either
			else if ((pAnnotation as AnnotationMarkup)?.InReplyTo != null)
			{
				return false;
			}

			return true;
		}
		#endregion

		#region IPropertiesViewModel implementation
		/// <summary>
		/// Returns the list of properties sections currently representing
		/// the annotations.
		/// </summary>
		/// <returns>The list of properties sections</returns>
		public List<IPropertiesSectionNode> GetSections()
		{
			// The live list is returned, so the caller sees it change on the next refresh.
			return this.m_oSections;
		}

		/// <summary>
		/// Returns the node matching the given type
		/// </summary>
		/// <param name="pType">The type of section</param>
		/// <returns>The section requested</returns>
		public IPropertiesSectionNode GetNode(Type pType)
		{
			// Returns null for a type whose node has never been built.
			IPropertiesSectionNode oRetVal;
			this.m_oSectionMap.TryGetValue(pType, out oRetVal);
			return oRetVal;
		}
		#endregion
	}
}
