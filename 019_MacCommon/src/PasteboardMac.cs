/*
 * Implements IBBPasteboard on an AppKit NSPasteboard, using the general pasteboard unless another
 * is given. Each writer calls DeclareTypes before setting data, which replaces what the pasteboard
 * held. A single write therefore leaves only the types it declared. AddItems declares all its raw
 * types plus TIFF in one call so they coexist. Readers return null when the requested type or
 * image is absent.
 */
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Mirilix.Apple.PDF;
using ElriLio.PDF.Adapter;
using Mirilix.PDF.Dependencies;
using CoreGraphics;
using Foundation;
using PlatformCommon;

namespace Mac.Common
{
    public class PasteboardMac : IBBPasteboard
    {

        public PasteboardMac() : this(NSPasteboard.GeneralPasteboard)
        { }

        public PasteboardMac(NSPasteboard pPasteboard)
        {
            Pasteboard = pPasteboard;
        }

        public NSPasteboard Pasteboard { get; private set; }

        public byte[] DataForType(string pType)
        {
            // GetDataForType gives null when the type is not present, so the array is null too.
            return Pasteboard.GetDataForType(pType)?.ToArray();
        }

        public void SetData(byte[] pData, string pType)
        {
            // Declaring the types clears the pasteboard, so this call leaves only pType on it.
            Pasteboard.DeclareTypes(new string[] { pType }, null);
            NSData nsData = NSData.FromArray(pData);
            Pasteboard.SetDataForType(nsData, pType);
        }

        public bool Contains(string[] pTypes)
        {
            // AppKit returns the first type from the array that the pasteboard holds, or null, so
            // any match gives true.
            return !string.IsNullOrEmpty(Pasteboard.GetAvailableTypeFromArray(pTypes));
        }

        public IBBImage Image
        {
            get
            {
                // Returns null when the contents cannot form an image or the image built from them
                // is invalid.
                if (NSImage.CanInitWithPasteboard(Pasteboard))
                {
                    NSImage image = new NSImage(Pasteboard);
                    if (image != null && image.IsValid)
                    {
                        return new BBImageMac(image);
                    }
                }
                return null;
            }

            set
            {
                var bitmap = value as BBImageMac;
                // The value must be a BBImageMac whose Native is a CGImage. Its pixel width and
                // height become the NSImage size, and the image is stored as TIFF.
                var cgImage = bitmap.Native as CGImage;
                var nsImage = new NSImage(cgImage, new CGSize(cgImage.Width, cgImage.Height)); // Turn into an NSImage

                var representation = nsImage.AsTiff();
                Pasteboard.DeclareTypes(new string[] { NSPasteboard.NSTiffType }, null);
                Pasteboard.SetDataForType(representation, NSPasteboard.NSTiffType);
            }
        }

        public void SetText(string pText)
        {
            var toWrite = new[] { NSPasteboard.NSStringType };
            Pasteboard.DeclareTypes(toWrite, null);
            Pasteboard.SetStringForType(pText, NSPasteboard.NSStringType);
        }

        public bool ContainsText()
        {
            return Pasteboard.Types.Contains(NSPasteboard.NSStringType);
        }

        public string GetText()
        {
            return Pasteboard.GetStringForType(NSPasteboard.NSStringType);
        }

        public void AddItems(System.Collections.Generic.Dictionary<string, byte[]> pData, IBBImage pImage = null)
        {
            // The TIFF type is added before DeclareTypes so the image can be stored alongside the
            // raw entries without clearing them.
            var keys = pData.Keys.ToList();

            if (pImage != null)
            {
                keys.Add(NSPasteboard.NSTiffType);
            }

            Pasteboard.DeclareTypes(keys.ToArray(), null);

            foreach (var key in pData.Keys)
            {
                byte[] data;
                if (pData.TryGetValue(key, out data))
                {
                    var nsData = NSData.FromArray(data);
                    if (nsData != null)
                    {
                        Pasteboard.SetDataForType(nsData, key);
                    }
                }
            }

            if (pImage != null)
            {
                var bitmap = pImage as BBImageMac;
                var cgImage = bitmap.Native as CGImage;
                var nsImage = new NSImage(cgImage, new CGSize(cgImage.Width, cgImage.Height));
                var representation = nsImage.AsTiff();

                if (representation != null)
                {
                    Pasteboard.SetDataForType(representation, NSPasteboard.NSTiffType);
                }
            }
        }
    }
}
