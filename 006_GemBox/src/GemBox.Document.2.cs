using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using GemBox.Document;

internal static class CertificateKeyExtensions
{
    /// <summary>
    /// Holds the sign and verify callbacks; the static delegate fields let one delegate instance be
    /// created once and then reused.
    /// </summary>
    [Serializable]
    private sealed class SignatureInvoker
    {
        public static readonly SignatureInvoker Instance = new();

        public static Func<AsymmetricAlgorithm, ValueTuple<byte[], string, object>, byte[]> SignFunc;

        public static Func<AsymmetricAlgorithm, ValueTuple<byte[], byte[], string, object>, bool> VerifyFunc;

        /// <summary>
        /// The request holds the hash, the hash algorithm name and an RSA padding option. The name
        /// and padding are used only for RSA, because DSA and ECDsa sign the raw hash.
        /// </summary>
        internal byte[] Sign(AsymmetricAlgorithm algorithm, ValueTuple<byte[], string, object> request)
        {
            switch (algorithm)
            {
                case RSA rsa:
                {
                    // The padding may be an RSASignaturePadding or a value whose text matches one
                    // resource string, which selects PSS; anything else, null included, selects
                    // PKCS#1.
                    return rsa.SignHash(request.Item1, new HashAlgorithmName(request.Item2), request.Item3 as RSASignaturePadding ?? ((request.Item3?.ToString() == ResourceStrings.GetString(-1865305558)) ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1));
                }
                case DSA dsa:
                {
                    return dsa.CreateSignature(request.Item1);
                }
                case ECDsa ecdsa:
                {
                    return ecdsa.SignHash(request.Item1);
                }
                default:
                {
                    // An algorithm this method cannot handle, or a null one, yields null rather
                    // than an exception.
                    return null;
                }
            }
        }

        /// <summary>
        /// The request holds the hash, the signature, the hash algorithm name and the padding;
        /// padding is resolved the same way as in Sign.
        /// </summary>
        internal bool Verify(AsymmetricAlgorithm algorithm, ValueTuple<byte[], byte[], string, object> request)
        {
            switch (algorithm)
            {
                case RSA rsa:
                {
                    return rsa.VerifyHash(request.Item1, request.Item2, new HashAlgorithmName(request.Item3), request.Item4 as RSASignaturePadding ?? ((request.Item4?.ToString() == ResourceStrings.GetString(-1865305558)) ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1));
                }
                case DSA dsa:
                {
                    return dsa.VerifySignature(request.Item1, request.Item2);
                }
                case ECDsa ecdsa:
                {
                    return ecdsa.VerifyHash(request.Item1, request.Item2);
                }
                default:
                {
                    // An algorithm this method cannot handle, or a null one, counts as a failed
                    // verification.
                    return false;
                }
            }
        }
    }

    private static readonly Func<X509Certificate2, DSA> dsaPrivateKeyGetter;

    private static readonly Func<X509Certificate2, DSA> dsaPublicKeyGetter;

    static CertificateKeyExtensions()
    {
        BindExtensionMethods<DSA>(ResourceStrings.GetString(-1865309318), ResourceStrings.GetString(-1865309267), ResourceStrings.GetString(-1865309306), out dsaPrivateKeyGetter, out dsaPublicKeyGetter);
    }

