/*
 * Builds the list of TIFF tags for an image by letting three nested writers add to one shared
 * list. MetadataTagMerger copies descriptive metadata, IPTC, ICC, XMP and a Software tag.
 * ImageGeometryWriter adds width, height and resolution. CoreTagWriter adds the sample layout,
 * compression, photometric and predictor tags for a directory. SetTag keeps one tag per id by
 * replacing an existing one, while AddTag appends without checking. Copied metadata entries skip
 * ids already in the list, so tags set before AddImageTags win over them.
 */
using System.Collections.Generic;

internal sealed class ImageTagBuilder {
    /// <summary>
    /// All nested writers share this list. GetTags returns the list itself, so callers see and can
    /// change the live collection.
    /// </summary>
    readonly List<Cloneable> tags = new();

    public List<Cloneable> GetTags() => tags;

    public void AddImageTags(ImageCore image) {
        new MetadataTagMerger(this).Populate(image);
    }

    public void AddGeometryTags(ImageInfo info, HuffmanTableSet properties) {
        new ImageGeometryWriter(this).AddDimensions(info, properties);
    }

    public void AddColorTags(TiffDirectory directory) {
        new CoreTagWriter(this).AddCoreTags(directory);
    }

    /// <summary>
    /// Searches linearly by tag id. An existing tag with the same id is replaced in place and keeps
    /// its position; otherwise the tag is appended.
    /// </summary>
    public void SetTag(Cloneable tag) {
        int index = GetTags().FindIndex(existing => existing.GetTagId() == tag.GetTagId());
        if (index >= 0) {
            GetTags()[index] = tag;
            return;
        }

        GetTags().Add(tag);
    }

    /// <summary>
    /// Appends even when a tag with the same id is already present.
    /// </summary>
    void AddTag(Cloneable tag) {
        GetTags().Add(tag);
    }

    sealed class MetadataTagMerger : TagWriterBase {
        public MetadataTagMerger(ImageTagBuilder owner) : base(owner) { }

        /// <summary>
        /// Metadata falls back to an empty MetadataBlock when the image has none, so both merge
        /// steps always receive a block. Source tags are merged first and the remaining entries are
        /// copied next. A Software tag with a fixed value is added last, and only if no tag with
        /// that id exists yet.
        /// </summary>
        public void Populate(ImageCore image) {
            ImageInfo info = image.GetFrame().GetInfo();
            MetadataBlock metadata = info.GetMetadata().GetTiffMetadata() ?? new MetadataBlock();
            XmpData xmp = info.GetMetadata().GetXmp();
            MergeSourceTags(image.GetProperties(), metadata, xmp);
            CopyRemainingTags(metadata);
            if (!GetOwner().GetTags().Exists(tag => tag.GetTagId() == EnumType.Software())) {
                var owner = GetOwner();
                var software = new AsciiTag(TagKind.Software);
                software.SetValue(ResourceStrings.ResolveString(1898401274));
                owner.AddTag(software);
            }
        }

        /// <summary>
        /// This is an allow-list for the IfdTags group: only these descriptive tags are copied from
        /// the source block, and every other IfdTags entry is dropped.
        /// </summary>
        static bool IsKnownIfdTag(EnumType tagId) {
            switch ((TagKind) (ushort) tagId) {
                case TagKind.DocumentName:
                case TagKind.ImageDescription:
                case TagKind.Make:
                case TagKind.Model:
                case TagKind.Software:
                case TagKind.DateTime:
                case TagKind.Artist:
                case TagKind.HostComputer:
                case TagKind.TargetPrinter:
                case TagKind.XMP:
                case TagKind.Rating:
                case TagKind.RatingPercent:
                case TagKind.ImageID:
                case TagKind.Copyright:
                case TagKind.MDLabName:
                case TagKind.MDSampleInfo:
                case TagKind.MDPrepDate:
                case TagKind.MDPrepTime:
                case TagKind.MDFileUnits:
                case TagKind.SEMInfo:
                case TagKind.XPTitle:
                case TagKind.XPComment:
                case TagKind.XPAuthor:
                case TagKind.XPKeywords:
                case TagKind.XPSubject:
                    return true;
                default:
                    return false;
            }
        }

