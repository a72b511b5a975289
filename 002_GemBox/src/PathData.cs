/*
 * A mutable value type holding a path's flagged points, index list, payload bytes, closed flag and
 * bounding box. The static helpers take it by ref so they change the caller's copy. The point list
 * itself is shared by every copy of the struct until Clone makes new lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

internal struct PathData
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IList<FlaggedPoint> items;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IReadOnlyList<ushort> indices;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyMemory<byte> payload;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isClosed;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BoundingBox transform;

	internal PathData(IList<FlaggedPoint> items, IReadOnlyList<ushort> indices, BoundingBox transform, ReadOnlyMemory<byte> payload, bool isClosed)
	{
		this = default;
		this.SetItems(items);
		this.SetIndices(indices);
		this.SetTransform(transform);
		this.Payload = payload;
		this.SetIsClosed(isClosed);
	}

	public readonly IList<FlaggedPoint> GetItems() => this.items;

	public void SetItems(IList<FlaggedPoint> items) => this.items = items;

	public readonly IReadOnlyList<ushort> GetIndices() => this.indices;

	public void SetIndices(IReadOnlyList<ushort> indices) => this.indices = indices;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ReadOnlyMemory<byte> Payload
	{
		readonly get => this.payload;
		set => this.payload = value;
	}

	public readonly bool GetIsClosed() => this.isClosed;

	public void SetIsClosed(bool isClosed) => this.isClosed = isClosed;

	public readonly BoundingBox GetTransform() => this.transform;

	public void SetTransform(BoundingBox transform) => this.transform = transform;

	public static PathData Create(BoundingBox transform) =>
		new PathData(Array.Empty<FlaggedPoint>(), Array.Empty<ushort>(), transform, Array.Empty<byte>(), false);

	/// <summary>
	/// Transforms each point in place, and the bounds, with the same matrix. An identity matrix
	/// returns early and touches nothing.
	/// </summary>
	public static void ApplyTransform(ref PathData path, in Matrix3x2 matrix)
	{
		if (matrix.IsIdentity)
			return;

		var items = path.GetItems();
		for (int i = 0; i < items.Count; i++)
		{
			var item = items[i];
			item.point = Vector2.Transform(item.point, matrix);
			// FlaggedPoint is copied out by value, so it must be written back for the change to
			// stick.
			items[i] = item;
		}

		var bounds = path.GetTransform();
		path.SetTransform(BoundingBox.Transform(in bounds, matrix));
	}

	/// <summary>
	/// With a non-zero level, builds an array of the path's points followed by the four given
	/// points and hands it to builder.AddPath. It then copies the first Count entries back, so
	/// edits AddPath made to the path's own points are kept; the four extra points are not stored.
	/// </summary>
	public static void AppendPoints(NormalizationLevel level, ref PathData path, PathBuilder builder, Vector2 first, Vector2 second, Vector2 third, Vector2 fourth)
	{
		if (level == 0)
			return;

		var points = new FlaggedPoint[path.GetItems().Count + 4];
		points[points.Length - 4].point = first;
		points[points.Length - 3].point = second;
		points[points.Length - 2].point = third;
		points[points.Length - 1].point = fourth;

		for (int i = 0; i < path.GetItems().Count; i++)
			points[i] = path.GetItems()[i];

		builder.AddPath(points, path.GetIndices(), path.Payload, path.GetIsClosed());

		for (int i = 0; i < path.GetItems().Count; i++)
			path.GetItems()[i] = points[i];
	}

	/// <summary>
	/// Copies points and indices into new lists, so later in-place edits don't reach source. The
	/// payload memory is still shared.
	/// </summary>
	public static PathData Clone(PathData source)
	{
		var items = new List<FlaggedPoint>(source.GetItems());
		var indices = new List<ushort>(source.GetIndices());
		return new PathData(items, indices, source.GetTransform(), source.Payload, source.GetIsClosed());
	}

	/// <summary>
	/// Returns false when items is null as well as when it is empty.
	/// </summary>
	public bool HasItems() => this.GetItems()?.Count > 0;
}
