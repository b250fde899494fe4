using System; 
using System.Text;
using System.Collections.Generic;
using Mirilix.Framework.Views;
using Mirilix.Core.Framework.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Annotations.Markups;
using Mirilix.PDF.Annotations.Status;
using Mirilix.PDF.Columns;
using Mirilix.PDF.Security;
using Mirilix.PDF.Search;
using Mirilix.PDF.Sequences;
using Mirilix.PDF.Util;
using Mirilix.Apple.Resources;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.Apple.PDF;

#if XAMARIN
using UIKit;
#endif


namespace PlatformCommon
{
	/// <summary>
	/// A display node wrapping a markup annotation.
	/// </summary>
	public class AnnotationNode : Node, IAnnotationNode
	{	
		// some consts
		public const string LAYOUT_FORMAT = "0.0000";	
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pAnnotation"></param>
		public AnnotationNode(AnnotationMarkup pAnnotation) : base()
		{
			this.Annotation = pAnnotation;
		}
		
		#region IAnnotationNode implementation
		
		public AnnotationMarkup Annotation
		{
			get; set;
		}
		
		public virtual AnnotationMarkup EditAnnotation
		{
			get { return Annotation; }
		}
		
		public virtual bool ShouldDraw
		{
			get { return true; }
		}
		
		
		public List<IAnnotationNode> GetAllChildren()
		{
			List<IAnnotationNode> list = new List<IAnnotationNode>();

			foreach (INode n in Children)
			{
				if (n is IAnnotationNode)
				{
					IAnnotationNode o = n as IAnnotationNode;

					// Add it to the list
					list.Add(o);

					//Add in all of ITS children
					list.AddRange(o.GetAllChildren());
				}
			}

			return list;
		}
		
		public List<IReplyNode> GetReplies()
		{		
			List<IReplyNode> list = new List<IReplyNode>();
			
			foreach(INode o in Children)
				if( o is IReplyNode )
					list.Add( o as IReplyNode );
			
			return list;
		}		
		
		/// <summary>
		/// Does this node have replies? Recursive function (checks descendants).
		/// </summary>
		public bool HasReplies
		{
			get
			{		
				foreach(INode node in Children)
				{
					IAnnotationNode annNode = node as IAnnotationNode;
					
					if( node is IReplyNode )
						return true;
					
					if( annNode.HasReplies )
						return true;
				}
				return false;
			}
		}
		
		public void GetLayoutLocationDisplay(AnnotationMarkup pAnnMarkup, out string pDisplayX, out string pDisplayY)
		{
			pDisplayX = string.Empty;
			pDisplayY = string.Empty;
			string unitText = " " + APreferences.UnitsEnuToStringAbbreviated(APreferences.Keg.ApplicationUnits);
			if (((pAnnMarkup.SupportedProperties & AnnotationSupportedProperties.LayoutLocation) == AnnotationSupportedProperties.LayoutLocation))
			{
				BBPointF point = pAnnMarkup.LayoutLocation;
				float fX = AApplicationBase.Core.UnitsManager.ConvertPointsToUnits(point.X);
				float fY = AApplicationBase.Core.UnitsManager.ConvertPointsToUnits(point.Y);
				pDisplayX = fX.ToString(AnnotationNode.LAYOUT_FORMAT) + unitText;
				pDisplayY = fY.ToString(AnnotationNode.LAYOUT_FORMAT) + unitText;
			}
		}

		public void GetLayoutSizeDisplay(AnnotationMarkup pAnnMarkup, out string pDisplayWidth, out string pDisplayHeight)
		{
			pDisplayWidth = string.Empty;
			pDisplayHeight = string.Empty;
                        
			if (((pAnnMarkup.SupportedProperties & AnnotationSupportedProperties.LayoutSize) == AnnotationSupportedProperties.LayoutSize))
			{
				BBSizeF size = pAnnMarkup.LayoutSize;
				float fW = AApplicationBase.Core.UnitsManager.ConvertPointsToUnits(size.Width);
				float fH = AApplicationBase.Core.UnitsManager.ConvertPointsToUnits(size.Height);
				pDisplayWidth = fW.ToString(AnnotationNode.LAYOUT_FORMAT);
				pDisplayHeight = fH.ToString(AnnotationNode.LAYOUT_FORMAT);
			}
		}
				
		public virtual void GetMeasureLength(out string pTargetUnits, out float pScaledValue, out int pPrecision)
		{
			MarkupData.GetMeasureLength( Annotation, out pTargetUnits, out pScaledValue, out pPrecision );
		}
		
		public virtual void GetMeasure(out string pTargetUnits, out float pScaledValue, out int pPrecision)
		{
			MarkupData.GetMeasure( Annotation, out pTargetUnits, out pScaledValue, out pPrecision );
		}
		