        void CopyRemainingTags(MetadataBlock metadata) {
            // IFD-typed entries and the listed pointer and blob tags are never copied here. IPTC,
            // ICC profile and XMP are written by MergeSourceTags instead.
            foreach (var entry in metadata.GetEntries()) {
                if (entry.GetDataType() == TiffFieldType2.Ifd)
                    continue;

                switch ((TagKind) (ushort) entry.GetTagId()) {
                    case TagKind.SubIFDs:
                    case TagKind.XMP:
                    case TagKind.IPTC:
                    case TagKind.SubIFDOffset:
                    case TagKind.IccProfile:
                    case TagKind.GPSIFDOffset:
                        continue;
                }

                // IfdTags entries pass only through IsKnownIfdTag. Exif, Interop and GPS entries
                // pass, and so does any other group, because the switch has no default.
                switch (TiffTagGroups.GetTagGroup(entry.GetTagId())) {
                    case ImageOptions.IfdTags:
                        if (!IsKnownIfdTag(entry.GetTagId()))
                            continue;
                        break;
                    case ImageOptions.ExifTags:
                    case ImageOptions.InteropTags:
                    case ImageOptions.GpsTags:
                        break;
                }

                // Only ids still absent from the list are copied, as clones, so this SetTag always
                // appends.
                if (!GetOwner().GetTags().Exists(tag => tag.GetTagId() == entry.GetTagId()))
                    GetOwner().SetTag(entry.Clone());
            }
        }

        void MergeSourceTags(HuffmanTableSet properties, MetadataBlock metadata, XmpData xmp) {
            // With non-zero flags, an entry is copied only if its id is new, its value is non-null
            // and every bit of its group is set in the flags. Group 0 is never copied.
            if (metadata != null && metadata.GetFlags() != 0) {
                foreach (var entry in metadata.GetEntries()) {
                    if (!GetOwner().GetTags().Exists(tag => tag.GetTagId() == entry.GetTagId()) && entry.GetValueObject() != null) {
                        ImageOptions group = TiffTagGroups.GetTagGroup(entry.GetTagId());
                        if (group != 0 && (metadata.GetFlags() & group) == group)
                            GetOwner().SetTag(entry.Clone());
                    }
                }
            } else {
                // With zero flags, the Exif IFD entry is instead removed from the block before
                // CopyRemainingTags walks it.
                metadata.RemoveEntry(EnumType.ExifIfd());
            }

            // IPTC, ICC profile and XMP are each written from the current data as a byte tag when
            // present; when absent, the matching entry is removed from the metadata block. IPTC
            // data is refreshed with Update before it is serialized.
            if (properties.GetIptc() != null) {
                properties.GetIptc().Update();
                var iptcTag = new ByteTag(TagKind.IPTC, TiffFieldType2.Byte);
                iptcTag.SetValue(properties.GetIptc().ToArray());
                GetOwner().AddTag(iptcTag);
            } else {
                metadata.RemoveEntry(EnumType.Iptc());
            }

            if (properties.GetIccProfile() != null) {
                var iccTag = new ByteTag(TagKind.IccProfile, TiffFieldType2.Undefined);
                iccTag.SetValue(properties.GetIccProfile().ToArray());
                GetOwner().AddTag(iccTag);
            } else {
                metadata.RemoveEntry(EnumType.IccProfile());
            }

            if (xmp != null) {
                var xmpTag = new ByteTag(TagKind.XMP, TiffFieldType2.Byte);
                xmpTag.SetValue(xmp.ToArray());
                GetOwner().AddTag(xmpTag);
                return;
            }

            metadata.RemoveEntry(EnumType.Xmp());
        }
    }

