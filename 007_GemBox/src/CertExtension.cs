using System.Security.Cryptography;

/// <summary>
/// Represents a structure that encapsulates an X.509 extension.
/// </summary>
internal readonly struct CertExtension
{
    /// <summary>
    /// The extension object identifier value.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly string ObjectId;

    /// <summary>
    /// The value indicating whether the extension is considered critical.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool isCritical;

    /// <summary>
    /// The extension encoded data.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] rawData;

    /// <summary>
    /// Initializes a new instance of the <see cref="CertExtension" /> struct.
    /// </summary>
    /// <param name="objectId">The extension object identifier value.</param>
    /// <param name="isCritical"><c>True</c> if the extension is considered critical; otherwise <c>false</c>.</param>
    /// <param name="rawData">The extension encoded data.</param>
    internal CertExtension(string objectId, bool isCritical, byte[] rawData)
    {
        this.ObjectId = objectId;
        this.isCritical = isCritical;
        this.rawData = rawData;
    }

    /// <summary>
    /// Gets the value indicating whether the extension is considered critical.
    /// </summary>
    /// <returns><c>true</c> if the extension is considered critical; otherwise <c>false</c>.</returns>
    public bool GetIsCritical()
    {
        return isCritical;
    }

    /// <summary>
    /// Gets the extension encoded data.
    /// </summary>
    /// <returns>The extension encoded data.</returns>
    public byte[] GetRawData()
    {
        // Returns the stored array itself, so a caller that changes it changes this extension.
        return rawData;
    }

    /// <summary>
    /// Gets the X.509 extension object identifier.
    /// </summary>
    /// <returns>The X.509 extension object identifier.</returns>
    public Oid GetOid()
    {
        // A default-valued struct has a null identifier, so this yields null instead of throwing.
        if (ObjectId == null)
        {
            return null;
        }

        // Uses the preset entry when one exists; otherwise builds an Oid whose friendly name is
        // the identifier itself.
        return PresetTable.presets.GetOidByValue(ObjectId) ?? new Oid(ObjectId, ObjectId);
    }
}
