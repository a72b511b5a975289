/*
 * Presents a flat PDF number array as a list of quadrilaterals, eight numbers (four X/Y points)
 * per quad, stored in an array supplied by an array provider. Reads go through Numbers, which
 * yields null when the provider has no array, while inserts go through GetOrCreateNumbers, which
 * makes an editable array first. Each read passes through Reorder and each write through
 * ReorderBack, empty hooks that subclasses can override to change point order. Every successful
 * mutation notifies the owning annotation, and removing the last quad or clearing drops the array
 * from the provider.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
	internal class PdfQuadCollection : PdfCollection<PdfQuad>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IPdfArrayProvider arrayProvider;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfAnnotation annotation;

		/// <summary>
		/// No underlying collection goes to the base; items live only in the provider's array, so
		/// Source and the item converters are unsupported.
		/// </summary>
		internal PdfQuadCollection(IPdfArrayProvider arrayProvider, PdfAnnotation annotation) : base(null)
		{
			this.arrayProvider = arrayProvider;
			this.annotation = annotation;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfNumberCollection? Numbers
		{
			// Yields null when the provider has no array, so reading never creates one.
			get => this.arrayProvider.Array?.GetOrCreateAttachedObject<PdfNumberCollection>();
		}

		private PdfNumberCollection GetOrCreateNumbers()
		{
			return this.GetProviderEditableArray().GetOrCreateAttachedObject<PdfNumberCollection>();
		}

		internal sealed override IPdfArrayProvider ArrayProvider => this.arrayProvider;

		internal sealed override PdfBasicCollection Source
		{
			get => throw new NotSupportedException();
		}

		internal sealed override PdfArray? Items => this.arrayProvider.Array;

		private protected sealed override int ItemCount
		{
			// Integer division drops a trailing partial quad, e.g. 17 numbers give 2 quads.
			get => this.Numbers is { } numbers ? numbers.Count / 8 : 0;
		}

		private protected sealed override int ItemsVersion
		{
			get => this.arrayProvider.Array?.Version ?? 0;
		}

		private protected sealed override PdfQuad GetItem(int index)
		{
			// The unsigned cast makes negative indexes fail the same range check.
			if ((uint)index >= (uint)this.ItemCount)
				throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(min: 0, max: this.ItemCount - 1));

			var numbers = this.Numbers!;

			// Converts the quad index to its first number, e.g. quad 2 starts at number 16 and
			// spans 16..23.
			index *= 8;

			var quad = new PdfQuad(
				new PdfPoint(numbers[index + 0], numbers[index + 1]),
				new PdfPoint(numbers[index + 2], numbers[index + 3]),
				new PdfPoint(numbers[index + 4], numbers[index + 5]),
				new PdfPoint(numbers[index + 6], numbers[index + 7])
			);

			this.Reorder(ref quad);

			return quad;
		}

		private protected sealed override void SetItem(int index, PdfQuad item)
		{
			if ((uint)index >= (uint)this.ItemCount)
				throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(min: 0, max: this.ItemCount - 1));

			// Converted back to stored point order before writing, mirroring the Reorder in
			// GetItem.
			this.ReorderBack(ref item);

			var numbers = this.Numbers!;

			index *= 8;

			numbers[index + 0] = item.point0.X;
			numbers[index + 1] = item.point0.Y;
			numbers[index + 2] = item.point1.X;
			numbers[index + 3] = item.point1.Y;
			numbers[index + 4] = item.point2.X;
			numbers[index + 5] = item.point2.Y;
			numbers[index + 6] = item.point3.X;
			numbers[index + 7] = item.point3.Y;

			this.annotation?.OnQuadsChanged();
		}

		private protected sealed override void InsertItem(int index, PdfQuad item)
		{
			// Index equal to ItemCount is allowed and appends at the end.
			if ((uint)index > (uint)this.ItemCount)
				throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(min: 0, max: this.ItemCount));

			this.ReorderBack(ref item);

			// Unlike SetItem, this creates the array when missing, since inserting into an empty
			// collection is valid.
			var numbers = this.GetOrCreateNumbers();

			index *= 8;

			numbers.Insert(index + 0, item.point0.X);
			numbers.Insert(index + 1, item.point0.Y);
			numbers.Insert(index + 2, item.point1.X);
			numbers.Insert(index + 3, item.point1.Y);
			numbers.Insert(index + 4, item.point2.X);
			numbers.Insert(index + 5, item.point2.Y);
			numbers.Insert(index + 6, item.point3.X);
			numbers.Insert(index + 7, item.point3.Y);

			this.annotation?.OnQuadsChanged();
		}

		private protected sealed override void RemoveItem(int index)
		{
			// With no array there is nothing to remove and no exception is thrown.
			if (this.Numbers is { } numbers)
			{
				// Called only to validate the index; the quad itself is discarded.
				this.GetItem(index);

				index *= 8;

				// Removing from the last of the eight backwards keeps the earlier positions from
				// shifting.
				for (var i = 7; i >= 0; i--)
					numbers.RemoveAt(index + i);

				// An emptied array is removed from the provider rather than left empty.
				if (numbers.Count == 0)
					this.arrayProvider.Array = null;

				this.annotation?.OnQuadsChanged();
			}
		}

		private protected sealed override void ClearItems()
		{
			if (this.Numbers is { } numbers)
			{
				numbers.Clear();
				this.ArrayProvider.Array = null;

				this.annotation?.OnQuadsChanged();
			}
		}

		private protected sealed override int IndexOfItem(PdfQuad item)
		{
			// Each candidate is built by GetItem, so comparison happens on reordered quads.
			for (var i = 0; i < this.ItemCount; i++)
			{
				if (item.Equals(this.GetItem(i)))
					return i;
			}

			return -1;
		}

		private protected sealed override PdfQuad ConvertItem(PdfBasicObject? value)
		{
			throw new NotSupportedException();
		}

		private protected sealed override PdfBasicObject? ConvertBackItem(PdfQuad item)
		{
			throw new NotSupportedException();
		}

		private protected virtual void Reorder(ref PdfQuad quad)
		{

		}

		private protected virtual void ReorderBack(ref PdfQuad quad)
		{

		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfRect Bounds
		{
			get
			{
				// Fewer than two numbers means no point, giving an empty default rectangle.
				if (this.Numbers is not { Count: >= 2 } numbers)
					return default;

				var minX = numbers[0];
				var maxX = minX;
				var minY = numbers[1];
				var maxY = minY;
				var count = numbers.Count;

				// Even positions hold X values and odd positions hold Y values; e.g. numbers
				// 1,2,5,0,3,4 give X 1..5 and Y 0..4, so the rectangle is (1, 0, 4, 4).
				for (var i = 2; i < count; i += 2)
				{
					var num = numbers[i];

					if (num < minX)
						minX = num;
					else if (num > maxX)
						maxX = num;
				}

				for (var i = 3; i < count; i += 2)
				{
					var num = numbers[i];

					if (num < minY)
						minY = num;
					else if (num > maxY)
						maxY = num;
				}

				return new PdfRect(minX, minY, maxX - minX, maxY - minY);
			}
		}
	}
}
