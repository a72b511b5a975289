/*
 * Holds a tag, kind, name, optional payload and creation time, all set once in the constructor in
 * readonly fields and exposed through getters.
 */
using System;

internal sealed class ResourceRecord
{
    private readonly ICryptoProvider tag;
    private readonly CryptoProvider kind;
    private readonly string name;
    private readonly object? payload;
    private readonly DateTime createdAt;

    public ResourceRecord(ICryptoProvider tag, CryptoProvider kind, string name, object? payload, DateTime createdAt)
    {
        this.tag = tag;
        this.kind = kind;
        this.name = name;
        this.payload = payload;
        this.createdAt = createdAt;
    }

    public ICryptoProvider GetTag() => tag;

    public CryptoProvider GetKind() => kind;

    public string GetName() => name;

    /// <summary>
    /// May return null, since the constructor accepts a null payload.
    /// </summary>
    public object? GetPayload() => payload;

    public DateTime GetCreatedAt() => createdAt;
}
