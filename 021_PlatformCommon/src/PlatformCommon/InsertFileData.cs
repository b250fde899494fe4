/*
 * Wraps a source document and a list of page indices so they can be inserted into another document
 * as layers, answering the IInsertLayerData questions about blending, opacity, naming, placement
 * and clipping. Most members read an optional DocumentLayerItem and fall back to neutral defaults
 * when it is null: Normal blend, full opacity, identity transform, transparent background and no
 * region. The first two constructors take an explicit page list and range type, the last two take
 * their pages from a layer item, and BuildDefaultDocumentLayerItem can supply the item later.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Util;
using System.Collections.Generic;
using System.IO;

namespace PlatformCommon
{
	////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Class:  InsertFileData
	 /// <para>Description: Provides the file(s) to be inserted into the session document and how to create it/them.</para> 
	/// </summary>
	////////////////////////////////////////////////////////////////////////////////

	public
	class InsertFileData : IInsertLayerData
	{
		Document							m_oDoc;
		/// <summary>
		/// Page indices to insert. The params constructor copies the array into a new list, but the
		/// List constructor and the layer-item constructor keep the caller's list, so later changes
		/// to it show through here.
		/// </summary>
		List<int>							m_oPages;
		PageRangeEnum					m_ePageRangeType;

		/// <summary>
		/// Stays null unless a layer-item constructor was used or BuildDefaultDocumentLayerItem has
		/// run; null selects every fallback value below.
		/// </summary>
		DocumentLayerItem				m_oDocumentLayerItem;

		//=================================CONSTRUCTORS=============================
		#region CONSTRUCTORS

		public
		InsertFileData( Document pDoc, PageRangeEnum pPageRangeType, params int[] pPages )
		{
			m_oDoc								= pDoc;
			m_oPages							= new List<int>( pPages );
			m_ePageRangeType				= pPageRangeType;

			m_oDocumentLayerItem			= null;
		}//end -constructor

		//------------------;----;--;-;
		

		public
		InsertFileData( Document pDoc, PageRangeEnum pPageRangeType, List<int> pPages )
		{
			m_oDoc								= pDoc;
			m_oPages							= pPages;
			m_ePageRangeType				= pPageRangeType;

			m_oDocumentLayerItem			= null;
		}// end --constructor 

		//------------------;----;--;-;

		public
		InsertFileData(Document pDoc, DocumentLayerItem pDocumentLayerItem)
		{
			m_oDoc = pDoc;
			// m_oDoc must already be assigned, because the Document property reads that field;
			// with the assignments swapped the page list would be built from null.
			m_oPages = PageRangeDocItem.BuildAllPagesList( Document );
			m_ePageRangeType = PageRangeEnum.Custom;

			m_oDocumentLayerItem = pDocumentLayerItem;
		}

		//------------------;----;--;-;
		public
		InsertFileData(DocumentLayerItem pDocumentLayerItem)
		{
			m_oDoc = pDocumentLayerItem.Document;
			// Shares the layer item's page list rather than copying it.
			m_oPages = pDocumentLayerItem.Pages;
			m_ePageRangeType = PageRangeEnum.Custom;

			m_oDocumentLayerItem = pDocumentLayerItem;
		}
		#endregion
		//==================================ACCESSORS===============================
		#region ACCESSORS

	public Document		 					Document								{ get	{ return m_oDoc; } }
   public List<int>							Pages									{ get	{ return m_oPages; } }
	public PageRangeEnum					PageRangeType						{ get	{ return m_ePageRangeType; } }
	public DocumentLayerItem				DocumentLayerItem					{ get	{ return m_oDocumentLayerItem; } }

	//------------------;----;--;-;
	public
	 BlendModeEnum							BlendMode
	{
		get
		{
			return ( m_oDocumentLayerItem == null ) ? BlendModeEnum.Normal : m_oDocumentLayerItem.BlendMode;
		}
	}//end p-BlendMode

	//------------------;----;--;-;

	public
	float											Opacity
	{
		get
		{
			return ( m_oDocumentLayerItem == null ) ? 1f : m_oDocumentLayerItem.Opacity;
		}
	}//end p-Opacity



	//------------------;----;--;-;

	public
		bool											MergeDocumentLayers
	{
		get
		{
			// True only when a layer item exists and its type asks for the document's layers to be
			// merged.
			return ( m_oDocumentLayerItem == null )
						? false
						: ( m_oDocumentLayerItem.LayerType == DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers );
		}
	}//end p-MergeDocumentLayers

	//------------------;----;--;-;

	public
	string										GetLayerName( bool pUseFileNameAsLayerName, int pPageIndex )
	{
		string									sLayerName;



		// The default name is the label of the page at pPageIndex, built with the localized page
		// text plus a trailing space.
		sLayerName = Document.DocCatalog.Pages[pPageIndex].PageLabel(string.Format("{0} ", Mirilix.Apple.Resources.Resources.MsgPage) );

		if ( pUseFileNameAsLayerName )
		{
			// The file name, without folder or extension, replaces the page label, so "plan.pdf"
			// yields "plan".
			sLayerName = Path.GetFileNameWithoutExtension( Document.FileName );
		}

		if ( m_oDocumentLayerItem != null )
		{
			switch ( m_oDocumentLayerItem.LayerType )
			{
				//non-merge options requiring a layer name
			case DocumentLayerItem.LayerTypeEnum.CreateNewLayer:
			case DocumentLayerItem.LayerTypeEnum.UseExistingLayer:

				// An empty or null LayerName keeps the file or page name, so a CreateNewLayer item
				// named "Walls" gives "Walls" but an unnamed one gives "plan". Layer types not
				// listed here also keep that name.
				if ( !string.IsNullOrEmpty( m_oDocumentLayerItem.LayerName ) )
				{
					sLayerName = m_oDocumentLayerItem.LayerName;
				}
				break;

				//merge document layers layer name not used
			case DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers:
				return null;
			}
		}


		return sLayerName;
	}//end -GetLayerName

	//------------------;----;--;-;

	public
		bool											HasTransparency
	{
		get
		{
			// With a Normal blend, opacity 0.5 makes this true and opacity 1 makes it false; with
			// no layer item it is always false, which matches the defaults above.
			return (	( m_oDocumentLayerItem != null ) && 
						( m_oDocumentLayerItem.BlendMode != BlendModeEnum.Normal || m_oDocumentLayerItem.Opacity < 1.0f )
						);
		}
	}//end p-HasTransparency

	//------------------;----;--;-;

	public
	BBColor									BackgroundColor
	{
		get
		{
			return ( m_oDocumentLayerItem == null ) ? BBColor.Transparent : m_oDocumentLayerItem.BackgroundColor;
		}
	}//end p-BackgroundColor

	//------------------;----;--;-;

	public
	BBMatrix									BuildTransform( IInsertLayerData pIFDBase, int pBasePageIndex, int pPageIndex, bool pAddToActivePage )
	{
		InsertFileData							oIFDBase		= pIFDBase as InsertFileData;

		// Both this object and the base need a layer item for a placement; without one the page is
		// inserted untransformed. oIFDBase is null when pIFDBase is some other IInsertLayerData type.
		if ( m_oDocumentLayerItem == null || oIFDBase == null )
		{
			return BBMatrix.Identity;
		}


		// The layer item computes the placement relative to the base insertion's item for the
		// given base and target page indices.
		return m_oDocumentLayerItem.BuildTransform( oIFDBase.DocumentLayerItem, Document, pBasePageIndex, pPageIndex, pAddToActivePage );
	}//end -BuildTransform

	//------------------;----;--;-;
	// IInsertLayerData::Region (used for Merge document layers)
	public
	List<BBPointF> 						Region
	{
		get
		{
			if ( m_oDocumentLayerItem == null )
			{
				return null;
			}

			BBPointF[]							oPointsF			= m_oDocumentLayerItem.Region;

			// An empty point array is treated the same as no region.
			if ( oPointsF == null || oPointsF.Length == 0 )
			{
				return null;
			}

			// Returns a new list so callers can change it without touching the layer item's array.
			return new List<BBPointF>( oPointsF );
		}
	}//end p-Region

	//------------------;----;--;-;

	public
	BBRectangleF							ClipRect
	{
		get
		{
			if ( m_oDocumentLayerItem == null )
			{
				return BBRectangleF.Empty;
			}

			BBPointF[]							oPointsF			= m_oDocumentLayerItem.Region;

			if ( oPointsF == null || oPointsF.Length == 0 )
			{
				return BBRectangleF.Empty;
			}


			// The clip rectangle is derived from the same region points as Region, so it is Empty
			// exactly when Region is null.
			return GraphicUtil.FindBoundingBoxPoints( oPointsF );
		}
	}//end p-ClipRect
	 //------------------;----;--;-;

	public
	 void										BuildDefaultDocumentLayerItem()
	{
		// An existing item is never replaced, so repeated calls keep the first item and any
		// settings already on it; the new item uses this document and the same Pages list.
		if ( m_oDocumentLayerItem == null )
		{
			m_oDocumentLayerItem				= new DocumentLayerItem( null, Document, Pages, 0, null, BBColor.Transparent, false, DocumentLayerItem.DLIType.AddLayer );
		}
	}//end -BuildDefaultDocumentLayerItem

	#endregion
	}//end -InsertFileData
}
