/*
 * Models an EMF rectangle record whose only payload is a BoundingBox3. A record is either created
 * from bounds or read from a stream, writes the bounds back as its body, passes them as Bounds to
 * the visitor's play state, and prints them in ToString. Equality, hashing and cloning combine the
 * base record's state with the payload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed class RectangleRecord : EmfRecord
{
    private readonly BoundingBox3 payload;

    // Constructors.
    private RectangleRecord(EmfRecordType type, uint recordSize, BoundingBox3 rectangleBounds) : base(type, recordSize)
    {
        // Both static factories go through this constructor; the copy constructor below serves
        // Clone.
        this.payload = rectangleBounds;
    }

    protected RectangleRecord(RectangleRecord other) : base (other)
    {
        this.payload = other.payload;
    }

    // Methods.
    /// <inheritdoc />
    protected override Type GetRecordType()
    {
        return typeof(RectangleRecord);
    }

    public BoundingBox3 GetPayload()
    {
        return this.payload;
    }

    public static RectangleRecord CreateFromRectangle(BoundingBox3 rectangleBounds)
    {
        // The record size is fixed at 4 * 6 = 24, whatever the bounds hold.
        return new RectangleRecord(EmfRecordType.EMR_RECTANGLE, 4 * 6, rectangleBounds);
    }

    public static RectangleRecord ReadFrom(Stream streamReader, EmfRecordType type, uint recordSize)
    {
        // Only the payload is read here; type and recordSize come from the caller, so the stream
        // must already be positioned at the payload.
        var rectangleBounds = BoundingBox3.amfp(streamReader);
        return new RectangleRecord(type, recordSize, rectangleBounds);
    }

    /// <inheritdoc />
    protected override void WriteBody(Stream @stream)
    {
        this.GetPayload().amfq(@stream);            
    }

    /// <inheritdoc />
    public override void __nff746b11ce04fafd0e72961b(EmfRecordVisitor playContext)
    {
        // The play state is disposed as soon as the call on ctyj() returns.
        using (EmfRecordVisitor.lav playState = playContext.ctwv())
        {
            playState.ctyj().__nbd2e7efefde731475d1f2e54((Bounds)this.GetPayload(), true, true);
        }
    }

    /// <inheritdoc />
    public override string ToString()
    {
        var builder = new StringBuilder(ResourceStrings.GetString(-1865247989));
        builder.Append(ResourceStrings.GetString(-1865244562));

        if (this.__n50beac722ec7c316f738c403(builder))
        {
            // The override below always returns true, so a space always comes before the closing
            // brace.
            builder.Append(' ');
        }

        builder.Append('}');

        return builder.ToString();
    }

    /// <inheritdoc />
    protected override bool __n50beac722ec7c316f738c403(StringBuilder builder)
    {
        if (base.__n50beac722ec7c316f738c403(builder))
        {
            // The separator string is added only when the base wrote its own fields first.
            builder.Append(ResourceStrings.GetString(-1865244128));
        }

        builder.Append(ResourceStrings.GetString(-1865246662));
        builder.Append(this.GetPayload().ToString());            
        return true;
    }

    public static bool operator !=(RectangleRecord left, RectangleRecord right)
    {
        return !(left == right);
    }

    public static bool operator ==(RectangleRecord left, RectangleRecord right)
    {
        // Handles a null left operand: two nulls are equal, and a null left against a non-null
        // right is unequal.
        return ReferenceEquals(left, right) || (!(left is null) && left.Equals(right));
    }

    public override int GetHashCode()
    {
        // Base hash scaled by -1521134295 plus the payload hash, so records that Equals treats as
        // equal hash alike.
        return base.GetHashCode() * -1521134295 +
               EqualityComparer<BoundingBox3>.Default.GetHashCode(payload);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as RectangleRecord);
    }

    public sealed override bool Equals(EmfRecord other)
    {
        // Routes through Equals(object), whose as-cast turns any non-rectangle record into null.
        return this.Equals((object)other);
    }

    public bool Equals(RectangleRecord other)
    {
        return ReferenceEquals(this, other) ||
               (base.Equals(other) &&
                EqualityComparer<BoundingBox3>.Default.Equals(payload, other.payload));
    }

    /// <inheritdoc />
    public override EmfRecord Clone()
    {
        // The copy constructor takes the base's state and this payload.
        return new RectangleRecord(this);
    }
}
