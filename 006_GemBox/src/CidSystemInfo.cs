/*
 * Wraps a PDF dictionary that holds three required entries (registry, ordering and supplement) and
 * exposes them as two strings and an int. Instances come either from the factory registered in the
 * static constructor, which wraps an existing dictionary, or from Create, which fills a new
 * dictionary and freezes it. Strings pass through the document encoding both when read and when
 * written. GetCharacterCollection and Matches look only at registry and ordering, so the
 * supplement plays no part in either.
 */
using System;
using System.Globalization;
using System.Text;
using GemBox.Document;

internal sealed partial class CidSystemInfo : CidSystemInfoBase
{
	static CidSystemInfo()
	{
		DataSource2.RegisterFactory(TypeFactory.Create<CidSystemInfo>(dictionary => new CidSystemInfo(dictionary)));
	}

	/// <summary>
	/// Builds a new instance, and Freeze comes last so that all three entries are written before
	/// the dictionary is frozen.
	/// </summary>
	internal static CidSystemInfo Create(string registry, string ordering, int supplement)
	{
		var info = new CidSystemInfo(PdfDictionary.Create(3));
		info.SetRegistry(registry);
		info.SetOrdering(ordering);
		info.SetSupplement(supplement);
		info.Dictionary.Freeze();

		return info;
	}
	private static readonly PdfKeyDescriptor RegistryEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1864711968), PdfObjectType2.String, 276, PdfVersion.PDF_1_0, PdfRequirement.Required);
	private void SetRegistryValue(ByteSequence value) => base.Dictionary.SetInheritableValue(RegistryEntry, value);

	private static readonly PdfKeyDescriptor OrderingEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1864699612), PdfObjectType2.String, 277, PdfVersion.PDF_1_0, PdfRequirement.Required);
	private void SetOrderingValue(ByteSequence value) => base.Dictionary.SetInheritableValue(OrderingEntry, value);

	private static readonly PdfKeyDescriptor SupplementEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1864711983), PdfObjectType2.Number, 277, PdfVersion.PDF_1_0, PdfRequirement.Required);
	private void SetSupplementValue(CachedNumber value) => base.Dictionary.SetInheritableValue(SupplementEntry, value);

	public string GetRegistry() => GetRegistryValue().ToEncodedString(ByteReaderFactory.GetDocEncoding());
	private void SetRegistry(string value) => SetRegistryValue(ByteSequence.ParseWithEncoding(value, ByteReaderFactory.GetDocEncoding(), StringEncodingKind.Literal));

	public string GetOrdering() => GetOrderingValue().ToEncodedString(ByteReaderFactory.GetDocEncoding());
	private void SetOrdering(string value) => SetOrderingValue(ByteSequence.ParseWithEncoding(value, ByteReaderFactory.GetDocEncoding(), StringEncodingKind.Literal));

	public int GetSupplement() => GetSupplementValue().GetInt32();
	private void SetSupplement(int value) => SetSupplementValue(CachedNumber.FromInt32(value));

	/// <summary>
	/// Points the dictionary's Owner back at this wrapper, so the two reference each other. Source
	/// and GetSourceStore both return this same dictionary.
	/// </summary>
	private CidSystemInfo(PdfDictionary dictionary)
	{
		base.Dictionary = dictionary;
		base.Dictionary.Owner = this;
	}

	internal sealed override DataSource2 Source => base.Dictionary;

	internal sealed override PdfDictionary GetSourceStore() => base.Dictionary;

	/// <summary>
	/// Returns Unknown unless the registry equals one expected string. It then maps four known
	/// ordering strings to their collections, and any other ordering also gives Unknown. The string
	/// comparisons are exact and case-sensitive.
	/// </summary>
	internal CharacterCollection GetCharacterCollection()
	{
		if (GetRegistry() != ResourceStrings.GetString(-1864926994))
			return CharacterCollection.Unknown;

		var ordering = GetOrdering();
		if (ordering == ResourceStrings.GetString(-1864710542))
			return CharacterCollection.Adobe_GB1_UCS2;
		if (ordering == ResourceStrings.GetString(-1864710536))
			return CharacterCollection.Adobe_CNS1_UCS2;
		if (ordering == ResourceStrings.GetString(-1864710547))
			return CharacterCollection.Adobe_Japan1_UCS2;
		if (ordering == ResourceStrings.GetString(-1864710576))
			return CharacterCollection.Adobe_Korea1_UCS2;

		return CharacterCollection.Unknown;
	}

	/// <summary>
	/// Compares the raw encoded values rather than decoded strings and ignores the supplement. Two
	/// instances that differ only in supplement therefore match.
	/// </summary>
	internal bool Matches(CidSystemInfo other)
	{
		return GetRegistryValue().Equals(other.GetRegistryValue()) && GetOrderingValue().Equals(other.GetOrderingValue());
	}

	public override string ToString()
	{
		return String.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864710589), GetRegistry(), GetOrdering(), GetSupplement());
	}

	[Serializable]
	private sealed class Factory
	{
		public static readonly Factory Instance = new Factory();

		internal CidSystemInfo Create(PdfDictionary dictionary) => new CidSystemInfo(dictionary);
	}
}
