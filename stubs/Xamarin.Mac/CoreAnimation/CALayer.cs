// Stand-in for Apple's CoreAnimation (Xamarin.Mac): CALayer.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	/// <summary>A layer keeps its geometry, appearance and sublayers as set; nothing is composited.</summary>
	public class CALayer : NSObject
	{
		readonly List<CALayer> m_sublayers = new List<CALayer>();
		CGRect m_frame;

		public CALayer() { }

		public CALayer(IntPtr handle) : base(handle) { }

		public CALayer(CALayer other)
		{
			m_frame = other.m_frame;
			BackgroundColor = other.BackgroundColor;
			BorderColor = other.BorderColor;
			BorderWidth = other.BorderWidth;
			CornerRadius = other.CornerRadius;
			Opacity = other.Opacity;
		}

		public static CALayer Create() => new CALayer();

		/// <summary>Core Animation's copy of a layer (a presentation layer) calls this to copy a subclass's state; nothing here animates, so nothing calls it.</summary>
		public virtual void Clone(CALayer other) { }

		public virtual CGRect Frame
		{
			get { return m_frame; }
			set { m_frame = value; }
		}

		public virtual CGRect Bounds
		{
			get { return new CGRect(0, 0, m_frame.Width, m_frame.Height); }
			// Only the size is kept here: Bounds always starts at 0,0 and the frame's origin stays
			// put. Core Animation keeps the bounds origin and holds Position fixed while the size
			// changes.
			set { m_frame.Size = value.Size; }
		}

		public virtual CGPoint Position
		{
			get { return new CGPoint(m_frame.X + m_frame.Width * AnchorPoint.X, m_frame.Y + m_frame.Height * AnchorPoint.Y); }
			set
			{
				m_frame.X = value.X - m_frame.Width * AnchorPoint.X;
				m_frame.Y = value.Y - m_frame.Height * AnchorPoint.Y;
			}
		}

		/// <summary>
		/// Position is derived from the frame here, so changing AnchorPoint moves Position and
		/// leaves the frame alone. Core Animation keeps Position and moves the frame instead.
		/// </summary>
		public CGPoint AnchorPoint { get; set; } = new CGPoint(0.5, 0.5);

		public CGColor BackgroundColor { get; set; }

		public CGColor BorderColor { get; set; }

		public nfloat BorderWidth { get; set; }

		public nfloat CornerRadius { get; set; }

		public bool MasksToBounds { get; set; }

		public float Opacity { get; set; } = 1;

		public bool Hidden { get; set; }

		public string Name { get; set; }

		public CGImage Contents { get; set; }

		public nfloat ContentsScale { get; set; } = 1;

		public CGColor ShadowColor { get; set; }

		public CGSize ShadowOffset { get; set; }

		public CALayer Mask { get; set; }

		public bool Opaque { get; set; }

		public bool DrawsAsynchronously { get; set; }

		/// <summary>Whether the layer's contents are upside down; a plain layer's are not.</summary>
		public virtual bool ContentsAreFlipped => false;

		/// <summary>Set by SetNeedsLayout until the layer is laid out (nothing lays it out here).</summary>
		public bool NeedsLayout { get; private set; }

		public void SetNeedsLayout() => NeedsLayout = true;

		public CGAffineTransform AffineTransform { get; set; } = CGAffineTransform.MakeIdentity();

		public CALayerDelegate Delegate { get; set; }

		public NSObject WeakDelegate
		{
			get { return Delegate; }
			set { Delegate = value as CALayerDelegate; }
		}

		public CALayer SuperLayer { get; private set; }

		public CALayer[] Sublayers
		{
			get { return m_sublayers.Count == 0 ? null : m_sublayers.ToArray(); }
			set
			{
				foreach (var l in m_sublayers.ToArray())
					l.RemoveFromSuperLayer();
				foreach (var l in value ?? new CALayer[0])
					AddSublayer(l);
			}
		}

		public void AddSublayer(CALayer layer) => InsertSublayer(layer, m_sublayers.Count);

		public void InsertSublayer(CALayer layer, int index)
		{
			if (layer == null)
				return;
			layer.RemoveFromSuperLayer();
			m_sublayers.Insert(Math.Min(Math.Max(index, 0), m_sublayers.Count), layer);
			layer.SuperLayer = this;
		}

		public void InsertSublayerBelow(CALayer layer, CALayer sibling)
		{
			int i = m_sublayers.IndexOf(sibling);
			InsertSublayer(layer, i < 0 ? 0 : i);
		}

		public void RemoveFromSuperLayer()
		{
			SuperLayer?.m_sublayers.Remove(this);
			SuperLayer = null;
		}

		public bool Contains(CGPoint p) => Bounds.Contains(p);
	}
}
