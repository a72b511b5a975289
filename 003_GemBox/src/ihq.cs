/*
 * Holds two rendering pieces. A linear-gradient function maps a pixel coordinate to a position
 * along the gradient axis, using values worked out once in its constructor. An EMF record sets the
 * viewport origin: it reads and writes a fixed-size payload, applies it to a render context,
 * prints itself, and compares by value together with its base record fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

internal sealed class GradientBrushFactory : exh
{
    /// <summary>
    /// The pixel type is an unmanaged IPixel&lt;T&gt;; the constructor works out the axis delta and
    /// its squared length, so each pixel only needs a projection.
    /// </summary>
    private sealed class LinearGradientFunction<T> : exh.exi<T>
        where T : unmanaged, IPixel<T>
    {
        private readonly Point2F startPoint;
        private readonly Point2F endPoint;
        private readonly Point2F delta;
        private readonly Matrix3x2 transform;
        private readonly float deltaX;
        private readonly float deltaY;
        private readonly float negatedDeltaX;
        private readonly float deltaYCopy;
        private readonly float lengthSquared;

        public LinearGradientFunction(Configuration configuration, ExecutionContext context, PixelImage<T> image, Point2F startPoint, Point2F endPoint,
            Matrix3x2 transform, RendererPart[] parts, RendererOptions options)
            : base(configuration, context, image, parts, options)
        {
            this.startPoint = startPoint;
            this.endPoint = endPoint;
            delta = endPoint - startPoint;
            this.transform = transform;
            deltaX = this.endPoint.bbnq() - this.startPoint.bbnq();
            deltaY = this.endPoint.bbns() - this.startPoint.bbns();
            deltaYCopy = deltaY;
            negatedDeltaX = -deltaX;
            // The squared length is the divisor for the general projection; for a start of (0,0)
            // and an end of (4,3) it is 25.
            lengthSquared = deltaX * deltaX + deltaY * deltaY;
        }

        protected override float? GetGradientPosition(float x, float y)
        {
            // The pixel coordinate is first mapped through the stored transform, so the axis is
            // measured in the gradient's own space.
            Point2F point = Point2F.bbny((Point2F)new Vector2(x, y), transform);

            // A horizontal axis needs only x: from (0,0) to (10,0), a point with x of 5 gives 0.5.
            if (deltaYCopy == 0)
                return (point.bbnq() - startPoint.bbnq()) / (endPoint.bbnq() - startPoint.bbnq());

            // A vertical axis needs only y, found in the same way.
            if (negatedDeltaX == 0)
                return (point.bbns() - startPoint.bbns()) / (endPoint.bbns() - startPoint.bbns());

            Point2F pointMinusStart = point - startPoint;

            // Otherwise the offset is projected onto the axis: with the axis (4,3), the point
            // (4,3) gives (16+9)/25 = 1. Points beyond the ends give values below 0 or above 1.
            return (pointMinusStart.bbnq() * delta.bbnq() + pointMinusStart.bbns() * delta.bbns()) / lengthSquared;
        }
    }
}

/// <summary>
/// Holds the new viewport origin for an EMF drawing. Applying it sends the payload's two components
/// to the render context.
/// </summary>
internal sealed class ViewportOriginRecord : EmfRecord
{
    private readonly awa payload;

    private ViewportOriginRecord(EmfRecordType typeTag, uint recordByteSize, awa viewportOrigin) : base(typeTag, recordByteSize)
    {
        payload = viewportOrigin;
    }

    protected ViewportOriginRecord(ViewportOriginRecord source) : base(source)
    {
        payload = source.payload;
    }

    protected override Type GetRecordType() => typeof(ViewportOriginRecord);

    public awa Payload() => payload;

    /// <summary>
    /// New records always use the SETVIEWPORTORGEX type and a fixed total size of 16 bytes.
    /// </summary>
    public static ViewportOriginRecord Create(awa viewportOrigin)
    {
        return new ViewportOriginRecord(EmfRecordType.EMR_SETVIEWPORTORGEX, 16u, viewportOrigin);
    }

    /// <summary>
    /// The type and size come from a header already read by the caller; only the payload is read
    /// here.
    /// </summary>
    public static ViewportOriginRecord Read(Stream stream, EmfRecordType type, uint recordByteSize)
    {
        awa viewportOrigin = awa.xtj(stream);
        return new ViewportOriginRecord(type, recordByteSize, viewportOrigin);
    }

    protected override void WriteBody(Stream stream)
    {
        Payload().xtk(stream);
    }

    public override void ApplyTo(EmfRenderContext context)
    {
        context.dcle(Payload().xtg(), Payload().xth());
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(StringTable.GetLabel(-535616958));
        stringBuilder.Append(StringTable.GetLabel(-535621294));

        // A trailing space is added only when the field text was written, before the closing
        // brace.
        if (AppendFields(stringBuilder))
            stringBuilder.Append(' ');

        stringBuilder.Append('}');

        return stringBuilder.ToString();
    }

    protected override bool AppendFields(StringBuilder stringBuilder)
    {
        // A separator is added only when the base class wrote fields of its own.
        if (base.AppendFields(stringBuilder))
            stringBuilder.Append(StringTable.GetLabel(-535621664));

        stringBuilder.Append(StringTable.GetLabel(-535616697));
        stringBuilder.Append(Payload().ToString());

        return true;
    }

    public static bool operator !=(ViewportOriginRecord left, ViewportOriginRecord right) => !(left == right);
    /// <summary>
    /// Equal references, or both null, compare equal. Otherwise a non-null left side decides
    /// through Equals, and a null left side against a non-null right is unequal.
    /// </summary>
    public static bool operator ==(ViewportOriginRecord left, ViewportOriginRecord right) => (object)left == right || (object)left != null && left.Equals(right);

    /// <summary>
    /// The base hash is combined with the payload's hash, so records with equal fields give equal
    /// hash codes.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode() * -1521134295 + EqualityComparer<awa>.Default.GetHashCode(payload);
    public override bool Equals(object o) => Equals(o as ViewportOriginRecord);
    public sealed override bool Equals(EmfRecord o) => Equals((object)o);
    /// <summary>
    /// Two records are equal when the base fields match and the payloads compare equal under the
    /// default comparer for awa.
    /// </summary>
    public bool Equals(ViewportOriginRecord other) => (object)this == other || base.Equals(other) && EqualityComparer<awa>.Default.Equals(payload, other.payload);
    public override EmfRecord Clone() => new ViewportOriginRecord(this);
}
