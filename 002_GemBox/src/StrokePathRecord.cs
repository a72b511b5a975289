using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Metafile record that strokes the shape pending in the graphics state. Its only payload is a
/// bounding rectangle.
/// </summary>
internal sealed class StrokePathRecord : Box
{
    private IntRect bounds;

    private StrokePathRecord(ResourceContext2 recordType, uint size, IntRect bounds) : base(recordType, size)
    {
        this.bounds = bounds;
    }

    protected StrokePathRecord(StrokePathRecord other) : base(other)
    {
        bounds = other.bounds;
    }

    protected override Type GetRuntimeType()
    {
        return typeof(StrokePathRecord);
    }

    public IntRect GetPath()
    {
        return bounds;
    }

    public static StrokePathRecord FromPath(IntRect bounds)
    {
        // The fixed size of 24 covers the record header plus the bounds rectangle, as an
        // EMR_STROKEPATH record has no other fields.
        return new StrokePathRecord(ResourceContext2.EMR_STROKEPATH, 24u, bounds);
    }

    /// <summary>
    /// The size comes from the header already read and is kept as given. The stream must be
    /// positioned at the bounds.
    /// </summary>
    public static StrokePathRecord Read5(Stream stream, ResourceContext2 recordType, uint size)
    {
        IntRect bounds = IntRect.Read(stream);
        return new StrokePathRecord(recordType, size, bounds);
    }

    protected override void WriteContent(Stream stream)
    {
        GetPath().Write(stream);
    }

    public override void Play(GraphicsStateTracker state)
    {
        // Nothing is drawn when there is no pending shape, the shape is empty, or the stroke
        // properties are empty. The pending shape is then left as it was.
        if ((state.PendingShape?.IsEmpty() ?? true) || state.GetStrokeProps().IsEmpty())
        {
            return;
        }

        state.GetCanvas().DrawPath(default(Brush4), state.GetStrokeProps(), state.PendingShape);
        // Cleared only after drawing, so a later stroke record does not draw the same shape again.
        state.PendingShape = null;
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder(ResourceStrings.ResolveString(1898433494));
        builder.Append(ResourceStrings.ResolveString(1898437097));
        if (AppendFields(builder))
        {
            builder.Append(' ');
        }

        builder.Append('}');
        return builder.ToString();
    }

    /// <summary>
    /// Always returns true, so ToString always adds a space before the closing brace.
    /// </summary>
    protected override bool AppendFields(StringBuilder builder)
    {
        if (base.AppendFields(builder))
        {
            // The separator is written only when the base class appended something.
            builder.Append(ResourceStrings.ResolveString(1898437567));
        }

        builder.Append(ResourceStrings.ResolveString(1898438463));
        builder.Append(GetPath().ToString());
        return true;
    }

    /// <summary>
    /// Determines whether two instances are not equal.
    /// </summary>
    /// <param name="left">The first <see cref="StrokePathRecord" /> instance.</param>
    /// <param name="right">The second <see cref="StrokePathRecord" /> instance.</param>
    /// <returns>
    /// <c>true</c> if instances are unequal; otherwise, <c>false</c>.
    /// </returns>
    public static bool operator !=(StrokePathRecord left, StrokePathRecord right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Determines whether two instances are equal.
    /// </summary>
    /// <param name="left">The first <see cref="StrokePathRecord" /> instance.</param>
    /// <param name="right">The second <see cref="StrokePathRecord" /> instance.</param>
    /// <returns>
    /// <c>true</c> if the instances are equal; otherwise, <c>false</c>.
    /// </returns>
    public static bool operator ==(StrokePathRecord left, StrokePathRecord right)
    {
        // Reference comparison first makes two nulls equal. The object casts keep this from
        // calling the overloaded operator again.
        return (object)left == right || ((object)left != null && left.Equals(right));
    }

    public override int GetHashCode()
    {
        // Combines the base hash with the bounds, matching the fields that
        // Equals(StrokePathRecord) compares.
        return base.GetHashCode() * -1521134295 + EqualityComparer<IntRect>.Default.GetHashCode(bounds);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as StrokePathRecord);
    }

    /// <summary>
    /// The virtual object.Equals reaches Equals(object), so any Box that is not a StrokePathRecord
    /// compares unequal.
    /// </summary>
    public sealed override bool Equals(Box other)
    {
        return ((object)this).Equals((object)other);
    }

    /// <summary>
    /// Determines whether this instance is equal to another instance.
    /// </summary>
    /// <param name="other">The <see cref="StrokePathRecord" /> instance.</param>
    /// <returns><c>true</c> if the instance is equal to other; otherwise, <c>false</c>.</returns>
    public bool Equals(StrokePathRecord other)
    {
        return (object)this == other || (base.Equals(other) && EqualityComparer<IntRect>.Default.Equals(bounds, other.bounds));
    }

    public override StrokePathRecord Copy()
    {
        return new StrokePathRecord(this);
    }
}
