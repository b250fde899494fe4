/*
 * Minimal interaction contract with a string key and a Reset method; IInputManager exposes the
 * current one through CurrentInteractionInterface.
 */
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Graphics;
using PlatformCommon;
using Mirilix.Apple.PDF;
using Mirilix.Framework.View.Input;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Framework.View;

namespace PlatformCommon
{
	public interface IInteraction
	{
		string Key { get; }
		void Reset();
	}
}