    sealed class ImageGeometryWriter : TagWriterBase {
        public ImageGeometryWriter(ImageTagBuilder owner) : base(owner) { }

        /// <summary>
        /// Width and height are written as 32-bit unsigned values through SetTag, replacing any
        /// earlier tag with the same id.
        /// </summary>
        public void AddDimensions(ImageInfo info, HuffmanTableSet properties) {
            var widthOwner = GetOwner();
            var width = new UInt32Value(TagKind.ImageWidth);
            width.SetValue((uint) info.GetWidth());
            widthOwner.SetTag(width);
            var heightOwner = GetOwner();
            var height = new UInt32Value(TagKind.ImageLength);
            height.SetValue((uint) info.GetHeight());
            heightOwner.SetTag(height);
            AddResolution(properties);
        }

        /// <summary>
        /// ResolutionUnit is always written with the computed code. XResolution takes the
        /// GetMinWidth value and YResolution takes the GetMaxWidth value. Both are written only
        /// when both values are present; if either is missing, neither resolution tag is set.
        /// </summary>
        void AddResolution(HuffmanTableSet properties) {
            GlyphMetric resolution = ResolutionHelper.Compute(properties.GetResolutionX(), properties.GetResolutionY(), properties.GetResolutionUnit());
            var unitOwner = GetOwner();
            var unit = new UShortConverter(TagKind.ResolutionUnit);
            unit.SetValue(resolution.GetCode());
            unitOwner.SetTag(unit);
            if (resolution.GetMaxWidth().HasValue) {
                if (resolution.GetMinWidth().HasValue) {
                    var xOwner = GetOwner();
                    var xResolution = new RationalTag(TagKind.XResolution);
                    xResolution.SetValue(new ObjectId(resolution.GetMinWidth().Value));
                    xOwner.SetTag(xResolution);
                    var yOwner = GetOwner();
                    var yResolution = new RationalTag(TagKind.YResolution);
                    yResolution.SetValue(new ObjectId(resolution.GetMaxWidth().Value));
                    yOwner.SetTag(yResolution);
                }
            }
        }
    }

    sealed class CoreTagWriter : TagWriterBase {
        public CoreTagWriter(ImageTagBuilder owner) : base(owner) { }

        /// <summary>
        /// All tags are built first and then set in a fixed order. Predictor comes last, and only
        /// for horizontal prediction with RGB, palette or BlackIsZero data. PlanarConfiguration 1
        /// stores the components of each pixel together, and Predictor 2 is horizontal
        /// differencing.
        /// </summary>
        public void AddCoreTags(TiffDirectory directory) {
            var planarConfiguration = new UShortConverter(TagKind.PlanarConfiguration);
            planarConfiguration.SetValue(1);
            var samplesPerPixel = new UInt32Value(TagKind.SamplesPerPixel);
            samplesPerPixel.SetValue(GetSamplesPerPixel(directory));
            ushort[] bitsPerSampleValue = GetBitsPerSample(directory);
            var bitsPerSample = new ShortArrayTag(TagKind.BitsPerSample);
            bitsPerSample.SetValue(bitsPerSampleValue);
            ushort compressionValue = GetCompression(directory);
            var compression = new UShortConverter(TagKind.Compression);
            compression.SetValue(compressionValue);
            var photometric = new UShortConverter(TagKind.PhotometricInterpretation);
            photometric.SetValue((ushort) directory.GetPhotometric().Value);

            GetOwner().SetTag(planarConfiguration);
            GetOwner().SetTag(samplesPerPixel);
            GetOwner().SetTag(bitsPerSample);
            GetOwner().SetTag(compression);
            GetOwner().SetTag(photometric);

            if (directory.GetPredictor() == DecodeBuffer.Horizontal) {
                if (directory.GetPhotometric() == PhotometricInterpretation.Rgb
                    || directory.GetPhotometric() == PhotometricInterpretation.PaletteColor
                    || directory.GetPhotometric() == PhotometricInterpretation.BlackIsZero) {
                    var predictor = new UShortConverter(TagKind.Predictor);
                    predictor.SetValue(2);
                    GetOwner().SetTag(predictor);
                }
            }
        }

