/*
 * Represents an EMF comment record whose payload is a list of nested drawing objects. Read parses
 * objects from the stream until the record length is used up, WriteContent and ComputeSize walk
 * the same list to write and size it, and Render draws each object with the drawing context's
 * transform applied. Equality compares the list by reference, and clones share it.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed class EmfComment : EmfCommentRecord
{
    private readonly List<DrawingObject> recordList;

    public EmfComment(EmfRecordType type, uint bounds, uint frame, List<DrawingObject> records)
        : base(type, bounds, frame)
    {
        recordList = records;
    }

    protected EmfComment(EmfComment original)
        : base(original)
    {
        // Copies the list reference, so a clone and its source share one list and see each other's
        // changes.
        recordList = original.recordList;
    }

    protected override System.Type RecordType() => typeof(EmfComment);

    public List<DrawingObject> Records() => recordList;

    public override uint GetIdentifier() => 726027589;

    public static EmfComment CreateEmpty() =>
        new(EmfRecordType.EMR_COMMENT, bounds: 0, frame: 0, new(capacity: 0));

    public static EmfCommentRecord Read(Stream stream, EmfRecordType type, uint bounds, uint frame,
        Dictionary<uint, PooledBlob> colorPalette)
    {
        var offset = stream.Position;
        var records = new List<DrawingObject>();

        // Stops once consumed bytes plus 16 reach bounds: with bounds 100, parsing ends after 84
        // or more bytes have been read. Null results are skipped.
        while (stream.Position - offset + 16 < bounds)
        {
            var record = DrawingObject.Read(stream, colorPalette);
            if (record != null)
                records.Add(record);
        }

        return new EmfComment(type, bounds, frame, records);
    }

    protected override void WriteContent(Stream stream)
    {
        foreach (var record in Records())
            record.Write(stream);
    }

    public override void Render(EmfRenderContext imageRenderer)
    {
        // Paired with the Pop below so the prepended transform applies only to the nested objects.
        imageRenderer.GetGraphics().Push();
        {
            var coordMatrix = imageRenderer.GetDrawingContext().GetTransform();
            if (!coordMatrix.IsIdentity)
                imageRenderer.GetGraphics().PrependTransform(coordMatrix);

            foreach (var record in Records())
                record.Render(imageRenderer.GetDrawingContext());
        }
        imageRenderer.GetGraphics().Pop();
    }

    protected override void ComputeSize()
    {
        var bounds = 0u;

        // Size is the sum of the nested objects' sizes; an empty list gives 0.
        foreach (var record in Records())
            bounds += record.GetSize();

        SetSize(bounds);
    }

    public override string ToString()
    {
        var sb = new StringBuilder(@"EMR_COMMENT_PUBLIC {");
        sb.Append("Records = ");
        // AppendFields here always returns true, so a space always comes before the closing brace.
        if (AppendFields(sb))
            sb.Append(' ');
        sb.Append('}');

        return sb.ToString();
    }

    protected override bool AppendFields(StringBuilder sb)
    {
        if (base.AppendFields(sb))
            sb.Append(@", ");
        sb.Append(@"EMR_COMMENT_PUBLIC.");
        sb.Append(Records());

        return true;
    }

    public static bool operator !=(EmfComment
    mul1, EmfComment mul2) => !(mul1 == mul2);

    /// <summary>
    /// True when both are the same reference, including both null; a null left operand with a
    /// non-null right gives false.
    /// </summary>
    public static bool operator ==(EmfComment
    mul1, EmfComment mul2) => ReferenceEquals(mul1, mul2)
        || (!ReferenceEquals(mul1, null) && mul1.Equals(mul2));

    /// <summary>
    /// Default equality for List&lt;T&gt; is reference equality, so the hash and Equals agree on
    /// list identity, not on contents.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode() * -1521134295
            + EqualityComparer<List<DrawingObject>>.Default.GetHashCode(recordList);

    public override bool Equals(object obj) => Equals(obj as EmfComment);

    public sealed override bool Equals(EmfCommentRecord other) => Equals((object)other);

    public bool Equals(EmfComment other) => ReferenceEquals(this, other) || (base.Equals(other)
        && EqualityComparer<List<DrawingObject>>.Default.Equals(recordList, other.recordList));

    public override EmfRecord Clone() => new EmfComment(this);
}
