/*
 * Holds one glyph outline: points, contour end indexes, bounds, instruction bytes and the flag
 * read by GetHasOverlap, plus static helpers that edit it. TransformPoints and AddPhantomPoints
 * take the struct by ref and change the referenced point list in place, so every GlyphData sharing
 * that list sees the change. Clone makes new lists to end that sharing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

struct GlyphData {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	IList<ced> contoursField;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	IReadOnlyList<ushort> indexesField;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	ReadOnlyMemory<byte> instructionsField;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool useYFlag;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	ElementBounds2 metricsField;

	internal GlyphData(IList<ced> contours, IReadOnlyList<ushort> indexes, ElementBounds2 metrics, ReadOnlyMemory<byte> instructions, bool useYFlag) {
		this.SetPoints(contours);
		this.SetContourEnds(indexes);
		this.SetCompositeInfo(metrics);
		this.Instructions = instructions;
		this.SetHasOverlap(useYFlag);
	}

	public readonly IList<ced> GetPoints() => contoursField;
	public void SetPoints(IList<ced> value) => contoursField = value;

	public readonly IReadOnlyList<ushort> GetContourEnds() => indexesField;
	public void SetContourEnds(IReadOnlyList<ushort> value) => indexesField = value;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ReadOnlyMemory<byte> Instructions { readonly get => instructionsField; set => instructionsField = value; }

	public readonly bool GetHasOverlap() => useYFlag;
	public void SetHasOverlap(bool value) => useYFlag = value;

	public readonly ElementBounds2 GetCompositeInfo() => metricsField;
	public void SetCompositeInfo(ElementBounds2 value) => metricsField = value;

	public static GlyphData CreateEmpty(ElementBounds2 value) => new GlyphData(
		Array.Empty<ced>(),
		Array.Empty<ushort>(),
		value,
		Array.Empty<byte>(),
		useYFlag: false
	);

	/// <summary>
	/// An identity matrix returns at once. Each point is read, changed and stored back, so the edit
	/// reaches the list even when ced is a value type.
	/// </summary>
	public static void TransformPoints(ref GlyphData contour, in Matrix3x2 matrix) {
		if (matrix.IsIdentity)
			return;

		var contours = contour.GetPoints();
		for (int i = 0; i < contours.Count; i++) {
			var point = contours[i];
			point.Coordinates = Vector2.Transform(point.Coordinates, matrix);
			contours[i] = point;
		}

		var metrics = contour.GetCompositeInfo();
		contour.SetCompositeInfo(ElementBounds2.Transform(in metrics, matrix));
	}

	/// <summary>
	/// Nothing happens when flags is zi.None. Otherwise the points go into an array with four extra
	/// slots for the given corners; for example, 10 points give 14 slots with the corners at 10 to
	/// 13. Translate works on that array, and only the first entries are copied back, so the corner
	/// results are dropped.
	/// </summary>
	public static void AddPhantomPoints(zi flags, ref GlyphData contour, adm translator, Vector2 topLeft, Vector2 topRight, Vector2 bottomLeft, Vector2 bottomRight) {
		if (flags == zi.None)
			return;

		var contours = new ced[contour.GetPoints().Count + 4];
		contours[^4].Coordinates = topLeft;
		contours[^3].Coordinates = topRight;
		contours[^2].Coordinates = bottomLeft;
		contours[^1].Coordinates = bottomRight;
		for (int i = 0; i < contour.GetPoints().Count; i++)
			contours[i] = contour.GetPoints()[i];

		translator.Translate(contours, contour.GetContourEnds(), contour.Instructions, contour.GetHasOverlap());

		for (int i = 0; i < contour.GetPoints().Count; i++)
			contour.GetPoints()[i] = contours[i];
	}

	/// <summary>
	/// Points and ends get new lists, while the bounds, the flag and the instruction memory are
	/// passed unchanged, so the instruction bytes stay shared.
	/// </summary>
	public static GlyphData Clone(GlyphData contour) {
		var newContours = new List<ced>(contour.GetPoints());
		var newIndexes = new List<ushort>(contour.GetContourEnds());

		return new(newContours, newIndexes, contour.GetCompositeInfo(), contour.Instructions, contour.GetHasOverlap());
	}

	/// <summary>
	/// A null point list gives false, because a lifted comparison of null with 0 is false.
	/// </summary>
	public bool HasPoints() => GetPoints()?.Count > 0;
}
