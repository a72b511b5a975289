/*
 * Reads up to four named parts from the wrapped provider's items. For each one it moves an XML
 * reader to a named element and passes it to a routine that applies the content through one shared
 * StyleResolver2 built from the document model. Release performs the reads in a fixed order:
 * options, properties, body, then directives. A part absent from the items is skipped silently.
 */
using System;

internal sealed class PartContentProcessor : DisposableWrapper
{
	private readonly StyleResolver2 resolver;

	private readonly bool addMarkupExtensionFallbacks;

	public PartContentProcessor(CachedEntryProvider provider, GemBox.Document.DocumentModel documentModel, bool addMarkupExtensionFallbacks)
		: base(provider)
	{
		this.addMarkupExtensionFallbacks = addMarkupExtensionFallbacks;
		resolver = new StyleResolver2(documentModel, provider);
	}

	private void ReadPart(string partName, string elementName, Action<XmlElementReader> reader)
	{
		// A missing part is not an error. Its content is simply not applied.
		if (!GetWrapped().GetItems().TryGetEntry(partName, out StreamSource source))
		{
			return;
		}

		using (XmlElementReader elementReader = new XmlElementReader(source.GetStream()))
		{
			// The reader is advanced until it sits on the first element with the requested name,
			// and only then is it handed to the callback.
			do
			{
				elementReader.Read();
			}
			while (elementReader.Name != elementName);
			// The callback runs inside the using block, so the stream is still open while it reads
			// and is disposed once it returns.
			reader(elementReader);
		}
	}

	public override void Release()
	{
		// All four readers share one resolver, so the call order decides which state each later
		// part sees.
		ReadPart(ResourceStrings.GetString(-1864972614), ResourceStrings.GetString(-1864972643), ReadOptions);
		ReadPart(ResourceStrings.GetString(-1864972555), ResourceStrings.GetString(-1864972571), reader => DocumentPropertiesImporter.ImportProperties(reader, resolver));
		ReadPart(ResourceStrings.GetString(-1864972582), ResourceStrings.GetString(-1864972600), ReadBody);
		ReadPart(ResourceStrings.GetString(-1864973013), ResourceStrings.GetString(-1864973032), ReadDirectives);
	}

	private void ReadOptions(XmlElementReader reader)
	{
		OptionCopier.CopyOptions(reader, resolver);
	}

	private void ReadBody(XmlElementReader reader)
	{
		DocumentPropertiesParser.ReadDocumentBody(reader, resolver);
	}

	private void ReadDirectives(XmlElementReader reader)
	{
		SectionComposer.ApplyDirectives(reader, resolver);
	}
}
