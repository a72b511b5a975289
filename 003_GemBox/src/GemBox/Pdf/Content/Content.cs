/*
 * Removes redacted glyphs from page text and holds the layered content format state that text and
 * graphics carry. Redact asks PdfContentUtilities for every text element touching the regions.
 * FillRemoveIndexes turns per-glyph coverage ratios into inclusive index runs, which are then
 * removed from the glyph list. The format data classes are copy-on-write: shared Initial instances
 * are sealed, and GetEditable clones a sealed part before it may be mutated. The Pdf*Format
 * wrappers validate values and forward them to an IPdfContentFormatProvider, whose SetData methods
 * copy another provider's data and clone it when the two providers belong to different documents.
 */
namespace GemBox.Pdf.Content
{
    using System;
    using System.Linq;
    using System.Diagnostics;
    using System.Collections.Generic;

    using GemBox.Pdf.Objects;
    using GemBox.Pdf.Content.Colors;
    using System.Diagnostics.CodeAnalysis;
    using GemBox.Drawing;

    /// <summary>
    /// Static helper with one entry point, Redact, which uses FillRemoveIndexes for each text
    /// element and GetContainingRatio for each glyph.
    /// </summary>
    internal static class PdfTextRedactor
    {
        /// <summary>
        /// A glyph is redacted when the ratio from GetContainingRatio reaches this value. For
        /// example, a glyph of area 10 that overlaps one region by 2 gives 0.2 and is removed,
        /// while an overlap of 1.9 keeps it.
        /// </summary>
        public const double TextRedactionAreaThreshold = 0.2;

        /// <summary>
        /// Walks the glyphs in order and groups consecutive glyphs at or above the threshold into
        /// inclusive ranges in ascending order. For example, ratios 0.1, 0.5, 0.9, 0.0, 0.3 give
        /// the ranges (1,2) and (4,4). With clearFirst false, new ranges are appended to what the
        /// list already holds. An element with no glyphs adds nothing.
        /// </summary>
        private static void FillRemoveIndexes(PdfContentUtilities.PdfIntersectingContentElementContainer<PdfTextContent> textContentToRedact, IList<IndexRange> removeIndexes, bool clearFirst = true)
        {
            if (clearFirst)
            {
                removeIndexes.Clear();
            }

            // -1 means no run of redacted glyphs is open.
            int rangeStartIndex = -1;
            int glyphIndex = 0;

            // Region polygons are converted once per element, not once per glyph.
            var regions = textContentToRedact.IntersectingRegions.Select(x => x.GetDrawingPoints().ToArray()).ToArray();
            foreach (var glyph in textContentToRedact.Element.Glyphs)
            {
                // Glyph bounds are transformed through the element's transform so they can be
                // compared with the region polygons.
                var transformedBounds = glyph.Bounds;
                textContentToRedact.Transform.Transform(ref transformedBounds);

                var glyphBounds = transformedBounds.GetDrawingPoints().ToArray();
                var containedinRatio = GetContainingRatio(regions, glyphBounds);

                if (containedinRatio >= TextRedactionAreaThreshold)
                {
                    // Is first redacted glyph.
                    if (rangeStartIndex == -1)
                    {
                        rangeStartIndex = glyphIndex;
                    }
                }
                else
                {
                    // Is a non-redacted glyph that is preceded by redacted ones.
                    if (rangeStartIndex != -1)
                    {
                        // The run ends at the previous glyph, because the glyph at glyphIndex is
                        // kept.
                        removeIndexes.Add(new IndexRange(rangeStartIndex, glyphIndex - 1));
                        rangeStartIndex = -1;
                    }
                }

                glyphIndex++;
            }

            // A run still open after the loop reaches the last glyph. A start of 0 means every
            // glyph is covered, and both branches add the same range, ending at count - 1.
            if (rangeStartIndex == 0) // Is all glyphs are redacted.
            {
                removeIndexes.Add(new IndexRange(0, glyphIndex - 1));
            }
            else if (rangeStartIndex != -1)
            {
                removeIndexes.Add(new IndexRange(rangeStartIndex, glyphIndex - 1));
            }
        }

