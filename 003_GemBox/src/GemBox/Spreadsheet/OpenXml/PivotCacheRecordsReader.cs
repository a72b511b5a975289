/*
 * Loads the row data of a pivot cache part into an existing PivotCache. Each "r" child of the root
 * adds one record, and each child of that record adds one item to it. Items are matched to cache
 * fields by position, so CacheFields must already be filled before reading. Typed value elements
 * are parsed by PivotCacheReader, while "x" elements point into shared items already loaded for
 * the field.
 */
using System;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.PivotTables;

namespace GemBox.Spreadsheet.OpenXml
{
	internal sealed class PivotCacheRecordsReader : OpenXmlPartReader
	{
		#region Instance

		private readonly PivotCache pivotCache;

		/// <summary>
		/// Builds a reader for the part and runs ReadPart at once, which hands the root element to
		/// ReadRootElement.
		/// </summary>
		public static void Read(string pivotCacheRecordsPartPath, ReadContext packageContext, PivotCache pivotCache) =>
			new PivotCacheRecordsReader(pivotCacheRecordsPartPath, packageContext, pivotCache).ReadPart();

		private PivotCacheRecordsReader(string partPath, ReadContext packageContext, PivotCache pivotCache)
			: base(partPath, packageContext) => this.pivotCache = pivotCache;

		#endregion
		#region Base overrides

		protected override bool IsSupported => true;

		protected override PreservedPartBase? PreservedPartCore => null;

		protected override void ReadRootElement(XElement root) => this.ReadPivotCacheRecords(root);

		protected override void AttachPreservedPart()
		{
		}

		#endregion
		#region PivotCacheRecords

		private void ReadPivotCacheRecords(XElement element)
		{
			// Children of the root with any other name are ignored.
			foreach (var childElement in element.Elements)
				if (childElement.Name == "r") ReadPivotCacheRecord(childElement);
		}

		private void ReadPivotCacheRecord(XElement element)
		{
			PivotCacheRecord pivotCacheRecord = this.pivotCache.CacheRecords.Add();

			int fieldIndex = 0;
			foreach (var childElement in element.Elements)
			{
				// The child's position picks the field, so the third child of a record reads
				// against CacheFields[2].
				PivotCacheField cacheField = this.pivotCache.CacheFields[fieldIndex];
				PivotCacheItem pivotCacheItem;

				switch (childElement.Name)
				{
					case "m":
						pivotCacheItem = PivotCacheReader.ReadNoValueItem(cacheField);
						break;

					case "b":
						pivotCacheItem = PivotCacheReader.ReadBooleanItem(childElement, cacheField);
						break;

					case "d":
						pivotCacheItem = PivotCacheReader.ReadDateTimeItem(childElement, cacheField);
						break;

					case "n":
						pivotCacheItem = PivotCacheReader.ReadNumericItem(childElement, cacheField);
						break;

					case "s":
						pivotCacheItem = PivotCacheReader.ReadCharacterItem(childElement, cacheField);
						break;

					case "e":
						pivotCacheItem = PivotCacheReader.ReadErrorItem(childElement, cacheField);
						break;

					case "x":
						pivotCacheItem = ReadSharedItem(childElement, cacheField);
						break;

					default:
						// Any element name outside these seven stops the whole read.
						throw new NotSupportedException();
				}

				pivotCacheRecord.Items.Add(pivotCacheItem);

				fieldIndex++;
			}
		}

		internal static PivotCacheItem ReadSharedItem(XElement element, PivotCacheField cacheField)
		{
			// For example, v="2" returns the third shared item of this field.
			int itemIndex = element.AttributeAsInt("v");

			// Support for shared items (we already have shared items read).
			return cacheField.CacheItems[itemIndex];
		}

		#endregion
	}
}
