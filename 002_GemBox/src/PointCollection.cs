/*
 * Presents the owner's flat numeric points array as a list of PdfPoint, two entries per point, x
 * then y. Each edit runs the optional changed callback. Removing the last point, or clearing, sets
 * the owner's array to null.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed partial class PointCollection : PdfCollection<PdfPoint>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly AnnotationHost owner;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Action changed;

	internal PointCollection(AnnotationHost owner, Action changed = null) : base(null)
	{
		this.owner = owner;
		this.changed = changed;
	}

	internal override AnnotationHost GetOwner() => this.owner;

	internal override PdfBasicCollection Source => throw new NotSupportedException();

	internal override PdfArray GetSourceArray() => this.owner.GetPointsArray();

	/// <summary>
	/// An odd trailing entry is ignored: 5 values give 2 points.
	/// </summary>
	private protected override int GetPointCount()
	{
		var values = this.GetValues();
		if (values == null)
			return 0;

		return values.Count / 2;
	}

	/// <summary>
	/// Uses the array's GetRefCount as the version, or 0 when there is no array.
	/// </summary>
	private protected override int GetVersion() => this.owner.GetPointsArray()?.GetRefCount() ?? 0;

	private protected override PdfPoint GetPoint(int index)
	{
		if (index < 0 || index >= this.GetPointCount())
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898167741), index, FormatHelpers.FormatPairValues(0, this.GetPointCount() - 1));

		var values = this.GetValues();
		// For example, point 2 lives at entries 4 and 5.
		index *= 2;
		return new PdfPoint(values[index], values[index + 1]);
	}

	private protected override void SetPoint(int index, PdfPoint point)
	{
		if (index < 0 || index >= this.GetPointCount())
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898167728), index, FormatHelpers.FormatPairValues(0, this.GetPointCount() - 1));

		var values = this.GetValues();
		index *= 2;
		values[index] = point.X;
		values[index + 1] = point.Y;
		this.changed?.Invoke();
	}

	private protected override void InsertPoint(int index, PdfPoint point)
	{
		// index may equal the count, which appends. Only insert uses GetOrCreateValues, so it is
		// the one edit that works when no array exists yet.
		if (index < 0 || index > this.GetPointCount())
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898167723), index, FormatHelpers.FormatPairValues(0, this.GetPointCount()));

		var values = this.GetOrCreateValues();
		index *= 2;
		values.Insert(index, point.X);
		values.Insert(index + 1, point.Y);
		this.changed?.Invoke();
	}

	private protected override void RemovePoint(int index)
	{
		var values = this.GetValues();
		if (values != null)
		{
			index *= 2;
			// The y entry goes first so that index still points at x when x is removed.
			values.RemoveAt(index + 1);
			values.RemoveAt(index);
			if (values.Count == 0)
				this.owner.SetPointsArray(null);

			this.changed?.Invoke();
		}
	}

	private protected override void ClearPoints()
	{
		var values = this.GetValues();
		if (values != null)
		{
			values.Clear();
			this.GetOwner().SetPointsArray(null);
			this.changed?.Invoke();
		}
	}

	private protected override int IndexOfPoint(PdfPoint point)
	{
		// Compares with PdfPoint.Equals and returns the first matching index, or -1.
		for (int i = 0; i < this.GetPointCount(); i++)
		{
			if (point.Equals(this.GetPoint(i)))
				return i;
		}

		return -1;
	}

	private protected override PdfPoint FromBasicObject(PdfBasicObject obj) => throw new NotSupportedException();

	private protected override PdfBasicObject ToBasicObject(PdfPoint point) => throw new NotSupportedException();
}