        /// <summary>
        /// Inclusive index range: Length counts both ends, so (4,6) has length 3.
        /// </summary>
        readonly struct IndexRange
        {
            public readonly int End;
            public readonly int Start;
            public int Length => this.End - this.Start + 1;

            public IndexRange(int start, int end)
            {
                this.Start = start;
                this.End = end;
            }
        }

        /// <summary>
        /// Returns 1 when every corner of the bounds lies inside or on one region. Otherwise it
        /// returns the largest fraction of the bounds area covered by any single region. Coverage
        /// is not summed across regions, so overlaps of 30% and 15% with two regions give 0.3, not
        /// 0.45.
        /// </summary>
        private static double GetContainingRatio(Point[][] regions, Point[] bounds)
        {
            // Quicker check by encapsulation.
            foreach (var region in regions)
            {
                // The boundary counts as inside, so a glyph that touches a region's edge from
                // within still counts as fully contained.
                if (bounds.Count(p => Point.IsPointInsidePoly(region, p, onBoundIsInside: true)) == bounds.Length)
                {
                    return 1;
                }
            }

            var largestIntersection = 0d;
            // If both this area and an intersection area are zero, the ratio is NaN, which fails
            // the comparison below and leaves the running maximum unchanged.
            var boundsArea = Point.PolygonArea(bounds);
            foreach (var region in regions)
            {
                var intersection = Point.PolygonArea(Point.GetIntersection(region, bounds));
                var intersectionRatio = intersection / boundsArea;

                if (largestIntersection < intersectionRatio)
                {
                    largestIntersection = intersectionRatio;
                }
            }

            return largestIntersection;
        }

        /// <summary>
        /// For each text element intersecting the regions, computes the redacted ranges, removes
        /// them, and then either deletes the element or commits the shortened glyph list. One range
        /// list is reused across elements, and FillRemoveIndexes clears it each time.
        /// </summary>
        public static void Redact(PdfPage page, IList<PdfQuad> regions)
        {
            var removeIndexes = new List<IndexRange>();

            foreach (var textContentToRedact in PdfContentUtilities.GetContents<PdfTextContent>(page, PdfContentElementType.Text, regions))
            {
                FillRemoveIndexes(textContentToRedact, removeIndexes);

                var glyphCollection = textContentToRedact.Element.Glyphs;

                // Ranges are removed from last to first so earlier Start indexes stay valid. With
                // ranges (1,2) and (4,4), removing (1,2) first would shift glyph 4 to index 2.
                for (int i = removeIndexes.Count - 1; i >= 0; i--)
                {
                    var indexRange = removeIndexes[i];
                    glyphCollection.RemoveRange(indexRange.Start, indexRange.Length, false);
                }

                // An element left with no glyphs is removed through its RemoveAction rather than
                // committed empty.
                if (glyphCollection.Count == 0)
                {
                    textContentToRedact.RemoveAction.Invoke();
                }
                else
                {
                    glyphCollection.CommitChanges();
                }
            }
        }
    }


    /// <summary>
    /// Groups the five format parts (fill, stroke, text, device-independent, device-dependent) into
    /// one value compared and hashed as a whole.
    /// </summary>
    internal sealed class PdfContentFormatData : PdfFormatData<PdfContentFormatData>
    {
        /// <summary>
        /// Sealed and shared, so callers must obtain editable parts through GetEditable* instead of
        /// writing into it.
        /// </summary>
        public static readonly PdfContentFormatData Initial = new PdfContentFormatData
        {
            fill = PdfFillFormatData.Initial,
            stroke = PdfStrokeFormatData.Initial,
            text = PdfTextFormatData.Initial,
            deviceIndependent = PdfDeviceIndependentFormatData.Initial,
            deviceDependent = PdfDeviceDependentFormatData.Initial,
            IsSealed = true
        };

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfFillFormatData fill;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfStrokeFormatData stroke;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfTextFormatData text;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfDeviceIndependentFormatData deviceIndependent;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfDeviceDependentFormatData deviceDependent;

