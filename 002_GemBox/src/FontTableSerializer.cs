/*
 * Serializes a LicenseBlock into a byte array. The sections are written first, because WriteIndex
 * needs the records returned by WriteSections. The header is written last, after awvk(0), so the
 * masked hash at its end is computed from buffer.awvj() over everything written up to that point.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class FontTableSerializer
{
    public FontTableSerializer()
    {
    }

    public byte[] Serialize(LicenseBlock block)
    {
        Guard2.RequireNotNull(block, ResourceStrings.ResolveString(1898406509));

        using var buffer = new feg();

        var tableRecords = this.WriteSections(buffer, block.GetSections());

        this.WriteIndex(buffer, tableRecords);
        this.WriteHeader(buffer, block.GetHeader());

        return buffer.awvj();
    }

    private void WriteHeader(feg buffer, bc header)
    {
        buffer.awvk(0);

        buffer.awwv(buffer.awvi());
        buffer.awxf(header.ier(), 4, false);

        var count = header.iet();
        buffer.awwk(in count);

        buffer.awwv((uint)header.iev());
        buffer.awwv((uint)header.iex());
        buffer.awwv((uint)header.iez());
        buffer.awwj(header.ifb());
        buffer.awxf(ResourceStrings.ResolveString(1898406499));
        buffer.awwv((uint)header.iff());
        buffer.awww((int)header.ifh());
        buffer.awwv(header.ifj());
        buffer.awwv(header.ifl());
        buffer.awwy((long)header.ifn());
        buffer.awwv((uint)header.ifp());
        buffer.awwl(header.ifr());
        buffer.awxf(header.ift(), 4, false);

        var hash = LicenseBlock.ComputeMaskedHash(buffer.awvj());
        buffer.awwm(in hash);
    }

    private void WriteIndex(feg buffer, TripleKey[] tableRecords)
    {
        buffer.awvk(128);

        buffer.awwv((uint)tableRecords.Length);

        foreach (var record in tableRecords)
        {
            buffer.awwv((uint)record.Handle());
            buffer.awwv(record.FirstPart());
            buffer.awwv(record.SecondPart());
        }
    }

    private TripleKey[] WriteSections(feg buffer, ElementBase[] records)
    {
        var groupedRecords = records.GroupBy(current => current);

        // The value 132 + 12 per record equals the 128 passed to awvk in WriteIndex, plus four
        // bytes for the count and three four-byte values for each record that WriteIndex writes.
        buffer.awvk(132 + records.Length * 12);
        List<TripleKey> updatedRecords = new();
        foreach (var group in groupedRecords)
        {
            // Each distinct record is written once. Every duplicate gets a TripleKey with its own
            // ihd() value and the shared FirstPart and SecondPart. Output follows group order, so
            // [A, B, A] yields A, A, B.
            buffer.awxh(group.Key, out TripleKey record);
            foreach (var sectionRecord in group)
            {
                updatedRecords.Add(new TripleKey(sectionRecord.ihd(), record.FirstPart(), record.SecondPart()));
            }
        }
        return updatedRecords.ToArray();
    }
}