		public virtual void GetMeasureArea(out string pTargetUnits, out float pScaledValue, out int pPrecision)
		{
			
			MarkupData.GetMeasureArea( Annotation, out pTargetUnits, out pScaledValue, out pPrecision );
		}
		
		public virtual void GetMeasureWallArea(out string pTargetUnits, out float pScaledValue, out int pPrecision)
		{
			
			MarkupData.GetMeasureWallArea( Annotation, out pTargetUnits, out pScaledValue, out pPrecision );
		}
		
		public virtual void GetMeasureVolume(out string pTargetUnits, out float pScaledValue, out int pPrecision)
		{			
			MarkupData.GetMeasureVolume( Annotation, out pTargetUnits, out pScaledValue, out pPrecision );
		}
		public virtual void GetMeasureCount(out string pTargetUnits, out float pScaledValue, out int pPrecision)
		{			
			MarkupData.GetMeasureCount( Annotation, out pTargetUnits, out pScaledValue, out pPrecision );
		}
		
		public virtual void GetMeasureWidth(out string pTargetUnits, out float pScaledValue, out int pPrecision)
		{			
			MarkupData.GetMeasureWidthOrHeight( Annotation, true, out pTargetUnits, out pScaledValue, out pPrecision );
		}
		
		public virtual void GetMeasureHeight(out string pTargetUnits, out float pScaledValue, out int pPrecision)
		{
			
			MarkupData.GetMeasureWidthOrHeight( Annotation, false, out pTargetUnits, out pScaledValue, out pPrecision );
		}
		
		public virtual IBBImage GetImage()
		{			
			IBBImage image = null;
			if(Annotation.InReplyTo != null && !Annotation.IsGrouped)
			{
				image = PlatformAdapter.GraphicsAdapter.FromFile("reply.png");
			}
			else
			{
				image = AnnotationImages.GetImage(Annotation, false, true);
			}
			return image;
		}
			
		public virtual bool CanAddReply()
		{
			IDocumentContext ctx = AApplicationBase.Core.ActiveDocumentContext;
			return ctx != null && ctx.Document.DocSecurityFlags.CanComment;
		}
		
		public virtual bool CanEdit()
		{
			return CanAddReply() && Annotation != null && !Annotation.Locked && !Annotation.ReadOnly && !Annotation.IsGroupedChild;
		}

		public virtual bool CanEditComments()
		{
			return CanEdit() && Annotation.CanEditContents;
		}
			
		public virtual bool CanEditStatus()
		{
			return CanAddReply() && Annotation != null && !Annotation.IsGroupedChild;
		}
		
		public virtual bool CanEditCustomNumber()
		{
			return CanEditSubject();
		}

		public virtual bool CanEditCheckmark()
		{
			IDocumentContext ctx = AApplicationBase.Core.ActiveDocumentContext;
			if (ctx == null)
			{
				return false;
			}

			DocSecurityFlags flags = ctx.Document.DocSecurityFlags;

			return flags.CanComment && Annotation != null && !Annotation.ReadOnly && !Annotation.IsGroupedChild;
		}
			
		public virtual bool CanEditLabel()
		{
			AnnotationMarkup annotation = Annotation;
			return annotation != null && annotation.IsMeasure && !Annotation.IsGroupedChild;
		}
		
		public virtual bool CanEditDepth()
		{
			return CanEdit() && Annotation.SupportsDepth;
		}

		
		public virtual void EditSubject(string pNewValue)
		{
			Annotation.Subject = pNewValue;
		}
		
		public virtual string GetSubject()
		{
			return Annotation.Subject;
		}
		
		public virtual bool CanEditSubject()
		{
			IDocumentContext ctx = AApplicationBase.Core.ActiveDocumentContext;
			if (ctx == null)
			{
				return false;
			}

			DocSecurityFlags flags = ctx.Document.DocSecurityFlags;

			return flags.CanComment && Annotation != null && !Annotation.Locked && !Annotation.ReadOnly;
		}

		#endregion		

		
		public override bool Equals(object obj)
		{
			IAnnotationNode other = obj as IAnnotationNode;

			if (other == null)
			{
				return false;
			}

			return this.Annotation == other.Annotation;
		}
		
		public override int GetHashCode()
		{
			return Annotation.GetHashCode();
		}
		
		/// <summary>
		/// Get the Author for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetAuthor()
		{
			return Annotation.Title == null ? string.Empty : Annotation.Title;
		}
		
		
		/// <summary>
		/// Get a checkmark string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetCheckmarkString()
		{
			return Annotation.Checked ? Mirilix.Apple.Resources.Resources.StrChecked : Mirilix.Apple.Resources.Resources.StrUnchecked;
		}
		
		
		/// <summary>
		/// Get a color string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetColorString()
		{
			return Annotation.FilterColor.ToString();
		}