        private PdfContentFormatData()
        {
        }

        /// <summary>
        /// This aggregate covers every format category.
        /// </summary>
        protected override PdfContentFormatTypes FormatTypes => PdfContentFormatTypes.All;

        public PdfFillFormatData Fill { get => this.fill; set => this.Set(ref this.fill, value); }

        public PdfStrokeFormatData Stroke { get => this.stroke; set => this.Set(ref this.stroke, value); }

        public PdfTextFormatData Text { get => this.text; set => this.Set(ref this.text, value); }

        public PdfDeviceIndependentFormatData DeviceIndependent { get => this.deviceIndependent; set => this.Set(ref this.deviceIndependent, value); }

        public PdfDeviceDependentFormatData DeviceDependent { get => this.deviceDependent; set => this.Set(ref this.deviceDependent, value); }

        /// <summary>
        /// True when the rendering mode passes the fill-and-stroke check, stroke and fill share the
        /// same color and alpha, and the stroke width is at least 2% of the font size. For example,
        /// at size 12 the stroke must be 0.24 or wider.
        /// </summary>
        internal bool IsBoldSimulated => PdfRenderingModeHelper.IsSet(this.text.RenderingMode, PdfRenderingModes.Fill | PdfRenderingModes.Stroke) &&
            this.stroke.Color == this.fill.Color && this.stroke.Alpha == this.fill.Alpha &&
            this.stroke.Width >= 0.02 * this.text.Size;

        public PdfFillFormatData GetEditableFill() => this.GetEditable(ref this.fill);

        public PdfStrokeFormatData GetEditableStroke() => this.GetEditable(ref this.stroke);

        public PdfTextFormatData GetEditableText() => this.GetEditable(ref this.text);

        public PdfDeviceIndependentFormatData GetEditableDeviceIndependent() => this.GetEditable(ref this.deviceIndependent);

        public PdfDeviceDependentFormatData GetEditableDeviceDependent() => this.GetEditable(ref this.deviceDependent);

        /// <summary>
        /// If the part is sealed, replaces it through Set with an unsealed clone before returning
        /// it. Edits to the result then never reach a shared instance such as Initial, and a later
        /// call returns the same unsealed part.
        /// </summary>
        internal T GetEditable<T>(ref T field) where T : PdfFormatData<T>
        {
            if (field.IsSealed)
            {
                this.Set(ref field, field.Clone(null));
            }

            return field;
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the result is true either for the same
        /// reference or when all five parts match under the given formatTypes.
        /// </summary>
        public bool EqualsRendering(PdfContentFormatData other, PdfContentFormatTypes formatTypes) => ReferenceEquals(this, other) ||
            this.fill.EqualsRendering(other.fill, formatTypes) &&
            this.stroke.EqualsRendering(other.stroke, formatTypes) &&
            this.text.EqualsRendering(other.text, formatTypes) &&
            this.deviceIndependent.EqualsRendering(other.deviceIndependent, formatTypes) &&
            this.deviceDependent.EqualsRendering(other.deviceDependent, formatTypes);

        /// <summary>
        /// Full value equality over all five parts, kept in step with AddHashCodes so equal objects
        /// hash alike.
        /// </summary>
        protected override bool EqualsData(PdfContentFormatData other) => this.fill.Equals(other.fill) &&
            this.stroke.Equals(other.stroke) && this.text.Equals(other.text) && this.deviceIndependent.Equals(other.deviceIndependent) &&
            this.deviceDependent.Equals(other.deviceDependent);

        protected override void AddHashCodes(ref HashCode hashCode)
        {
            hashCode.Add(this.fill.GetHashCode());
            hashCode.Add(this.stroke.GetHashCode());
            hashCode.Add(this.text.GetHashCode());
            hashCode.Add(this.deviceIndependent.GetHashCode());
            hashCode.Add(this.deviceDependent.GetHashCode());
        }

        /// <summary>
        /// With a clone context, every part is deep-cloned through the context. Without one, only
        /// unsealed parts are cloned, and sealed parts stay shared because they cannot change.
        /// </summary>
        protected override void CloneDeepMembers(PdfCloneContext context)
        {
            if (context != null)
            {
                this.fill = this.fill.Clone(context);
                this.stroke = this.stroke.Clone(context);
                this.text = this.text.Clone(context);
                this.deviceIndependent = this.deviceIndependent.Clone(context);
                this.deviceDependent = this.deviceDependent.Clone(context);
            }
            else
            {
                SetClonedIfNotSealed(ref this.fill);
                SetClonedIfNotSealed(ref this.stroke);
                SetClonedIfNotSealed(ref this.text);
                SetClonedIfNotSealed(ref this.deviceIndependent);
                SetClonedIfNotSealed(ref this.deviceDependent);
            }
        }

        /// <summary>
        /// Sealed instances are left as they are and shared by the clone.
        /// </summary>
        private static void SetClonedIfNotSealed<T>(ref T field) where T : PdfFormatData<T>
        {
            if (!field.IsSealed)
            {
                field = field.Clone(null);
            }
        }
    }

