using System;
using System.Diagnostics;

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Represents a line segment in a path that can be either straight or a cubic Bézier curve.
	/// </summary>
	internal readonly struct PdfLineSegment : IEquatable<PdfLineSegment>
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="PdfLineSegment"/> with the specified endpoint.
		/// Since only an <paramref name="endPoint"/> is specified, this line segment is always straight.
		/// </summary>
		/// <param name="endPoint">The endpoint of a line segment.</param>
		public PdfLineSegment(PdfPoint endPoint)
		{
			// Null control points mark a straight segment. IsStraight, IsCurve, equality, hashing
			// and Write all key off this.
			this.controlPoints = null;
			this.EndPoint = endPoint;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="PdfLineSegment"/> with the specified endpoint.
		/// Since control points are specified, this line segment is always a cubic Bézier curve.
		/// </summary>
		/// <param name="controlPoint1">The first control point for a Bézier curve.</param>
		/// <param name="controlPoint2">The second control point for a Bézier curve.</param>
		/// <param name="endPoint">The endpoint of a line segment.</param>
		public PdfLineSegment(PdfPoint controlPoint1, PdfPoint controlPoint2, PdfPoint endPoint)
		{
			// A curve always holds exactly two control points. Indexing [0] and [1] elsewhere
			// relies on this.
			this.controlPoints = new PdfPoint[2] { controlPoint1, controlPoint2 };
			this.EndPoint = endPoint;
		}

		// This constructor does not perform validation and takes ownership of the provided array.
		private PdfLineSegment(PdfPoint[]? controlPoints, PdfPoint endPoint)
		{
			this.controlPoints = controlPoints;
			this.EndPoint = endPoint;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the first control point for a Bézier curve. Returns an empty point if <see cref="IsStraight"/> is <c>true</c>.
		/// </summary>
		public PdfPoint ControlPoint1 => this.controlPoints?[0] ?? default;

		/// <summary>
		/// Gets the second control point for a Bézier curve. Returns an empty point if <see cref="IsStraight"/> is <c>true</c>.
		/// </summary>
		public PdfPoint ControlPoint2 => this.controlPoints?[1] ?? default;

		/// <summary>
		/// Gets the endpoint of a line segment.
		/// </summary>
		public PdfPoint EndPoint { get; }

		/// <summary>
		/// Gets a value whether this line segment is straight.
		/// </summary>
		public bool IsStraight => this.controlPoints == null;

		/// <summary>
		/// Gets a value whether this line segment is a cubic Bézier curve.
		/// </summary>
		public bool IsCurve => this.controlPoints != null;

		#endregion

		#region Public Methods

		/// <inheritdoc/>
		public override string ToString()
		{
			// A curve prints as "control1 control2 end". A straight segment prints only the
			// endpoint.
			return (this.controlPoints == null ? string.Empty : this.controlPoints[0] + " " + this.controlPoints[1] + " ") +
				this.EndPoint;
		}

		#endregion

		#region Equality

		/// <summary>
		/// Determines whether two line segments are considered equal by comparing if this line segment is a cubic Bézier curve and equality of corresponding properties.
		/// </summary>
		public bool Equals(PdfLineSegment other) =>
			(this.controlPoints == null ? other.controlPoints == null : other.controlPoints != null &&
				this.controlPoints[0] == other.controlPoints[0] && this.controlPoints[1] == other.controlPoints[1]) &&
			this.EndPoint == other.EndPoint;

		/// <summary>
		/// Determines whether the specified object is equal to this line segment instance.
		/// </summary>
		public override bool Equals(object? obj)
		{
			if (obj is not PdfLineSegment other)
				return false;

			return Equals(other);
		}

		/// <summary>
		/// Returns a hash code for this line segment instance.
		/// </summary>
		public override int GetHashCode() => this.controlPoints != null ?
			HashCode.Combine(this.controlPoints[0].GetHashCode(), this.controlPoints[1].GetHashCode(), this.EndPoint.GetHashCode()) :
			HashCode.Combine(this.EndPoint.GetHashCode());

		#endregion

		#region Internal Methods

		/// <summary>
		/// Builds a fresh control-point array, so the result never shares storage with this
		/// segment. A straight segment stays straight.
		/// </summary>
		internal PdfLineSegment Transform(ref PdfMatrix transform) =>
			new PdfLineSegment(this.controlPoints != null ? new PdfPoint[2]
			{
				transform.Transform(this.controlPoints[0]),
				transform.Transform(this.controlPoints[1])
			} : null, transform.Transform(this.EndPoint));

		/// <summary>
		/// True when the segment never leaves startPoint: a straight segment ending where it
		/// starts, or a curve whose control points and endpoint all equal it.
		/// </summary>
		internal bool IsDegenerate(PdfPoint startPoint) => this.controlPoints == null ?
			this.EndPoint == startPoint :
			this.controlPoints[0] == startPoint && this.controlPoints[1] == startPoint &&
			this.EndPoint == startPoint;

		/// <summary>
		/// The currentPoint must be the pen position before this segment. A curve uses the shorter
		/// form when its first control point equals currentPoint, or else when its second equals
		/// the endpoint. The first check wins when both hold.
		/// </summary>
		internal void Write(IPdfContentContext context, PdfPoint currentPoint) {
			if (this.IsStraight)
				context.AppendLine(this.EndPoint);
			else if (currentPoint == this.controlPoints[0])
				context.AppendBezier1(this.controlPoints[1], this.EndPoint);
			else if (this.controlPoints[1] == this.EndPoint)
				context.AppendBezier2(this.controlPoints[0], this.EndPoint);
			else
				context.AppendBezier(this.controlPoints[0], this.controlPoints[1], this.EndPoint);
		}

		#endregion

		#region Instance members

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfPoint[]? controlPoints;

		#endregion
	}
}
