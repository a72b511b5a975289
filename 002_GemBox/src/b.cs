/// <summary>
/// Holds two unrelated value types. CertificateInfo keeps the certificate fields given at
/// construction and lazily derives and caches a thumbprint, a CA flag and parsed extensions. It
/// finds each extension by object id and deserializes it with the caller's CryptoProvider, and it
/// also sizes key buffers by algorithm name. ColorTransform2 pairs a transform kind with an amount
/// and applies it to a ColorValue, clamping the offset and multiplier kinds to [-1, 1].
/// </summary>
internal sealed class CertificateInfo : System.IEquatable<CertificateInfo> {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string thumbprint;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private BasicConstraintsExtension basicConstraints;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private StringArrayPair keyUsage;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private OptionalString enhancedKeyUsage;

	/// <summary>
	/// Nullable so that "not yet computed" differs from a computed false.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool? isCertificateAuthority;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly DistinguishedName subject;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly DistinguishedName issuer;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string serialNumber;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.DateTime notBefore;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.DateTime notAfter;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Security.Cryptography.Oid algorithm;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly X509Extension2[] extensions;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] publicKey;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] rawData;

	internal CertificateInfo(DistinguishedName subjectName, DistinguishedName issuerName, string serialNumber, System.DateTime notBefore, System.DateTime notAfter, System.Security.Cryptography.Oid keyAgreementAlgorithm, X509Extension2[] extensions, byte[] publicKey, byte[] rawData) {
		subject = subjectName;
		issuer = issuerName;
		this.serialNumber = serialNumber;
		this.notBefore = notBefore;
		this.notAfter = notAfter;
		algorithm = keyAgreementAlgorithm;
		this.extensions = extensions;
		this.publicKey = publicKey;
		this.rawData = rawData;
	}

	public DistinguishedName GetSubject() {
		return subject;
	}

	public DistinguishedName GetIssuer() {
		return issuer;
	}

	public string GetSerialNumber() {
		return serialNumber;
	}

	public System.DateTime GetNotBefore() {
		return notBefore;
	}

	public System.DateTime GetNotAfter() {
		return notAfter;
	}

	public System.Security.Cryptography.Oid GetAlgorithm() {
		return algorithm;
	}

	public X509Extension2[] GetExtensions() {
		return extensions;
	}

	public byte[] GetPublicKey() {
		return publicKey;
	}

	public byte[] GetRawData() {
		return rawData;
	}

	public string GetThumbprint() {
		// The hex text of the raw data bytes, computed on the first call and reused after that.
		thumbprint ??= BinaryText.ToHex(GetRawData());

		return thumbprint;
	}

	public BasicConstraintsExtension GetBasicConstraints(CryptoProvider asn1Serializer) {
		// Parses only on the first call. A missing extension caches Default, so the search is not
		// repeated. Once a value is cached, the serializer passed on later calls is not used.
		if (basicConstraints == null) {
			var pos = IndexOfExtension(ResourceStrings.ResolveString(1898327352));
			if (pos >= 0) {
				basicConstraints = (BasicConstraintsExtension)asn1Serializer.Deserialize(GetExtensions()[pos].GetValue(), typeof(BasicConstraintsExtension));
			} else {
				basicConstraints = BasicConstraintsExtension.Default;
			}
		}

		return basicConstraints;
	}

	public StringArrayPair GetKeyUsage(CryptoProvider asn1Serializer) {
		// Same lazy pattern as GetBasicConstraints; an absent extension caches
		// StringArrayPair.Empty.
		if (keyUsage == null) {
			var pos = IndexOfExtension(ResourceStrings.ResolveString(1898327336));
			if (pos >= 0) {
				keyUsage = (StringArrayPair)asn1Serializer.Deserialize(GetExtensions()[pos].GetValue(), typeof(StringArrayPair));
			} else {
				keyUsage = StringArrayPair.Empty;
			}
		}

		return keyUsage;
	}

	public OptionalString GetEnhancedKeyUsage(CryptoProvider asn1Serializer) {
		// Same lazy pattern; an absent extension caches OptionalString.Empty.
		if (enhancedKeyUsage == null) {
			var pos = IndexOfExtension(ResourceStrings.ResolveString(1898327376));
			if (pos >= 0) {
				enhancedKeyUsage = (OptionalString)asn1Serializer.Deserialize(GetExtensions()[pos].GetValue(), typeof(OptionalString));
			} else {
				enhancedKeyUsage = OptionalString.Empty;
			}
		}

		return enhancedKeyUsage;
	}

	public bool IsCertificateAuthorityFlag() {
		// Only records whether an extension with that id exists; its contents are not parsed.
		isCertificateAuthority ??= IndexOfExtension(ResourceStrings.ResolveString(1898327413)) >= 0;

		return isCertificateAuthority.GetValueOrDefault();
	}