    /// <summary>
    /// Pairs a document with a content format data instance, starting from the shared Initial
    /// instance when none is given.
    /// </summary>
    internal class PdfContentFormatDataProvider : IPdfContentFormatDataProvider, IPdfDocumentProvider
    {
        protected readonly PdfDocument document;
        protected PdfContentFormatData formatData;

        internal PdfContentFormatDataProvider(PdfDocument document, PdfContentFormatData formatData = null)
        {
            this.document = document;
            this.formatData = formatData ?? PdfContentFormatData.Initial;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public PdfContentFormatData FormatData => PdfFormatHelper.GetCachedFormatData(this, ref this.formatData);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfDocument IPdfDocumentProvider.Document => this.document;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfContentFormatData IPdfContentFormatDataProvider.FormatData { get => this.formatData; set => this.formatData = value; }

        void IPdfContentFormatDataProvider.SetFormatDataField(PdfContentFormatData value) => this.formatData = value;
    }

    /// <summary>
    /// Device-dependent graphics state values, plus an Entries bit set that records which values
    /// were explicitly assigned.
    /// </summary>
    internal sealed class PdfDeviceDependentFormatData : PdfFormatData<PdfDeviceDependentFormatData>
    {
        public static readonly PdfDeviceDependentFormatData Initial;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool overprintFill;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool overprintStroke;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int overprintMode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfBasicObject blackGeneration;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfBasicObject undercolorRemoval;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfBasicObject transfer;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfBasicObject halftone;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfPoint? halftoneOrigin;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double flatness;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double smoothness;

        /// <summary>
        /// Each property setter ORs in its bit after storing the value, so assigning the same value
        /// as the default still marks that entry as set. Entries is part of equality, so two
        /// objects with equal values but different bits are unequal.
        /// </summary>
        private Entries entries;

        private PdfDeviceDependentFormatData()
        {
        }

        protected override PdfContentFormatTypes FormatTypes =>  PdfContentFormatTypes.DeviceDependent;

        public bool OverprintFill { get => this.overprintFill; set { this.Set(ref this.overprintFill, value); this.entries |= Entries.OverprintFill; } }

        public bool OverprintStroke { get => this.overprintStroke; set { this.Set(ref this.overprintStroke, value); this.entries |= Entries.OverprintStroke; } }

        public int OverprintMode { get => this.overprintMode; set { this.Set(ref this.overprintMode, value); this.entries |= Entries.OverprintMode; } }

        public PdfBasicObject BlackGeneration { get => this.blackGeneration; set { this.Set(ref this.blackGeneration, value); this.entries |= Entries.BlackGeneration; } }

        public PdfBasicObject UndercolorRemoval { get => this.undercolorRemoval; set { this.Set(ref this.undercolorRemoval, value); this.entries |= Entries.UndercolorRemoval; } }