		/// <summary>
		/// Get a comment string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetComment()
		{
			if (Annotation.Contents == null)
			{
				return string.Empty;
			}

			return Annotation.Contents;
		}
		
		
		/// <summary>
		/// Get a creation date string (full) for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetCreationDateFull()
		{
			return Annotation.CreationDate.ToString();
		}
		
		
		/// <summary>
		/// Get a creation date string (short) for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetCreationDateShort()
		{
			return Annotation.CreationDate.ToShortDateString();
		}

		
		/// <summary>
		/// Get a modified date string (full) for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetDateFull()
		{
			return Annotation.ModDate.ToString();
		}		
		
		/// <summary>
		/// Get a modified date string (short) for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetDateShort()
		{
			return Annotation.ModDate.ToShortDateString();
		}
				
		/// <summary>
		/// Get height string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetHeight()
		{
			String sXStr = string.Empty;
            String sYStr = string.Empty;

			GetLayoutSizeDisplay( Annotation, out sXStr, out sYStr );

            return sYStr;
		}
		
		
		/// <summary>
		/// Get a label string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetLabel()
		{
			return Annotation.IsMeasure ? Annotation.Label : string.Empty;
		}
		
		
		/// <summary>
		/// Get a locked string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetLockString()
		{
			return Annotation.Locked || Annotation.ReadOnly ? Mirilix.Apple.Resources.Resources.StrLocked : Mirilix.Apple.Resources.Resources.StrUnlocked;
		}
	
		
		/// <summary>
		/// Get an annotation's page string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetPageString()
		{
			return string.Format(Mirilix.Apple.Resources.Resources.StrPageX, Annotation.Page.PageLabel(true));
		}
		
		
		/// <summary>
		/// Get an annotation's page index string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetPageIndexString()
		{
			return (Annotation.Page.Index + 1).ToString();
		}
	
		
		/// <summary>
		/// Get a sequence string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetSequenceString()
		{
			string sequenceString = string.Empty;

			BSISequenceItem item = Annotation.Sequence;
			if (item != null)
			{
				int index = Annotation.SequenceIndex;

				if (index >= 0)
				{
					sequenceString = item.Format(index);
				}
			}

			return sequenceString;
		}

		/// <summary>
		/// Get a slope string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetSlopeString()
		{
			return MarkupData.GetMeasureSlope( Annotation );
		}

		/// <summary>
		/// Get a rise/drop string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetRiseDropString()
		{		
			string targetUnits = null;
            float scaledValue = 0;
			int precision = 0;

			MarkupData.GetMeasureRiseDrop( Annotation, ref targetUnits, ref scaledValue, ref precision );

			return Annotation.SupportsRiseDrop ? Annotation.RiseDrop + " " + targetUnits : string.Empty;
		}
		
		/// <summary>
		/// Get a space string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetSpaceString()
		{
			return Annotation.GetSpace();
		}
		

		
		/// <summary>
		/// Get a status string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetStatusString()
		{
			return GetStatusHistory( '\r', Annotation );
		}
		
		
		/// <summary>
		/// Get a status string formatted for sorting purposes.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetStatusSortString()
		{
			return GetStateLatest( Annotation );
		}
		
		
		/// <summary>
		/// Get width string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetWidthString()
		{
            String sXStr = string.Empty;
            String sYStr = string.Empty;

			GetLayoutSizeDisplay( Annotation, out sXStr, out sYStr );

			return sXStr;
		}
		
		
		/// <summary>
		/// Get x-location string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetX()
		{
			string sXStr = string.Empty;
			string sYStr = string.Empty;

			GetLayoutLocationDisplay(Annotation, out sXStr, out sYStr);

			return sXStr;
		}
		
		
		/// <summary>
		/// Get y-location string for display.
		/// </summary>
		/// <returns>A string.</returns>
		public virtual string GetY()
		{
			String sXStr = string.Empty;
            String sYStr = string.Empty;

			GetLayoutLocationDisplay( Annotation, out sXStr, out sYStr );

			return sYStr;
		}
		
		public virtual string GetCustomColumnString(int pDisplayOrder)
		{	
			if(Annotation != null && Annotation.BSIColumnData != null)
			{
				return Annotation.BSIColumnData[pDisplayOrder];
			}
			return string.Empty;
		}
		
