/*
 * This code gathers several independent helpers. TypeRegistry keeps a set of Element7 items and
 * adds to it from paths or streams through IRegistrar.Register. It answers lookups by comparing
 * each item's culture-resolved full name with a culture-specific comparer, and returns
 * RegistryEntry values that point back to the registry. SignatureAlgorithmFactory turns a
 * certificate or key plus a digest name into a BouncyCastle AlgorithmIdentifier, adding RSASSA-PSS
 * parameters for one signature algorithm, and maps identifiers back to names. Each
 * ColorFunctionBase subclass pairs a Parse step, which validates operands with OperatorFactory,
 * with an Emit step that forwards the first operand, or nothing, to an OperandSink; the rest are a
 * two-byte header check, Matrix3x2 builders, a WMF record writer, an offset table reader and a
 * saturation matrix effect.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using External.Wmf;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;

/// <summary>
/// Registry of Element7 items keyed by the full name each item's variant resolves for a culture.
/// Overloads without a culture use CultureInfo.InvariantCulture. Register, TryFind, FindAll,
/// FindKeys and GetElementEnumerator are explicit interface members, so callers reach them only
/// through those interfaces.
/// </summary>
internal sealed class TypeRegistry : IRegistry, IResolver, IRegistrar, IEntryLookup
{
    /// <summary>
    /// Names given at construction or through AddNames. The registry uses them only to build the
    /// MissingEntryException when RequireEntry finds nothing; because this is a set, a repeated
    /// name is kept once.
    /// </summary>
    private readonly HashSet<string> knownNames;

    /// <summary>
    /// All registered elements. Register and FindAll lock on this set, while CreateEntries,
    /// TryCreateEntry and GetElementEnumerator read it without the lock.
    /// </summary>
    private readonly HashSet<Element7> elements;

    /// <summary>
    /// Starts with no known names and no elements.
    /// </summary>
    public TypeRegistry()
        : this(Array.Empty<string>())
    {
    }

    internal TypeRegistry(IReadOnlyCollection<string> names)
    {
        // A null names collection throws before either set is created.
        Guard.NotNull(names, StringTable.GetString(-1060723789));
        knownNames = new HashSet<string>();
        elements = new HashSet<Element7>();
        foreach (string item in names)
        {
            knownNames.Add(item);
        }
    }

    [SpecialName]
    public IEnumerable<RegistryEntry> Entries()
    {
        return CreateEntries(CultureInfo.InvariantCulture);
    }

    public RegistryEntry Resolve(string path)
    {
        FontVariant variant;
        return Resolve(path, out variant);
    }

    public RegistryEntry Resolve(string path, out FontVariant variant)
    {
        return Load(path, CultureInfo.InvariantCulture, out variant);
    }

    public RegistryEntry Resolve(Stream stream)
    {
        FontVariant variant;
        return Resolve(stream, out variant);
    }

    public RegistryEntry Resolve(Stream stream, out FontVariant variant)
    {
        return Load(stream, CultureInfo.InvariantCulture, out variant);
    }

    public IEnumerable<RegistryEntry> ResolveAll(string path)
    {
        IEnumerable<FontVariant> variants;
        return ResolveAll(path, out variants);
    }

    public IEnumerable<RegistryEntry> ResolveAll(string path, out IEnumerable<FontVariant> variants)
    {
        return LoadCollection(path, CultureInfo.InvariantCulture, out variants);
    }

    public IEnumerable<RegistryEntry> ResolveAll(Stream stream)
    {
        IEnumerable<FontVariant> variants;
        return ResolveAll(stream, out variants);
    }

    public IEnumerable<RegistryEntry> ResolveAll(Stream stream, out IEnumerable<FontVariant> variants)
    {
        return LoadCollection(stream, CultureInfo.InvariantCulture, out variants);
    }

    public RegistryEntry Require(string name)
    {
        return RequireEntry(name, CultureInfo.InvariantCulture);
    }

    public bool TryResolve(string name, out RegistryEntry entry)
    {
        return TryCreateEntry(name, CultureInfo.InvariantCulture, out entry);
    }

    public RegistryEntry Resolve(string path, CultureInfo culture)
    {
        FontVariant variant;
        return Load(path, culture, out variant);
    }

    public RegistryEntry Resolve(string path, CultureInfo culture, out FontVariant variant)
    {
        return Load(path, culture, out variant);
    }

    public RegistryEntry Resolve(Stream stream, CultureInfo culture)
    {
        FontVariant variant;
        return Load(stream, culture, out variant);
    }

    public RegistryEntry Resolve(Stream stream, CultureInfo culture, out FontVariant variant)
    {
        return Load(stream, culture, out variant);
    }

    public IEnumerable<RegistryEntry> ResolveAll(string path, CultureInfo culture)
    {
        IEnumerable<FontVariant> variants;
        return ResolveAll(path, culture, out variants);
    }

    public IEnumerable<RegistryEntry> ResolveAll(string path, CultureInfo culture, out IEnumerable<FontVariant> variants)
    {
        return LoadCollection(path, culture, out variants);
    }

    public IEnumerable<RegistryEntry> ResolveAll(Stream stream, CultureInfo culture)
    {
        IEnumerable<FontVariant> variants;
        return ResolveAll(stream, culture, out variants);
    }

    public IEnumerable<RegistryEntry> ResolveAll(Stream stream, CultureInfo culture, out IEnumerable<FontVariant> variants)
    {
        return LoadCollection(stream, culture, out variants);
    }

    public IEnumerable<RegistryEntry> EnumerateEntries(CultureInfo culture)
    {
        return CreateEntries(culture);
    }

    public RegistryEntry Require(string name, CultureInfo culture)
    {
        return RequireEntry(name, culture);
    }

    public bool TryResolve(string name, CultureInfo culture, out RegistryEntry entry)
    {
        return TryCreateEntry(name, culture, out entry);
    }

    RegistryEntry IRegistrar.Register(Element7 element, CultureInfo culture)
    {
        ((IRegistrar)this).Register(element);
        // The element is registered first, so it can be found before the entry naming it is
        // returned. The entry carries the element's full name as resolved for culture, together
        // with this registry and culture.
        return new RegistryEntry(element.GetVariant().ResolveFullName(culture), this, culture);
    }

    void IRegistrar.Register(Element7 element)
    {
        Guard.NotNull(element, StringTable.GetString(-1060723813));
        // Elements without a variant are refused, because every lookup and name resolution calls
        // GetVariant() on stored elements.
        if (element.GetVariant() == null)
        {
            throw new ArgumentException(StringTable.GetString(-1060723735), StringTable.GetString(-1060723748));
        }
        // Registration locks the element set so that concurrent registrations do not corrupt the
        // HashSet. FindAll takes the same lock; other reads of the set do not.
        lock (elements)
        {
            // An element equal to one already present leaves the set unchanged, since HashSet.Add
            // then returns false.
            elements.Add(element);
        }
    }

    bool IEntryLookup.TryFind(string name, CultureInfo culture, RegistryKey2 key, [NotNullWhen(true)] out Element7 element)
    {
        // Picks the first same-named element whose style equals key; when none matches, element is
        // null and false is returned. Among several matches the order is the HashSet's enumeration
        // order, so this code does not fix which one wins.
        element = ((IEntryLookup)this).FindAll(name, culture).FirstOrDefault((Element7 item) => item.GetVariant().GetStyle() == key);
        return element != null;
    }

    IEnumerable<Element7> IEntryLookup.FindAll(string name, CultureInfo culture)
    {
        Guard.NotNull(name, StringTable.GetString(-1060723753));
        StringComparer comparer = CultureComparers.GetComparer(culture);
        lock (elements)
        {
            // ToArray runs inside the lock, so the caller gets a snapshot that later registrations
            // cannot change while it is being enumerated.
            return (from item in elements
                    where comparer.Equals(item.GetVariant().ResolveFullName(culture), name)
                    select item).ToArray();
        }
    }

    IEnumerable<RegistryKey2> IEntryLookup.FindKeys(string name, CultureInfo culture)
    {
        // Returns one style per matching element, in FindAll's order. Duplicates are kept when
        // several elements share a style.
        return ((IEntryLookup)this).FindAll(name, culture).Select((Element7 item) => item.GetVariant().GetStyle()).ToArray();
    }

    IEnumerator<Element7> IEntryLookup.GetElementEnumerator()
    {
        // Returns the live set's enumerator without locking. If Register runs during enumeration,
        // the next MoveNext throws InvalidOperationException.
        return elements.GetEnumerator();
    }

    /// <summary>
    /// Adds to the names later reported by MissingEntryException; names already present are
    /// ignored.
    /// </summary>
    internal void AddNames(IEnumerable<string> names)
    {
        foreach (string item in names)
        {
            knownNames.Add(item);
        }
    }

    private RegistryEntry Load(string path, CultureInfo culture, out FontVariant variant)
    {
        // The variant is read before registration so the caller receives it through the out
        // parameter along with the entry.
        StringSource source = new StringSource(path);
        variant = source.GetVariant();
        return ((IRegistrar)this).Register(source, culture);
    }

    private RegistryEntry Load(Stream stream, CultureInfo culture, out FontVariant variant)
    {
        // Same order as the path overload: the variant is taken from the parsed source, then the
        // source is registered.
        StreamSource3 source = StreamSource3.FromStream(stream);
        variant = source.GetVariant();
        return ((IRegistrar)this).Register(source, culture);
    }

    private IEnumerable<RegistryEntry> LoadCollection(string path, CultureInfo culture, out IEnumerable<FontVariant> variants)
    {
        // Every source read from path is registered in order. found keeps one variant per source
        // at the same index, whereas entries is a set.
        StringSource[] sources = StringSource.ReadAll(path);
        FontVariant[] found = new FontVariant[sources.Length];
        HashSet<RegistryEntry> entries = new HashSet<RegistryEntry>();
        for (int i = 0; i < sources.Length; i++)
        {
            found[i] = sources[i].GetVariant();
            RegistryEntry item = ((IRegistrar)this).Register(sources[i], culture);
            entries.Add(item);
        }
        variants = found;
        return entries;
    }

    private IEnumerable<RegistryEntry> LoadCollection(Stream stream, CultureInfo culture, out IEnumerable<FontVariant> variants)
    {
        // Header offsets are relative to where the stream stood on entry, not to its start. With a
        // position of 100 and an offset of 12, that source is read from 112, so the stream must
        // support reading and setting Position.
        long position = stream.Position;
        HeaderIndex index = HeaderIndex.Read(new BinaryStreamReader(stream, true));
        // The count is cast to int only to size the list; the loop still runs over the full count.
        List<FontVariant> list = new List<FontVariant>((int)index.GetCount());
        HashSet<RegistryEntry> entries = new HashSet<RegistryEntry>();
        for (int i = 0; i < index.GetCount(); i++)
        {
            // Each source is read after a seek, so sources can lie anywhere in the stream and in
            // any order relative to the index.
            stream.Position = position + index.GetOffsets()[i];
            StreamSource3 source = StreamSource3.FromStream(stream);
            entries.Add(((IRegistrar)this).Register(source, culture));
            FontVariant item = source.GetVariant();
            list.Add(item);
        }
        variants = list;
        return entries;
    }

    private IEnumerable<RegistryEntry> CreateEntries(CultureInfo culture)
    {
        // A name is computed for each element, and Distinct removes repeats using default string
        // equality, not the culture comparer. The result is materialised, so the returned array
        // does not follow later registrations.
        return elements.Select((Element7 item) => item.GetVariant().ResolveFullName(culture)).Distinct().Select((string name) => new RegistryEntry(name, this, culture))
            .ToArray();
    }

    private bool TryCreateEntry(string name, CultureInfo culture, out RegistryEntry entry)
    {
        Guard.NotNull(name, StringTable.GetString(-1060723753));
        StringComparer comparer = CultureComparers.GetComparer(culture);
        // Unlike FindAll, this scan takes no lock. The entry is built from the stored full name
        // rather than from name, so a match the culture's comparer accepts despite different
        // spelling returns the registered spelling.
        string text = (from item in elements
                       select item.GetVariant().ResolveFullName(culture)).FirstOrDefault((string fullName) => comparer.Equals(name, fullName));
        if (text != null)
        {
            entry = new RegistryEntry(text, this, culture);
            return true;
        }
        // On a miss, entry is the default RegistryEntry value and false is returned.
        entry = default(RegistryEntry);
        return false;
    }

    private RegistryEntry RequireEntry(string name, CultureInfo culture)
    {
        RegistryEntry entry;
        if (TryCreateEntry(name, culture, out entry))
        {
            return entry;
        }
        // The exception receives the known names along with the missing name.
        throw new MissingEntryException(name, knownNames);
    }
}
/// <summary>
/// Builds and reads X.509 AlgorithmIdentifier values for signatures using BouncyCastle ASN.1 types.
/// </summary>
internal static class SignatureAlgorithmFactory
{
    public static AlgorithmIdentifier CreateSignatureAlgorithm(CertificateContext context, AsymmetricKeyParameter key, string digestName, object options)
    {
        // The key algorithm comes from the certificate's SubjectPublicKeyInfo when the certificate
        // value is present; otherwise it is inferred from the key's parameter type. A key of any
        // other type yields null here, and BuildAlgorithmIdentifier then returns null.
        string keyAlgorithm = context.Certificate.Value?.CertificateStructure.SubjectPublicKeyInfo.GetAlgorithm().Algorithm.Id ?? GetKeyAlgorithm(key);
        // The digest name is mapped through DigestAlgorithm2.Map before LabelResolver combines it
        // with the key algorithm and options into a signature algorithm string.
        string signatureAlgorithm = LabelResolver.Resolve(keyAlgorithm, DigestAlgorithm2.Map.GetValue(digestName), options);
        return BuildAlgorithmIdentifier(keyAlgorithm, digestName, signatureAlgorithm);
    }

    private static string GetKeyAlgorithm(AsymmetricKeyParameter key)
    {
        // The checks run in the order RSA, DSA public, EC public. Only public DSA and EC parameter
        // types match, while RsaKeyParameters also matches BouncyCastle's private RSA key types,
        // which derive from it.
        if (key is RsaKeyParameters)
        {
            return StringTable.GetString(-1060891403);
        }
        if (key is DsaPublicKeyParameters)
        {
            return StringTable.GetString(-1060891438);
        }
        if (key is ECPublicKeyParameters)
        {
            return StringTable.GetString(-1060891636);
        }
        return null;
    }

    public static AlgorithmIdentifier BuildAlgorithmIdentifier(string keyAlgorithm, string digestName, string signatureAlgorithm)
    {
        // There are three outcomes. The DSA or EC key strings give an identifier with no
        // parameters; the RSA string gives either PSS parameters or an explicit ASN.1 NULL; any
        // other key algorithm, including null, falls through to return null.
        if (!(keyAlgorithm == StringTable.GetString(-1060891438)) && !(keyAlgorithm == StringTable.GetString(-1060891636)))
        {
            if (keyAlgorithm == StringTable.GetString(-1060891403))
            {
                // Only this one signature algorithm gets PSS parameters, built from the same
                // digest mapping and from the salt length DigestAlgorithm2 assigns to digestName.
                if (signatureAlgorithm == StringTable.GetString(-1060770691))
                {
                    return new AlgorithmIdentifier(new DerObjectIdentifier(signatureAlgorithm), CreatePssParameters(DigestAlgorithm2.Map.GetValue(digestName), DigestAlgorithm2.GetSaltLength(digestName)));
                }
                return new AlgorithmIdentifier(new DerObjectIdentifier(signatureAlgorithm), DerNull.Instance);
            }
        }
        else
        {
            return new AlgorithmIdentifier(new DerObjectIdentifier(signatureAlgorithm));
        }
        return null;
    }

    private static RsassaPssParameters CreatePssParameters(string digestOid, int saltLength)
    {
        // The digest appears twice, once as the hash and once inside MGF1, each with NULL
        // parameters, followed by the salt length and a trailer field of 1.
        return new RsassaPssParameters(new AlgorithmIdentifier(new DerObjectIdentifier(digestOid), DerNull.Instance), new AlgorithmIdentifier(PkcsObjectIdentifiers.IdMgf1, new AlgorithmIdentifier(new DerObjectIdentifier(digestOid), DerNull.Instance)), new DerInteger(saltLength), new DerInteger(1));
    }

    public static string GetSignatureName(AlgorithmIdentifier algorithm)
    {
        // For the PSS identifier, the name is built from the hash inside its parameters, mapped
        // back through DigestAlgorithm2.Map, plus a fixed suffix. The cast requires Parameters to
        // be an RsassaPssParameters instance.
        if (algorithm.Algorithm.Id == StringTable.GetString(-1060770691))
        {
            return DigestAlgorithm2.Map.GetKey(((RsassaPssParameters)algorithm.Parameters).HashAlgorithm.Algorithm.Id) + StringTable.GetString(-1060770751);
        }
        // Other identifiers are looked up in reverse in LabelResolver.Table. When the resulting
        // name ends with a given suffix, everything from the last occurrence of a marker onward is
        // replaced with another string.
        string text = LabelResolver.Table.GetKey(algorithm.Algorithm.Id);
        if (text.EndsWith(StringTable.GetString(-1060770386), StringComparison.Ordinal))
        {
            text = text.Substring(0, text.LastIndexOf(StringTable.GetString(-1060770370), StringComparison.Ordinal)) + StringTable.GetString(-1060770383);
        }
        return text;
    }

    /// <summary>
    /// Extension that exposes the algorithm of a SubjectPublicKeyInfo as a method call, as
    /// CreateSignatureAlgorithm uses it.
    /// </summary>
    public static AlgorithmIdentifier GetAlgorithm(this SubjectPublicKeyInfo info)
    {
        return info.Algorithm;
    }

    public static Asn1Sequence ToSequence(this Asn1TaggedObject tagged)
    {
        // Unwraps the tagged object's base object; the cast throws InvalidCastException when that
        // object is not a sequence.
        return (Asn1Sequence)tagged.GetBaseObject().ToAsn1Object();
    }
}
/// <summary>
/// Content operator that sets the line cap from a single integer operand.
/// </summary>
internal sealed class GraphicsStateOperator2 : ColorFunctionBase
{
    [SpecialName]
    public ColorSpace5 Kind()
    {
        return ColorSpace5.J;
    }

    [SpecialName]
    public GraphicsState Category()
    {
        return GraphicsState.GeneralGraphicsState;
    }

    [SpecialName]
    public int Code()
    {
        return 135;
    }

    public void Emit(ContentOperandList operands, OperandSink sink)
    {
        // Emit reads operand 0 as a PdfInteger, and the cast throws InvalidCastException for any
        // other operand type. Parse checks the operands with ValidateInteger.
        sink.SetLineCap(((PdfInteger)operands[0]).GetValue());
    }

    public ErrorInfo Parse(ContentOperandList operands)
    {
        return OperatorFactory.ValidateInteger(this, operands);
    }
}
/// <summary>
/// Recognises a header from the first two bytes of a buffer. On a match it returns the shared
/// EmptyDocumentFormat instance; otherwise it returns null.
/// </summary>
internal sealed class PnmFormatDetector : IBufferParser
{
    [SpecialName]
    public int Length()
    {
        // Two bytes are all the check reads; IsPnm rejects shorter buffers itself.
        return 2;
    }

    public IDocumentNode ParseRecord(ReadOnlySpan<byte> buffer)
    {
        if (!IsPnm(buffer))
        {
            return null;
        }
        return EmptyDocumentFormat.GetInstance();
    }

    private bool IsPnm(ReadOnlySpan<byte> buffer)
    {
        // The length test uses an unsigned compare and requires at least two bytes before the
        // first byte is checked against 80.
        if (1u < (uint)buffer.Length && buffer[0] == 80)
        {
            // Subtracting 49 and comparing as uint accepts 49 through 54 in one test. 49 gives 0
            // and 54 gives 5; 48 gives -1, which as uint is 4294967295 and fails, and 55 gives 6
            // and fails.
            return (uint)(buffer[1] - 48 - 1) < 6u;
        }
        return false;
    }
}
/// <summary>
/// Wraps System.Numerics Matrix3x2 factories, converting Metrics and Size2 to Vector2 and degrees
/// to radians through AngleConverter.
/// </summary>
internal static class MatrixFactory
{
    public static Matrix3x2 Translate(Metrics offset)
    {
        return Matrix3x2.CreateTranslation((Vector2)offset);
    }

    /// <summary>
    /// The About variants pass center to the System.Numerics overloads, which transform around that
    /// point instead of the origin. Scaling by 2 about (10, 10) leaves (10, 10) fixed and moves
    /// (11, 10) to (12, 10).
    /// </summary>
    public static Matrix3x2 ScaleAbout(float scaleX, float scaleY, Metrics center)
    {
        return Matrix3x2.CreateScale(scaleX, scaleY, (Vector2)center);
    }

    public static Matrix3x2 Scale(Size2 scale)
    {
        return Matrix3x2.CreateScale((Vector2)scale);
    }

    public static Matrix3x2 ScaleAbout(Size2 scale, Metrics center)
    {
        return Matrix3x2.CreateScale((Vector2)scale, (Vector2)center);
    }

    public static Matrix3x2 ScaleAbout(float scale, Metrics center)
    {
        return Matrix3x2.CreateScale(scale, (Vector2)center);
    }

    /// <summary>
    /// Angles here are in degrees, unlike SkewRadiansAbout and RotateRadiansAbout, which pass
    /// radians through unchanged.
    /// </summary>
    public static Matrix3x2 SkewDegrees(float angleX, float angleY)
    {
        return Matrix3x2.CreateSkew(AngleConverter.ToRadians(angleX), AngleConverter.ToRadians(angleY));
    }

    public static Matrix3x2 SkewRadiansAbout(float radiansX, float radiansY, Metrics center)
    {
        return Matrix3x2.CreateSkew(radiansX, radiansY, (Vector2)center);
    }

    public static Matrix3x2 SkewDegreesAbout(float angleX, float angleY, Metrics center)
    {
        return Matrix3x2.CreateSkew(AngleConverter.ToRadians(angleX), AngleConverter.ToRadians(angleY), (Vector2)center);
    }

    public static Matrix3x2 RotateDegrees(float angle)
    {
        return Matrix3x2.CreateRotation(AngleConverter.ToRadians(angle));
    }

    public static Matrix3x2 RotateRadiansAbout(float radians, Metrics center)
    {
        return Matrix3x2.CreateRotation(radians, (Vector2)center);
    }

    public static Matrix3x2 RotateDegreesAbout(float angle, Metrics center)
    {
        return Matrix3x2.CreateRotation(AngleConverter.ToRadians(angle), (Vector2)center);
    }
}
/// <summary>
/// Sets a gray fill from one number operand. Parse validates the operand with ValueKind.Number, and
/// Emit casts operand 0 to NumericValue, so any other type throws InvalidCastException.
/// </summary>
internal sealed class ColorOperator : ColorFunctionBase
{
    [SpecialName]
    public ColorSpace5 Kind()
    {
        return ColorSpace5.g;
    }

    [SpecialName]
    public GraphicsState Category()
    {
        return GraphicsState.Color;
    }

    [SpecialName]
    public int Code()
    {
        return 180;
    }

    public void Emit(ContentOperandList operands, OperandSink sink)
    {
        sink.SetGrayFill(((NumericValue)operands[0]).GetDouble());
    }

    public ErrorInfo Parse(ContentOperandList operands)
    {
        return OperatorFactory.Validate(this, operands, ValueKind.Number);
    }
}
/// <summary>
/// Takes no operands: Emit only ends marked content, and Parse validates with no expected kinds.
/// </summary>
internal sealed class MarkedContentOperator : ColorFunctionBase
{
    [SpecialName]
    public ColorSpace5 Kind()
    {
        return ColorSpace5.EMC;
    }

    [SpecialName]
    public GraphicsState Category()
    {
        return GraphicsState.MarkedContent;
    }

    [SpecialName]
    public int Code()
    {
        return 561;
    }

    public void Emit(ContentOperandList operands, OperandSink sink)
    {
        sink.EndMarkedContent();
    }

    public ErrorInfo Parse(ContentOperandList operands)
    {
        return OperatorFactory.Validate(this, operands);
    }
}
/// <summary>
/// Sets text leading from one number operand, which is read as a double.
/// </summary>
internal sealed class TextStateOperator : ColorFunctionBase
{
    [SpecialName]
    public ColorSpace5 Kind()
    {
        return ColorSpace5.TL;
    }

    [SpecialName]
    public GraphicsState Category()
    {
        return GraphicsState.TextState;
    }

    [SpecialName]
    public int Code()
    {
        return 252;
    }

    public void Emit(ContentOperandList operands, OperandSink sink)
    {
        sink.SetLeading(((NumericValue)operands[0]).GetDouble());
    }

    public ErrorInfo Parse(ContentOperandList operands)
    {
        return OperatorFactory.Validate(this, operands, ValueKind.Number);
    }
}
/// <summary>
/// WMF record whose attribute carries its record type and a size of 8.
/// </summary>
[WmfRecord(Type = WmfRecordType.META_EXTFLOODFILL, Size = 8u)]
internal sealed class ExtFloodFillRecord : WmfRecordBase
{
    /// <summary>
    /// Written first, as a 16-bit value cast from FloodFillMode.
    /// </summary>
    private FloodFillMode color;

    private RgbColor2 point;

    private short flags;

    private short reserved;

    public ExtFloodFillRecord()
    {
        // Starts with a new RgbColor2, so Write has a value to serialize even if SetPoint is never
        // called.
        SetPoint(new RgbColor2());
    }

    public FloodFillMode GetColor()
    {
        return color;
    }

    public void SetColor(FloodFillMode value)
    {
        color = value;
    }

    public RgbColor2 GetPoint()
    {
        return point;
    }

    public void SetPoint(RgbColor2 value)
    {
        point = value;
    }

    public short GetFlags()
    {
        return flags;
    }

    public void SetFlags(short value)
    {
        flags = value;
    }

    public short GetReserved()
    {
        return reserved;
    }

    public void SetReserved(short value)
    {
        reserved = value;
    }

    public override void Write(BinaryWriter writer)
    {
        // This order is the binary layout: the base header, then color as ushort, point, flags and
        // reserved. Reordering these calls changes the bytes written.
        base.Write(writer);
        writer.Write((ushort)GetColor());
        BinaryWriterExtensions.WriteSerializable(writer, GetPoint());
        writer.Write(GetFlags());
        writer.Write(GetReserved());
    }

    protected override void DescribeTo(StringBuilder builder)
    {
        base.DescribeTo(builder);
        // Writes one labelled line per field, in the same order as Write.
        builder.AppendLine(StringTable.GetString(-1060895225) + GetColor().ToString());
        builder.AppendLine(StringTable.GetString(-1060895580) + GetPoint().ToDetailString());
        builder.AppendLine(StringTable.GetString(-1060895212) + GetFlags().ToString());
        builder.AppendLine(StringTable.GetString(-1060895122) + GetReserved().ToString());
    }
}
/// <summary>
/// Holds a table of offsets widened to uint, whatever width they were stored in.
/// </summary>
internal sealed class OffsetTable2 : ProtectedBase
{
    private readonly uint[] offsets;

    public OffsetTable2(uint[] offsets)
    {
        this.offsets = offsets;
    }

    public uint[] GetOffsets()
    {
        return offsets;
    }

    public static OffsetTable2 ReadOffsets(BinaryStreamReader reader, int count, OffsetSizes.OffsetKind size)
    {
        // The table holds one more value than count.
        int num = count + 1;
        if (size == OffsetSizes.OffsetKind.Offset16)
        {
            // The ushort buffer is pooled, and the finally block releases it even if reading
            // throws. Values are copied to a new array before release, so the result shares no
            // pooled memory.
            PooledBuffer2<ushort> buffer = new PooledBuffer2<ushort>(num);
            try
            {
                Span<ushort> span = buffer.GetSpan();
                reader.ReadUInt16s(span);
                uint[] array = new uint[num];
                for (int i = 0; i < num; i++)
                {
                    // Sixteen-bit entries are multiplied by 2: a stored 10 becomes 20, and the
                    // largest value, 65535, becomes 131070, which still fits in a uint.
                    array[i] = span[i] * 2u;
                }
                return new OffsetTable2(array);
            }
            finally
            {
                buffer.Release();
            }
        }
        if (size == OffsetSizes.OffsetKind.Offset32)
        {
            // Thirty-two-bit entries are used as read, without scaling.
            return new OffsetTable2(reader.ReadUInt32s(num));
        }
        // Any other offset kind throws a ParseFailure.
        throw new ParseFailure(StringTable.GetString(-1060727803), StringTable.GetString(-1060724903));
    }
}
/// <summary>
/// Matrix effect whose matrix comes from ColorMatrices.CreateSaturate(angle); the same value is
/// kept so GetAngle can return it.
/// </summary>
internal sealed class AngleNode : MatrixEffect
{
    private readonly float angle;

    public AngleNode(float angle)
        : base(ColorMatrices.CreateSaturate(angle))
    {
        this.angle = angle;
    }

    public float GetAngle()
    {
        return angle;
    }
}