        public PdfBasicObject Transfer { get => this.transfer; set { this.Set(ref this.transfer, value); this.entries |= Entries.Transfer; } }

        public PdfBasicObject Halftone { get => this.halftone; set { this.Set(ref this.halftone, value); this.entries |= Entries.Halftone; } }

        public PdfPoint? HalftoneOrigin { get => this.halftoneOrigin; set { this.Set(ref this.halftoneOrigin, value); this.entries |= Entries.HalftoneOrigin; } }

        public double Flatness { get => this.flatness; set { this.Set(ref this.flatness, value); this.entries |= Entries.Flatness; } }

        public double Smoothness { get => this.smoothness; set { this.Set(ref this.smoothness, value); this.entries |= Entries.Smoothness; } }

        public bool IsSet(Entries entry) => (this.entries & entry) != 0;

        public bool IsNotSet(Entries entry) => (this.entries & entry) == 0;

        /// <summary>
        /// Marks an entry as set without changing its value, going through Set like the property
        /// setters.
        /// </summary>
        public void Set(Entries entry) => this.Set(ref this.entries, this.entries | entry);

        /// <summary>
        /// Flatness and smoothness are compared with PdfDoubleComparer. A NaN smoothness, the unset
        /// value in Initial, equals only another NaN. object.Equals handles null PdfBasicObject
        /// references on either side.
        /// </summary>
        protected override bool EqualsData(PdfDeviceDependentFormatData other) => this.overprintFill == other.overprintFill &&
            this.overprintStroke == other.overprintStroke && this.overprintMode == other.overprintMode && this.entries == other.entries &&
            PdfDoubleComparer.Default.Equals(this.flatness, other.flatness) &&
            (double.IsNaN(this.smoothness) ? double.IsNaN(other.smoothness) : PdfDoubleComparer.Default.Equals(this.smoothness, other.smoothness)) &&
            this.halftoneOrigin == other.halftoneOrigin &&
            object.Equals(this.blackGeneration, other.blackGeneration) && object.Equals(this.undercolorRemoval, other.undercolorRemoval) &&
            object.Equals(this.transfer, other.transfer) && object.Equals(this.halftone, other.halftone);

        protected override void AddHashCodes(ref HashCode hashCode)
        {
            hashCode.Add(this.overprintFill.GetHashCode());
            hashCode.Add(this.overprintStroke.GetHashCode());
            hashCode.Add(this.overprintMode.GetHashCode());
            // Null references hash as 0, matching object.Equals treating two nulls as equal.
            hashCode.Add(this.blackGeneration?.GetHashCode() ?? 0);
            hashCode.Add(this.undercolorRemoval?.GetHashCode() ?? 0);
            hashCode.Add(this.transfer?.GetHashCode() ?? 0);
            hashCode.Add(this.halftone?.GetHashCode() ?? 0);
            hashCode.Add(this.halftoneOrigin?.GetHashCode() ?? 0);
            hashCode.Add(PdfDoubleComparer.Default.GetHashCode(this.flatness));
            hashCode.Add(double.IsNaN(this.smoothness) ? 0 // NaN == NaN => true.
                : PdfDoubleComparer.Default.GetHashCode(this.smoothness));
            hashCode.Add(this.entries.GetHashCode());
        }

        /// <summary>
        /// Only the four PdfBasicObject references need cloning through a context. Without a
        /// context they stay shared with the source.
        /// </summary>
        protected override void CloneDeepMembers(PdfCloneContext context)
        {
            if (context != null)
            {
                CloneField(ref this.blackGeneration, context);
                CloneField(ref this.undercolorRemoval, context);
                CloneField(ref this.transfer, context);
                CloneField(ref this.halftone, context);
            }
        }

        /// <summary>
        /// One bit per settable property, ten in all, matching the OR in each setter.
        /// </summary>
        [Flags]
        internal enum Entries
        {
            None = 0,
            OverprintFill = 1 << 0,
            OverprintStroke = 1 << 1,
            OverprintMode = 1 << 2,
            BlackGeneration = 1 << 3,
            UndercolorRemoval = 1 << 4,
            Transfer = 1 << 5,
            Halftone = 1 << 6,
            HalftoneOrigin = 1 << 7,
            Flatness = 1 << 8,
            Smoothness = 1 << 9
        }