    /// <summary>
    /// Looks up a type by name in the assembly that defines ECDsa and binds its static key getters
    /// that take an X509Certificate2, so DSA keys can be read where that type exists without a
    /// compile-time reference.
    /// </summary>
    private static void BindExtensionMethods<TAsymmetricAlgorithm>(string typeName, string privateKeyMethodName, string publicKeyMethodName, out Func<X509Certificate2, TAsymmetricAlgorithm> privateKeyGetter, out Func<X509Certificate2, TAsymmetricAlgorithm> publicKeyGetter) where TAsymmetricAlgorithm : AsymmetricAlgorithm
    {
        // Both outputs start null so callers can tell an unbound getter from a bound one and fall
        // back to another key source.
        privateKeyGetter = null;
        publicKeyGetter = null;
        var type = typeof(ECDsa).Assembly.GetType(typeName);
        if (type != null)
        {
            var parameterTypes = new Type[1] { typeof(X509Certificate2) };
            MethodInfo method = type.GetMethod(privateKeyMethodName, parameterTypes);
            // The method is bound only when it is static and returns exactly the requested
            // algorithm type, because Delegate.CreateDelegate would fail on any other signature.
            if ((object)method != null && method.IsStatic && method.ReturnType == typeof(TAsymmetricAlgorithm))
            {
                privateKeyGetter = (Func<X509Certificate2, TAsymmetricAlgorithm>)Delegate.CreateDelegate(typeof(Func<X509Certificate2, TAsymmetricAlgorithm>), method);
            }

            method = type.GetMethod(publicKeyMethodName, parameterTypes);
            if ((object)method != null && method.IsStatic && method.ReturnType == typeof(TAsymmetricAlgorithm))
            {
                publicKeyGetter = (Func<X509Certificate2, TAsymmetricAlgorithm>)Delegate.CreateDelegate(typeof(Func<X509Certificate2, TAsymmetricAlgorithm>), method);
            }
        }
    }

    /// <summary>
    /// Picks the private key by the public key algorithm OID and hands it to the action, disposing
    /// keys this method created once the action returns. An unknown OID passes null, so the action
    /// must handle a null algorithm.
    /// </summary>
    public static TResult WithPrivateKey<TParam, TResult>(this X509Certificate2 certificate, TParam state, Func<AsymmetricAlgorithm, TParam, TResult> action)
    {
        string oid = certificate.PublicKey.Oid.Value;
        if (oid == ResourceStrings.GetString(-1865305232))
        {
            using RSA rsa = certificate.GetRSAPrivateKey();
            return action(rsa, state);
        }

        if (oid == ResourceStrings.GetString(-1865305253))
        {
            if (dsaPrivateKeyGetter != null)
            {
                using DSA dsa = dsaPrivateKeyGetter(certificate);
                return action(dsa, state);
            }

            // Fallback when no DSA getter was bound; this key comes from the certificate and is
            // not disposed here.
            return action(certificate.PrivateKey, state);
        }

        if (oid == ResourceStrings.GetString(-1865305159))
        {
            using ECDsa ecdsa = certificate.GetECDsaPrivateKey();
            return action(ecdsa, state);
        }

        return action(null, state);
    }

    /// <summary>
    /// Same OID dispatch as WithPrivateKey but for the public key; an unknown OID again gives the
    /// action null.
    /// </summary>
    public static TResult WithPublicKey<TParam, TResult>(this X509Certificate2 certificate, TParam state, Func<AsymmetricAlgorithm, TParam, TResult> action)
    {
        string oid = certificate.PublicKey.Oid.Value;
        if (oid == ResourceStrings.GetString(-1865305232))
        {
            using RSA rsa = certificate.GetRSAPublicKey();
            return action(rsa, state);
        }

        if (oid == ResourceStrings.GetString(-1865305253))
        {
            if (dsaPublicKeyGetter != null)
            {
                using DSA dsa = dsaPublicKeyGetter(certificate);
                return action(dsa, state);
            }

            // Fallback when no DSA getter was bound; this key is not disposed here.
            return action(certificate.PublicKey.Key, state);
        }

        if (oid == ResourceStrings.GetString(-1865305159))
        {
            using ECDsa ecdsa = certificate.GetECDsaPublicKey();
            return action(ecdsa, state);
        }

        return action(null, state);
    }

