using System;
using Mirilix.PDF;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// What the layer models share: how to redraw the document after a layer changes, and the
    /// open documents a layer is looked up in.
    /// </summary>
    public class LayerDescriptor
    {
        public Action RefreshDocument { get; set; }

        public Documents Documents { get; set; }
    }
}
