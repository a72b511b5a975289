/*
 * Wraps a PDF signature dictionary and gives typed access to its entries. Each entry is described
 * by a static key descriptor and read or written through the wrapped dictionary's
 * inheritable-value accessors. Signing runs in steps. ReserveSignatureSpace fills the contents
 * entry with zero bytes. Sign checks that entry, resets the byte range array and updates signing
 * times. WriteSignature reads the byte range, opens the two ranges of the document stream and has
 * a signer stream write into it. The decoded signature object is cached and dropped whenever the
 * contents are replaced or written.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed partial class SignatureDictionary : CidSystemInfoBase
{
	/// <summary>
	/// The only access-flag values that GetSignatureTypes and SetSignatureTypes work with.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly AccessFlags[] AllowedTypes =
	{
		AccessFlags.Sig,
		AccessFlags.DocTimeStamp
	};

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor TypeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864714888), PdfObjectType2.Name, 475, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(Nullable<PdfRequirement>));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor SubFilterKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864714901), PdfObjectType2.Name, 475, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(Nullable<PdfRequirement>));
	/// <summary>
	/// GetCertificate and SetCertificate read and write this key.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor FilterKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865308200), PdfObjectType2.NameOrArray, 476, PdfVersion.PDF_1_0, PdfRequirement.Required, default(Nullable<PdfRequirement>));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor ByteRangeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864714917), PdfObjectType2.Array, 476, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(Nullable<PdfRequirement>));
	/// <summary>
	/// GetByteRangeArray and SetByteRangeArray use this key, not ByteRangeKey.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor ReferenceKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865309602), PdfObjectType2.Array, 476, PdfVersion.PDF_1_5, PdfRequirement.Optional, default(Nullable<PdfRequirement>));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor NameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864922572), PdfObjectType2.String, 476, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(Nullable<PdfRequirement>));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor SigningTimeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865223982), PdfObjectType2.String, 476, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(Nullable<PdfRequirement>));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor LocationKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864714933), PdfObjectType2.String, 476, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(Nullable<PdfRequirement>));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor ReasonKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864714820), PdfObjectType2.String, 476, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(Nullable<PdfRequirement>));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor ContactInfoKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864714833), PdfObjectType2.String, 476, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(Nullable<PdfRequirement>));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor BuildPropertiesKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864714851), PdfObjectType2.Dictionary, 477, PdfVersion.PDF_1_5, PdfRequirement.Optional, default(Nullable<PdfRequirement>));
	/// <summary>
	/// Internal so other code can address the contents entry; Sign requires it to be present.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor Contents = new PdfKeyDescriptor(ResourceStrings.GetString(-1865058669), PdfObjectType2.String, 476, PdfVersion.PDF_1_0, PdfRequirement.Required, default(Nullable<PdfRequirement>));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly Utf8Sequence TypeValue = Utf8Sequence.Intern(ResourceStrings.GetString(-1864714868));

	/// <summary>
	/// Built on demand by GetSignature from the contents entry. SetContents and WriteSignature
	/// reset it to null so the next read decodes again.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	SignedDocument cachedSignature;

	/// <summary>
	/// Registers a factory with DataSource2 so that a plain PdfDictionary can be turned into this
	/// type; it runs once, before the class is first used.
	/// </summary>
	static SignatureDictionary()
	{
		DataSource2.bnmd(TypeFactory.axri<SignatureDictionary>(dictionary => new SignatureDictionary(dictionary)));
	}

	/// <summary>
	/// Links both ways: this object keeps the dictionary, and the dictionary's cyty points back to
	/// it.
	/// </summary>
	private SignatureDictionary(PdfDictionary dictionary)
	{
		abfr = dictionary;
		dictionary.cyty = this;
	}

	internal override DataSource2 Source => abfr;

	[System.Runtime.CompilerServices.SpecialName]
	internal override PdfDictionary GetDictionary() { return abfr; }
	internal static SignatureDictionary Create()
	{
		// The type entry is written right after the dictionary is created, so a new signature
		// dictionary carries its type from the start.
		var instance = new SignatureDictionary(PdfDictionary.CreateIndirect(0));
		instance.__n261a26a857acbe9fc60148c4();
		return instance;
	}

	internal override void __n261a26a857acbe9fc60148c4()
	{
		abfr.SetInheritableValue(TypeKey, TypeValue);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sealed override AccessFlags GetSignatureTypes() { return AnnotationExtensions.GetFlagValue(this, false, AllowedTypes); }
    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override void SetSignatureTypes(AccessFlags a) { AnnotationExtensions.SetFlagValue(this, a, false, AllowedTypes); }

    internal void SetSubFilter(SignatureSubFilter a) => abfr.SetInheritableValue(SubFilterKey, EnumConverter.aqzf(a));

	/// <summary>
	/// Decodes the contents bytes once and picks the object by the sub-filter from abfu. PKCS1
	/// pairs the bytes with the value under the filter key, RFC3161 gives a BinaryBlob, and
	/// anything else gives a plain SignedDocument. Later calls return the cached object until it is
	/// cleared.
	/// </summary>
	public SignedDocument GetSignature()
	{
		if (cachedSignature == null)
		{
			var content = abgk();
			var digest = content.GetSegment();
			var digestValue = digest.ToArray();
			
			switch (abfu())
			{
				case SignatureSubFilter.PKCS1:
					cachedSignature = new dje_zLFYAN68U7Y2UP9XAZEG344Y8E7QKY82UE669GBR6KJADP82_ejd(digestValue, GetCertificate());
					break;
				case SignatureSubFilter.RFC3161:
					cachedSignature = new BinaryBlob(digestValue);
					break;
				default:
					cachedSignature = new SignedDocument(digestValue);
					break;
			}
		}
		return cachedSignature;
	}

	/// <summary>
	/// Installs an object without touching the contents entry; the next SetContents or
	/// WriteSignature clears it.
	/// </summary>
	internal void SetCachedSignature(SignedDocument a)
	{
		cachedSignature = a;
	}

	public int GetSignatureLength() => abgk().GetLength();

	/// <summary>
	/// Stores value zero bytes as a hexadecimal string, which also clears the cached signature.
	/// </summary>
	public void ReserveSignatureSpace(int value) => SetContents(ByteSequence.FromBytes(StringEncodingKind.Hexadecimal, new byte[value]));

	public Nullable<DateTimeOffset> GetSigningTime()
	{
		// A missing entry, or one that is not a ByteSequence, gives null.
		var m = abfr.GetInheritableValue(SigningTimeKey) as ByteSequence;
		if (m == null)
			return default;

		return jqx.cflj(m);
	}

	public void SetSigningTime(Nullable<DateTimeOffset> a) => abfr.SetInheritableValue(SigningTimeKey, jqx.cfll(a));

	public string Reason2
	{
		get => ((ByteSequence)abfr.GetInheritableValue(ReasonKey))?.ToString();
		set => abfr.SetInheritableValue(ReasonKey, ByteSequence.FromNullable(value));
	}

	public string Location
	{
		get => ((ByteSequence)abfr.GetInheritableValue(LocationKey))?.ToString();
		set => abfr.SetInheritableValue(LocationKey, ByteSequence.FromNullable(value));
	}

	public string SignerName2
	{
		// Unlike Reason2 and Location, this getter and ContactInfo2 call ToString on the stored
		// object directly, without a cast to ByteSequence.
		get => abfr.GetInheritableValue(NameKey)?.ToString();
		set => abfr.SetInheritableValue(NameKey, ByteSequence.FromNullable(value));
	}

	public string ContactInfo2
	{
		get => abfr.GetInheritableValue(ContactInfoKey)?.ToString();
		set => abfr.SetInheritableValue(ContactInfoKey, ByteSequence.FromNullable(value));
	}

	private void SetContents(ByteSequence a)
	{
		abfr.SetInheritableValue(Contents, a);
		cachedSignature = null;
	}

	internal Operand GetCertificate() => abfr.GetInheritableValue(FilterKey);

	internal void SetCertificate(Operand a) => abfr.SetInheritableValue(FilterKey, a);

	bool HasByteRange() => abfr.ContainsKey(ByteRangeKey.cgpn());

    private void SetByteRange(PdfArray a) => abfr.SetInheritableValue(ByteRangeKey, a);

    /// <summary>
    /// Expects abgp to return the byte range array, and each element to be a CachedNumber; each
    /// element is read as a 64-bit value.
    /// </summary>
    internal long[] GetByteRange()
	{
		var a = abgp();
		var retVal = new long[a.Count];
		for (int i = 0; i < retVal.Length; i++)
			retVal[i] = ((CachedNumber)a[i]).GetInt64();

		return retVal;
	}

    internal PdfArray GetByteRangeArray() => (PdfArray)abfr.GetInheritableValue(ReferenceKey);
    internal void SetByteRangeArray(PdfArray a) => abfr.SetInheritableValue(ReferenceKey, a);

	public IList<acj> SignatureEntries
	{
		get;
	}

	/// <summary>
	/// True when any entry's srn() has a value; a null list gives false.
	/// </summary>
	internal bool HasSigningTime()
	{
		var a = SignatureEntries;
		if (a == null)
			return false;

		foreach (var entry in a)
			if (entry.srn().HasValue)
				return true;

		return false;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal DocumentHandle Annotation => abfr.cpti().Parent?.cyiw;

	/// <summary>
	/// -1 when there is no annotation.
	/// </summary>
	public int GetPageIndex() => Annotation?.comt() ?? -1;

	public BoolValue GetVerificationResult()
	{
		// Only a dictionary owned by a PdfDocument2 can be verified; otherwise the result is
		// False.
		if (!(Source.czfk?.cyty is PdfDocument2 pdf))
			return BoolValue.False;

		return pdf.ctsn().bkar().xso(this, pdf);
	}

	/// <summary>
	/// Returns null when there is no byte range, no owning document or no stream, or when the first
	/// range does not start at the stream's base offset. Range offsets are relative to that base.
	/// With base 100 and range [0, 500, 800, 200], the stream is placed at 100 and aul.yrf receives
	/// length 500, start 900 and length 200.
	/// </summary>
	public byte[] ComputeHash(HashAlgorithm2 a)
    {
		if (!HasByteRange())
			return null;

		if (!(Source.czfk?.cyty is PdfDocument2 pdf))
			return null;

		var t = pdf.cygp?.czfr.comm();
		if (t == null)
			return null;
		var array = GetByteRange();
		long num = t.GetCursor().bbcy();
		long num2 = array[0] + num;
		long num3 = array[1];
		long num4 = array[2] + num;
		long num5 = array[3];
		if (num2 != num)
			return null;
		var channel = t.GetOwner();
		// The stream is positioned at the start of the first range before yrf is called, because
		// yrf is given no start for that range.
		channel.Position = num2;
		using (var concatenatedStream = aul.yrf(channel, num3, num4, num5))
			return HashCatalog.ComputeHash(a.ToString(), concatenatedStream);
	}

	/// <summary>
	/// Builds an inner dictionary with up to two entries: method as a Utf8Sequence and commonName
	/// through ByteSequence.Parse. The inner dictionary is wrapped under one key and stored under
	/// the build-properties key. When both arguments are empty nothing is written, so any existing
	/// entry stays.
	/// </summary>
	internal void SetTransformParams(string method, string commonName)
	{
		if (string.IsNullOrEmpty(method) && string.IsNullOrEmpty(commonName))
			return;

		var tr = PdfDictionary.Create(3);
		if (!string.IsNullOrEmpty(method))
			tr.Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864922572)), Utf8Sequence.FromString(method));
		if (!string.IsNullOrEmpty(commonName))
			tr.Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864714760)), ByteSequence.Parse(commonName));
		var d = PdfDictionary.Create(1);
		d.Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864714770)), tr);
		abfr.SetInheritableValue(BuildPropertiesKey, d);
	}

	/// <summary>
	/// Throws InvalidOperationException unless the contents entry exists and bnmj on the dictionary
	/// is false. The byte range array is then created with cdkw(4) if absent, or cleared if it has
	/// items.
	/// </summary>
	internal void Sign(DateTimeOffset signingTime, FontResources resources, SignatureField field)
	{
		if (!abfr.ContainsKey(Contents.cgpn()))
			throw new InvalidOperationException(ErrorMessages2.cene(ResourceStrings.GetString(-1864714796), ResourceStrings.GetString(-1864714801), ResourceStrings.GetString(-1864715204)));

		if (abfr.bnmj())
			throw new InvalidOperationException(ResourceStrings.GetString(-1864715244));

		var b = abgp();
		if (b == null)
			SetByteRange(PdfArray.cdkw(4));
		else if (b.Count > 0)
			b.Clear();

        // Applies only to an auk resource whose ypz() is true. A signing time it already holds is
        // overwritten, and the dictionary's own signing time is updated only if that entry exists.
        // The field then gets the value of g.ypx() after that update, together with signingTime.
        if (resources is auk g && g.ypz())
        {
            if (g.ypx().HasValue)
                g.ypy(signingTime);

            if (abfr.ContainsKey(SigningTimeKey.cgpn()))
                SetSigningTime(signingTime);

            field.UpdateSigningTime(g.ypx(), signingTime);
        }
    }

	/// <summary>
	/// The signer stream is bound to this dictionary and to the contents and byte range keys, and
	/// writes into stream.
	/// </summary>
	internal aul CreateSignerStream(Stream stream, hdv e) => new aul(abfr, Contents.cgpn(), ByteRangeKey.cgpn(), stream, e);
	
	/// <summary>
	/// Uses the same checks and offset arithmetic as ComputeHash but returns false instead of null.
	/// The signer writes at base plus the first range's length, 100 + 500 = 600 in that example,
	/// and the cached signature is cleared only on success.
	/// </summary>
	internal bool WriteSignature(FontResources a)
	{
		if (!HasByteRange())
			return false;

		if (!(Source.czfk?.cyty is PdfDocument2 pdf))
			return false;

		var t = pdf.cygp?.czfr.comm();
		if (t == null)
			return false;

		var array = GetByteRange();
		long num = t.GetCursor().bbcy();
		long num2 = array[0] + num;
		long num3 = array[1];
		long num4 = array[2] + num;
		long num5 = array[3];
		if (num2 != num)
			return false;
		Stream output = t.GetOwner();
		output.Position = num2;
		Stream stream = aul.yrf(output, num3, num4, num5);
		try
		{
			using (var signer = CreateSignerStream(output, pdf.ctrc().bprg()))
				signer.yrg(a.__n4eda892351a62c775e5f90c3(stream), num + num3);
		}
		finally
		{
			// The ranged stream is disposed even if signing throws.
			if (stream != null)
				((IDisposable)stream).Dispose();
		}

		cachedSignature = null;
		return true;
	}
}
