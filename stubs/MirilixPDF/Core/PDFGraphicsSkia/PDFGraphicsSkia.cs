// Stand-in for the PDF engine: its Skia back end (graphics, graphics factory and render surface); it keeps the engine's state and draws nothing.
using Mirilix.Core.PDFGraphicsSkia.Types;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.PDFGraphicsSkia
{
	/// <summary>Graphics over a render surface, for the Skia back end.</summary>
	public partial class PDFGraphicsSkia : APDFGraphics
	{
		public PDFGraphicsSkia (IRenderSurface pSurface, APDFGraphicsType pType)
			: base (pSurface?.PDFGraphicsFactory ?? Dependencies.PDFGraphicsFactorySkia.Instance, pType)
		{
		}
	}
}

namespace Mirilix.Core.PDFGraphicsSkia.Dependencies
{
	/// <summary>The Skia back end's graphics factory.</summary>
	public partial class PDFGraphicsFactorySkia : PDFGraphicsFactory
	{
		public static PDFGraphicsFactorySkia Instance { get; } = new PDFGraphicsFactorySkia ();
	}
}

namespace Mirilix.Core.PDFGraphicsSkia.Types
{
	/// <summary>A render surface of the Skia back end, the size of the Skia surface it stands for.</summary>
	public partial class RenderSurfaceSk : MemoryRenderSurface
	{
		public RenderSurfaceSk (int pWidth, int pHeight) : base (Dependencies.PDFGraphicsFactorySkia.Instance, pWidth, pHeight) { }

		public RenderSurfaceSk (SkiaSharp.SKSurface pSurface)
			: base (Dependencies.PDFGraphicsFactorySkia.Instance, pSurface.Canvas.DeviceClipBounds.Width, pSurface.Canvas.DeviceClipBounds.Height)
		{
		}
	}
}