        /// <summary>
        /// Palette and the two gray interpretations use one sample; every other interpretation,
        /// including unlisted ones, uses three.
        /// </summary>
        static uint GetSamplesPerPixel(TiffDirectory directory) {
            switch (directory.GetPhotometric()) {
                case PhotometricInterpretation.WhiteIsZero:
                case PhotometricInterpretation.BlackIsZero:
                case PhotometricInterpretation.PaletteColor:
                    return 1u;
            }

            return 3u;
        }

        /// <summary>
        /// Palette images use four bits only for a Bit4 depth, and gray images use one bit only for
        /// Bit1. Any other depth, including a missing one read through GetValueOrDefault, falls
        /// back to eight bits. Unlisted interpretations use the RGB table.
        /// </summary>
        static ushort[] GetBitsPerSample(TiffDirectory directory) {
            switch (directory.GetPhotometric()) {
                case PhotometricInterpretation.PaletteColor:
                    if (directory.GetBitsPerSample().GetValueOrDefault() == BitDepth.Bit4)
                        return SampleTables.FourBits.ToArray();
                    return SampleTables.EightBits.ToArray();
                case PhotometricInterpretation.Rgb:
                    return SampleTables.Rgb.ToArray();
                case PhotometricInterpretation.WhiteIsZero:
                    if (directory.GetBitsPerSample().GetValueOrDefault() == BitDepth.Bit1)
                        return SampleTables.OneBit.ToArray();
                    return SampleTables.EightBits.ToArray();
                case PhotometricInterpretation.BlackIsZero:
                    if (directory.GetBitsPerSample().GetValueOrDefault() == BitDepth.Bit1)
                        return SampleTables.OneBit.ToArray();
                    return SampleTables.EightBits.ToArray();
            }

            return SampleTables.Rgb.ToArray();
        }

        /// <summary>
        /// Returns a TIFF compression code: 2 for CCITT 1D, 3 for Group 3 fax, 4 for Group 4 fax, 5
        /// for LZW, 7 for JPEG, 8 for Deflate and 32773 for PackBits. Old-style JPEG, unlisted
        /// types, and LZW with any interpretation other than RGB, palette or BlackIsZero fall back
        /// to 1, meaning no compression.
        /// </summary>
        static ushort GetCompression(TiffDirectory directory) {
            switch (directory.GetCompression()) {
                case CompressionType2.OldJpeg:
                    break;
                case CompressionType2.Deflate:
                    return 8;
                case CompressionType2.PackBits:
                    return 32773;
                case CompressionType2.Lzw:
                    if (directory.GetPhotometric() == PhotometricInterpretation.Rgb
                        || directory.GetPhotometric() == PhotometricInterpretation.PaletteColor
                        || directory.GetPhotometric() == PhotometricInterpretation.BlackIsZero)
                        return 5;
                    break;
                case CompressionType2.CcittGroup3Fax:
                    return 3;
                case CompressionType2.CcittGroup4Fax:
                    return 4;
                case CompressionType2.Ccitt1D:
                    return 2;
                case CompressionType2.Jpeg:
                    return 7;
            }

            return 1;
        }
    }

    /// <summary>
    /// Gives each nested writer access to the builder whose list it fills. The private AddTag stays
    /// callable from these writers because nested types can reach private members.
    /// </summary>
    abstract class TagWriterBase {
        readonly ImageTagBuilder owner;

        public TagWriterBase(ImageTagBuilder owner) {
            this.owner = owner;
        }

        protected ImageTagBuilder GetOwner() => owner;
    }
}