	/// <summary>
	/// Maps an algorithm name and bit length to a byte count. First name: length/8, so 256 gives
	/// 32. Second: ceil(length/4), bumped to even, so 1018 gives 255 then 256. Third: 40, plus
	/// length/128 above 1024, so 1024 gives 40 and 2048 gives 56. Any other name gives 512.
	/// </summary>
	public static int GetKeyBytes(string algorithm, int length) {
		if (algorithm == ResourceStrings.ResolveString(1898331329)) {
			return length / 8;
		}

		if (algorithm == ResourceStrings.ResolveString(1898331448)) {
			var keyLength = (int)System.Math.Ceiling(length / 4d);
			if (keyLength % 2 == 1) {
				keyLength++;
			}

			return keyLength;
		}

		if (algorithm == ResourceStrings.ResolveString(1898331422)) {
			return 40 + (length > 1024 ? length / 128 : 0);
		}

		return 512;
	}

	/// <summary>
	/// Adds 8 bytes only for the second and third names that GetKeyBytes checks. For example, the
	/// third name with 2048 gives 56 + 8 = 64.
	/// </summary>
	public int GetKeyBytesWithPadding(int contentEncryptionKeyLength) {
		var length = GetKeyBytes(GetAlgorithm().Value, contentEncryptionKeyLength);
		var algorithmName = GetAlgorithm().Value;
		if (algorithmName == ResourceStrings.ResolveString(1898331448) || algorithmName == ResourceStrings.ResolveString(1898331422)) {
			length += 8;
		}

		return length;
	}

