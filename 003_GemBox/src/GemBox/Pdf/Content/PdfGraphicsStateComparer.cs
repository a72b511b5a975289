/*
 * Compares graphics states by their underlying dictionaries: equal states have the same entry
 * count and, in enumeration order, the same keys, with values compared by the per-key info in
 * PdfFormatHelper.graphicsStateEntries. Keys missing from that table are matched by key alone, and
 * the hash combines only entries the table knows.
 */
using GemBox.Pdf.Objects;
using System.Collections.Generic;

namespace GemBox.Pdf.Content
{
	internal sealed class PdfGraphicsStateComparer : IEqualityComparer<PdfGraphicsState>
	{
		private PdfGraphicsStateComparer()
		{
		}

		public static PdfGraphicsStateComparer Instance = new PdfGraphicsStateComparer();

		public bool Equals(PdfGraphicsState x, PdfGraphicsState y)
		{
			return Equals(x.dictionary, y.dictionary);
		}

		public int GetHashCode(PdfGraphicsState obj)
		{
			var hashCode = new System.HashCode();

			foreach (var entry in obj.dictionary)
				if (PdfFormatHelper.graphicsStateEntries.TryGetValue(entry.Key, out var info))
					hashCode.Add(info.GetHashCode(entry.Value));

			return hashCode.ToHashCode();
		}

		private static bool Equals(PdfDictionary x, PdfDictionary y)
		{
			if (x.Count != y.Count)
				return false;

			return Equals(x.GetEnumerator(), y.GetEnumerator());
		}

		private static bool Equals(PdfDictionary.Enumerator x, PdfDictionary.Enumerator y)
		{
			// The non-short-circuit & advances both enumerators on every pass; counts already
			// match, so they run out together.
			while (x.MoveNext() & y.MoveNext())
			{
				var xEntry = x.Current;
				var yEntry = y.Current;

				if (!xEntry.Key.Equals(yEntry.Key))
					return false;

				if (PdfFormatHelper.graphicsStateEntries.TryGetValue(xEntry.Key, out var info) &&
						!info.Equals(xEntry.Value, yEntry.Value))
					return false;
			}

			return true;
		}
	}
}
