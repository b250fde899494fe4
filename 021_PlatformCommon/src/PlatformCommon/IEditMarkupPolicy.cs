/*
 * Platform hook for panning while a markup is edited: HandlePan gets the mouse event, the pan
 * translation and the annotation. IInputManager.CreateEditMarkupPolicy builds it from an
 * EditMarkupBase interaction.
 */
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.PDFGraphics.CaptureSets;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.QuantityTake.vNext;
using Mirilix.PDF;
using Mirilix.PDF.Profiles;
using Mirilix.PDF.Video;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF.User;


namespace PlatformCommon
{
	public interface IEditMarkupPolicy
	{
		void HandlePan (BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnn);
	}
}
