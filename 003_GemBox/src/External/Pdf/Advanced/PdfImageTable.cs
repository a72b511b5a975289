/*
 * Converts Bitmap objects into PdfImage objects belonging to the owning document, and caches one
 * result per bitmap so repeated requests reuse the same image. GetImage decodes the bitmap's raw
 * bytes with PdfImageLoader, using load options built from the document's version and conformance
 * level, then copies the bitmap's title and description.
 */
using GemBox.Drawing.Imaging;
using GemBox.Drawing.Imaging.Pdf;
using System;
using System.Collections.Generic;
using System.IO;

namespace External.Pdf.Advanced
{
    internal sealed class PdfImageTable : PdfResourceTable
    {
        private sealed class ImageLoadOptions : IPdfImageLoadOptions
        {
            #region Constructors

            public ImageLoadOptions(PdfDocument document)
            {
                Version = document.Version;
                // Transparency is turned off when the document's conformance level passes
                // IsConformanceLevel1.
                AllowTransparency = !document.ConformanceLevel.IsConformanceLevel1();
            }

            #endregion

            #region Properties

            public int Version { get; }
            public bool AllowTransparency { get; }
            public int FrameIndex => 0;
            public GemBox.Drawing.Color? BackdropColor => null;
            public bool SetMetadata => false;

            #endregion
        }

        private ImageLoadOptions defaultLoadOptions;
        /// <summary>
        /// Built on first use and then reused, so the options reflect the document's version and
        /// conformance level at that moment.
        /// </summary>
        private ImageLoadOptions DefaultLoadOptions => defaultLoadOptions ?? (defaultLoadOptions = new ImageLoadOptions(owner));

        private readonly Dictionary<Bitmap, PdfImage> images = new Dictionary<Bitmap, PdfImage>();

        #region Constructors

        public PdfImageTable(PdfDocument document)
            : base(document) { }

        #endregion

        #region Methods

        public PdfImage GetImage(Bitmap bitmap)
        {
            if (!images.TryGetValue(bitmap, out PdfImage image))
            {
                try
                {
                    image = PdfImage.Create(owner);

                    using (MemoryStream stream = new MemoryStream(bitmap.RawData))
                        PdfImageLoader.Load(image, stream, DefaultLoadOptions, BitmapProcessor.Default, null);

                    image.SetMetadata(bitmap.Title, bitmap.Description);

                    // The /Interpolate flag is written only when the document has no conformance
                    // level defined and the bitmap requests interpolation.
                    if (!owner.ConformanceLevel.IsConformanceLevelDefined() && bitmap.Interpolate)
                        image.Elements.SetBoolean("/Interpolate", true);
                }
                catch (Exception)
                {
                    // A failed load is stored as null, so later calls for that bitmap return null
                    // without decoding again.
                    image = null;
                }

                images.Add(bitmap, image);
            }

            return image;
        }

        #endregion
    }
}
