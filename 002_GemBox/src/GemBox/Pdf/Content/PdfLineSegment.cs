namespace GemBox.Pdf.Content;

using System;
using System.Collections.Generic;
using System.Diagnostics;


/// <summary>
/// Specifies a line segment.
/// </summary>
/// <remarks>
/// <para>
/// A line segment can be either a straight line or a curve, depending on which constructor is selected.
/// </para>
/// <para>
/// This structure is immutable and cannot be modified.
/// </para>
/// <para>
/// Pass a collection of instances of the current structure via the <paramref name="lines"/> parameter 
/// to the <see cref="PdfContentGroup.DrawPath(PdfPoint, PdfLineStyle, PdfFillStyle, IReadOnlyList{PdfLineSegment})"/> method.
/// </para>
/// </remarks>
/// <example>This example shows how to draw a path.
/// <code source="..\..\PathsExamples\PathExamples.cs" lang="cs" outlining="true" region="RunSimplePaths"/>
/// </example>
/// <seealso cref="PdfContentGroup.DrawPath(PdfPoint, PdfLineStyle, PdfFillStyle, IReadOnlyList{PdfLineSegment})"/>
public struct PdfLineSegment : IEquatable<PdfLineSegment>
{
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfLineSegment"/> structure.
	/// </summary>
	/// <param name="endPoint">End point of the line segment.</param>
	public PdfLineSegment(PdfPoint endPoint) => (this.controlPoints, this.endPoint) = (null, endPoint);

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfLineSegment"/> structure.
	/// </summary>
	/// <param name="controlPoint1">First control point of the Bezier curve.</param>
	/// <param name="controlPoint2">Second control point of the Bezier curve.</param>
	/// <param name="endPoint">End point of the Bezier curve.</param>
	public PdfLineSegment(PdfPoint controlPoint1, PdfPoint controlPoint2, PdfPoint endPoint)
	{
		// Two control points make this a cubic Bezier curve; a null array marks a straight line.
		this.controlPoints = [controlPoint1, controlPoint2, ];
		this.endPoint = endPoint;
	}

	private PdfLineSegment(PdfPoint[]? controlPoints, PdfPoint endPoint)
	{
		this.controlPoints = controlPoints;
		this.endPoint = endPoint;
	}
	#endregion

	#region Draw

	/// <summary>
	/// The points are given to the path builder as offsets from currentPoint.
	/// </summary>
	internal void Draw(PathGeometry4.PathBuilder2 directContentPathBuilder, PdfPoint currentPoint, bool needsMove)
	{
		if (this.controlPoints == null)
			directContentPathBuilder.LineTo(this.EndPoint.ToOffsetVector2(currentPoint), needsMove, false);
		else
			directContentPathBuilder.CurveTo(
				this.controlPoints[0].ToOffsetVector2(currentPoint), this.controlPoints[1].ToOffsetVector2(currentPoint), this.EndPoint.ToOffsetVector2(currentPoint), needsMove, false);
	}
	#endregion

	#region EndPoint

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfPoint endPoint;

	/// <summary>
	/// Gets the end point of the line segment.
	/// </summary>
	public readonly PdfPoint EndPoint => this.endPoint;
	#endregion
	#region ControlPoint1

	/// <summary>
	/// Gets the first control point of the Bezier curve.
	/// </summary>
	public PdfPoint ControlPoint1 => this.controlPoints?[0] ?? default;
	#endregion
	#region ControlPoint2

	/// <summary>
	/// Gets the second control point of the Bezier curve.
	/// </summary>
	public PdfPoint ControlPoint2 => this.controlPoints?[1] ?? default;
	#endregion

	#region IsStraight

	/// <summary>
	/// Gets a value indicating whether this line segment is a line.
	/// </summary>
	public bool IsStraight => this.controlPoints == null;
	#endregion
	#region IsCurve

	/// <summary>
	/// Gets a value indicating whether this line segment is a curve.
	/// </summary>
	public bool IsCurve => this.controlPoints != null;
	#endregion

	#region ToString

	public override string ToString() => (this.controlPoints == null ? string.Empty :
		this.controlPoints[0].ToString() + ResourceStrings.ResolveString(1898437289) + this.controlPoints[1].ToString() + ResourceStrings.ResolveString(1898437289)) + this.EndPoint.ToString();

	#endregion
	#region Equals(PdfLineSegment)

	/// <summary>
	/// Straight segments equal only other straight segments; curves compare both control points as
	/// well as the end.
	/// </summary>
	public bool Equals(PdfLineSegment other) =>
		(
			this.controlPoints == null ? other.controlPoints == null : // Get rid of the nullable warning.
			other.controlPoints != null &&
			this.controlPoints[0] == other.controlPoints[0] && this.controlPoints[1] == other.controlPoints[1]
		) && this.EndPoint == other.EndPoint;
	#endregion
	#region Equals(Object)

	public override bool Equals(object? obj) => obj is PdfLineSegment other && this.Equals(other);
	#endregion
	#region GetHashCode

	public override int GetHashCode() => this.controlPoints != null ?
		HashCode.Combine(this.controlPoints[0].GetHashCode(), this.controlPoints[1].GetHashCode(), this.EndPoint.GetHashCode()) :
		HashCode.Combine(this.EndPoint.GetHashCode());
	#endregion

	#region controlPoints

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfPoint[]? controlPoints;

	/// <summary>
	/// A new segment is returned with the same kind as this one, straight or curve.
	/// </summary>
	internal PdfLineSegment Transform(in PdfMatrix matrix) => new(this.controlPoints != null ?
		[matrix.Transform(this.controlPoints[0]), matrix.Transform(this.controlPoints[1]), ] : null,
		matrix.Transform(this.EndPoint));

	/// <summary>
	/// A segment is degenerate when all of its points coincide with the given point.
	/// </summary>
	internal bool IsDegenerateAt(PdfPoint point) => this.controlPoints == null ?
		this.EndPoint == point :
		this.controlPoints[0] == point && this.controlPoints[1] == point && this.EndPoint == point;

	internal void Visit(ContentWriter result, PdfPoint startPoint)
	{
		if (this.IsStraight)
		{
			result.LineTo(this.EndPoint);
		}
		else if (startPoint == this.controlPoints![0])
		{
			result.CurveToV(this.controlPoints[1], this.EndPoint);
		}
		else if (this.controlPoints[1] == this.EndPoint)
		{
			result.CurveToY(this.controlPoints[0], this.EndPoint);
		}
		else
		{
			result.CurveTo(this.controlPoints[0], this.controlPoints[1], this.EndPoint);
		}
	}

	#endregion

	#region operator ==

	public static bool operator ==(PdfLineSegment first, PdfLineSegment second) => first.Equals(second);
	#endregion
	#region operator !=

	public static bool operator !=(PdfLineSegment first, PdfLineSegment second) => !(first == second);
	#endregion
}
