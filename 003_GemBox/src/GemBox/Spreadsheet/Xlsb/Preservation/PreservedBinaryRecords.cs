/*
 * Keeps binary records grouped by a string name so that they can be written back later.
 */
using GemBox.Spreadsheet.Xlsb.Records;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.Xlsb.Preservation
{
	internal class PreservedBinaryRecords
	{
		private readonly IDictionary<string, IList<Record>> elements = new Dictionary<string, IList<Record>>();

		public IList<Record> this[string name]
		{
			get
			{
				// A missing name returns a new empty list that is not stored, so records added to
				// it are not kept; use Add to store them.
				if (!elements.TryGetValue(name, out var records))
				{
					IList<Record> emptyRecords = new List<Record>();
					return emptyRecords;
				}
				return records;
			}
			set => elements[name] = value;
		}

		public void Add(string name, Record record)
		{
			if (elements.TryGetValue(name, out var records))
			{
				records.Add(record);
			}
			else
			{
				records = new List<Record> { record };
				elements[name] = records;
			}
		}

		/// <summary>
		/// Stores records up to and including the first one whose type equals
		/// lastPreservedRecordType, or up to the end of the enumerator.
		/// </summary>
		public void AddUntil(string name, RecordEnumerator records, int lastPreservedRecordType, bool includeCurrentElement = true)
		{
			if (includeCurrentElement)
				Add(name, records.Current);

			foreach (var record in records)
			{
				Add(name, record);
				if (lastPreservedRecordType == record.TypeId)
					break;
			}
		}
	}
}
