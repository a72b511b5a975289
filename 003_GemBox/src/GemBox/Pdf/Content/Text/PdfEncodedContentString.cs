/*
 * Holds the operand of a text-showing operation, either one string or an array mixing strings with
 * numeric position adjustments. Constructors collapse a one-string array to that string and make
 * other arrays deep read-only, so stored values stay fixed for equality and hashing. A default
 * instance has a null value, which every member reads as an empty literal string. Show sends
 * strings and arrays to different context methods, and AppendDisplacement moves a text matrix by
 * the measured width.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GemBox.Pdf.Content.Text.Calculators;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Text {
	readonly struct PdfEncodedContentString : IEquatable<PdfEncodedContentString> {

		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly PdfBasicObject value; // PdfString or PdfArray (with multiple items).

		#endregion

		#region Methods

		/// <summary>
		/// Rejects null and zero-length input; the internal constructors do not check for either.
		/// </summary>
		public static PdfEncodedContentString Create(PdfString value) => !(value is null) ? value.Length != 0 ? new PdfEncodedContentString(value) : throw new ArgumentException("Value is empty.", nameof(value)) : throw new ArgumentNullException(nameof(value));

		public static PdfEncodedContentString Create(PdfArray value) => value != null ? value.Count != 0 ? new PdfEncodedContentString(value) : throw new ArgumentException("Value is empty.", nameof(value)) : throw new ArgumentNullException(nameof(value));

		internal PdfEncodedContentString(PdfString value) => this.value = value;

		internal PdfEncodedContentString(PdfArray value) {
			// A one-string array such as [(abc)] is stored as the string (abc), so it equals
			// Create((abc)).
			if (value.Count == 1) {
				var item = value[0];

				if (item.ObjectType == PdfBasicObjectType.String) {
					this.value = (PdfString)item;
					return;
				}
			}

			// Freezing the array keeps its items, and thus equality and hash, from changing after
			// construction.
			value.SetDeepReadOnly();
			this.value = value;
		}

		#endregion

		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsEmpty {
			get {
				var v = ValueOrEmpty;

				return v.ObjectType switch {
					PdfBasicObjectType.String => ((PdfString)v).Length == 0,
					PdfBasicObjectType.Array => ((PdfArray)v).Count == 0,
					_ => true,
				};
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double InitialPositionAdjustment {
			get {
				var result = 0d;

				if (value?.ObjectType == PdfBasicObjectType.Array) {
					var array = (PdfArray)value;

					// First there could be some initial position adjustments.
					for (var i = 0; i < array.Count; ++i) {
						var item = array[i];

						if (item.ObjectType != PdfBasicObjectType.Number)
							break;

						result += ((PdfNumber)item).Value;
					}
				}

				return result;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfBasicObject ValueOrEmpty => value ?? PdfString.EmptyLiteral;

		#endregion

		#region Methods

		/// <summary>
		/// Walks back from itemIndex past trailing numbers and counts items from startItemIndex up
		/// to the last non-number item, inclusive. For [(A) 10 (B) 5 6] with itemIndex 4 and start
		/// 0, it stops at 2 and returns 3; an all-number range returns 0. The value must be an
		/// array.
		/// </summary>
		internal int GetItemCount(int itemIndex, int startItemIndex) {
			var array = (PdfArray)value;

			while ((itemIndex >= startItemIndex) && array[itemIndex].ObjectType == PdfBasicObjectType.Number)
				itemIndex -= 1;

			return ((itemIndex - startItemIndex) + 1);
		}

		/// <summary>
		/// Drops zero adjustments and joins neighbouring strings of the same form, but only when at
		/// least one zero is present. For example, [(A) 0 (B)] becomes [(AB)], which the
		/// constructor then collapses to (AB). Strings of different forms stay separate items.
		/// </summary>
		internal PdfEncodedContentString GetOptimized() {
			var v = ValueOrEmpty;

			if (v.ObjectType != PdfBasicObjectType.Array)
				return this;

			var array = (PdfArray)v;

			// Optimize only if there are any zero value items.
			if (!array.Any(x => (x.ObjectType == PdfBasicObjectType.Number) && ((PdfNumber)x).Value == 0))
				return this;

			// Remove all number items equal to 0 and all consecutive string items with the same form.
			var items = new List<PdfBasicObject>();

			foreach (var item in array) {
				switch (item.ObjectType) {
					case PdfBasicObjectType.Number:
						// Skip number items equal to 0.
						if (((PdfNumber)item).Value != 0)
							items.Add(item);
						break;

					case PdfBasicObjectType.String:
						var prevItem = items.LastOrDefault();

						// Don't merge any strings if it's the first or a non-string item.
						if (prevItem?.ObjectType != PdfBasicObjectType.String) {
							items.Add(item);
							break;
						}

						var prevString = (PdfString)prevItem;
						var string_ = (PdfString)item;

						// Merge strings if they are of the same form.
						if (prevString.Form == string_.Form) {
							items[items.Count - 1] = PdfString.Create(prevString.Form, prevString.Concat(string_).ToArray());
						} else {
							items.Add(item);
						}

						break;
				}
			}

			return new PdfEncodedContentString(PdfArray.Create(items));
		}

		internal PdfEncodedContentString Substring(int itemIndex, int itemCount) {
			var array = (PdfArray)ValueOrEmpty;

			// A count of 1 expects a string at itemIndex and returns it unwrapped.
			if (itemCount == 1) {
				return new PdfEncodedContentString((PdfString)array[itemIndex]);
			}

			var result = PdfArray.Create(itemCount);

			for (var i = 0; i < itemCount; ++i) {
				result.Add(array[itemIndex + i]);
			}

			return new PdfEncodedContentString(result);
		}

		public override string ToString() {
			var v = ValueOrEmpty;

			switch (v.ObjectType) {
				case PdfBasicObjectType.String:
					return v.DebuggerDisplayValue;

				case PdfBasicObjectType.Array:
					var array = (PdfArray)v;

					var sb = StringBuilderCache.Acquire();

					sb.Append('[');
					for (var i = 0; i < array.Count; ++i) {
						sb.Append(array[i].DebuggerDisplayValue).Append(' ');
					}
					// Drops the trailing space after the last item; an empty array prints as [].
					if (array.Count > 0) --sb.Length;
					sb.Append(']');

					return StringBuilderCache.ReleaseAndToString(sb);
			}

			return base.ToString();
		}

		/// <summary>
		/// A default instance and one holding an empty literal compare through the same
		/// ValueOrEmpty value. Arrays are equal only when they have the same count and each item is
		/// equal in order.
		/// </summary>
		public bool Equals(PdfEncodedContentString other) {
			var first = ValueOrEmpty;
			var second = other.ValueOrEmpty;

			if (first.ObjectType == second.ObjectType) {
				switch (first.ObjectType) {
					case PdfBasicObjectType.String:
						return ((PdfString)first).Equals(second);

					case PdfBasicObjectType.Array:
						var firstArray = (PdfArray)first;
						var secondArray = (PdfArray)second;

						if (firstArray.Count == secondArray.Count) {
							for (var i = 0; i < firstArray.Count; ++i) {
								if (!firstArray[i].Equals(secondArray[i]))
									return false;
							}

							return true;
						}

						break;
				}
			}

			return false;
		}

		public override bool Equals(object obj) => obj is PdfEncodedContentString contentString && Equals(contentString);

		public override int GetHashCode() {
			var v = ValueOrEmpty;

			switch (v.ObjectType) {
				case PdfBasicObjectType.String:
					return v.GetHashCode();

				case PdfBasicObjectType.Array:
					// Combines item hashes in order, matching the item-by-item comparison in
					// Equals.
					var hashCode = new HashCode();
					var array = (PdfArray)v;

					for (var i = 0; i < array.Count; ++i) {
						hashCode.Add(array[i].GetHashCode());
					}

					return hashCode.ToHashCode();
			}

			return base.GetHashCode();
		}

		internal void Show(IPdfContentContext context) {
			switch (ValueOrEmpty.ObjectType) {
				case PdfBasicObjectType.String:
					context.ShowText(this);
					break;

				case PdfBasicObjectType.Array:
					context.ShowKernedText(this);
					break;
			}
		}

		internal void AppendDisplacement(ref PdfMatrix transform, PdfTextFormatData textFormat) {
			var displacement = PdfTextDisplacementCalculator.GetDisplacement(ValueOrEmpty, textFormat);
			// In vertical writing mode the text moves down by the displacement (negative y);
			// otherwise it moves right along x.
			var translate = textFormat.Font.IsVerticalWritingMode ? PdfMatrix.CreateTranslation(0, -displacement) : PdfMatrix.CreateTranslation(displacement, 0);

			transform.Append(translate);
		}

		public static bool operator ==(PdfEncodedContentString first, PdfEncodedContentString second) => first.Equals(second);

		public static bool operator !=(PdfEncodedContentString first, PdfEncodedContentString second) => !(first == second);

		#endregion
	}
}