    /// <summary>
    /// Gets a typed key from a bare PublicKey by calling a method found by name through reflection,
    /// because that method may not be present on every runtime. When it is missing, PublicKey.Key
    /// is used and is not disposed.
    /// </summary>
    public static TResult WithPublicKey<TParam, TResult>(this PublicKey publicKey, TParam state, Func<AsymmetricAlgorithm, TParam, TResult> action)
    {
        string oid = publicKey.Oid.Value;
        if (oid == ResourceStrings.GetString(-1865305232))
        {
            MethodInfo method = typeof(PublicKey).GetMethod(ResourceStrings.GetString(-1865309200));
            if ((object)method != null)
            {
                using RSA rsa = (RSA)method.Invoke(publicKey, null);
                return action(rsa, state);
            }

            return action(publicKey.Key, state);
        }

        if (oid == ResourceStrings.GetString(-1865305253))
        {
            MethodInfo method = typeof(PublicKey).GetMethod(ResourceStrings.GetString(-1865309306));
            if ((object)method != null)
            {
                using DSA dsa = (DSA)method.Invoke(publicKey, null);
                return action(dsa, state);
            }

            return action(publicKey.Key, state);
        }

        if (oid == ResourceStrings.GetString(-1865305159))
        {
            MethodInfo method = typeof(PublicKey).GetMethod(ResourceStrings.GetString(-1865309206));
            if ((object)method != null)
            {
                using ECDsa ecdsa = (ECDsa)method.Invoke(publicKey, null);
                return action(ecdsa, state);
            }

            return action(publicKey.Key, state);
        }

        return action(null, state);
    }
}
/// <summary>
/// A list with no duplicates in which IndexOf is a dictionary lookup. Each item maps to its own
/// position, so every change that moves items must renumber the ones after it.
/// </summary>
[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView<>))]
internal sealed class OrderedSet<T0> : IList<T0>, ICollection<T0>, IEnumerable<T0>, IEnumerable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<T0> items;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<T0, int> indices;

    public int Count => items.Count;

    public T0 this[int index]
    {
        get
        {
            return items[index];
        }
        // Setting a value already stored at another index throws from Dictionary.Add after the old
        // key is removed, which leaves the old item without an index entry.
        set
        {
            indices.Remove(items[index]);
            indices.Add(value, index);
            items[index] = value;
        }
    }

    bool ICollection<T0>.IsReadOnly => false;

    public OrderedSet()
    {
        items = new List<T0>();
        indices = new Dictionary<T0, int>();
    }

    public OrderedSet(int capacity)
    {
        items = new List<T0>(capacity);
        indices = new Dictionary<T0, int>(capacity);
    }

    public OrderedSet(IEqualityComparer<T0> comparer)
    {
        items = new List<T0>();
        indices = new Dictionary<T0, int>(comparer);
    }

    public OrderedSet(int capacity, IEqualityComparer<T0> comparer)
    {
        items = new List<T0>(capacity);
        indices = new Dictionary<T0, int>(capacity, comparer);
    }

    public OrderedSet(OrderedSet<T0> other)
    {
        items = new List<T0>(other.items);
        indices = new Dictionary<T0, int>(other.indices, other.indices.Comparer);
    }

    /// <summary>
    /// Duplicates in the source collection are still appended to the list but keep the index of
    /// their first occurrence, so this list may hold repeats.
    /// </summary>
    public OrderedSet(ICollection<T0> collection)
        : this(collection.Count)
    {
        foreach (T0 item in collection)
        {
            AddFromCollection(item);
        }
    }

    /// <summary>
    /// Returns the existing position, or appends the item and returns the new last index; for
    /// example, with 3 items a new item gets index 3.
    /// </summary>
    public int GetOrAddIndex(T0 item)
    {
        int index = IndexOf(item);
        if (index < 0)
        {
            index = Count;
            Add(item);
        }

        return index;
    }

    public void Add(T0 item)
    {
        Insert(Count, item);
    }

    private void AddFromCollection(T0 item)
    {
        if (!indices.ContainsKey(item))
        {
            Add(item);
        }
        else
        {
            items.Add(item);
        }
    }

    /// <summary>
    /// Adding a duplicate throws before the list is touched, so a failed insert changes nothing.
    /// Inserting shifts later items up by one, and their stored indices are rewritten in O(n).
    /// </summary>
    public void Insert(int index, T0 item)
    {
        indices.Add(item, index);
        items.Insert(index, item);
        for (int i = index + 1; i < items.Count; i++)
        {
            indices[items[i]] = i;
        }
    }

    /// <summary>
    /// Later items move down one place, so their stored indices are rewritten from the removed
    /// position onward.
    /// </summary>
    public void RemoveAt(int index)
    {
        indices.Remove(items[index]);
        items.RemoveAt(index);
        for (int i = index; i < items.Count; i++)
        {
            indices[items[i]] = i;
        }
    }

    public bool Remove(T0 item)
    {
        int index = IndexOf(item);
        if (index < 0)
        {
            return false;
        }

        RemoveAt(index);
        return true;
    }

    public void Clear()
    {
        items.Clear();
        indices.Clear();
    }

    public int IndexOf(T0 item)
    {
        if (!indices.TryGetValue(item, out var value))
        {
            return -1;
        }

        return value;
    }

    public bool Contains(T0 item)
    {
        return IndexOf(item) >= 0;
    }

    public void CopyTo(T0[] array, int arrayIndex)
    {
        items.CopyTo(array, arrayIndex);
    }

    public IEnumerator<T0> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
