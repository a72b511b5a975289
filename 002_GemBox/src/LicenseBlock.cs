/// <summary>
/// Wraps a block held either as raw bytes or as an already parsed header and section array, and
/// parses the header and sections from the bytes on first access. Cloning and ToBytes copy the raw
/// bytes when they exist and otherwise serialize the parsed parts. IsValid checks the header's size
/// and enumerated fields against the data length.
/// </summary>
internal sealed class LicenseBlock : CloneableBase2<LicenseBlock>
{
    private readonly byte[] data;
    private ElementBase[] sections;
    private LicenseHeader header;
    public LicenseBlock() : this((byte[])null) { }
    public LicenseBlock(byte[] data) { this.data = data; }
    internal LicenseBlock(LicenseHeader header, ElementBase[] sections)
    {
        this.header = header ?? throw new System.ArgumentNullException(ResourceStrings.ResolveString(1898409893));
        this.sections = sections ?? throw new System.ArgumentNullException(ResourceStrings.ResolveString(1898409944));
    }
    /// <summary>
    /// The clone gets its own byte copy through ToBytes and never shares the source's array; its
    /// header and sections are parsed again when first needed.
    /// </summary>
    private LicenseBlock(LicenseBlock other) { Guard2.RequireNotNull(other, ResourceStrings.ResolveString(1898411696)); data = other.ToBytes(); }
    public LicenseHeader GetHeader() { EnsureHeader(); return header; }
    /// <summary>
    /// Replaces only the parsed header; ToBytes still returns the original bytes when there are
    /// any.
    /// </summary>
    public void SetHeader(LicenseHeader value) { header = value; }
    public ElementBase[] GetSections() { EnsureSections(); return sections; }
    public LicenseBlock Clone() => new LicenseBlock(this);
    /// <summary>
    /// Hashes the data with MD5 after zeroing 4 bytes at 44, 4 at 64 and 16 at 84; the caller's
    /// array is changed during the call and restored in the finally block, even if hashing throws,
    /// so another reader would briefly see zeros.
    /// </summary>
    public static BlockHash ComputeMaskedHash(byte[] data)
    {
        Guard2.RequireNotNull(data, ResourceStrings.ResolveString(1898439247));
        Guard2.RequireTrue(data.Length >= 128, ResourceStrings.ResolveString(1898439247), ResourceStrings.ResolveString(1898409939));
        var saved = new byte[24];
        System.Buffer.BlockCopy(data, 44, saved, 0, 4);
        System.Buffer.BlockCopy(data, 64, saved, 4, 4);
        System.Buffer.BlockCopy(data, 84, saved, 8, 16);
        using (var md5 = System.Security.Cryptography.MD5.Create())
        {
            try
            {
                System.Array.Clear(data, 44, 4);
                System.Array.Clear(data, 64, 4);
                System.Array.Clear(data, 84, 16);
                var reader = new HashReader(md5.ComputeHash(data));
                return reader.ReadHash();
            }
            finally
            {
                System.Buffer.BlockCopy(saved, 0, data, 44, 4);
                System.Buffer.BlockCopy(saved, 4, data, 64, 4);
                System.Buffer.BlockCopy(saved, 8, data, 84, 16);
            }
        }
    }
    /// <summary>
    /// Without raw bytes only the header checks apply; with bytes, the array must be at least 128
    /// long and no shorter than the header size, which must lie from 128 up to but not including
    /// 50,000,000.
    /// </summary>
    public bool IsValid() => (data == null || (data.Length >= 128 && data.Length >= GetHeader().GetSize()))
        && System.Enum.IsDefined(typeof(SpaceSignature), GetHeader().GetDataSpace()) && System.Enum.IsDefined(typeof(SpaceSignature), GetHeader().GetConnectionSpace()) && System.Enum.IsDefined(typeof(RenderingIntent), GetHeader().GetRenderingIntent())
        && GetHeader().GetSize() >= 128 && GetHeader().GetSize() < 50000000;
    public byte[] ToBytes()
    {
        if (data != null)
        {
            var copy = new byte[data.Length];
            System.Buffer.BlockCopy(data, 0, copy, 0, copy.Length);
            return copy;
        }
        else
        {
            var serializer = new FontTableSerializer();
            return serializer.Serialize(this);
        }
    }
    private void EnsureHeader()
    {
        if (header != null)
        {
            return;
        }
        // A block without bytes gets a default header rather than null.
        if (data == null)
        {
            header = new LicenseHeader();
        }
        else
        {
            var parser = new IccProfileParser();
            header = parser.ReadHeader(data);
        }
    }
    private void EnsureSections()
    {
        if (sections != null)
        {
            return;
        }
        // Without bytes the sections default to an empty array, never null.
        if (data == null)
        {
            sections = System.Array.Empty<ElementBase>();
        }
        else
        {
            var parser = new IccProfileParser();
            sections = parser.ReadTags(data);
        }
    }
}
