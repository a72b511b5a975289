/*
 * Holds a PdfImage placed on a page together with a mask flag. It reports its bounds as the unit
 * square mapped through its transform and encodes the image to streams or files through the
 * image's mjm. CreateEncodedImage produces an in-memory EncodedImage with format, size and
 * resolution. GetOrCreateEncodedImage caches these results by ImageCacheKey. Cloning resolves the
 * image for the target collection and carries the mask flag over.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Drawing.Imaging;
using static System.Math;

internal sealed class ImageElement : ShapeElement
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfImage imageObject;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool imageMaskEnabled;

    internal ImageElement(ContentElementCollection page, ColorSpace3 resources, PdfImage image)
        : base(page, resources)
    {
        imageObject = image;
    }

    [SpecialName]
    public override PageElementKind GetElementType()
    {
        return PageElementKind.Image;
    }

    [SpecialName]
    public override Bounds4 __ndefb53d45c90311eca0c3602()
    {
        // The image occupies the unit square. A transform scaling by 200×100 with no offset maps
        // it to (0,0), (200,0), (200,100) and (0,100).
        Bounds4 quad = new Bounds4(new Point4(0.0, 0.0), new Point4(1.0, 0.0), new Point4(1.0, 1.0), new Point4(0.0, 1.0));
        Transform.TransformQuad(ref quad);
        return quad;
    }

    [SpecialName]
    internal override ColorUsage GetRenderer()
    {
        // Stencil is added only when mip is true. The other three flags are always present.
        return (imageObject.mip() ? ColorUsage.Stencil : default(ColorUsage)) | ColorUsage.Image | ColorUsage.Interpolate | ColorUsage.AllowColorReplace;
    }

    public PdfImage GetImageObject()
    {
        return imageObject;
    }

    public void SetImageObject(PdfImage image)
    {
        // Assigning the same instance does nothing.
        if (imageObject != image)
        {
            Guard2.NotNull(image, StringTable.bvwc(-1060739002));
            PdfImage resolved = (PdfImage)image.ResolveChild(budv.bucn);
            // With the mask on, the new image must pass PdfImage.mjn. Otherwise an
            // ArgumentException is thrown and the old image stays.
            if (imageMaskEnabled)
            {
                if (PdfImage.mjn(image.baeb.bikd()))
                {
                    resolved.__nceedd0e8e47e185f70559824();
                }
                else
                {
                    throw new ArgumentException(StringTable.bvwc(-1061106763), StringTable.bvwc(-1061106852));
                }
            }
            imageObject = resolved;
            buei();
        }
    }

    public bool GetImageMaskEnabled()
    {
        return imageMaskEnabled;
    }

    public void SetImageMaskEnabled(bool value)
    {
        if (imageMaskEnabled != value)
        {
            // Turning the mask on checks and prepares the current image. Turning it off needs no
            // check.
            if (value)
            {
                if (PdfImage.mjn(imageObject.baeb.bikd()))
                {
                    imageObject.__nceedd0e8e47e185f70559824();
                }
                else
                {
                    throw new ArgumentException(StringTable.bvwc(-1061106857), StringTable.bvwc(-1061106672));
                }
            }
            imageMaskEnabled = value;
            buei();
        }
    }

    public void WriteTo(Stream stream, EncodeOptions renderOptions)
    {
        Guard2.NotNull(stream, StringTable.bvwc(-1060723926));
        Guard2.NotNull(renderOptions, StringTable.bvwc(-1060722472));
        AffineTransform2 transform;
        // With the smoothing flag, the options' matrix is prepended to the element's full
        // transform. Otherwise only the options' matrix is used.
        if (renderOptions.GetSmoothingFlag())
        {
            transform = GetFullTransform();
            transform.PrependMatrix(in renderOptions.settings);
        }
        else
        {
            transform = renderOptions.settings;
        }
        imageObject.mjm(stream, renderOptions, null, Properties, transform, this, renderOptions.GetRenderer(), out ImageFormat2 _);
    }

    public void SaveToFile(string filePath, EncodeOptions renderOptions)
    {
        Guard2.NotNull(filePath, StringTable.bvwc(-1060724560));
        Guard2.NotNull(renderOptions, StringTable.bvwc(-1060722472));
        // If creating or writing the file throws, any existing file at the path is deleted and the
        // exception is rethrown.
        try
        {
            Stream stream = File.Create(filePath);
            try
            {
                WriteTo(stream, renderOptions);
            }
            finally
            {
                if (stream != null)
                {
                    ((IDisposable)stream).Dispose();
                }
            }
        }
        catch
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            throw;
        }
    }

    public void SaveToFileWithDefaults(string filePath)
    {
        // Encoding options are chosen from the path's extension.
        SaveToFile(filePath, EncodeOptions.FromExtension(filePath));
    }

    internal void WriteWithFilters(Stream data, ImageFormat2[] formats, ObjectSource2 source, out ImageFormat2 resultFormat)
    {
        Guard2.NotNull(data, StringTable.bvwc(-1060723926));
        // Unlike WriteTo, this uses Transform instead of the full transform and passes formats and
        // a source instead of options.
        imageObject.mjm(data, null, formats, Properties, Transform, this, source, out resultFormat);
    }

    private protected override CloneResult CreateSubtreeElement(ContentElementCollection targetPage, AttachMode cloneOptions)
    {
        return CloneWithImage(targetPage, cloneOptions);
    }

    internal ImageElement CloneWithImage(ContentElementCollection targetPage, AttachMode cloneOptions)
    {
        // Without options, the clone shares this PdfImage. With options, the image is resolved for
        // the target collection.
        ImageElement clone = new ImageElement(targetPage, ColorSpace3.bdab, (cloneOptions == null) ? imageObject : ((PdfImage)imageObject.ResolveChild(cloneOptions.kul())));
        // Going through the setter re-runs the mask check on the clone's image.
        clone.SetImageMaskEnabled(imageMaskEnabled);
        if (clone.imageMaskEnabled && cloneOptions != null)
        {
            clone.imageObject.__nceedd0e8e47e185f70559824();
        }
        clone.CopyFrom(this, cloneOptions);
        return clone;
    }

    internal EncodedImage GetOrCreateEncodedImage(ImageFormat2[] formats, Dictionary<ImageCacheKey, EncodedImage> cache, ObjectSource2 source)
    {
        // A hit returns the first result stored for an equal key. That includes a null result from
        // an encode that failed.
        if (cache != null)
        {
            ImageCacheKey key = new ImageCacheKey(this);
            if (!cache.TryGetValue(key, out var value))
            {
                cache.Add(key, value = CreateEncodedImage(formats, source));
            }
            return value;
        }
        return CreateEncodedImage(formats, source);
    }

    internal EncodedImage CreateEncodedImage(ImageFormat2[] formats, ObjectSource2 source)
    {
        try
        {
            double resolution;
            MemoryStream memoryStream = new MemoryStream();
            WriteWithFilters(memoryStream, formats, source, out var resultFormat);
            // An output format with no ImageFormat3 mapping throws, and the catch below turns that
            // into a null result.
            if (!FormatDetector.abyn(resultFormat, out ImageFormat3 format))
            {
                throw new InvalidOperationException();
            }
            Size3 size = imageObject.mhy();
            if (imageObject.mie(out double horizontalResolution, out double verticalResolution))
            {
                // Uses the larger resolution when the two differ, so 300 and 150 give 300. It
                // falls back to 72 when mie reports none.
                resolution = (horizontalResolution == verticalResolution) ? verticalResolution : Max(horizontalResolution, verticalResolution);
            }
            else
            {
                resolution = 72.0;
            }
            return new EncodedImage(memoryStream, format, size.bzcg(), size.bzch(), resolution);
        }
        catch
        {
        }
        // Reached only after an exception was swallowed, and returns null because EncodedImage is
        // a class.
        return default(EncodedImage);
    }

    /// <summary>
    /// Owns the encoded MemoryStream. OpenStream and both data keys return that same instance, and
    /// Dispose closes it for every holder.
    /// </summary>
    internal sealed class EncodedImage : ImageItem, IContentBox, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly MemoryStream stream;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ImageFormat3 format;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double width;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double height;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double resolution;

        internal EncodedImage(MemoryStream stream, ImageFormat3 format, double width, double height, double resolution)
        {
            this.stream = stream;
            this.format = format;
            this.width = width;
            this.height = height;
            this.resolution = resolution;
        }

        [SpecialName]
        public ImageFormat3 GetBrush()
        {
            return format;
        }

        [SpecialName]
        public double GetWidth()
        {
            return width;
        }

        [SpecialName]
        public double GetHeight()
        {
            return height;
        }

        [SpecialName]
        public double GetDepth()
        {
            // Returns the resolution worked out in CreateEncodedImage.
            return resolution;
        }

        public object DataKey => stream;

        [SpecialName]
        public Stream OpenStream()
        {
            return stream;
        }

        [SpecialName]
        public object GetDataKeyObject()
        {
            return stream;
        }

        public Padding Crop => default(Padding);

        [SpecialName]
        public BitmapEffects GetBitmapEffects()
        {
            return BitmapEffects.None;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string ContentType => null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string FileName => null;

        [SpecialName]
        public int? GetPageNumber()
        {
            return null;
        }

        public void Dispose()
        {
            stream.Dispose();
        }
    }

    /// <summary>
    /// Keys match when they hold the same PdfImage instance and an equal colour. The colour is
    /// captured only when mip is true and is null otherwise.
    /// </summary>
    internal readonly struct ImageCacheKey : IEquatable<ImageCacheKey>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfImage image;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorSpecification2? color;

        internal ImageCacheKey(ImageElement element)
        {
            image = element.GetImageObject();
            color = ((!image.mip()) ? ((ColorSpecification2?)null) : new ColorSpecification2?(element.__n3786b4b64b1ecbe3eb4ed67d()));
        }

        public bool Equals(ImageCacheKey other)
        {
            if (image == other.image)
            {
                ColorSpecification2? first = color;
                ColorSpecification2? second = other.color;
                // A null colour matches only another null colour.
                if (first.HasValue != second.HasValue)
                {
                    return false;
                }
                if (!first.HasValue)
                {
                    return true;
                }
                return first.GetValueOrDefault() == second.GetValueOrDefault();
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj is ImageCacheKey other)
            {
                return Equals(other);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, so equal keys share a hash.
            return HashCode.Combine(image, color);
        }
    }
}
