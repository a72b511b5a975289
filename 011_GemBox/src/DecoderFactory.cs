/*
 * Picks an IContainerItem implementation from a format GUID. To build one from a stream, it wraps
 * the stream in a Document3, reads the GUID from that document and attaches the document to the
 * result.
 */
#nullable disable

using System;
using System.IO;

/// <summary>
/// For internal use only.
/// </summary>
internal static class DecoderFactory
{
	public static IContainerItem CreateFromGuid(Guid formatGuid)
	{
		if (formatGuid == Localization.KnownGuids.ExtraGuid)
			return new DocumentLoader(formatGuid);
		else if (formatGuid == Localization.KnownGuids.AltGuid || formatGuid == Localization.KnownGuids.SpareGuid)
			return new aai(formatGuid);
		else if (Localization.PrimaryLabels.ContainsKey(formatGuid))
			return new hke(formatGuid);

		// Any GUID not matched above falls back to avc.
		return new avc();
	}

	public static IContainerItem CreateFromStream(Stream stream)
	{
		Document3 document = new Document3(stream);
		IContainerItem result = CreateFromGuid(document.xtz().aecx());
		result.Attach(document);

		return result;
	}
}
