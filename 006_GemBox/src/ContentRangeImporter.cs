/*
 * Copies a content range into another document and can detach its top-level pieces. The
 * constructor maps the range's source document to the output document, and ExtractElements walks
 * first children to gather elements before removing them.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;

sealed partial class ContentRangeImporter : RangeCopier
{
	public ContentRangeImporter(ContentRange cr, DocumentModel outputDocument) : base(cr)
	{
		if (outputDocument == null)
			throw new ArgumentNullException(nameof(outputDocument));

		this.importMapping = new ImportMapping(cr.Start.Parent.Document, outputDocument, true);
	}

	protected override Element ImportElement(Element element)
	{
		return this.importMapping.DestinationDocument.Import(element, true, element.ElementType == ElementType.Document ? null : this.importMapping);
	}

	public IEnumerable<Element> ExtractElements()
	{
		this.VerifyCurrentState();

		var elements = new List<Element>();
		// Depth is 1 for text-only content, else path length minus one, plus one at document
		// start; a path of 3 not at document start gives 2.
		ContentRangeImporter.EnumerateAndRemove(this.rootElement, this.IsTextOnly ? 1 : this.rootElementPath.Count - 1 + (this.Content.Start.IsDocumentStart ? 1 : 0), elements);

		foreach (var element in elements)
			if (element.ParentCollection != null)
				element.ParentCollection.Remove(element);

		return elements;
	}

	static void EnumerateAndRemove(Element element, int depth, List<Element> elements)
	{
		// Above depth 0, the first child is descended and its later siblings follow it in the
		// list.
		if (depth == 0)
			elements.Add(element);
		else
		{
			var childElements = element.GetChildElements();
			if (childElements.Count > 0)
				ContentRangeImporter.EnumerateAndRemove(childElements[0], depth - 1, elements);

			for (int i = 1; i < childElements.Count; i++)
				elements.Add(childElements[i]);
		}
	}
}
