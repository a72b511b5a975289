/*
 * Stores five values given at construction and returns each one unchanged from its getter. The
 * fields are readonly and nothing checks them, so null references pass straight through.
 */
using System;

internal sealed class ValueRecord
{
    private readonly Certificate owner;

    private readonly CryptoHelpers kind;

    private readonly string label;

    private readonly object payload;

    private readonly DateTime timestamp;

    public ValueRecord(Certificate directory, CryptoHelpers structure, string displayName, object data, DateTime date)
    {
        owner = directory;
        kind = structure;
        label = displayName;
        payload = data;
        timestamp = date;
    }

    public Certificate GetOwner()
    {
        return owner;
    }

    public CryptoHelpers GetKind()
    {
        return kind;
    }

    public string GetLabel()
    {
        return label;
    }

    public object GetPayload()
    {
        return payload;
    }

    public DateTime GetTimestamp()
    {
        return timestamp;
    }
}