/// <summary>
/// An immutable pair with value equality on both members, usable as a dictionary key.
/// </summary>
internal sealed class Pair<T0, T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 second;

    [DebuggerHidden]
    public Pair(T0 first, T1 second)
    {
        this.first = first;
        this.second = second;
    }

    public T0 GetFirst()
    {
        return first;
    }

    public T1 GetSecond()
    {
        return second;
    }

    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        // The non-short-circuit | evaluates both sides, and the cast only runs after the type
        // check passes.
        if (((object)this == obj) | (((obj as Pair<T0, T1>) != null) && EqualityComparer<T0>.Default.Equals(first, ((Pair<T0, T1>)obj).first) && EqualityComparer<T1>.Default.Equals(second, ((Pair<T0, T1>)obj).second)))
        {
            return true;
        }

        return false;
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // The hash mixes the first member's hash, a fixed seed and a multiplier, so swapping the
        // two members usually gives a different hash.
        return ((-420361679 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295) + EqualityComparer<T1>.Default.GetHashCode(second);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        return string.Format(null, ResourceStrings.GetString(-1865221350), first?.ToString(), second?.ToString());
    }
}
internal sealed class EntryTable
{
    private readonly GlyphIndexTable[] entries;

    private EntryTable(GlyphIndexTable[] entries)
    {
        this.entries = entries;
    }

    public GlyphIndexTable[] GetEntries()
    {
        return entries;
    }

    /// <summary>
    /// Reads a count followed by that many 16-bit offsets, then loads one glyph table per offset.
    /// Each offset is relative to the start of this table, not to the file.
    /// </summary>
    public static EntryTable Read(BigEndianReader reader, long offset)
    {
        reader.SeekTo(offset, SeekOrigin.Begin);
        int count = reader.ReadEnumUInt16();
        // The offsets are kept in a pooled buffer and returned in finally, so the buffer is
        // released even when loading a table throws.
        PooledSpanBuffer<ushort> buffer = new PooledSpanBuffer<ushort>(count);
        Span<ushort> span;
        try
        {
            span = buffer.GetSpan();
            reader.ReadUInt16Into(span);
            GlyphIndexTable[] array = new GlyphIndexTable[count];
            for (int i = 0; i < array.Length; i++)
            {
                // Each Load call moves the reader, which is why all offsets are read first into
                // the buffer.
                array[i] = GlyphIndexTable.Load(reader, offset + span[i]);
            }

            return new EntryTable(array);
        }
        finally
        {
            buffer.Dispose();
        }
    }
}
internal sealed partial class DrawingSession : DrawingSurface
{
    private DecodeContext2 sharedData;

    private readonly bool firstFlag;

    private readonly bool secondFlag;

