using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

#nullable enable
namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Represents a line dash pattern that controls the pattern of dashes and gaps.
	/// </summary>
	internal readonly struct PdfLineDashPattern : IEquatable<PdfLineDashPattern>
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfLineDashPattern"/> struct using the specified intervals and offset.
		/// </summary>
		/// <param name="phase">The device units relative to the start of the dash array at which to begin drawing.</param>
		/// <param name="array">An array that specifies the lengths of the alternating dashes and gaps, in device units.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="phase"/> is negative.
		/// -or-
		/// <paramref name="phase"/> is not zero if no dashes/gaps are specified.
		/// </exception>
		/// <exception cref="ArgumentException"><paramref name="array"/> contains a negative value.
		/// -or-
		/// <paramref name="array"/> contains a non-zero number of dashes/gaps and their sum is 0.</exception>
		public PdfLineDashPattern(double phase, params double[] array)
		{
			// The phase must be non-negative. A positive phase is rejected when there are no
			// dashes, since there is nothing to offset, but a zero phase with an empty array is
			// accepted.
			if (PdfNumber.Verify(phase) < 0)
				throw new ArgumentOutOfRangeException(nameof(phase), phase, "Line dash pattern's phase is negative.");
			else if (phase > 0 && array.Length == 0)
				throw new ArgumentOutOfRangeException(nameof(phase), phase, "Line dash pattern's phase is not zero if no dashes/gaps are specified.");

			// The sum is only used to reject an array of all zeros. For example, [0, 0] throws,
			// but [0, 3] passes.
			var totalDashSize = 0.0;

			for (int i = 0; i < array.Length; i++)
			{
				var item = PdfNumber.Verify(array[i]);

				if (item < 0)
					throw new ArgumentException(Messages.Format("Line dash pattern's dash/gap at index {0} is negative.", i), nameof(array));

				totalDashSize += item;
			}

			// We treat a dash pattern with one or more 0-size dashes/gaps as invalid.
			// It is not clear if it is valid or not since the PDF Reference is not clear/informative enough on the topic.
			if (array.Length != 0 && totalDashSize == 0)
				throw new ArgumentException("Line dash pattern's dashes/gaps are all zero.", nameof(array));

			this.Phase = phase;
			// The caller's array is stored as is, not copied, so later changes to it are visible
			// through this pattern.
			this.array = array;
		}

		// This constructor does not perform validation and takes ownership of the provided array.
		internal PdfLineDashPattern(double[]? array, double phase)
		{
			this.array = array;
			this.Phase = phase;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// A null array and an empty array both mean a solid line. Mapping null to a shared empty
		/// array makes them compare and hash alike.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double[] ArrayOrEmpty => this.array ?? Empty<double>.Array;

		/// <summary>
		/// Gets the lengths of the alternating dashes and gaps.
		/// </summary>
		public IList<double> Array => new ReadOnlyCollection<double>(this.ArrayOrEmpty);

		/// <summary>
		/// Gets the distance into the dash pattern at which to start the dash.
		/// </summary>
		public double Phase { get; }

		#endregion

		#region Static Methods

		internal static PdfLineDashPattern FromArray(PdfArray? dashArray, double dashPhase = 0)
		{
			// A null or empty PDF array gives null storage. The phase is kept as given, without
			// the check the public constructor applies.
			if (dashArray == null || dashArray.Count == 0)
				return new PdfLineDashPattern(default(double[]?), dashPhase);

			// Uses the number collection already attached to the PDF array when there is one.
			return new PdfLineDashPattern(
				(dashArray.AttachedObject as PdfNumberCollection ?? new PdfNumberCollection(dashArray)).ToArray(),
				dashPhase);
		}

		/// <summary>
		/// Only the dash lengths are emitted; the phase is not part of this array. A solid pattern
		/// gives null.
		/// </summary>
		internal PdfArray? ToArray()
		{
			var array = this.ArrayOrEmpty;

			if (array.Length == 0)
				return null;

			var dash = PdfArray.Create(array.Length);
			for (int i = 0; i < array.Length; i++)
				dash.Add(PdfNumber.Create(array[i]));

			return dash;
		}

		#endregion

		#region Public Methods

		/// <inheritdoc/>
		public override string ToString()
		{
			// Known patterns print by name. Others print as "phase [dashes]", with the phase left
			// out when zero. For example, phase 2 with [3 1] gives "2 [3 1]".
			var name = PdfLineDashPatterns.GetName(this);
			if (name != null)
				return name;

			var sb = new StringBuilder();
			if (this.Phase != 0)
				sb.AppendFormat("{0} ", this.Phase);

			sb.Append("[").Append(Messages.Join(this.ArrayOrEmpty, " ")).Append("]");
			return sb.ToString();
		}

		#endregion

		#region Equality

		/// <summary>
		/// Determines whether two line dash patterns are considered equal by comparing their arrays and phases.
		/// </summary>
		public bool Equals(PdfLineDashPattern other)
		{
			var array = this.ArrayOrEmpty;
			var otherArray = other.ArrayOrEmpty;

			if (array.Length != otherArray.Length)
				return false;

			if (!PdfDoubleComparer.Default.Equals(this.Phase, other.Phase))
				return false;

			// Shortcut for the same instance, which includes two empty or null-backed patterns.
			if (array == otherArray)
				return true;

			for (int i = 0; i < array.Length; i++)
			{
				if (!PdfDoubleComparer.Default.Equals(array[i], otherArray[i]))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Determines whether the specified object is equal to this line dash pattern instance.
		/// </summary>
		public override bool Equals(object? obj)
		{
			if (obj is not PdfLineDashPattern other)
				return false;

			return Equals(other);
		}

		/// <summary>
		/// Returns a hash code for this line dash pattern instance.
		/// </summary>
		public override int GetHashCode()
		{
			var hash = new HashCode();

			var array = this.ArrayOrEmpty;
			for (int i = 0; i < array.Length; i++)
				hash.Add(PdfDoubleComparer.Default.GetHashCode(array[i]));

			// Uses the same comparer as Equals, so patterns that compare equal also hash alike.
			hash.Add(PdfDoubleComparer.Default.GetHashCode(Phase));
			return hash.ToHashCode();
		}

		/// <summary>
		/// Determines whether two line dash patterns are equal.
		/// </summary>
		public static bool operator ==(PdfLineDashPattern first, PdfLineDashPattern second) => first.Equals(second);
		/// <summary>
		/// Determines whether two instances of line dash patterns are not equal.
		/// </summary>
		public static bool operator !=(PdfLineDashPattern first, PdfLineDashPattern second) => !(first == second);

		#endregion

		#region Instance members

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly double[]? array;

		#endregion
	}
}
