/*
 * Provides pooled memory, pipeline helpers, a threshold key, polyline geometry and a
 * colour-adaptation matrix. PooledBuffer5 rents a byte array from the shared pool and views it as
 * a span of structs, handing the array back through a nested handle. GlyphRecord flattens
 * transformable items or point lists into vertices. Each vertex stores its distance from the
 * previous kept point, so the record can report bounds and total length and find a point and angle
 * at any distance along the path. TransformFactory builds a 3x3 adaptation matrix from two vectors
 * through a pair of fixed matrices.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Owns a rented byte array sized for length values of T and views only the first byteLength bytes
/// as T. For example, 10 ints need 40 bytes; the pool may hand back a larger array, but GetSpan
/// still covers exactly 40 bytes, which is 10 ints.
/// </summary>
internal sealed class PooledBuffer5<T> : MemoryOwnerBase<T>, IBeginEnd where T : struct {
private readonly int byteLength;
private BufferHandle handle;
private byte[] buffer;
public PooledBuffer5(int length) {
byteLength = length * Unsafe.SizeOf<T>();
SetBuffer(ArrayPool<byte>.Shared.Rent(byteLength));
handle = new BufferHandle(GetBuffer());
}
public byte[] GetBuffer() { return buffer; }
private void SetBuffer(byte[] value) { buffer = value; }
/// <summary>
/// A null buffer marks the object as disposed, so a second call returns early. The handle's
/// ReturnToPool is the only code here that gives the array back to the pool.
/// </summary>
protected override void Dispose(bool disposing) {
if (GetBuffer() == null) return;
handle.Dispose();
SetBuffer(null);
}
public override Span<T> GetSpan() => MemoryMarshal.Cast<byte, T>(GetBuffer().AsSpan(0, byteLength));
protected override object GetBufferObject() => GetBuffer();
public void Retain() => handle.xxo();
public void Release() => handle.xxp();
/// <summary>
/// Because of the Conditional attribute, calls to this check are removed from builds that do not
/// define DEBUG.
/// </summary>
[Conditional("DEBUG")]
private void EnsureNotDisposed() {
if (GetBuffer() == null) throw new ObjectDisposedException(StringResources.GetString(1104299810));
}
private sealed class BufferHandle : DisposableHandle {
private byte[] pooled;
public BufferHandle(byte[] pooled) {
this.pooled = pooled;
}
/// <summary>
/// Passing false leaves the old bytes in the array for its next renter. Clearing the field stops
/// this handle from returning the same array twice.
/// </summary>
protected override void ReturnToPool() {
ArrayPool<byte>.Shared.Return(pooled, false);
pooled = null;
}
}
}

/// <summary>
/// Each overload attaches a new ResizeOperation2 to the element. The overloads that take a
/// Placement go through WithOption instead of With.
/// </summary>
internal static class PipelineExtensions4 {
public static Element3 Apply(this Element3 element) => element.With(new ResizeOperation2());
public static Element3 Apply(this Element3 element, int width, int height, float value) => element.With(new ResizeOperation2(width, height, value));
public static Element3 Apply(this Element3 element, Placement placement) => element.WithOption(new ResizeOperation2(), placement);
public static Element3 Apply(this Element3 element, int width, int height, float value, Placement placement) => element.WithOption(new ResizeOperation2(width, height, value), placement);
}

/// <summary>
/// A stacked key that holds an inversion flag and a threshold, compared by value.
/// </summary>
internal sealed class ThresholdCondition : KeyBase {
private readonly bool inverted;
private readonly double threshold;
public ThresholdCondition(bool inverted, double threshold) {
this.inverted = inverted;
this.threshold = threshold;
}
public override ImageFillMode Mode => ImageFillMode.Stacked;
/// <summary>
/// Only thresholds of zero or below disable the key. NaN is not &lt;= 0, so a NaN threshold still
/// counts as enabled.
/// </summary>
public override bool IsDisabled => GetThreshold() <= 0d;
public bool IsInverted() => inverted;
public double GetThreshold() => threshold;
public bool IsThresholdNaN() => double.IsNaN(GetThreshold());
internal override void AddToHash(ref HashCode hash) {
hash.Add(IsInverted().GetHashCode());
hash.Add(GetThreshold().GetHashCode());
}
public override bool Equals(KeyBase other) => ValueEquals(other as ThresholdCondition);
/// <summary>
/// A plain == on NaN is false, so two NaN thresholds are checked separately and treated as equal. A
/// null or differently inverted key never matches.
/// </summary>
public bool ValueEquals(ThresholdCondition other) {
if (other != null && IsInverted() == other.IsInverted()) {
if (!double.IsNaN(GetThreshold())) return GetThreshold() == other.GetThreshold();
return double.IsNaN(other.GetThreshold());
}
return false;
}
public override string ToString4(string format, IFormatProvider provider) {
return string.Format(provider, StringResources.GetString(1104276840), IsInverted().ToString(provider), GetThreshold().ToString(format, provider));
}
}

internal sealed class GlyphRecord {
private static readonly Vector2 MaxVector = new Vector2(float.MaxValue);
private readonly VertexBuffer vertices;
private readonly bool closed;
private readonly LayoutOptions2 bounds;
private readonly float totalLength;
internal GlyphRecord(IEnumerable<ITransformable> items, bool closed, float tolerance = 1f, bool simplify = true) : this(BuildVertices(items, closed, tolerance, simplify), closed) {
}
internal GlyphRecord(ReadOnlySpan<ITransformable> items, bool closed, float tolerance = 1f, bool simplify = true) : this(BuildVertices(items, closed, tolerance, simplify), closed) {
}
internal GlyphRecord(ReadOnlySpan<PathSegment2> segments, ITransformable[] transforms, bool closed, float tolerance = 1f, bool simplify = true) : this(BuildVertices(segments, transforms, closed, tolerance, simplify), closed) {
}
internal GlyphRecord(IEnumerable<Argument> points, float tolerance, bool closed) : this(BuildVertices(points, closed, tolerance, true), closed) {
}
internal GlyphRecord(ReadOnlySpan<Argument> points, float tolerance, bool closed) : this(BuildVertices(points, closed, tolerance, true), closed) {
}
/// <summary>
/// Sums the segment lengths and finds the smallest and largest value of each coordinate in one
/// pass. On a closed path, vertex 0 carries the closing edge, so that edge is counted in the total.
/// With no vertices, the bounds fall back to abvv and the length to zero.
/// </summary>
private GlyphRecord(VertexBuffer vertices, bool closed) {
this.vertices = vertices;
this.closed = closed;
Span<PathVertex> span = Vertices;
if (span.Length > 0) {
float length = 0f;
float minX = float.MaxValue, minY = float.MaxValue;
float maxX = float.MinValue, maxY = float.MinValue;
for (int i = 0; i < span.Length; i++) {
PathVertex vertex = span[i];
length += vertex.Length;
minX = Math.Min(vertex.Point.kca(), minX);
minY = Math.Min(vertex.Point.kcc(), minY);
maxX = Math.Max(vertex.Point.kca(), maxX);
maxY = Math.Max(vertex.Point.kcc(), maxY);
}
bounds = new LayoutOptions2(minX, minY, maxX - minX, maxY - minY);
totalLength = length;
return;
}
bounds = LayoutOptions2.abvv;
totalLength = 0f;
}
private Span<PathVertex> Vertices => vertices.AsSpan();
public LayoutOptions2 GetBounds() => bounds;
public float GetTotalLength() => totalLength;
public int GetSegmentCount() => Vertices.Length;
internal ReadOnlyMemory<Argument> GetPoints() {
Span<PathVertex> span = Vertices;
Argument[] points = new Argument[span.Length];
for (int i = 0; i < span.Length; i++) points[i] = span[i].Point;
return points;
}
/// <summary>
/// Walks the segments, each ending at vertex next whose Length is that segment's length. For
/// example, open vertices (0,0), (10,0), (10,10) with lengths 0, 10, 10 and distance 15 leave 5
/// after the first segment, giving t = 0.5 and the point (10,5). Closed paths first wrap distance
/// by the total length.
/// </summary>
internal Placement2 GetPointAtDistance(float distance) {
int count = GetSegmentCount();
if (closed) {
distance %= GetTotalLength();
}
for (int i = 0; i < count; i++) {
int next = WrapIndex(i + 1, GetSegmentCount());
if (distance < Vertices[next].Length) {
float t = distance / Vertices[next].Length;
Vector2 point = Vector2.Lerp((Vector2)Vertices[i].Point, (Vector2)Vertices[next].Point, t);
Vector2 delta = (Vector2)(Vertices[i].Point - Vertices[next].Point);
// Scale holds the angle of the vector from the segment's end back to its start.
return new Placement2 { Anchor = (Argument)point, Scale = (float)(Math.Atan2(delta.Y, delta.X) % 6.283185307179586) };
}
distance -= Vertices[next].Length;
}
// Past the end of an open path, the point moves straight on from the last vertex. Rotating by
// angle minus pi turns +x into the direction previous-to-last, so the remaining distance extends
// the last segment.
Span<PathVertex> span = Vertices;
Argument previous = span[Math.Max(span.Length - 2, 0)].Point;
Argument last = span[span.Length - 1].Point;
Vector2 direction = (Vector2)(previous - last);
float angle = (float)(Math.Atan2(direction.Y, direction.X) % 6.283185307179586);
Matrix3x2 transform = Matrix3x2.CreateRotation(angle - 3.1415927f) * Matrix3x2.CreateTranslation(last.kca(), last.kcc());
return new Placement2 { Anchor = (Argument)Vector2.Transform(new Vector2(distance, 0f), transform), Scale = angle };
}
[MethodImpl(MethodImplOptions.AggressiveInlining)]
private static int WrapIndex(int index, int count) {
if (index >= count) return index - count;
return index;
}
[MethodImpl(MethodImplOptions.AggressiveInlining)]
private static Orientation2 GetOrientation(Vector2 previous, Vector2 current, Vector2 next, float tolerance) {
Vector2 first = current - previous;
Vector2 second = next - current;
float cross = first.Y * second.X - first.X * second.Y;
float limit = 0.003f * tolerance;
if (cross > -limit && cross < limit) return Orientation2.Collinear;
if (!(cross > 0f)) return Orientation2.Counterclockwise;
return Orientation2.Clockwise;
}
[MethodImpl(MethodImplOptions.AggressiveInlining)]
private static Orientation2 GetOrientation(Vector2 first, Vector2 second) {
float cross = first.Y * second.X - first.X * second.Y;
if (cross > -0.003f && cross < 0.003f) return Orientation2.Collinear;
if (!(cross > 0f)) return Orientation2.Counterclockwise;
return Orientation2.Clockwise;
}
/// <summary>
/// The first three overloads flatten their inputs into one PointCollector, build from its contents,
/// then call oat on it.
/// </summary>
private static VertexBuffer BuildVertices(IEnumerable<ITransformable> items, bool closed, float tolerance, bool simplify) {
PointCollector<Argument> collected = default(PointCollector<Argument>);
foreach (ITransformable item in items) item.__n4918eab027ad2655c7047b8d(ref collected, tolerance);
VertexBuffer result = BuildVertices((ReadOnlySpan<Argument>)collected.obh(), closed, tolerance, simplify);
collected.oat();
return result;
}
private static VertexBuffer BuildVertices(ReadOnlySpan<PathSegment2> segments, ITransformable[] transforms, bool closed, float tolerance, bool simplify) {
PointCollector<Argument> collected = default(PointCollector<Argument>);
for (int i = 0; i < segments.Length; i++) {
PathSegment2 segment = segments[i];
segment.Flatten(transforms, tolerance, ref collected);
}
VertexBuffer result = BuildVertices((ReadOnlySpan<Argument>)collected.obh(), closed, tolerance, simplify);
collected.oat();
return result;
}
private static VertexBuffer BuildVertices(ReadOnlySpan<ITransformable> items, bool closed, float tolerance, bool simplify) {
PointCollector<Argument> collected = default(PointCollector<Argument>);
for (int i = 0; i < items.Length; i++) items[i].__n4918eab027ad2655c7047b8d(ref collected, tolerance);
VertexBuffer result = BuildVertices((ReadOnlySpan<Argument>)collected.obh(), closed, tolerance, simplify);
collected.oat();
return result;
}
private static VertexBuffer BuildVertices(IEnumerable<Argument> points, bool closed, float tolerance, bool simplify) {
// Arrays go straight to the span overload, skipping the collector.
if (points is Argument[] array) return BuildVertices((ReadOnlySpan<Argument>)array, closed, tolerance, simplify);
PointCollector<Argument> collected = default(PointCollector<Argument>);
try {
foreach (Argument point in points) collected.oax(point);
return BuildVertices((ReadOnlySpan<Argument>)collected.obh(), closed, tolerance, simplify);
} finally {
collected.oat();
}
}
/// <summary>
/// For open paths, vertex 0 has length 0. For closed paths with simplify on, trailing points within
/// 0.2 × tolerance of the first are dropped, and if none remain a single vertex is returned. Vertex
/// 0 then takes the closing-edge length.
/// </summary>
private static VertexBuffer BuildVertices(ReadOnlySpan<Argument> points, bool closed, float tolerance, bool simplify) {
int count = points.Length;
if (count == 0) return new VertexBuffer(0);
PointCollector<PathVertex> collected = default(PointCollector<PathVertex>);
try {
Vector2 previous = (Vector2)points[0];
if (!closed) {
collected.oax(new PathVertex { Point = points[0], Length = 0f });
} else {
int last = count;
do {
last--;
if (last == 0) {
collected.oax(new PathVertex { Point = points[0], Length = 0f });
VertexBuffer single = new VertexBuffer(collected.oau());
collected.obh().CopyTo(single.AsSpan());
return single;
}
} while (simplify && ToleranceExtensions.IsWithinTolerance(points[0], points[last], 0.2f * tolerance));
count = last + 1;
previous = (Vector2)points[last];
collected.oax(new PathVertex { Point = points[0], Length = Vector2.Distance(previous, (Vector2)points[0]) });
previous = (Vector2)points[0];
}
for (int i = 1; i < count; i++) {
int next = WrapIndex(i + 1, count);
Orientation2 orientation = GetOrientation(previous, (Vector2)points[i], (Vector2)points[next], tolerance);
// A point is dropped only when simplifying, collinear and still moving forward. Turn-backs are
// kept, and so is the final point (next == 0). For example, open (0,0), (5,0), (10,0) drops (5,0)
// and keeps (10,0) with length 10.
if (!simplify || orientation != Orientation2.Collinear || next == 0 || !IsForward(previous, (Vector2)points[i], (Vector2)points[next])) {
float length = Vector2.Distance(previous, (Vector2)points[i]);
collected.oax(new PathVertex { Point = points[i], Length = length });
previous = (Vector2)points[i];
}
}
// On closed paths, collinear forward points just before the wrap are trimmed, never going below
// two vertices.
if (closed && simplify) {
while (collected.oau() > 2
&& GetOrientation((Vector2)collected[collected.oau() - 2].Point, (Vector2)collected[collected.oau() - 1].Point, (Vector2)collected[0].Point, tolerance) == Orientation2.Collinear
&& IsForward((Vector2)collected[collected.oau() - 2].Point, (Vector2)collected[collected.oau() - 1].Point, (Vector2)collected[0].Point)) {
collected.obe(collected.oau() - 1);
}
}
VertexBuffer result = new VertexBuffer(collected.oau());
collected.obh().CopyTo(result.AsSpan());
// Trimming may have removed the old last point, so the closing length on vertex 0 is measured
// again against the new last vertex.
if (closed && simplify) {
Span<PathVertex> kept = result.AsSpan();
kept[0].Length = Vector2.Distance((Vector2)kept[kept.Length - 1].Point, (Vector2)kept[0].Point);
}
return result;
} finally {
collected.oat();
}
}
[MethodImpl(MethodImplOptions.AggressiveInlining)]
private static bool IsForward(Vector2 previous, Vector2 current, Vector2 next) => Vector2.Dot(current - previous, next - current) >= 0f;
/// <summary>
/// Length is the distance from the previous kept vertex. On vertex 0 it is 0 for open paths and the
/// closing-edge length for closed ones.
/// </summary>
internal struct PathVertex : IEquatable<PathVertex> {
public Argument Point;
public float Length;
public bool Equals(PathVertex other) => Point == other.Point && Length == other.Length;
}
/// <summary>
/// The rented array may be longer than count, so AsSpan exposes only count items. Dispose clears
/// the field before returning the array, so a repeat call does nothing.
/// </summary>
internal sealed class VertexBuffer : IDisposable {
private PathVertex[] items;
private readonly int count;
public VertexBuffer(int count) {
items = ArrayPool<PathVertex>.Shared.Rent(count);
this.count = count;
}
public Span<PathVertex> AsSpan() => items.AsSpan(0, count);
public void Dispose() {
PathVertex[] rented = items;
if (rented != null) {
items = null;
ArrayPool<PathVertex>.Shared.Return(rented, false);
}
}
}
}

internal abstract class TransformFactory {
private static readonly Scalar ToCone = new Scalar(new double[] { 0.8951, 0.2664, -0.1614, -0.7502, 1.7135, 0.0367, 0.0389, -0.0685, 1.0296 });
private static readonly Scalar FromCone = new Scalar(new double[] { 0.9869929, -0.1470543, 0.1599627, 0.4323053, 0.5183603, 0.0492912, -0.0085287, 0.0400428, 0.9684867 });
public abstract Vector3 Adapt(Vector3 value);
/// <summary>
/// Equal vectors short-circuit to default(Scalar). Otherwise both vectors are multiplied by ToCone,
/// their per-component ratios (destination over source) form a diagonal matrix, and the product
/// FromCone × diagonal × ToCone is returned.
/// </summary>
protected static Scalar ComputeAdaptation(Vector3 source, Vector3 destination) {
if (destination == source) return default(Scalar);
source = ToCone * source;
destination = ToCone * destination;
return FromCone * new Scalar(new double[] { destination.aeoh / source.aeoh, 0d, 0d, 0d, destination.aeoi / source.aeoi, 0d, 0d, 0d, destination.aeoj / source.aeoj }) * ToCone;
}
}