		public virtual string GetCustomNumberString(int pDisplayOrder, BSIColumnItemNumeric pNumberItem, bool pFormat = true)
		{
			if(Annotation != null && Annotation.BSIColumnData != null)
			{
				String data = Annotation.BSIColumnData[pDisplayOrder];
				Decimal number;
				bool parseSuccess = Decimal.TryParse(data,System.Globalization.NumberStyles.Number, new System.Globalization.NumberFormatInfo(), out number);
				if(parseSuccess)
				{
					if(pFormat) //format for display
					{
						return pNumberItem.EncodeNumberForDisplay(number);
					}
					else //no formatting, for sorting, etc...
					{
						return number.ToString();
					}
				}
			}
			return string.Empty;
		}
		
		private string GetStateLatest(AnnotationMarkup pAnnotation)
		{
			AnnotationText stateAnnotation = pAnnotation.StateLatest;
			
			if( stateAnnotation == null || pAnnotation.Document.StateModels[stateAnnotation.StateModel] == null)
			{
				string newDefaultStateModel = APreferences.Keg.DefaultStateModel;
				
				AStateModel stateModel = pAnnotation.Document.StateModels[ newDefaultStateModel ];
				
				string outString = stateModel != null ? stateModel.LookupUIText( stateModel.DefaultState ) : string.Empty;
				
				return outString;
			}
			else
			{
				AStateModel stateModel = pAnnotation.Document.StateModels[stateAnnotation.StateModel];
				
				string outString = stateModel.LookupUIText(stateAnnotation.State);	
				
				return outString;
			}
		}
		
		private string GetStatusHistory(char pSeparator, AnnotationMarkup pAnnotation)
		{
			AnnotationText[] anns = pAnnotation.StateHistory;
			
			//make sure at least one applies
			bool fFound = false;
			
			if(anns != null)
			{
				foreach( AnnotationText ann in anns)
				{
					if( pAnnotation.Document.StateModels[ann.StateModel] != null)
					{
						fFound = true;
						break;
					}
				}
			}
		
			
			if( !fFound)
			{
				//nothing found
				string newDefaultStateModel = APreferences.Keg.DefaultStateModel;
				
				AStateModel stateModel = pAnnotation.Document.StateModels[ newDefaultStateModel ];
				
				string outString = stateModel != null ? stateModel.LookupUIText( stateModel.DefaultState ) : string.Empty;
				
				return outString;
			}
			
			Dictionary<string, List<AnnotationText>> stateDict = new Dictionary<string, List<AnnotationText>>();
			
			foreach(AnnotationText ann in anns)
			{
				List<AnnotationText> annsList;
				if(!stateDict.TryGetValue(ann.StateModel, out annsList))
				{
					annsList = new List<AnnotationText>();
					stateDict[ann.StateModel] = annsList;
				}
				
				annsList.Add(ann);
			}
			
			StringBuilder sb = new StringBuilder();
			bool fFirst = true;
			foreach( AStateModel model in pAnnotation.Document.StateModels )
			{
				List<AnnotationText> outAnns;
				if(stateDict.TryGetValue( model.Key, out outAnns ))
				{
					if(stateDict.Count > 1)
					{
						if(!fFirst)
						{
							sb.Append(pSeparator);
						}
						sb.Append( model.UIText + ":" );
						sb.Append(pSeparator);
					}
					
					for(int iAnnIndex = 0; iAnnIndex < outAnns.Count; iAnnIndex++)
					{
						AnnotationText ann = outAnns[iAnnIndex];
						
						string stateString = model.LookupUIText( ann.State );
						
						sb.Append
						(
							string.Format( Mirilix.Apple.Resources.Resources.MarkupListStatusText, stateString, ann.Title, ann.ModDate.ToShortDateString(), ann.ModDate.ToLongTimeString()  ) 
						);
							
						if( iAnnIndex != outAnns.Count -1)
							sb.Append(pSeparator);
					}
					
					fFirst = false;
				}
			}
			
			return sb.ToString();
		}
		
		public virtual AnnotationMarkup GetGroupedParent()
		{
			if (Annotation.IsGroupedParent)
			{
				return Annotation;
			}

			return Annotation.GroupParent as AnnotationMarkup;
		}

		public DateTime ModDate 
		{
			get
			{
				return Annotation.ModDate;
			}
		}

		public DateTime CreationDate
		{
			get
			{
				return Annotation.CreationDate;
			}
		}

		public virtual string GetDepthString()
		{
			return Annotation != null && Annotation.SupportsDepth ? Annotation.Depth.ToString() : string.Empty;
		}

		public virtual string GetDepthUnit()
		{
			return Annotation != null && Annotation.SupportsDepth ? Annotation.GetCulturallyInvariantDepthUnit() : string.Empty;
		}

		public string GetLayerString()
		{
			if(Annotation.GetOptionalContentGroup() is Mirilix.PDF.OptionalContent.OCGroup group)
			{
				return group.Name;
			}
			
			return string.Empty;

		}

    }	
}
