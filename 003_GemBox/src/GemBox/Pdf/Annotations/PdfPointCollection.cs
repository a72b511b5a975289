/*
 * Presents a flat PDF number array as a list of points, each x, y pair forming one point, by
 * viewing the provider's array through an attached PdfNumberCollection. Reads treat a missing
 * array as an empty list, inserts create the array through GetProviderEditableArray, removals set
 * the provider's array back to null once it is empty, and every change that takes place calls the
 * optional onChangedAction.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using System;

namespace GemBox.Pdf.Annotations
{
	internal sealed class PdfPointCollection : PdfCollection<PdfPoint>
	{
		private readonly IPdfArrayProvider arrayProvider;
		private readonly Action onChangedAction;

		internal PdfPointCollection(IPdfArrayProvider arrayProvider, Action onChangedAction = null) : base(null)
		{
			this.arrayProvider = arrayProvider;
			this.onChangedAction = onChangedAction;
		}

		private PdfNumberCollection Numbers => this.arrayProvider.Array?.GetOrCreateAttachedObject<PdfNumberCollection>();

		private PdfNumberCollection GetOrCreateNumbers()
		{
			return this.GetProviderEditableArray().GetOrCreateAttachedObject<PdfNumberCollection>();
		}

		internal override IPdfArrayProvider ArrayProvider => this.arrayProvider;

		internal override PdfBasicCollection Source => throw new NotSupportedException();
		internal override PdfArray Items => this.arrayProvider.Array;

		private protected override int ItemCount
		{
			get
			{
				var numbers = this.Numbers;
				// An odd trailing number forms no point, since the count is halved with integer
				// division.
				return numbers == null ? 0 : numbers.Count / 2;
			}
		}

		private protected override int ItemsVersion => this.arrayProvider.Array?.Version ?? 0;

		private protected override PdfPoint GetItem(int index)
		{
			if (index < 0 || index >= this.ItemCount)
				throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, this.ItemCount - 1));

			var numbers = this.Numbers;
			// Point i occupies numbers 2i and 2i+1.
			index *= 2;

			return new PdfPoint(
				numbers[index],
				numbers[index + 1]
			);
		}

		private protected override void SetItem(int index, PdfPoint item)
		{
			if (index < 0 || index >= this.ItemCount)
				throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, this.ItemCount - 1));

			var numbers = this.Numbers;
			index *= 2;
			numbers[index] = item.X;
			numbers[index + 1] = item.Y;

			this.onChangedAction?.Invoke();
		}

		private protected override void InsertItem(int index, PdfPoint item)
		{
			if (index < 0 || index > this.ItemCount)
				throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, this.ItemCount));

			var numbers = GetOrCreateNumbers();
			// Inserting at index 1 into [x0 y0] puts X at 2 and Y at 3, giving [x0 y0 x1 y1].
			index *= 2;
			numbers.Insert(index, item.X);
			numbers.Insert(index + 1, item.Y);

			this.onChangedAction?.Invoke();
		}

		private protected override void RemoveItem(int index)
		{
			var numbers = this.Numbers;

			if (numbers != null)
			{
				index *= 2;
				// Y is removed before X so that the X position is still at index when its turn
				// comes.
				numbers.RemoveAt(index + 1);
				numbers.RemoveAt(index);

				// Set null again if needed, because above RemoveAt() actions ran a new PdfArray, if the count reached 0,
				// because the used NotifyChange() called GetProviderEditableArray() since this collection is attached to
				// the array, not to the provider.
				if (numbers.Count == 0)
					this.arrayProvider.Array = null;

				this.onChangedAction?.Invoke();
			}
		}

		private protected override void ClearItems()
		{
			var numbers = this.Numbers;

			if (numbers != null)
			{
				numbers.Clear();

				// Set null again, because above Clear() action ran a new PdfArray,
				// because the used NotifyChange() called GetProviderEditableArray() since this collection is attached to
				// the array, not to the provider.
				this.ArrayProvider.Array = null;
				this.onChangedAction?.Invoke();
			}
		}

		private protected override int IndexOfItem(PdfPoint item)
		{
			// Linear scan comparing each rebuilt point with Equals; returns -1 when none matches.
			for (var i = 0; i < this.ItemCount; i++)
			{
				if (item.Equals(this.GetItem(i)))
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Points have no single array object per item, so per-item conversions are not supported.
		/// </summary>
		private protected override PdfPoint ConvertItem(PdfBasicObject value) => throw new NotSupportedException();
		private protected override PdfBasicObject ConvertBackItem(PdfPoint item) => throw new NotSupportedException();
	}
}
