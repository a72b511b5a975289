/*
 * Presents a flat vector of doubles as a list of four-corner quads, each stored as eight
 * consecutive values: top-left, top-right, bottom-right and bottom-left, with x before y. Reads
 * and in-place changes use the vector from buhi, which can be null when there is no data, while
 * inserts use the one from buhj. Every successful edit calls cczm on the annotation when one was
 * given, and removing the last quad or clearing hands null to the adapter. Text parsing, text
 * formatting and the Source property throw NotSupportedException, so data is reached only through
 * the adapter.
 */
using System;
using System.Diagnostics;

internal partial class BezierPointList : EntryCollectionBase<Quad> {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ListAdapterBase adapter;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Annotation annotation;

	internal BezierPointList(ListAdapterBase adapter, Annotation annotation) : base(null) {
		this.adapter = adapter;
		this.annotation = annotation;
	}

	internal sealed override ListAdapterBase GetAdapter() {
		return adapter;
	}

	internal sealed override DataSource2 Source {
		get { throw new NotSupportedException(); }
	}

	internal sealed override PdfArray GetSourceData() {
		return adapter.__n058dc965aa00573c3ad77f2e();
	}

	/// <summary>
	/// Integer division by eight: 16 values give 2 quads, and 19 values also give 2 because an
	/// incomplete group is ignored; a null vector counts as empty.
	/// </summary>
	private protected sealed override int GetLength() {
		DoubleVector values = buhi();

		if (values == null)
			return 0;

		return values.Count / 8;
	}

	private protected sealed override int GetCapacity() {
		// Reports the capacity of the adapter's array, or 0 when the adapter has none.
		return adapter.__n058dc965aa00573c3ad77f2e()?.cptc() ?? 0;
	}

	private protected sealed override Quad GetItem(int index) {
		if (index < 0 || index >= GetLength())
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864696022), index, StringFormatter.amem(0, GetLength() - 1));

		DoubleVector values = buhi();
		// Converts the quad index to the offset of its first value: index 2 reads values 16
		// through 23.
		index *= 8;

		Quad item = new Quad(
			new Point2D(values[index], values[index + 1]),
			new Point2D(values[index + 2], values[index + 3]),
			new Point2D(values[index + 4], values[index + 5]),
			new Point2D(values[index + 6], values[index + 7])
		);
		// Overridable hook that runs on every read; the base version leaves the quad unchanged.
		NormalizeItem(ref item);

		return item;
	}

	private protected sealed override void SetItem(int index, Quad item) {
		if (index < 0 || index >= GetLength())
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864696033), index, StringFormatter.amem(0, GetLength() - 1));

		// The hook runs before any value is written, so an override that replaces the quad changes
		// what is stored.
		ValidateItem(ref item);

		DoubleVector values = buhi();
		index *= 8;

		values[index] = item.TopLeft.X();
		values[index + 1] = item.TopLeft.Y();
		values[index + 2] = item.TopRight.X();
		values[index + 3] = item.TopRight.Y();
		values[index + 4] = item.BottomRight.X();
		values[index + 5] = item.BottomRight.Y();
		values[index + 6] = item.BottomLeft.X();
		values[index + 7] = item.BottomLeft.Y();

		annotation?.cczm();
	}

	private protected sealed override void InsertItem(int index, Quad item) {
		// An index equal to the current length is allowed and appends after the last quad.
		if (index < 0 || index > GetLength())
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864696060), index, StringFormatter.amem(0, GetLength()));

		ValidateItem(ref item);

		DoubleVector values = buhj();
		index *= 8;

		// Each Insert shifts the later values right, so the eight values land in consecutive slots
		// starting at the quad's offset.
		values.Insert(index, item.TopLeft.X());
		values.Insert(index + 1, item.TopLeft.Y());
		values.Insert(index + 2, item.TopRight.X());
		values.Insert(index + 3, item.TopRight.Y());
		values.Insert(index + 4, item.BottomRight.X());
		values.Insert(index + 5, item.BottomRight.Y());
		values.Insert(index + 6, item.BottomLeft.X());
		values.Insert(index + 7, item.BottomLeft.Y());

		annotation?.cczm();
	}

	private protected sealed override void RemoveItemAt(int index) {
		DoubleVector values = buhi();

		if (values != null) {
			// Called only for its range check, so a bad index throws before any value is removed.
			GetItem(index);

			index *= 8;

			// Removes from the highest offset down, so the offsets still to be removed are not
			// shifted by earlier removals.
			for (int i = 7; i >= 0; i--)
				values.RemoveAt(index + i);

			if (values.Count == 0)
				adapter.__nb6560ab2c93171f3f6526f23(null);

			annotation?.cczm();
		}
	}

	private protected sealed override void ClearItems() {
		DoubleVector values = buhi();

		if (values != null) {
			values.Clear();
			GetAdapter().__nb6560ab2c93171f3f6526f23(null);
			annotation?.cczm();
		}
	}

	private protected sealed override int IndexOfItem(Quad item) {
		// Linear search that compares against quads rebuilt by GetItem, so the comparison sees
		// them after NormalizeItem.
		for (int i = 0; i < GetLength(); i++) {
			if (item.Equals(GetItem(i)))
				return i;
		}

		return -1;
	}

	private protected sealed override Quad ParseItem(Operand value) {
		throw new NotSupportedException();
	}

	private protected sealed override Operand FormatItem(Quad item) {
		throw new NotSupportedException();
	}

	private protected virtual void NormalizeItem(ref Quad item) {
	}

	private protected virtual void ValidateItem(ref Quad item) {
	}

	/// <summary>
	/// Scans even positions for x and odd positions for y over the whole vector. For values [1, 2,
	/// 5, 0], x ranges from 1 to 5 and y from 0 to 2, giving a rectangle at (1, 0) with width 4 and
	/// height 2; null or fewer than two values give the default rectangle.
	/// </summary>
	internal DoubleRect GetBounds() {
		double value;
		DoubleVector values = buhi();

		if (values == null || values.Count < 2)
			return default(DoubleRect);

		double minX, minY;
		int i, j;
		double maxX = minX = values[0];
		double maxY = minY = values[1];
		int count = values.Count;

		for (i = 2; i < count; i += 2) {
			value = values[i];

			if (value < minX)
				minX = value;

			if (value > maxX)
				maxX = value;
		}

		for (j = 3; j < count; j += 2) {
			value = values[j];

			if (value < minY)
				minY = value;

			if (value > maxY)
				maxY = value;
		}

		return new DoubleRect(minX, minY, maxX - minX, maxY - minY);
	}
}