    private readonly object firstValue;

    private readonly object secondValue;

    private readonly DocumentSettings2 settings;

    private readonly bool isCompact;

    private PdfPage activeTarget;

    private auk renderer;

    private readonly Dictionary<CachedData, DecodeParmsKey> resourceMap = new Dictionary<CachedData, DecodeParmsKey>();

    private readonly Dictionary<object, FormXObject> objectMap = new Dictionary<object, FormXObject>();

    public DrawingSession(bool firstFlag, bool secondFlag, ImageCache cache, object firstValue, object secondValue, DocumentSettings2 settings, bool isCompact = false)
        : base(cache, false, false)
    {
        this.firstFlag = firstFlag;
        this.secondFlag = secondFlag;
        this.firstValue = firstValue;
        this.secondValue = secondValue;
        this.settings = settings;
        this.isCompact = isCompact;
    }

    public bool GetFirstFlag()
    {
        return firstFlag;
    }

    public bool GetSecondFlag()
    {
        return secondFlag;
    }

    public object GetFirstValue()
    {
        return firstValue;
    }

    public object GetSecondValue()
    {
        return secondValue;
    }

    public DocumentSettings2 GetSettings()
    {
        return settings;
    }

    public bool GetIsCompact()
    {
        return isCompact;
    }

    public PdfPage GetActiveTarget()
    {
        return activeTarget;
    }

    private void SetActiveTarget(PdfPage page)
    {
        activeTarget = page;
    }

    public auk GetRenderer()
    {
        return renderer;
    }

    internal void SetRenderer(auk value)
    {
        renderer = value;
    }

    public SignatureField GetOutputSurface()
    {
        return this.sgc;
    }

    internal void SetOutputSurface(SignatureField value)
    {
        this.sgc = value;
    }

    public Dictionary<CachedData, DecodeParmsKey> GetResourceMap()
    {
        return resourceMap;
    }

    public Dictionary<object, FormXObject> GetObjectMap()
    {
        return objectMap;
    }

    /// <summary>
    /// Created on first use and then cached; this is not thread-safe, so two callers at once may
    /// each create an instance.
    /// </summary>
    public DecodeContext2 GetSharedData()
    {
        return sharedData ?? (sharedData = DecodeContext2.cwbs());
    }

    /// <summary>
    /// Only PdfPage targets get a drawing context, and each one becomes the active target; any
    /// other target returns null and leaves the active target unchanged.
    /// </summary>
    protected override DrawingContextBase CreateDrawingContextCore(object target)
    {
        if (target is PdfPage page)
        {
            SetActiveTarget(page);
            return new dla(page.GetContent(), this, null);
        }

        return null;
    }
}
/// <summary>
/// Sends every member to the host except two: the fallback context tries the source when the host
/// returns null, and the mode is fixed at construction.
/// </summary>
internal sealed class DelegatingSource : IPageHost, IPageSource
{
    private readonly IPageHost host;

    private readonly IPageSource source;

    private readonly OriginKind mode;

    public DelegatingSource(IPageHost host, IPageSource source, bool isSecondary = false)
    {
        this.host = host;
        this.source = source;
        mode = isSecondary ? OriginKind.Secondary : OriginKind.Primary;
    }

    [SpecialName]
    public CategoryDefinitions GetFallbackContext()
    {
        return host.GetFallbackContext() ?? source.GetFallbackContext();
    }

    [SpecialName]
    public ContainerObject GetPrimaryState()
    {
        return host.GetPrimaryState();
    }

    [SpecialName]
    public void SetPrimaryState(ContainerObject value)
    {
        host.SetPrimaryState(value);
    }

    [SpecialName]
    public bool IsEnabled()
    {
        return host.IsEnabled();
    }

    [SpecialName]
    public bool IsVisible()
    {
        return host.IsVisible();
    }

    [SpecialName]
    public bool IsLocked()
    {
        return host.IsLocked();
    }