        /// <summary>
        /// Flatness starts at 1, smoothness at NaN as its unset marker, and no entry bits are set.
        /// The instance is sealed so it can be shared.
        /// </summary>
        static PdfDeviceDependentFormatData()
        {
            Initial = new PdfDeviceDependentFormatData
            {
                overprintFill = false,
                overprintStroke = false,
                overprintMode = 0,
                blackGeneration = null,
                undercolorRemoval = null,
                transfer = null,
                halftone = null,
                halftoneOrigin = null,
                flatness = 1,
                smoothness = double.NaN,
                entries = Entries.None,
                IsSealed = true
            };
        }
    }

    /// <summary>
    /// Public wrapper that validates values and forwards every read and write to the provider's
    /// device-dependent members.
    /// </summary>
    internal sealed class PdfDeviceDependentFormat
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IPdfContentFormatProvider provider;

        internal PdfDeviceDependentFormat(IPdfContentFormatProvider provider)
        {
            this.provider = provider;
        }

        public bool OverprintFill { get => provider.DeviceDependentOverprintFill; set => provider.DeviceDependentOverprintFill = value; }

        public bool OverprintStroke { get => provider.DeviceDependentOverprintStroke; set => provider.DeviceDependentOverprintStroke = value; }

        public int OverprintMode
        {
            get => provider.DeviceDependentOverprintMode;
            set
            {
                // Only 0 and 1 are accepted; any other integer throws.
                if (value is not (0 or 1))
                {
                    throw new ArgumentException(Messages.ArgumentMustBeOneOfTheFollowing(0, 1), nameof(value));
                }

                provider.DeviceDependentOverprintMode = value;
            }
        }

        /// <summary>
        /// Each object-valued setter passes the value through CloneIfNeeded with the provider
        /// before storing it.
        /// </summary>
        public PdfBasicObject BlackGeneration { get => provider.DeviceDependentBlackGeneration; set => provider.DeviceDependentBlackGeneration = value.CloneIfNeeded(provider); }

        public PdfBasicObject UndercolorRemoval { get => provider.DeviceDependentUndercolorRemoval; set => provider.DeviceDependentUndercolorRemoval = value.CloneIfNeeded(provider); }

        public PdfBasicObject Transfer { get => provider.DeviceDependentTransfer; set => provider.DeviceDependentTransfer = value.CloneIfNeeded(provider); }

        public PdfBasicObject Halftone { get => provider.DeviceDependentHalftone; set => provider.DeviceDependentHalftone = value.CloneIfNeeded(provider); }

        public PdfPoint? HalftoneOrigin
        {
            get => provider.DeviceDependentHalftoneOrigin;

            // The type is nullable so the getter can report an unset origin, but assigning null
            // throws.
            [param: DisallowNull]
            set
            {
                if (value is null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                provider.DeviceDependentHalftoneOrigin = value;
            }
        }

        public double Flatness
        {
            get => provider.DeviceDependentFlatness;

            set
            {
                // The negated comparison also rejects NaN, since any comparison with NaN is false,
                // so only values greater than zero pass.
                if (!(PdfNumber.Verify(value) > 0d))
                {
                    throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than or equal to zero.");
                }

                provider.DeviceDependentFlatness = value;
            }
        }

        public double Smoothness
        {
            get => provider.DeviceDependentSmoothness;

            set
            {
                // Accepts 0 to 1 inclusive. NaN fails the negated check, so the unset NaN from
                // Initial cannot be assigned back here.
                if (!(PdfNumber.Verify(value) >= 0d && value <= 1d))
                {
                    throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentOutOfRange(0, 1));
                }

                provider.DeviceDependentSmoothness = value;
            }
        }

