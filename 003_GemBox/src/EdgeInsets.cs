/*
 * A four-edge value type with left, top, right and bottom fields, value equality, an Edge indexer
 * and an implicit conversion to ClipPath. The setters are private, so an instance's edges are
 * fixed by its constructor. Zero has all four edges set to 0.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal struct EdgeInsets : IEquatable<EdgeInsets> {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double left;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double right;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double top;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double bottom;

	/// <summary>
	/// Uniform insets: new EdgeInsets(2) sets all four edges to 2.
	/// </summary>
	public EdgeInsets(double value) {

		// The struct must be fully assigned before instance methods such as the setters can be
		// called on it, and this assignment does that.
		this = default;
		this.SetBottom(value);
		this.SetTop(value);
		this.SetRight(value);
		this.SetLeft(value);
	}

	public EdgeInsets(double left, double top, double right, double bottom) {

		this = default;
		this.SetLeft(left);
		this.SetTop(top);
		this.SetRight(right);
		this.SetBottom(bottom);
	}


	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly EdgeInsets Zero = new EdgeInsets(0);

	public double GetLeft() {

		return this.left;
	}

	void SetLeft(double value) {

		this.left = value;
	}

	public double GetRight() {

		return this.right;
	}

	void SetRight(double value) {

		this.right = value;
	}

	public double GetTop() {

		return this.top;
	}

	void SetTop(double value) {

		this.top = value;
	}

	public double GetBottom() {

		return this.bottom;
	}

	void SetBottom(double value) {

		this.bottom = value;
	}


	[System.Runtime.CompilerServices.IndexerName("degu")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double this[Edge edge] {

		get {
			switch (edge) {
				case Edge.Left:
					return this.GetLeft();
				case Edge.Right:
					return this.GetRight();
				case Edge.Top:
					return this.GetTop();
				case Edge.Bottom:
					return this.GetBottom();
			}

			// Any Edge value other than the four named ones throws NotSupportedException.
			throw new NotSupportedException(StringTable.GetLabel(-535805605));
		}
	}


	public bool Equals(EdgeInsets other) {

		// Compares with == on doubles, so a NaN edge never equals anything, including itself,
		// while 0.0 and -0.0 compare equal.
		return this.GetLeft() == other.GetLeft() && this.GetRight() == other.GetRight() && this.GetTop() == other.GetTop() && this.GetBottom() == other.GetBottom();
	}

	public override bool Equals(object obj) {
		switch (obj) {
			case EdgeInsets insets:
				return this.Equals(insets);
			default:
				return false;
		}
	}

	public override int GetHashCode() {

		return HashBuilder.Combine(this.GetLeft().GetHashCode(), this.GetRight().GetHashCode(), this.GetTop().GetHashCode(), this.GetBottom().GetHashCode());
	}

	public override string ToString() {

		// The invariant culture keeps the decimal separator independent of the current culture.
		// Arguments are passed in the order left, right, top, bottom.
		return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535805628), this.GetLeft(), this.GetRight(), this.GetTop(), this.GetBottom());
	}


	/// <summary>
	/// Passes left, top, right, bottom, which follows the four-value constructor rather than the
	/// ToString order.
	/// </summary>
	public static implicit operator ClipPath(EdgeInsets insets) {

		return new ClipPath(insets.GetLeft(), insets.GetTop(), insets.GetRight(), insets.GetBottom());
	}
}