    [SpecialName]
    public bool IsDirty()
    {
        return host.IsDirty();
    }

    [SpecialName]
    public PdfDocument2 GetSecondaryState()
    {
        return host.GetSecondaryState();
    }

    [SpecialName]
    public OriginKind GetMode()
    {
        return mode;
    }

    [SpecialName]
    public PdfPage GetTarget()
    {
        return host.GetTarget();
    }

    [SpecialName]
    public FormNode GetStyle()
    {
        return host.GetStyle();
    }

    [SpecialName]
    public LayerSet GetMetrics()
    {
        return host.GetMetrics();
    }

    public void SetLayout(CategoryDefinitions definitions)
    {
        host.SetLayout(definitions);
    }
}
/// <summary>
/// Copies whole 32-bit words from input to output and reinterprets each one; the bytes within a
/// word are not reordered.
/// </summary>
internal readonly struct UInt32Copier : cpv, IByteCodec
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [SpecialName]
    public byte __nf306109ba9e222fefa644c52()
    {
        return ByteTransform.Hasher.opo(3, 2, 1, 0);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Transform(ReadOnlySpan<byte> input, Span<byte> output)
    {
        // Unaligned reinterpreting casts mean the output must hold at least as many bytes as the
        // input's whole words. Trailing bytes beyond a multiple of 4 are ignored.
        ref uint source = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(input));
        ref esv destination = ref Unsafe.As<byte, esv>(ref MemoryMarshal.GetReference(output));
        int count = input.Length / 4;
        int remainder = BitMath.ouh(count);
        // The main loop copies four words per pass up to blockEnd, and the second loop copies the
        // words left over. For example, with 10 words and a leftover of 2, the main loop copies 8
        // and the tail copies 2.
        int blockEnd = count - remainder;
        ref uint blockLimit = ref Unsafe.Add(ref source, blockEnd);
        ref uint end = ref Unsafe.Add(ref source, count);
        while (Unsafe.IsAddressLessThan(ref source, ref blockLimit))
        {
            Unsafe.Add(ref destination, 0) = Unsafe.As<uint, esv>(ref Unsafe.Add(ref source, 0));
            Unsafe.Add(ref destination, 1) = Unsafe.As<uint, esv>(ref Unsafe.Add(ref source, 1));
            Unsafe.Add(ref destination, 2) = Unsafe.As<uint, esv>(ref Unsafe.Add(ref source, 2));
            Unsafe.Add(ref destination, 3) = Unsafe.As<uint, esv>(ref Unsafe.Add(ref source, 3));
            source = ref Unsafe.Add(ref source, 4);
            destination = ref Unsafe.Add(ref destination, 4);
        }

        while (Unsafe.IsAddressLessThan(ref source, ref end))
        {
            Unsafe.Add(ref destination, 0) = Unsafe.As<uint, esv>(ref Unsafe.Add(ref source, 0));
            source = ref Unsafe.Add(ref source, 1);
            destination = ref Unsafe.Add(ref destination, 1);
        }
    }
}
internal sealed class DictionaryFormatter : ResolverBase<FontObject>
{
    internal DictionaryFormatter(CategoryDefinitions definitions)
        : base(definitions, CategoryDefinitions.zpe)
    {
    }

    [SpecialName]
    protected override PdfKeyDescriptor GetRootKind()
    {
        return CategoryDefinitions.zpe;
    }

    protected override string GetLabel(FontObject font)
    {
        return ResourceStrings.GetString(-1865223737);
    }

    private protected override FontObject CreateItem(Operand operand)
    {
        return FontObject.arjc((PdfDictionary)operand);
    }

    private protected override Operand ToEntry(FontObject font)
    {
        return font.GetDictionaryObject();
    }