        /// <summary>
        /// Chooses the source data in arm order. A provider from another document has its
        /// device-dependent data cloned with a context from BeginClone. A provider from the same
        /// document supplies its cached data. A null provider yields the sealed Initial. The
        /// cross-document arm must stay first, since the plain not-null arm would also match it.
        /// </summary>
        internal static void SetData(IPdfContentFormatProvider provider, IPdfContentFormatProvider deviceDependentFormatProvider)
        {
            var deviceDependentFormatData = deviceDependentFormatProvider switch
            {
                not null when provider.Document is var thisDocument && deviceDependentFormatProvider.Document is var otherDocument &&
                    !ReferenceEquals(thisDocument, otherDocument) => deviceDependentFormatProvider.FormatData.DeviceDependent.Clone(thisDocument.BeginClone(otherDocument)),
                not null => PdfFormatHelper.GetCachedDeviceDependentFormatData(deviceDependentFormatProvider),
                _ => PdfDeviceDependentFormatData.Initial
            };

            provider.DeviceDependentData = deviceDependentFormatData;
        }

        /// <summary>
        /// A null format becomes a null provider and therefore resets the data to Initial.
        /// </summary>
        internal static void SetData(IPdfContentFormatProvider provider, PdfDeviceDependentFormat deviceDependentFormat) =>
            SetData(provider, deviceDependentFormat?.provider);
    }

    /// <summary>
    /// Public wrapper that validates values and forwards every read and write to the provider's
    /// device-independent members.
    /// </summary>
    internal sealed class PdfDeviceIndependentFormat
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IPdfContentFormatProvider provider;

        internal PdfDeviceIndependentFormat(IPdfContentFormatProvider provider)
        {
            this.provider = provider;
        }

        public PdfColorRenderingIntent RenderingIntent
        {
            get => provider.DeviceIndependentRenderingIntent;
            // An intent whose Value is null is rejected with ArgumentNullException.
            set => provider.DeviceIndependentRenderingIntent = value.Value == null ? throw new ArgumentNullException(nameof(value)) : value;
        }

        /// <summary>
        /// Like the device-dependent object setters, stores the result of CloneIfNeeded with the
        /// provider.
        /// </summary>
        public PdfBasicObject BlendMode { get => provider.DeviceIndependentBlendMode; set => provider.DeviceIndependentBlendMode = value.CloneIfNeeded(provider); }

        public PdfBasicObject SoftMask { get => provider.DeviceIndependentSoftMask; set => provider.DeviceIndependentSoftMask = value.CloneIfNeeded(provider); }

        public bool AlphaSource { get => provider.DeviceIndependentAlphaSource; set => provider.DeviceIndependentAlphaSource = value; }

        public PdfName BlackPointCompensation
        {
            get => provider.DeviceIndependentBlackPointCompensation;
            // A null name is rejected, so a black point compensation is always stored.
            set => provider.DeviceIndependentBlackPointCompensation = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <summary>
        /// Same source selection as the device-dependent SetData: cross-document clone first, then
        /// cached same-document data, then Initial for null.
        /// </summary>
        internal static void SetData(IPdfContentFormatProvider provider, IPdfContentFormatProvider deviceIndependentFormatProvider)
        {
            var deviceIndependentFormatData = deviceIndependentFormatProvider switch
            {
                not null when provider.Document is var thisDocument && deviceIndependentFormatProvider.Document is var otherDocument &&
                    !ReferenceEquals(thisDocument, otherDocument) => deviceIndependentFormatProvider.FormatData.DeviceIndependent.Clone(thisDocument.BeginClone(otherDocument)),
                not null => PdfFormatHelper.GetCachedDeviceIndependentFormatData(deviceIndependentFormatProvider),
                _ => PdfDeviceIndependentFormatData.Initial
            };

            provider.DeviceIndependentData = deviceIndependentFormatData;
        }

        /// <summary>
        /// A null format resets the device-independent data to Initial.
        /// </summary>
        internal static void SetData(IPdfContentFormatProvider provider, PdfDeviceIndependentFormat deviceIndependentFormat) =>
            SetData(provider, deviceIndependentFormat?.provider);
    }
}
