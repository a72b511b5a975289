/*
 * Byte range of a font file's source stream, located through its sorted entry table and copied
 * verbatim into a packed writer.
 */
using System.IO;

class ObjectStreamSegment : IdentityFilter
{
    readonly StreamSource _source;

    readonly uint _offset;

    internal readonly uint SegmentLength;

    internal ObjectStreamSegment(FontFile a, uint b, uint c)
    {
        _source = a.GetInnermost();
        // A key that is not found gives index -1. The range starts c bytes into the entry: with
        // Word2 1000, Word3 200 and c 16, the offset is 1016 and the length 184.
        Quad d = a.Entries[ArrayExtensions.BinarySearch<Quad, uint>(a.Entries, b, out int e) ? e : -1];
        _offset = d.Word2 + c;
        SegmentLength = d.Word3 - c;
    }

    internal static ObjectStreamSegment Create(FontFile a, uint b)
    {
        return new ObjectStreamSegment(a, b, 0);
    }

    internal Stream OpenSourceStream()
    {
        Stream a = _source.OpenStream();
        a.Position = _offset;
        return a;
    }

    internal sealed override uint WriteTo(PackedWriter a, out uint? b)
    {
        // The output length grows by the segment size before the bytes are copied, and b always
        // comes back null.
        a.SetLength(a.GetLength() + SegmentLength);
        using (Stream c = OpenSourceStream())
        {
            a.WriteBytes(c, ErrorText.ToInt32(SegmentLength));
        }
        b = default;
        return SegmentLength;
    }
}
