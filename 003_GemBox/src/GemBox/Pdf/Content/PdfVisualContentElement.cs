// ReSharper disable UnusedMember.Global
// ReSharper disable UnusedParameter.Global

#nullable enable

using System.Diagnostics;
using GemBox.Drawing;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
    /// <summary>
    /// Drawable content elements are built on this base, and each one pairs a transformation matrix
    /// with a format-data record describing fill, stroke, text, clip and device settings. Getters
    /// for single settings read straight from formatData. Setters pass this element to
    /// PdfFormatHelper together with the new value. A whole record is replaced through
    /// SetFormatData, which raises OnChanged unless the element is a group. RenderBounds derives
    /// the stroked extent from Bounds and the matrix, and EqualsRendering compares both. The
    /// explicit IPdfContentFormatProvider members forward to the internal virtual properties, so a
    /// subclass override is also what PdfContentFormat sees.
    /// </summary>
    internal abstract class PdfVisualContentElement : PdfContentElement, IPdfContentFormatProvider, IPdfContentFormatDataProvider, IPdfDocumentProvider
    {
        /// <summary>
        /// Shared format record read by nearly every getter below. It is set by the constructor,
        /// CloneMembers and SetFormatData, or assigned raw through SetFormatDataField.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfContentFormatData formatData;
        /// <summary>
        /// Element matrix used by RenderBounds and compared by EqualsRendering. Writes through
        /// Transform reach it either directly or through the base Set helper.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfMatrix transform;

        /// <summary>
        /// Extent in the same coordinate space as transform's output, without any stroke.
        /// RenderBounds maps it back through the inverse before widening it.
        /// </summary>
        public abstract PdfQuad Bounds { get; }

        /// <summary>
        /// Passed to formatData.EqualsRendering together with the other record, so each subclass
        /// decides which format categories take part in the comparison.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal abstract PdfContentFormatTypes FormatTypes { get; }

        /// <summary>
        /// Gives the collection to the base constructor and keeps the supplied record as this
        /// element's formatData.
        /// </summary>
        private protected PdfVisualContentElement(PdfContentElementCollection? collection, PdfContentFormatData? formatData)
            : base(collection)
        {
            this.formatData = formatData!;
        }

        /// <summary>
        /// Bounds widened by the part of the stroke that lies outside the outline. When no stroke
        /// is applied, or its width is zero, Bounds is returned unchanged. Example with an identity
        /// transform: a 10 by 10 square at the origin with StrokeWidth 4 is inflated by 2, giving a
        /// quad from (-2,-2) to (12,12).
        /// </summary>
        internal PdfQuad RenderBounds
        {
            get
            {
                var bounds = Bounds;

                if (!StrokeIsApplied)
                    return bounds;

                // For example, StrokeWidth 4 yields an inflation of 2 on each side, and
                // StrokeWidth 0 leads to the early return below.
                var strokeWidth = StrokeWidth / 2; // Width includes both sides.

                if (strokeWidth == 0d)
                    return bounds;

                // With no transform the stroke width is already in the same units as Bounds, so a
                // direct inflate is enough and no matrix work is done.
                if (transform.IsIdentity)
                {
                    bounds.Inflate(strokeWidth);

                    return bounds;
                }

                // Stroke width applies before the transform, so the quad is mapped back through
                // the inverse, inflated in that space, and mapped forward again. Inflating after
                // the transform would ignore its scale. Under a uniform scale of 2 with
                // StrokeWidth 4, each side grows by 4 in the result, not 2.
                var transInv = transform;
                transInv.Invert();

                transInv.Transform(ref bounds);
                bounds.Inflate(strokeWidth);
                transform.Transform(ref bounds);

                return bounds;
            }
        }

        /// <summary>
        /// Sealed, so every subclass reports itself as a visual element.
        /// </summary>
        internal sealed override bool IsVisual => true;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual bool IsRoot => false;

        /// <summary>
        /// Each read wraps this element in a new PdfContentFormat, so settings read or written
        /// through that wrapper reach this element's virtual properties. A write hands the value to
        /// PdfContentFormat.SetData with this element as the provider.
        /// </summary>
        public PdfContentFormat Format
        {
            get => new PdfContentFormat(this);
            set => PdfContentFormat.SetData((IPdfContentFormatProvider)this, value);
        }

        public PdfMatrix Transform
        {
            get => transform;
            set
            {
                // A root element stores the matrix directly. Any other element goes through the
                // base Set helper, which receives the field by reference.
                if (IsRoot)
                    transform = value;
                else
                    Set(ref transform, value);
            }
        }

        // ContentFormatData

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfContentFormatData ContentFormatData { set => SetFormatData(ref formatData, value); }

        // FillData

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfFillFormatData FillData { set => PdfFormatHelper.SetFillData(this, value); }

        /// <summary>
        /// Reads and writes the same flag as TextIsFilled, using the text-filled helpers, so
        /// changing one changes the other.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual bool FillIsApplied
            { get => PdfFormatHelper.GetTextIsFilled(this); set => PdfFormatHelper.SetTextIsFilled(this, value); }

        /// <summary>
        /// Reads come from the fill data. Writes go through PdfFormatHelper with a trailing true,
        /// the same pattern the other single-setting setters use.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfColor FillColor
            { get => formatData.Fill.Color; set => PdfFormatHelper.SetFillColor((IPdfContentFormatDataProvider)this, value, true); }

        /// <summary>
        /// Opacity as seen by callers. When AlphaSource is set, the stored alpha is inverted on
        /// both read and write. For example, a stored alpha of 0.3 reads as 0.7, and assigning 0.7
        /// stores 0.3.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual double FillOpacity
        {
            get
            {
                // Because the inversion is applied at read time, toggling AlphaSource alone
                // changes what this returns for the same stored alpha, for example from 0.3 to
                // 0.7.
                var fillAlpha = formatData.Fill.Alpha;

                return formatData.DeviceIndependent.AlphaSource ? 1d - fillAlpha : fillAlpha;
            }
            set => PdfFormatHelper.SetFillAlpha(this, formatData.DeviceIndependent.AlphaSource ? 1d - value : value, true);
        }

        /// <summary>
        /// Fixed at nonzero winding unless a subclass overrides it. Assigning to it has no effect
        /// at this level.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfFillRule FillRule
            { get => PdfFillRule.NonzeroWindingNumber; set { } }

        // StrokeData

        internal virtual PdfStrokeFormatData StrokeData { set => PdfFormatHelper.SetStrokeData(this, value); }

        /// <summary>
        /// Shares the flag behind TextIsStroked. RenderBounds adds stroke padding only when this is
        /// true.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual bool StrokeIsApplied
            { get => PdfFormatHelper.GetTextIsStroked(this); set => PdfFormatHelper.SetTextIsStroked(this, value); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfColor StrokeColor
            { get => formatData.Stroke.Color; set => PdfFormatHelper.SetStrokeColor((IPdfContentFormatDataProvider)this, value, true); }

        /// <summary>
        /// Applies the same AlphaSource inversion as FillOpacity, but to the stroke alpha. With
        /// AlphaSource set, a stored 0.25 reads as 0.75.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual double StrokeOpacity
        {
            get
            {
                var strokeAlpha = formatData.Stroke.Alpha;

                return formatData.DeviceIndependent.AlphaSource ? 1d - strokeAlpha : strokeAlpha;
            }
            set => PdfFormatHelper.SetStrokeAlpha(this, formatData.DeviceIndependent.AlphaSource ? 1d - value : value, true);
        }

        /// <summary>
        /// Full line width from the stroke data. RenderBounds uses half of it as the padding on
        /// each side.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual double StrokeWidth
            { get => formatData.Stroke.Width; set => PdfFormatHelper.SetStrokeWidth(this, value, true); }

        /// <summary>
        /// Stroke getters from here through StrokeIsAdjusted return the stored stroke data
        /// unchanged and set through the matching PdfFormatHelper call.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfLineCap StrokeLineCap
            { get => formatData.Stroke.LineCap; set => PdfFormatHelper.SetStrokeLineCap(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfLineJoin StrokeLineJoin
            { get => formatData.Stroke.LineJoin; set => PdfFormatHelper.SetStrokeLineJoin(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual double StrokeMiterLimit
            { get => formatData.Stroke.MiterLimit; set => PdfFormatHelper.SetStrokeMiterLimit(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfLineDashPattern StrokeDashPattern
            { get => formatData.Stroke.DashPattern; set => PdfFormatHelper.SetStrokeDashPattern(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual bool StrokeIsAdjusted
            { get => formatData.Stroke.IsAdjusted; set => PdfFormatHelper.SetStrokeIsAdjusted(this, value, true); }

        // TextData

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfTextFormatData TextData { set => PdfFormatHelper.SetTextData(this, value); }

        /// <summary>
        /// Uses the same helpers and flag as FillIsApplied.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual bool TextIsFilled
            { get => PdfFormatHelper.GetTextIsFilled(this); set => PdfFormatHelper.SetTextIsFilled(this, value); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual bool TextIsStroked
            { get => PdfFormatHelper.GetTextIsStroked(this); set => PdfFormatHelper.SetTextIsStroked(this, value); }

        /// <summary>
        /// Uses the same helpers and flag as ClipIsApplied.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual bool TextIsClipped
            { get => PdfFormatHelper.GetTextIsClipped(this); set => PdfFormatHelper.SetTextIsClipped(this, value); }

        /// <summary>
        /// Builds a new PdfFont from the basic font and size held in the text data, requesting bold
        /// simulation when formatData marks bold as simulated. It returns null when no font is
        /// stored, and each read creates a fresh object.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfFont? TextFont
        {
            get
            {
                var textFont = formatData.Text.GetFont(out var size);

                // Bold is the only simulation this getter can request. No other StyleSimulations
                // flag is ever added here.
                StyleSimulations simulations = StyleSimulations.None;

                if (formatData.IsBoldSimulated)
                    simulations |= StyleSimulations.BoldSimulation;

                if (textFont == null)
                    return null;

                return new PdfFont(size, textFont.ToFace(simulations, false));
            }
        }

        /// <summary>
        /// Returns the stored basic font and its size without building a face. It makes the same
        /// call TextFont starts from.
        /// </summary>
        internal virtual PdfBasicFont? TextGetFont(out double size) => formatData.Text.GetFont(out size);
        /// <summary>
        /// Font and size are written together through one helper call.
        /// </summary>
        internal virtual void TextSetFont(PdfBasicFont font, double size) => PdfFormatHelper.SetTextFont(this, font, size, true);

        /// <summary>
        /// Text getters from here through TextKnockout return the stored text data unchanged and
        /// set through the matching PdfFormatHelper call.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual double TextCharacterSpacing
            { get => formatData.Text.CharacterSpacing; set => PdfFormatHelper.SetTextCharacterSpacing(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual double TextWordSpacing
            { get => formatData.Text.WordSpacing; set => PdfFormatHelper.SetTextWordSpacing(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual double TextHorizontalScaling
            { get => formatData.Text.HorizontalScaling; set => PdfFormatHelper.SetTextHorizontalScaling(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual double TextLeading
            { get => formatData.Text.Leading; set => PdfFormatHelper.SetTextLeading(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual double TextRise
            { get => formatData.Text.Rise; set => PdfFormatHelper.SetTextRise(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual bool TextKnockout
            { get => formatData.Text.Knockout; set => PdfFormatHelper.SetTextKnockout(this, value, true); }

        // ClipData

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual bool ClipIsApplied
            { get => PdfFormatHelper.GetTextIsClipped(this); set => PdfFormatHelper.SetTextIsClipped(this, value); }

        /// <summary>
        /// Like FillRule, this reports nonzero winding unless overridden, and assignments have no
        /// effect here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfFillRule ClipRule
            { get => PdfFillRule.NonzeroWindingNumber; set { } }

        // DeviceIndependentData

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfDeviceIndependentFormatData DeviceIndependentData { set => PdfFormatHelper.SetDeviceIndependentData(this, value); }

        /// <summary>
        /// Each read wraps the stored rendering intent in a new PdfColorRenderingIntent.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfColorRenderingIntent DeviceIndependentRenderingIntent
            { get => new PdfColorRenderingIntent(formatData.DeviceIndependent.RenderingIntent); set => PdfFormatHelper.SetDeviceIndependentRenderingIntent(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfBasicObject DeviceIndependentBlendMode
            { get => formatData.DeviceIndependent.BlendMode; set => PdfFormatHelper.SetDeviceIndependentBlendMode(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfBasicObject DeviceIndependentSoftMask
            { get => formatData.DeviceIndependent.SoftMask; set => PdfFormatHelper.SetDeviceIndependentSoftMask(this, value, true); }

        /// <summary>
        /// Changing this flips what FillOpacity and StrokeOpacity report for the alphas already
        /// stored, because both invert on read when it is set.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual bool DeviceIndependentAlphaSource
            { get => formatData.DeviceIndependent.AlphaSource; set => PdfFormatHelper.SetDeviceIndependentAlphaSource(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfName DeviceIndependentBlackPointCompensation
            { get => formatData.DeviceIndependent.BlackPointCompensation; set => PdfFormatHelper.SetDeviceIndependentBlackPointCompensation(this, value, true); }

        // DeviceDependentData

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfDeviceDependentFormatData DeviceDependentData { set => PdfFormatHelper.SetDeviceDependentData(this, value); }

        /// <summary>
        /// Device-dependent getters from here down return the stored device data unchanged and set
        /// through the matching PdfFormatHelper call.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual bool DeviceDependentOverprintFill
            { get => formatData.DeviceDependent.OverprintFill; set => PdfFormatHelper.SetDeviceDependentOverprintFill(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual bool DeviceDependentOverprintStroke
            { get => formatData.DeviceDependent.OverprintStroke; set => PdfFormatHelper.SetDeviceDependentOverprintStroke(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual int DeviceDependentOverprintMode
            { get => formatData.DeviceDependent.OverprintMode; set => PdfFormatHelper.SetDeviceDependentOverprintMode(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfBasicObject DeviceDependentBlackGeneration
            { get => formatData.DeviceDependent.BlackGeneration; set => PdfFormatHelper.SetDeviceDependentBlackGeneration(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfBasicObject DeviceDependentUndercolorRemoval
            { get => formatData.DeviceDependent.UndercolorRemoval; set => PdfFormatHelper.SetDeviceDependentUndercolorRemoval(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfBasicObject DeviceDependentTransfer
            { get => formatData.DeviceDependent.Transfer; set => PdfFormatHelper.SetDeviceDependentTransfer(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfBasicObject DeviceDependentHalftone
            { get => formatData.DeviceDependent.Halftone; set => PdfFormatHelper.SetDeviceDependentHalftone(this, value, true); }

        /// <summary>
        /// Reads may return null. Assigning null throws InvalidOperationException from Value before
        /// the helper is reached, so callers need to pass a point.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfPoint? DeviceDependentHalftoneOrigin
            { get => formatData.DeviceDependent.HalftoneOrigin; set => PdfFormatHelper.SetDeviceDependentHalftoneOrigin(this, value!.Value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual double DeviceDependentFlatness
            { get => formatData.DeviceDependent.Flatness; set => PdfFormatHelper.SetDeviceDependentFlatness(this, value, true); }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual double DeviceDependentSmoothness
            { get => formatData.DeviceDependent.Smoothness; set => PdfFormatHelper.SetDeviceDependentSmoothness(this, value, true); }

        /// <summary>
        /// Lets the helper compare and replace the record. OnChanged fires only when the helper
        /// reports true and the element is not a group.
        /// </summary>
        private void SetFormatData(ref PdfContentFormatData field, PdfContentFormatData value)
        {
            if (PdfFormatHelper.SetFormatData(this, ref field, value) && ElementType != PdfContentElementType.Group)
                OnChanged();
        }

        /// <summary>
        /// True when both the matrices match and the format records match in the categories named
        /// by this element's FormatTypes. The transform comparison runs first, so format data is
        /// compared only when the matrices are equal. The other matrix is passed by reference only
        /// to reach PdfMatrix.Equals.
        /// </summary>
        internal bool EqualsRendering(PdfContentFormatData otherFormatData, ref PdfMatrix otherTransform)
        {
            return transform.Equals(ref otherTransform)
                && formatData.EqualsRendering(otherFormatData, FormatTypes);
        }

        /// <summary>
        /// Copies the matrix first, then the format record. Without a clone context, the record
        /// comes from PdfFormatHelper.GetCachedFormatData, which receives the source's field by
        /// reference. With a context, the source record's Clone produces the copy.
        /// </summary>
        private protected void CloneMembers(PdfVisualContentElement source, PdfCloneContext? context)
        {
            transform = source.transform;

            if (context == null)
                formatData = PdfFormatHelper.GetCachedFormatData(source, ref source.formatData);
            else
                formatData = source.formatData.Clone(context);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfDocument IPdfDocumentProvider.Document => content.document;

        /// <summary>
        /// Setting through the interface goes through SetFormatData, so it can raise OnChanged,
        /// unlike SetFormatDataField.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfContentFormatData IPdfContentFormatDataProvider.FormatData
        {
            get => formatData;
            set => SetFormatData(ref formatData, value);
        }

        /// <summary>
        /// Raw assignment with no PdfFormatHelper call and no OnChanged.
        /// </summary>
        void IPdfContentFormatDataProvider.SetFormatDataField(PdfContentFormatData value) => formatData = value;

        /// <summary>
        /// The members from here on forward to the internal virtual properties rather than to
        /// formatData, so subclass overrides also apply when the element is reached through
        /// IPdfContentFormatProvider.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfContentFormatData IPdfContentFormatProvider.ContentFormatData { set => ContentFormatData = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfFillFormatData IPdfContentFormatProvider.FillData { set => FillData = value; }

        /// <summary>
        /// Forwards to FillIsApplied, which shares its flag with TextIsFilled.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IPdfContentFormatProvider.FillIsApplied { get => FillIsApplied; set => FillIsApplied = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfColor IPdfContentFormatProvider.FillColor { get => FillColor; set => FillColor = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double IPdfContentFormatProvider.FillOpacity { get => FillOpacity; set => FillOpacity = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfFillRule IPdfContentFormatProvider.FillRule { get => FillRule; set => FillRule = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfStrokeFormatData IPdfContentFormatProvider.StrokeData { set => StrokeData = value; }

        /// <summary>
        /// Forwards to StrokeIsApplied, which shares its flag with TextIsStroked.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IPdfContentFormatProvider.StrokeIsApplied { get => StrokeIsApplied; set => StrokeIsApplied = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfColor IPdfContentFormatProvider.StrokeColor { get => StrokeColor; set => StrokeColor = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double IPdfContentFormatProvider.StrokeOpacity { get => StrokeOpacity; set => StrokeOpacity = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double IPdfContentFormatProvider.StrokeWidth { get => StrokeWidth; set => StrokeWidth = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfLineCap IPdfContentFormatProvider.StrokeLineCap { get => StrokeLineCap; set => StrokeLineCap = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfLineJoin IPdfContentFormatProvider.StrokeLineJoin { get => StrokeLineJoin; set => StrokeLineJoin = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double IPdfContentFormatProvider.StrokeMiterLimit { get => StrokeMiterLimit; set => StrokeMiterLimit = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfLineDashPattern IPdfContentFormatProvider.StrokeDashPattern { get => StrokeDashPattern; set => StrokeDashPattern = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IPdfContentFormatProvider.StrokeIsAdjusted { get => StrokeIsAdjusted; set => StrokeIsAdjusted = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfTextFormatData IPdfContentFormatProvider.TextData { set => TextData = value; }

        /// <summary>
        /// Forwards to TextIsFilled, which uses the same helpers as FillIsApplied.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IPdfContentFormatProvider.TextIsFilled { get => TextIsFilled; set => TextIsFilled = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IPdfContentFormatProvider.TextIsStroked { get => TextIsStroked; set => TextIsStroked = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IPdfContentFormatProvider.TextIsClipped { get => TextIsClipped; set => TextIsClipped = value; }

        /// <summary>
        /// Read-only forwarder, so each read builds a new PdfFont through TextFont.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfFont? IPdfContentFormatProvider.TextFont => TextFont;

        PdfBasicFont? IPdfContentFormatProvider.TextGetFont(out double size) => TextGetFont(out size);
        void IPdfContentFormatProvider.TextSetFont(PdfBasicFont font, double size) => TextSetFont(font, size);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double IPdfContentFormatProvider.TextCharacterSpacing { get => TextCharacterSpacing; set => TextCharacterSpacing = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double IPdfContentFormatProvider.TextWordSpacing { get => TextWordSpacing; set => TextWordSpacing = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double IPdfContentFormatProvider.TextHorizontalScaling { get => TextHorizontalScaling; set => TextHorizontalScaling = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double IPdfContentFormatProvider.TextLeading { get => TextLeading; set => TextLeading = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double IPdfContentFormatProvider.TextRise { get => TextRise; set => TextRise = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IPdfContentFormatProvider.TextKnockout { get => TextKnockout; set => TextKnockout = value; }

        /// <summary>
        /// Forwards to ClipIsApplied, which uses the same helpers as TextIsClipped.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IPdfContentFormatProvider.ClipIsApplied { get => ClipIsApplied; set => ClipIsApplied = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfFillRule IPdfContentFormatProvider.ClipRule { get => ClipRule; set => ClipRule = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfDeviceIndependentFormatData IPdfContentFormatProvider.DeviceIndependentData { set => DeviceIndependentData = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfColorRenderingIntent IPdfContentFormatProvider.DeviceIndependentRenderingIntent { get => DeviceIndependentRenderingIntent; set => DeviceIndependentRenderingIntent = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfBasicObject IPdfContentFormatProvider.DeviceIndependentBlendMode { get => DeviceIndependentBlendMode; set => DeviceIndependentBlendMode = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfBasicObject IPdfContentFormatProvider.DeviceIndependentSoftMask { get => DeviceIndependentSoftMask; set => DeviceIndependentSoftMask = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IPdfContentFormatProvider.DeviceIndependentAlphaSource { get => DeviceIndependentAlphaSource; set => DeviceIndependentAlphaSource = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfName IPdfContentFormatProvider.DeviceIndependentBlackPointCompensation { get => DeviceIndependentBlackPointCompensation; set => DeviceIndependentBlackPointCompensation = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfDeviceDependentFormatData IPdfContentFormatProvider.DeviceDependentData { set => DeviceDependentData = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IPdfContentFormatProvider.DeviceDependentOverprintFill { get => DeviceDependentOverprintFill; set => DeviceDependentOverprintFill = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IPdfContentFormatProvider.DeviceDependentOverprintStroke { get => DeviceDependentOverprintStroke; set => DeviceDependentOverprintStroke = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int IPdfContentFormatProvider.DeviceDependentOverprintMode { get => DeviceDependentOverprintMode; set => DeviceDependentOverprintMode = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfBasicObject IPdfContentFormatProvider.DeviceDependentBlackGeneration { get => DeviceDependentBlackGeneration; set => DeviceDependentBlackGeneration = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfBasicObject IPdfContentFormatProvider.DeviceDependentUndercolorRemoval { get => DeviceDependentUndercolorRemoval; set => DeviceDependentUndercolorRemoval = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfBasicObject IPdfContentFormatProvider.DeviceDependentTransfer { get => DeviceDependentTransfer; set => DeviceDependentTransfer = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfBasicObject IPdfContentFormatProvider.DeviceDependentHalftone { get => DeviceDependentHalftone; set => DeviceDependentHalftone = value; }

        /// <summary>
        /// Forwards to the virtual property, whose setter at this level throws when given null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfPoint? IPdfContentFormatProvider.DeviceDependentHalftoneOrigin { get => DeviceDependentHalftoneOrigin; set => DeviceDependentHalftoneOrigin = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double IPdfContentFormatProvider.DeviceDependentFlatness { get => DeviceDependentFlatness; set => DeviceDependentFlatness = value; }

        /// <summary>
        /// Last forwarder. It reads the stored smoothness and sets it through the matching helper
        /// via DeviceDependentSmoothness.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double IPdfContentFormatProvider.DeviceDependentSmoothness { get => DeviceDependentSmoothness; set => DeviceDependentSmoothness = value; }
    }
}
