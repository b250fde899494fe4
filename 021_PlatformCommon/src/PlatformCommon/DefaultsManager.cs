/*
 * Keeps one default annotation per interaction-mode key, storing each as a snapshot of the
 * annotation's type name, its serialized data and any global resources it needs, and builds a new
 * copy on the temporary page whenever one is requested. The constructor registers the instance
 * with the preference manager. SaveUserSettings writes every entry as a keyed DefaultAnnotation
 * element, and LoadUserSettings reads those elements back through the private item class, which
 * also puts loaded resources back into the global resource store. SetDefaultAnnotation turns an
 * annotation into its mode key, storing highlights as ink and cloud-plus shapes as a linked pair,
 * then saves preferences; ClearDefaultAnnotation and GetDefaultAnnotation use the same keys.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Framework;
using Mirilix.PDF.Util;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Utilities.Graphics;

namespace PlatformCommon
{
	public class DefaultsManager : IUserSettings
	{
		/// <summary>
		/// One stored default: the annotation's full runtime type name, its serialized data string,
		/// and a map from global resource ID to resource data. Together these let the annotation be
		/// rebuilt later without the source annotation.
		/// </summary>
		private class DefaultAnnotationItem
		{
			private string m_sType;
			private string m_sData;
			private Dictionary<string, string> m_oResources;
			public string Type { get { return m_sType; } }
			public string Data { get { return m_sData; } }

			/// <summary>
			/// Every snapshot asks for page-valid data with resources included; a static default
			/// also asks for the special clone actions, and a dynamic one leaves them out. Global
			/// resources are captured only when the annotation says it needs them, and an ID whose
			/// lookup fails is skipped.
			/// </summary>
			public DefaultAnnotationItem(Annotation pAnnotation, bool pDynamicDefault)
			{
				m_sType = pAnnotation.GetType().ToString();

				var eFlags = GetDataFlgs.GETDATA_ValidOnPage | GetDataFlgs.GETDATA_IncludeResources;
				if (!pDynamicDefault)
				{
					eFlags |= GetDataFlgs.GETDATA_DoSpecialCloneActions;
				}

				m_sData = pAnnotation.GetData(eFlags);

				m_oResources = new Dictionary<string, string>();

				if (pAnnotation.GlobalResNeededForDefault)
				{
					List<string> oList = pAnnotation.GlobalResList;
					foreach (string sResID in oList)
					{
						string sData = null;
						if (Redline.Core.Documents.GlobalPDFRes.Get(sResID, ref sData))
						{
							m_oResources[sResID] = sData;
						}
					}
				}
			}

			/// <summary>
			/// Reads the layout written by SaveUserSettings below: a plain Type, a hex-zipped Raw,
			/// and zero or more Resources elements, each holding a hex-zipped ID and Data. A
			/// missing Type or Raw element throws here, because it is outside the try block.
			/// </summary>
			public DefaultAnnotationItem(XElement pNode)
			{
				m_sType = pNode.Element("Type").Value;
				m_sData = PDFUtil.ZippedHexStringToString(pNode.Element("Raw").Value);

				m_oResources = new Dictionary<string, string>();
				var elements = pNode.Elements("Resources");
				if (elements != null)
				{
					foreach (var node in elements)
					{
						try
						{
							var resID = PDFUtil.ZippedHexStringToString(node.Element("ID").Value);
							var resData = PDFUtil.ZippedHexStringToString(node.Element("Data").Value);

							// Loaded resources are pushed back into the global store so that
							// annotations built from this item can resolve them. A resource that
							// fails to decode is reported and skipped, and the remaining resources
							// still load.
							Redline.Core.Documents.GlobalPDFRes.Set(resID, resData);
							m_oResources[resID] = resData;
						}
						catch (System.Exception e)
						{
							PDFUtil.Report.Err(e);
						}
					}
				}
			}

			public Annotation BuildAnnotation(Page pPage)
			{
				// The type is the full class name from GetType(), for example
				// "Mirilix.PDF.Annotations.AnnotationInk".
				return pPage.Annotations.Add(m_sType, m_sData, true, false);
			}

			/// <summary>
			/// Writes into the element the caller has already opened. Each resource gets its own
			/// Resources element, which matches the loop in the XElement constructor.
			/// </summary>
			public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
			{
				pXmlTextWriter.WriteElementString("Type", m_sType);
				pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(m_sData));

				var keys = new List<string>(m_oResources.Keys);
				foreach (string sID in keys)
				{
					pXmlTextWriter.WriteStartElement("Resources");
					pXmlTextWriter.WriteElementString("ID", PDFUtil.StringToZippedHexString(sID));
					pXmlTextWriter.WriteElementString("Data", PDFUtil.StringToZippedHexString(m_oResources[sID]));
					pXmlTextWriter.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Keyed by interaction-mode strings such as "AddInk" or "AddCloudPlus", so each mode holds
		/// at most one default. Setting a default again replaces the earlier entry.
		/// </summary>
		private Dictionary<string, DefaultAnnotationItem> m_oLookupAnnotations;

		public DefaultsManager()
		{
			m_oLookupAnnotations = new Dictionary<string, DefaultAnnotationItem>();
			Redline.Core.PreferenceManager.Register("DefaultsManager", this, true);
		}

		/// <summary>
		/// Loaded entries merge into the current map; if a key appears twice, the later element
		/// wins. A DefaultAnnotation without a Key attribute throws.
		/// </summary>
		public void LoadUserSettings(XElement pXmlNode)
		{
			var rcDefaults = from item in pXmlNode.Elements("DefaultAnnotation") select item;
			foreach (var node in rcDefaults)
			{
				string key = node.Attribute("Key").Value;
				var item = new DefaultAnnotationItem(node);
				m_oLookupAnnotations[key] = item;
			}
		}

		/// <summary>
		/// Writes one DefaultAnnotation element per map entry, with the key stored as an attribute
		/// and the item's elements inside it.
		/// </summary>
		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			foreach (string key in m_oLookupAnnotations.Keys)
			{
				pXmlTextWriter.WriteStartElement("DefaultAnnotation");
				pXmlTextWriter.WriteAttributeString("Key", key.ToString());
				DefaultAnnotationItem oItem = m_oLookupAnnotations[key];
				oItem.SaveUserSettings(pXmlTextWriter);
				pXmlTextWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Stores the given annotation as the default for the mode derived from its type, then
		/// saves preferences. Pass true for pDynamicDefault to snapshot without the special clone
		/// actions.
		/// </summary>
		public void SetDefaultAnnotation(Annotation pAnnotation, bool pDynamicDefault)
		{
			// A highlight is never stored directly. Its color, subject and opacity are copied onto
			// an ink annotation instead. That ink is either the current "AddInkHighlight" default,
			// rebuilt and opened for editing, or a new ink on the temporary page with border width
			// 12 and Multiply blending.
			if (pAnnotation is AnnotationHighlight)
			{
				AnnotationInk oInk = GetDefaultAnnotation("AddInkHighlight") as AnnotationInk;
				if (oInk == null)
				{
					oInk = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Ink) as AnnotationInk;

					oInk.BorderWidth = 12.0f;
					oInk.BlendMode = BlendModeEnum.Multiply;
				}
				else
				{
					oInk.Edit();
				}

				AnnotationHighlight oHighlight = pAnnotation as AnnotationHighlight;

				oInk.Color = oHighlight.Color;
				oInk.Subject = oHighlight.Subject;
				oInk.Opacity = oHighlight.Opacity;

				oInk.Rebuild();

				pAnnotation = oInk;
			}

			// The key now comes from the ink annotation when a highlight was passed. Types that
			// map to "PanZoom" are not stored, but preferences are still saved.
			string sInteractionMode = LookupInteractionModeFromAnnotation(pAnnotation);
			if (sInteractionMode != "PanZoom")
			{
				if (sInteractionMode == "AddCloudPlus" || sInteractionMode == "AddCloudPlusCallout")
				{
					SetCloudPlusDefault(pAnnotation, sInteractionMode, pDynamicDefault);
				}
				else
				{
					m_oLookupAnnotations[sInteractionMode] = new DefaultAnnotationItem(pAnnotation, pDynamicDefault);
				}
			}

			Redline.Core.PreferenceManager.Save();

			// For links, the temporary annotation is replaced by a new copy built from the default
			// just stored.
			if (sInteractionMode == "AddLink")
			{
				Redline.Core.TempAnnotation = GetDefaultAnnotation(sInteractionMode);
			}
		}

		/// <summary>
		/// The two casts match the types that produce these keys: "AddCloudPlus" comes only from a
		/// Cloud9 polygon, and "AddCloudPlusCallout" only from a Cloud9 free text. So each half's
		/// Cloud9Friend supplies the other half's default.
		/// </summary>
		private void SetCloudPlusDefault(Annotation pAnnotation, string pInteraction, bool pDynamicDefault)
		{
			//both have to exist since the callout's icons location may depend on the other
			m_oLookupAnnotations[pInteraction] = new DefaultAnnotationItem(pAnnotation, pDynamicDefault);

			if (pInteraction == "AddCloudPlus")
			{
				m_oLookupAnnotations["AddCloudPlusCallout"] = new DefaultAnnotationItem((pAnnotation as AnnotationPolygon).Cloud9Friend, pDynamicDefault);
			}
			else
			{
				m_oLookupAnnotations["AddCloudPlus"] = new DefaultAnnotationItem((pAnnotation as AnnotationFreeText).Cloud9Friend, pDynamicDefault);
			}
		}

		/// <summary>
		/// The display name is mapped to a key first, for example "Cloud+" to "AddCloudPlus", which
		/// also removes the callout half. An unknown name maps to "PanZoom", so the removal does
		/// nothing, but preferences are still saved.
		/// </summary>
		public void ClearDefaultAnnotation(string pDisplayString)
		{
			string sInteractionMode = LookupInteractionModeFromDisplayString(pDisplayString);
			m_oLookupAnnotations.Remove(sInteractionMode);
			if (sInteractionMode == "AddCloudPlus")
			{
				m_oLookupAnnotations.Remove("AddCloudPlusCallout");
			}

			Redline.Core.PreferenceManager.Save();
		}

		/// <summary>
		/// Returns a new annotation on the temporary page for each call, or null when the mode has
		/// no default. "AddCameraImage" shares the "AddBBImage" default.
		/// </summary>
		public Annotation GetDefaultAnnotation(string pInteractiveMode)
		{
			if (pInteractiveMode.Equals("AddCameraImage"))
			{
				pInteractiveMode = "AddBBImage";
			}

			if (m_oLookupAnnotations.ContainsKey(pInteractiveMode))
			{
				DefaultAnnotationItem oItem = m_oLookupAnnotations[pInteractiveMode];
				return oItem.BuildAnnotation(Redline.Core.TempPage);
			}

			return null;
		}

		/// <summary>
		/// Matches on the exact runtime type name, so any type not listed falls to "PanZoom". For
		/// example, an AnnotationLine of type Dimension with IsMeasure true gives "MeasureLength",
		/// and with IsMeasure false gives "AddLeaderLine".
		/// </summary>
		public string LookupInteractionModeFromAnnotation(Annotation pAnnotation)
		{
			switch (pAnnotation.GetType().ToString())
			{
				case "Mirilix.PDF.Annotations.AnnotationCircle":
					return "AddCircle";
				case "Mirilix.PDF.Annotations.AnnotationArc":
					return "AddArc";
				case "Mirilix.PDF.Annotations.AnnotationFreeText":
					// Free-text types not listed here fall through the default case together with
					// FreeText to "AddFreeText".
					switch ((pAnnotation as AnnotationFreeText).FreeTextType)
					{
						case AnnotationFreeText.FreeTextTypeEnu.FreeText:
						default:
							return "AddFreeText";
						case AnnotationFreeText.FreeTextTypeEnu.Callout:
							return "AddCallout";
						case AnnotationFreeText.FreeTextTypeEnu.Typewriter:
							return "AddTypewriter";
						case AnnotationFreeText.FreeTextTypeEnu.Flag:
							return "AddFlag";
						case AnnotationFreeText.FreeTextTypeEnu.Cloud9:
							return "AddCloudPlusCallout";
					}
				case "Mirilix.PDF.Annotations.AnnotationInk":
					if ((pAnnotation as AnnotationInk).Highlight)
					{
						return "AddInkHighlight";
					}
					else
					{
						return "AddInk";
					}
				case "Mirilix.PDF.Annotations.AnnotationLine":
					switch ((pAnnotation as AnnotationLine).LineType)
					{
						case AnnotationLine.LineTypeEnum.Basic:
						default:
							return "AddLine";
						case AnnotationLine.LineTypeEnum.OpenArrow:
							return "AddArrow";
						case AnnotationLine.LineTypeEnum.Dimension:
							if ((pAnnotation as AnnotationLine).IsMeasure)
							{
								return "MeasureLength";
							}
							else
							{
								return "AddLeaderLine";
							}
					}
				case "Mirilix.PDF.Annotations.AnnotationPolygon":
					// A Cloud9 polygon gets its own key, separate from a plain cloud. That key
					// sends it through SetCloudPlusDefault.
					if ((pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.Cloud)
					{
						return "AddCloud";
					}
					else if ((pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.Cloud9)
					{
						return "AddCloudPlus";
					}
					else
					{
						return "AddPolygon";
					}
				case "Mirilix.PDF.Annotations.AnnotationMeasureArea":
					// Any measure intent other than Normal is treated as volume.
					if ((pAnnotation as AnnotationMeasureArea).MeasureIntent == PolygonMeasureIntentEnum.Normal)
					{
						return "MeasureArea";
					}
					return "MeasureVolume";
				case "Mirilix.PDF.Annotations.AnnotationMeasureCount":
					return "MeasureCount";
				case "Mirilix.PDF.Annotations.AnnotationPolyline":
					return "AddPolyLine";
				case "Mirilix.PDF.Annotations.AnnotationMeasurePerimeter":
					return "MeasurePerimeter";
				case "Mirilix.PDF.Annotations.AnnotationMeasureRadius":
					return "MeasureRadius";
				case "Mirilix.PDF.Annotations.AnnotationSquare":
					return "AddRectangle";
				case "Mirilix.PDF.Annotations.AnnotationText":
					return "AddText";
				case "Mirilix.PDF.Annotations.AnnotationBBImage":
					return "AddBBImage";
				case "Mirilix.PDF.Annotations.AnnotationBRXStamp":
					return "AddStamp";
				case "Mirilix.PDF.Annotations.AnnotationUnderline":
					switch ((pAnnotation as AnnotationUnderline).Mode)
					{
						case AnnotationUnderline.UnderlineModeEnum.Underline:
						default:
							return "AddUnderline";
						case AnnotationUnderline.UnderlineModeEnum.SquigglyLine:
							return "AddSquiggly";
					}
				case "Mirilix.PDF.Annotations.AnnotationStrikeOut":
					return "AddStrikeOut";
				case "Mirilix.PDF.Annotations.AnnotationCaret":
					return "ReviewText";
				case "Mirilix.PDF.Annotations.AnnotationHyperlink":
					return "AddLink";
				default:
					return "PanZoom";
			}
		}

		/// <summary>
		/// Maps toolbar display names to the same keys used by the lookup map. Any name not listed,
		/// including null, returns "PanZoom".
		/// </summary>
		public string LookupInteractionModeFromDisplayString(string pDisplayString)
		{
			switch (pDisplayString)
			{
				case "Rectangle":
					return "AddRectangle";
				case "Textbox":
					return "AddFreeText";
				case "Pen":
					return "AddInk";
				case "Signature":
					return "AddSignature";
				case "Highlighter":
					return "AddInkHighlight";
				case "Ellipse":
					return "AddCircle";
				case "Note":
					return "AddText";
				case "Line":
					return "AddLine";
				case "Arc":
					return "AddArc";
				case "Image":
					return "AddBBImage";
				case "Polyline":
					return "AddPolyLine";
				case "Polygon":
					return "AddPolygon";
				case "Cloud":
					return "AddCloud";
				case "Cloud+":
					return "AddCloudPlus";
				case "Typewriter":
					return "AddTypewriter";
				case "Arrow":
					return "AddArrow";
				case "Dimension":
					return "AddLeaderLine";
				case "Callout":
					return "AddCallout";
				case "Underline":
					return "AddUnderline";
				case "Squiggly":
					return "AddSquiggly";
				case "Strikethrough":
					return "AddStrikeOut";
				case "ReviewText":
					return "ReviewText";
				case "MeasureLength":
					return "MeasureLength";
				case "MeasurePerimeter":
					return "MeasurePerimeter";
				case "MeasureArea":
					return "MeasureArea";
				case "MeasureVolume":
					return "MeasureVolume";
				case "MeasureCount":
					return "MeasureCount";
				case "MeasureRadius":
					return "MeasureRadius";
			}

			return "PanZoom";
		}
	}
}
