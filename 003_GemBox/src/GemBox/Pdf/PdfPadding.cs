using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
	/// <summary>
	/// Four-sided padding held in PDF array order: left, bottom, right, top. Equality and hashing
	/// go through PdfDoubleComparer, so values within its tolerance count as equal.
	/// </summary>
	internal struct PdfPadding : IEquatable<PdfPadding>
	{
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double left;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double bottom;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double right;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double top;


		public PdfPadding(double left, double bottom, double right, double top)
		{
			this.left = left;
			this.bottom = bottom;
			this.right = right;
			this.top = top;
		}

		public double Left
		{
			get { return left; }
		}

		public double Bottom
		{
			get { return bottom; }
		}

		public double Right
		{
			get { return right; }
		}

		public double Top
		{
			get { return top; }
		}

		internal static PdfPadding FromArray(PdfArray array)
		{
			// A null array gives all-zero padding, which ToArray turns back into null, so absence
			// survives a round trip.
			var result = default(PdfPadding);
			if (array == null)
				return result;
			// Each of the four elements is read as a number using rectangle item rules; the array
			// must have at least four entries.
			return new PdfPadding(
				array.GetValue<PdfNumber>(0, PdfRectangle.ItemInfo).Value,
				array.GetValue<PdfNumber>(1, PdfRectangle.ItemInfo).Value,
				array.GetValue<PdfNumber>(2, PdfRectangle.ItemInfo).Value,
				array.GetValue<PdfNumber>(3, PdfRectangle.ItemInfo).Value
			);
		}

		internal PdfArray ToArray()
		{
			// Zero is tested with the same tolerance that Equals uses, so near-zero padding is
			// dropped the same way.
			var isEmpty = PdfDoubleComparer.Default.Equals(left, 0)
				&& PdfDoubleComparer.Default.Equals(bottom, 0)
				&& PdfDoubleComparer.Default.Equals(right, 0)
				&& PdfDoubleComparer.Default.Equals(top, 0);
			// All-zero padding gives no array at all, so callers can leave the entry out.
			if (isEmpty)
				return null;
			var result = PdfArray.Create(4);
			result.InsertValue(0, PdfRectangle.ItemInfo, PdfNumber.Create(left));
			result.InsertValue(1, PdfRectangle.ItemInfo, PdfNumber.Create(bottom));
			result.InsertValue(2, PdfRectangle.ItemInfo, PdfNumber.Create(right));
			result.InsertValue(3, PdfRectangle.ItemInfo, PdfNumber.Create(top));
			return result;
		}


		internal PdfPadding Negate()
		{
			// Every side is flipped, for example (1, 2, 3, 4) becomes (-1, -2, -3, -4), so a
			// padding can be applied outward or inward.
			return new PdfPadding(-left, -bottom, -right, -top);
		}

		public override string ToString()
		{
			return Messages.Format("Left = {0}, Bottom = {1}, Right = {2}, Top = {3}", left, bottom, right, top);
		}


		#region IEquatable<PdfPadding> and System.Object overrides

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		/// <returns><see langword="true" /> if the current object is equal to the <paramref name="other" /> parameter; otherwise, <see langword="false" />.</returns>
		public bool Equals(PdfPadding other)
		{
			return PdfDoubleComparer.Default.Equals(left, other.left)
				&& PdfDoubleComparer.Default.Equals(bottom, other.bottom)
				&& PdfDoubleComparer.Default.Equals(right, other.right)
				&& PdfDoubleComparer.Default.Equals(top, other.top);
		}

		/// <summary>
		/// Indicates whether this instance and a specified object are equal.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns><see langword="true" /> if <paramref name="obj" /> and this object both have same type and value; otherwise, <see langword="false" />.</returns>
		public override bool Equals(object obj)
		{
			if (obj is PdfPadding other)
				return Equals(other);
			return false;
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>The hash code for this instance.</returns>
		public override int GetHashCode()
		{
			// The hash of each side comes from the comparer so that values it considers equal also
			// share a hash code.
			return HashCode.Combine(
				PdfDoubleComparer.Default.GetHashCode(left),
				PdfDoubleComparer.Default.GetHashCode(bottom),
				PdfDoubleComparer.Default.GetHashCode(right),
				PdfDoubleComparer.Default.GetHashCode(top)
			);
		}

		#endregion

		#region Operators

		/// <summary>
		/// Indicates whether a <see cref="PdfPadding"/> is equal to another <see cref="PdfPadding"/>.
		/// </summary>
		/// <param name="first">A <see cref="PdfPadding"/>.</param>
		/// <param name="second">A <see cref="PdfPadding"/>.</param>
		/// <returns><see langword="true" /> if <paramref name="first" /> is equal to <paramref name="second" />; otherwise, <see langword="false" />.</returns>
		public static bool operator ==(PdfPadding first, PdfPadding second)
		{
			return first.Equals(second);
		}

		/// <summary>
		/// Indicates whether a <see cref="PdfPadding"/> is not equal to another <see cref="PdfPadding"/>.
		/// </summary>
		/// <param name="first">A <see cref="PdfPadding"/>.</param>
		/// <param name="second">A <see cref="PdfPadding"/>.</param>
		/// <returns><see langword="true" /> if <paramref name="first" /> is not equal to <paramref name="second" />; otherwise, <see langword="false" />.</returns>
		public static bool operator !=(PdfPadding first, PdfPadding second)
		{
			return !(first == second);
		}

		#endregion

	}
}