	/// <summary>
	/// Linear search that returns the first matching ObjectId, so with duplicate ids the first
	/// wins, or -1 if none match.
	/// </summary>
	private int IndexOfExtension(string contentEncryptionAlgorithmName) {
		for (int i = 0; i < GetExtensions().Length; i++) {
			if (GetExtensions()[i].ObjectId == contentEncryptionAlgorithmName) {
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Identity is issuer plus serial number; the subject, dates and keys are ignored.
	/// </summary>
	public bool Equals(CertificateInfo other) {
		return other != null && GetIssuer().Equals(other.GetIssuer()) && GetSerialNumber() == other.GetSerialNumber();
	}

	public override bool Equals(object obj) {
		CertificateInfo other = obj as CertificateInfo;

		return other != null && Equals(other);
	}

	public override int GetHashCode() {
		return GetThumbprint().GetHashCode();
	}

	public override string ToString() {
		// A null provider makes string.Format use the current culture for the three values.
		return string.Format(provider: null, ResourceStrings.ResolveString(1898327448), GetSubject(), GetIssuer(), GetSerialNumber());
	}
}
/// <summary>
/// Apply writes its results through the given ColorValue's setters; this struct's own fields never
/// change.
/// </summary>
internal struct ColorTransform2 : System.IEquatable<ColorTransform2> {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ColorTransformKind kind;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double amount;

	public ColorTransform2(ColorTransformKind modificationType, double value) {
		kind = modificationType;
		amount = value;
	}

	public readonly ColorTransformKind GetKind() {
		return kind;
	}

	public readonly double GetAmount() {
		return amount;
	}

	/// <summary>
	/// The plain color-channel kinds set a value to the amount, Off kinds add it and Mod kinds
	/// multiply by it, with Off and Mod results clamped. Kinds not listed leave the color
	/// unchanged.
	/// </summary>
	public void Apply(ColorValue hsl) {
		switch (GetKind()) {
			// Moves each RGB channel toward 1 as c*amount + (1-amount); r=0.2 with amount 0.5
			// gives 0.6.
			case ColorTransformKind.Tint: {
				var percentageInv = 1d - GetAmount();
				hsl.SetRed(hsl.GetRed() * GetAmount() + percentageInv);
				hsl.SetGreen(hsl.GetGreen() * GetAmount() + percentageInv);
				hsl.SetBlue(hsl.GetBlue() * GetAmount() + percentageInv);

				break;
			}
			// Shade scales toward 0, so 0.8 with amount 0.5 gives 0.4. Tint and Shade are not
			// clamped.
			case ColorTransformKind.Shade:
				hsl.SetRed(hsl.GetRed() * GetAmount());
				hsl.SetGreen(hsl.GetGreen() * GetAmount());
				hsl.SetBlue(hsl.GetBlue() * GetAmount());

				break;
			case ColorTransformKind.Comp:
				// Rotates hue by half a turn and wraps with %1, so 0.7 becomes 0.2. C# % keeps the
				// sign, so -0.8 becomes -0.3.
				hsl.SetHue((hsl.GetHue() + 0.5d) % 1d);

				break;
			case ColorTransformKind.Inv:
				hsl.SetRed(1d - hsl.GetRed());
				hsl.SetGreen(1d - hsl.GetGreen());
				hsl.SetBlue(1d - hsl.GetBlue());

				break;
			case ColorTransformKind.Gray:
				// Only saturation changes; hue and lightness are kept.
				hsl.SetSaturation(0);

				break;
			case ColorTransformKind.Alpha:
				hsl.SetOpacity(GetAmount());

				break;
			case ColorTransformKind.AlphaOff:
				hsl.SetOpacity(Clamp(hsl.GetOpacity() + GetAmount()));

				break;
			case ColorTransformKind.AlphaMod:
				hsl.SetOpacity(Clamp(hsl.GetOpacity() * GetAmount()));

				break;
			case ColorTransformKind.Hue:
				hsl.SetHue(GetAmount());

				break;
			case ColorTransformKind.HueOff:
				// The hue offset is clamped rather than wrapped, unlike Comp, so 0.9 + 0.3 gives
				// 1.
				hsl.SetHue(Clamp(hsl.GetHue() + GetAmount()));

				break;
			case ColorTransformKind.HueMod:
				hsl.SetHue(Clamp(hsl.GetHue() * GetAmount()));

				break;
			case ColorTransformKind.Sat:
				hsl.SetSaturation(GetAmount());

				break;
			case ColorTransformKind.SatOff:
				hsl.SetSaturation(Clamp(hsl.GetSaturation() + GetAmount()));

				break;
			case ColorTransformKind.SatMod:
				hsl.SetSaturation(Clamp(hsl.GetSaturation() * GetAmount()));

				break;
			case ColorTransformKind.Lum:
				hsl.SetLightness(GetAmount());

				break;
			case ColorTransformKind.LumOff:
				hsl.SetLightness(Clamp(hsl.GetLightness() + GetAmount()));

				break;
			case ColorTransformKind.LumMod:
				hsl.SetLightness(Clamp(hsl.GetLightness() * GetAmount()));

				break;
			case ColorTransformKind.Red:
				hsl.SetRed(GetAmount());

				break;
			case ColorTransformKind.RedOff:
				hsl.SetRed(Clamp(hsl.GetRed() + GetAmount()));

				break;
			case ColorTransformKind.RedMod:
				hsl.SetRed(Clamp(hsl.GetRed() * GetAmount()));

				break;
			case ColorTransformKind.Green:
				hsl.SetGreen(GetAmount());

				break;
			case ColorTransformKind.GreenOff:
				hsl.SetGreen(Clamp(hsl.GetGreen() + GetAmount()));

				break;
			case ColorTransformKind.GreenMod:
				hsl.SetGreen(Clamp(hsl.GetGreen() * GetAmount()));

				break;
			case ColorTransformKind.Blue:
				hsl.SetBlue(GetAmount());

				break;
			case ColorTransformKind.BlueOff:
				hsl.SetBlue(Clamp(hsl.GetBlue() + GetAmount()));

				break;
			case ColorTransformKind.BlueMod:
				hsl.SetBlue(Clamp(hsl.GetBlue() * GetAmount()));

				break;
			case ColorTransformKind.Gamma:
				// Gamma converts each channel from linear to sRGB, and InvGamma converts the other
				// way.
				hsl.SetRed(ArgbColorMath.LinearToSrgb(hsl.GetRed()));
				hsl.SetGreen(ArgbColorMath.LinearToSrgb(hsl.GetGreen()));
				hsl.SetBlue(ArgbColorMath.LinearToSrgb(hsl.GetBlue()));

				break;
			case ColorTransformKind.InvGamma:
				hsl.SetRed(ArgbColorMath.SrgbToLinear(hsl.GetRed()));
				hsl.SetGreen(ArgbColorMath.SrgbToLinear(hsl.GetGreen()));
				hsl.SetBlue(ArgbColorMath.SrgbToLinear(hsl.GetBlue()));

				break;
		}
	}

	/// <summary>
	/// Clamps to [-1, 1]. NaN passes through because both comparisons are false for it.
	/// </summary>
	private static double Clamp(double value) {
		if (value < -1) {
			return -1;
		} else if (value > 1) {
			return 1;
		}

		return value;
	}

	public override string ToString() {
		return string.Format(provider: null, ResourceStrings.ResolveString(1898172303), GetKind(), GetAmount());
	}

	public bool Equals(ColorTransform2 other) {
		// Kinds must match. Two NaN amounts count as equal; otherwise Comparisons.AreEqual
		// compares the amounts.
		return GetKind() == other.GetKind()
			? double.IsNaN(GetAmount()) ? double.IsNaN(other.GetAmount()) : Comparisons.AreEqual(GetAmount(), other.GetAmount())
			: false;
	}

	public override bool Equals(object obj) {
		return obj is ColorTransform2 other && Equals(other);
	}

	public override int GetHashCode() {
		// The hash uses only the kind, so amounts that AreEqual treats as equal never hash apart.
		return (int)GetKind();
	}
}
