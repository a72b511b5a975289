/*
 * Wraps a PDF dictionary as an encryption dictionary, reads and writes its entries through typed
 * keys, and works out from them which crypt methods apply and which PDF version they need. Create
 * keeps one wrapper per dictionary, because the constructor stores itself as the dictionary's
 * Wrapper. A dictionary whose filter equals FilterName gets an EncryptionHandler instead. Setters
 * that are given a default value remove the entry, so an absent entry and a default one read the
 * same.
 */
using System;
using System.Collections.Generic;

internal partial class EncryptionDictionary : ObjectBase {
	internal EncryptionDictionary(PdfDictionary source) {
		dictionary = source;
		dictionary.Wrapper = this;
	}
	private static readonly VersionedName FilterKey = new(StringTable.GetString(-1061115891), PdfObjectType.Name, 64, PdfVersion.PDF_1_0, ReferenceFlags.Required);
	private static readonly VersionedName SubFilterKey = new(StringTable.GetString(-1061115902), PdfObjectType.Name, 64, PdfVersion.PDF_1_3, ReferenceFlags.Optional);
	private static readonly VersionedName LengthValueKey = new(StringTable.GetString(-1060729874), PdfObjectType.Number, 64, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
	private static readonly VersionedName RevisionKey = new(StringTable.GetString(-1060757490), PdfObjectType.Number, 64, PdfVersion.PDF_1_4, ReferenceFlags.Optional);
	private static readonly VersionedName CryptFiltersKey = new(StringTable.GetString(-1061135775), PdfObjectType.Dictionary, 64, PdfVersion.PDF_1_5, ReferenceFlags.Optional);
	private static readonly VersionedName StreamMethodKey = new(StringTable.GetString(-1061135750), PdfObjectType.Name, 64, PdfVersion.PDF_1_5, ReferenceFlags.Optional);
	private static readonly VersionedName StringMethodKey = new(StringTable.GetString(-1061135795), PdfObjectType.Name, 65, PdfVersion.PDF_1_5, ReferenceFlags.Optional);
	private static readonly VersionedName EmbeddedMethodKey = new(StringTable.GetString(-1061135808), PdfObjectType.Name, 65, PdfVersion.PDF_1_6, ReferenceFlags.Optional);
	private protected static readonly BinarySequence FilterName = BinarySequence.Intern(StringTable.GetString(-1061022415));
	private static readonly BinarySequence IdentityName = BinarySequence.Intern(StringTable.GetString(-1061016479));
	/// <summary>
	/// Example: a fresh dictionary has a null Wrapper, so its filter entry is compared with
	/// FilterName. A second call on the same dictionary finds the wrapper that the constructor set
	/// and returns it unchanged.
	/// </summary>
	internal static EncryptionDictionary Create(PdfDictionary source) {
		return source.Wrapper switch {
			null => source.Get(FilterKey).Equals(FilterName) == false ? new EncryptionDictionary(source) : new EncryptionHandler(source),
			EncryptionDictionary existing => existing,
			_ => (EncryptionDictionary) source.Wrapper
		};
	}
	internal sealed override ObjectSource Source => dictionary;
	internal sealed override PdfDictionary GetOwner() => dictionary;
	private protected BinarySequence GetFilterName() => (BinarySequence) dictionary.Get(FilterKey);
	private protected void SetFilterName(BinarySequence name) => dictionary.Set(FilterKey, name);
	private BinarySequence GetSubFilter() => (BinarySequence) dictionary.Get(SubFilterKey);
	internal double GetLengthValue() => ((NumericValue) dictionary.Get(LengthValueKey))?.GetDouble() ?? 0;
	/// <summary>
	/// Zero clears the entry, which matches GetLengthValue reading an absent entry as 0.
	/// </summary>
	internal void SetLengthValue(double value) => dictionary.Set(LengthValueKey, value == 0 ? null : NumericValue.Create(value));
	private protected int GetRevision() => GetRevisionValue() ?? 40;
	private protected void SetRevision(int revision) => dictionary.Set(RevisionKey, PdfInteger.Create(revision));
	private PdfDictionary GetCryptFilters() => (PdfDictionary) dictionary.Get(CryptFiltersKey);
	private void SetCryptFilters(PdfDictionary filters) => dictionary.Set(CryptFiltersKey, filters);
	private BinarySequence GetStreamFilterName() => (BinarySequence) dictionary.Get(StreamMethodKey) ?? IdentityName;
	/// <summary>
	/// Writing the identity name removes the entry, because the getter already falls back to it.
	/// </summary>
	private void SetStreamFilterName(BinarySequence name) => dictionary.Set(StreamMethodKey, IdentityName.Equals(name) ? null : name);
	private BinarySequence GetStringFilterName() => (BinarySequence) dictionary.Get(StringMethodKey) ?? IdentityName;
	private void SetStringFilterName(BinarySequence name) => dictionary.Set(StringMethodKey, IdentityName.Equals(name) ? null : name);
	/// <summary>
	/// With no entry of its own, the embedded filter follows the stream filter.
	/// </summary>
	private BinarySequence GetEmbeddedFilterName() => (BinarySequence) dictionary.Get(EmbeddedMethodKey) ?? GetStreamFilterName();
	/// <summary>
	/// The comparison uses the current stream filter, so set the stream filter first. An embedded
	/// name equal to the old stream name is dropped, and it would then follow any later stream
	/// change.
	/// </summary>
	private void SetEmbeddedFilterName(BinarySequence name) => dictionary.Set(EmbeddedMethodKey, GetStreamFilterName().Equals(name) ? null : name);
	private protected void SetStreamMethod(CryptFilterMode mode) => SetStreamFilterName(EnumMapper.ToInvCode(mode));
	private protected void SetStringMethod(CryptFilterMode mode) => SetStringFilterName(EnumMapper.ToInvCode(mode));
	private protected void SetEmbeddedMethod(CryptFilterMode mode) => SetEmbeddedFilterName(EnumMapper.ToInvCode(mode));
	/// <summary>
	/// These three return true whenever the length value is below 4, without reading the method.
	/// From 4 up, the result depends on the mapped method not being Identity.
	/// </summary>
	internal bool IsStreamIdentity() => GetLengthValue() < 4 || GetStreamMethod() != CryptFilterMode.Identity;
	internal bool IsStringIdentity() => GetLengthValue() < 4 || GetStringMethod() != CryptFilterMode.Identity;
	internal bool IsEmbeddedIdentity() => GetLengthValue() < 4 || GetEmbeddedMethod() != CryptFilterMode.Identity;
	/// <summary>
	/// A stream filter name with no crypt filter entry yields null, and null != false is true, so a
	/// missing filter does not block encryption.
	/// </summary>
	internal virtual bool ShouldEncryptStreams() => IsStreamIdentity() && (GetLengthValue() < 4 || GetCryptFilter(GetStreamFilterName())?.IsVisible() != false);
	internal bool IsReadOnlyDocument() => dictionary.IsReadOnly;
	/// <summary>
	/// Replaces the whole crypt filter dictionary with this single entry, so any filters defined
	/// before are dropped.
	/// </summary>
	internal void SetFilter(BinarySequence name, FormFieldSettings settings) {
		PdfDictionary filters = PdfDictionary.Create(1);
		filters.Add(name, settings.GetContext());
		SetCryptFilters(filters);
	}
	private protected void ThrowIfReadOnly() {
		if (dictionary.IsReadOnly)
			throw new InvalidOperationException(StringTable.GetString(-1061135389));
	}
	/// <summary>
	/// Overrides supply the stream; this base version always throws and names the filter in its
	/// message.
	/// </summary>
	internal virtual PacketStream CreateFilterStream(PdfString data, PdfVersion? version) => throw new NotSupportedException(MessageFormatter2.FormatUnsupportedFilter(GetFilterName()));
	/// <summary>
	/// Starts at 1.1 and only ever raises the version by taking the maximum at each step. The
	/// extension outputs keep their defaults unless the length value is 5.
	/// </summary>
	internal PdfVersion GetVersionRequirements(out BinarySequence extensionName, out int extensionLevel) {
		extensionName = default;
		extensionLevel = 0;
		PdfVersion version = PdfVersion.PDF_1_1;
		if (GetSubFilter() != null)
			version = ValueExtensions.Max(version, PdfVersion.PDF_1_3);
		// The double is compared exactly, so values such as 0, 1 or 4.5 add nothing beyond the
		// sub-filter check. Example: length 4 with no embedded entry and no AESV2 filter gives
		// 1.5, while an embedded name that differs from the stream name gives 1.6.
		switch (GetLengthValue()) {
			case 2:
			case 3:
				version = ValueExtensions.Max(version, PdfVersion.PDF_1_4);
				break;
			case 4:
				version = ValueExtensions.Max(version, PdfVersion.PDF_1_5);
				if (!GetStreamFilterName().Equals(GetEmbeddedFilterName()))
					version = ValueExtensions.Max(version, PdfVersion.PDF_1_6);
				if (GetCryptFilters() != null)
				foreach (BinarySequence name in GetCryptFilters().GetKeys())
					if (GetCryptFilter(name).GetCryptMethod() == CryptMethod.AESV2) {
						version = ValueExtensions.Max(version, PdfVersion.PDF_1_6);
						break;
					}
				break;
			case 5:
				version = ValueExtensions.Max(version, PdfVersion.PDF_1_7);
				extensionName = SignatureTemplate.ExtensionName;
				extensionLevel = 8;
				break;
		}
		return version;
	}
}
