/*
 * Mutable container for a primary certificate source, a list of certificate sources, a title that
 * ComputeSize uses as a hash algorithm name, an arbitrary tag, lists of input and output
 * attributes, and a revision number. ComputeSize adds fixed byte counts, the lengths passed in and
 * sizes taken from these members to produce one total.
 */
using System;
using System.Collections.Generic;

internal sealed class RecordInfo
{
    private ICertificateSource primaryEntry;
    private object tag;
    private readonly IList<ICertificateSource> entries = new List<ICertificateSource>();
    private string title = StringPool.GetString(-1530273551);
    private readonly IList<CmsAttribute> inputs = new List<CmsAttribute>();
    private readonly IList<CmsAttribute> outputs = new List<CmsAttribute>();
    private int revision;

    public RecordInfo()
    {
    }

    public ICertificateSource GetPrimaryEntry()
    {
        return primaryEntry;
    }

    public void SetPrimaryEntry(ICertificateSource value)
    {
        primaryEntry = value;
    }

    public IList<ICertificateSource> GetEntries()
    {
        return entries;
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public object GetTag()
    {
        return tag;
    }

    public void SetTag(object value)
    {
        tag = value;
    }

    public IList<CmsAttribute> GetInputs()
    {
        return inputs;
    }

    public IList<CmsAttribute> GetOutputs()
    {
        return outputs;
    }

    /// <summary>
    /// Example: with quoted false, no entries, inputs or outputs, all lengths zero and a null tag,
    /// the sum is 53 + 35 + 4 + 25 + 5 + 13 + 13 = 148. With quoted true it is 124.
    /// </summary>
    public int ComputeSize(bool quoted, int prefixLength, int suffixLength, int nameLength, int valueLength, int contentLength)
    {
        int num = 4;
        num += 6;
        num += 9;
        num += 4;
        num += 14;
        num++;
        num += 15;
        num += (quoted ? 11 : 35);
        // Four bytes per entry plus four more, so two entries add 12.
        num += 4 * (1 + GetEntries().Count);
        num += prefixLength + suffixLength;
        num += 4;
        num += 20;
        num++;
        num += 5 + nameLength + valueLength;
        num += 13;
        // Inputs add 11, then 21 plus the length of its first value for each input, then 24, then
        // 15 plus the hash size for the title. Each input must have at least one value, and only
        // the first is counted.
        if (GetInputs().Count > 0)
        {
            num += 11;
            foreach (CmsAttribute input in GetInputs())
            {
                num += 21 + input.GetValues()[0].Length;
            }
            num += 24;
            num += 15 + HashAlgorithms.GetHashSize(GetTitle());
        }
        // The tag is compared by its ToString text. Exactly "application/pkcs7-mime" adds 65;
        // anything else, including a null tag, adds 13.
        num += ((GetTag()?.ToString() == "application/pkcs7-mime") ? 65 : 13);
        num += contentLength;
        // Outputs add 11 and then 21 plus the length of the first value for each output, with no
        // trailing fixed part as inputs have.
        if (GetOutputs().Count > 0)
        {
            num += 11;
            foreach (CmsAttribute output in GetOutputs())
            {
                num += 21 + output.GetValues()[0].Length;
            }
        }
        return num;
    }

    public int GetRevision()
    {
        return revision;
    }

    public void SetRevision(int value)
    {
        revision = value;
    }
}
