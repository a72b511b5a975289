/*
 * Accumulates workbook-level xlsx data: a workbook XML fragment, preserved shared-string fragments
 * keyed by entry, table ids, attribute name-value pairs for workbookPr and calcPr, and pivot cache
 * and external reference XML strings. Each list grows only through its Add method and is exposed
 * as an enumeration or a read-only wrapper, so readers cannot change it directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using GemBox.OpenXml;

namespace GemBox.Spreadsheet.OpenXml.Preservation
{
	internal class PreservedXlsxWorkbookPart : PreservedWorkbookPart
	{
		private readonly List<string> pivotCaches = new List<String>();
		private readonly List<string> externalReferences = new List<String>();

		private readonly IList<KeyValuePair<String, String>> workbookPrAttributes = new List<KeyValuePair<String, String>>();
		private readonly IList<KeyValuePair<String, String>> calcPrAttributes = new List<KeyValuePair<String, String>>();

		public PreservedOpenXmlFragment Workbook { get; private set; }
		public Dictionary<SharedStringEntry, PreservedOpenXmlFragment> PreservedSharedStrings { get; } = new Dictionary<SharedStringEntry, PreservedOpenXmlFragment>();
		public ReadOnlyCollection<int> TableIds { get; set; }

		public PreservedXlsxWorkbookPart()
		{
			this.Workbook = new PreservedOpenXmlFragment();
		}

		public IEnumerable<KeyValuePair<String, String>> WorkbookPrAttributes
		{
			get { return this.workbookPrAttributes; }
		}

		public IEnumerable<KeyValuePair<String, String>> CalcPrAttributes
		{
			get { return this.calcPrAttributes; }
		}

		public void AddWorkbookPrAttribute(String name, String value)
		{
			// Pairs are kept in call order, and duplicate names are not merged.
			this.workbookPrAttributes.Add(new KeyValuePair<String, String>(name, value));
		}

		public void AddCalcPrAttribute(String name, String value)
		{
			this.calcPrAttributes.Add(new KeyValuePair<String, String>(name, value));
		}

		public ReadOnlyCollection<string> PivotCaches
		{
			// AsReadOnly wraps the live list, so later AddPivotCache calls show through a wrapper
			// returned earlier.
			get { return this.pivotCaches.AsReadOnly(); }
		}

		public void AddPivotCache(String pivotCacheXml)
		{
			this.pivotCaches.Add(pivotCacheXml);
		}

		public ReadOnlyCollection<string> ExternalReferences
		{
			get { return this.externalReferences.AsReadOnly(); }
		}

		public void AddExternalReference(String externalReferenceXml)
		{
			this.externalReferences.Add(externalReferenceXml);
		}
	}
}
