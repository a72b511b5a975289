/// <summary>
/// Holds three bounded byte values and an on/off flag. Each setter checks its value with
/// Guard2.RequireInRange before storing it: major 0–0xBD, minor 0–0x3F, revision 0–2. The copy
/// constructor also goes through these setters, so every copy passes the same checks.
/// </summary>
internal sealed class CertificateLimits : CloneableBase
{
    private byte major;
    private byte minor;
    private byte revision;
    private bool enabled;

    public CertificateLimits() : base() { }

    public CertificateLimits(CertificateLimits cloneFrom) : this()
    {
        SetMajor(cloneFrom.Major());
        SetRevision(cloneFrom.Revision());
        SetMinor(cloneFrom.Minor());
        SetEnabled(cloneFrom.Enabled());
    }

    public byte Major() => major;
    public void SetMajor(byte next)
    {
        Guard2.RequireInRange(next, (byte)0, (byte)0xBD, ResourceStrings.ResolveString(1898398182));
        major = next;
    }

    public byte Minor() => minor;
    public void SetMinor(byte next)
    {
        Guard2.RequireInRange(next, (byte)0, (byte)0x3F, ResourceStrings.ResolveString(1898399258));
        minor = next;
    }

    public bool Enabled() => enabled;
    public void SetEnabled(bool next) => enabled = next;

    public byte Revision() => revision;
    public void SetRevision(byte next)
    {
        Guard2.RequireInRange(next, (byte)0, (byte)0x02, ResourceStrings.ResolveString(1898399243));
        revision = next;
    }

    /// <summary>
    /// Returns a separate instance carrying the same four values.
    /// </summary>
    public CloneableBase Clone() => new CertificateLimits(this);
}