    /// <summary>
    /// Returns null when the entry is valid; otherwise it returns the message for the first failed
    /// check. The dictionary must have the required type flag and a nonzero value under the
    /// required key.
    /// </summary>
    protected override string GetValidationMessage(Operand operand, int index)
    {
        if (operand.GetObjectType() != PdfObjectType.Dictionary)
        {
            return ErrorFactory.cfcv(index, GetRootKind().cgpn(), ArrayAccessor.cxvw(operand.GetObjectType()), ArrayAccessor.cxvw(PdfObjectType.Dictionary));
        }

        PdfDictionary dictionary = (PdfDictionary)operand;
        AccessFlags? flags = AnnotationExtensions.TryGetFlagValue(dictionary, true, false, AccessFlags.Font);
        // A missing flag becomes the default value here, so it fails in the same way a wrong flag
        // does.
        if (flags.GetValueOrDefault() != AccessFlags.Font)
        {
            return ErrorFactory.cfcw(index, GetRootKind().cgpn(), AccessFlags.Font);
        }

        flags = AnnotationExtensions.TryGetRadioValue(dictionary, true, false, false, FontObject.arik);
        if (!flags.HasValue || flags.GetValueOrDefault() == default(AccessFlags))
        {
            return ErrorFactory.cfcx(index, GetRootKind().cgpn(), ResourceStrings.GetString(-1865193199), FontObject.arik);
        }

        return null;
    }
}
internal sealed class NamedStyleDefaults : NameProviderBase
{
    public NamedStyleDefaults(PackageNode package)
        : base(package, 0)
    {
    }

    [SpecialName]
    public override string __nfbc8493aaa8f6beada00efc3()
    {
        return ResourceStrings.GetString(-1865394278);
    }

    [SpecialName]
    public override string GetSecondName()
    {
        return ResourceStrings.GetString(-1865394633);
    }

    [SpecialName]
    public override string GetThirdName()
    {
        return ResourceStrings.GetString(-1865394589);
    }

    [SpecialName]
    public override string GetSuffix()
    {
        return string.Empty;
    }
}
internal static class HtmlLoader
{
    [Serializable]
    private sealed class StreamFilter
    {
        public static readonly StreamFilter Instance = new();

        public static Func<PartContainer, bool> cachedFilter;

        internal bool Accepts(PartContainer part)
        {
            if (!part.IsReadOnly() && part.GetContentFormat() == FileFormatRegistry.ExtensionFormat02)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Reads a MIME container; a single HTML part is imported directly without a resource loader.
    /// Otherwise the first writable part in the required format is used as the main document, and
    /// the other parts can serve as resources.
    /// </summary>
    public static DocumentModel LoadDocument(Stream stream, string baseAddress, HtmlLoadOptions loadOptions)
    {
        ArgumentValidator.aprz(stream, ResourceStrings.GetString(-1865257817));
        ArgumentValidator.aprz(loadOptions, ResourceStrings.GetString(-1865254999));
        PartContainer container = MimeSerializer.aqic(stream);
        if (container is ebr htmlPart)
        {
            return HtmlImporter.LoadDocument(new MemoryStream(htmlPart.auhs()), baseAddress, loadOptions);
        }

        fow package = (fow)container;
        // The filter delegate is created once and cached in a static field, so repeated loads do
        // not allocate it again.
        ebr mainPart = (ebr)package.Find(StreamFilter.cachedFilter ?? (StreamFilter.cachedFilter = StreamFilter.Instance.Accepts));
        if (mainPart == null)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865348188));
        }

        // The base address from the load options, when set, overrides the baseAddress argument.
        BaseUriResourceLoader uriLoader = new BaseUriResourceLoader(UriHelper.cuqw(loadOptions.clas() ? loadOptions.BaseAddress : baseAddress));
        PackageImageResolver resolver = new PackageImageResolver(package, mainPart, uriLoader);
        IResourceLoader2 loader = (loadOptions.clar() ? ((IResourceLoader2)new ImageLoaderDecorator(loadOptions, resolver)) : ((IResourceLoader2)resolver));
        return HtmlImporter.LoadDocument(new MemoryStream(mainPart.auhs()), loader, loadOptions.Encoding, loadOptions.StyleMediaType);
    }
}
